namespace BIMStandardsManager
{
    /// <summary>
    /// This is the base class for defining a filtering expression on a component of a CAD model.
    /// </summary>
    public class FilterExpression
    {
        /// <summary>
        /// Defines the comparison operators (beyond matching) that are supported.
        /// </summary>
        public enum Operator
        {
            EqualTo,
            NotEqualTo,
            GreaterThan,
            LessThan,
            RegexMatch
        }
    }
}
