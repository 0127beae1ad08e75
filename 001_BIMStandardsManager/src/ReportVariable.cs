/*
 * Immutable record pairing a report variable's text with its description and a kind, Value or
 * Table. All three are fixed by the constructor and exposed read-only.
 */
namespace BIMStandardsManager
{
    public class ReportVariable
    {
        private string _variableDescription;
        private string _variable;

        public enum VariableTypeEnum { Value, Table }
        VariableTypeEnum _variableType;

        public ReportVariable(VariableTypeEnum varType, string desc, string variable)
        {
            _variableDescription = desc;
            _variable = variable;
            _variableType = varType;
        }

        public string Description
        {
            get { return _variableDescription; }
        }

        public string Variable
        {
            get { return _variable; }
        }

        public VariableTypeEnum VariableType
        {
            get { return _variableType; }
        }
    }
}
