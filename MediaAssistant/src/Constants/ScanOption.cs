/*
 * Defines four string constants for scan choices; each value is spelled exactly like the name of
 * its constant.
 */
namespace MediaAssistant.Constants
{
    public class ScanOption
    {
        #region Constants

        public const string MyComputer = "MyComputer";
        public const string MyDocument = "MyDocument";
        public const string SpecificFolder = "SpecificFolder";
        public const string None = "None";

        #endregion
    }
}
