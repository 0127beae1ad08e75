using BIMStandardsManager.Checks;

namespace BIMStandardsManager
{
    /// <summary>
    /// One text note holding restricted text, with the configuration that matched it.
    /// </summary>
    internal struct RTCresult
    {
        public int Id;
        public string Text;
        public double X;
        public double Y;
        public string Match;
        public string Problem;
        public string TypeName;
        public RestrictedTextConfig config;
    }
}
