namespace BelvaTro.SmartBrowser.Models.FamilyLibrary
{
    /// <summary>
    /// How a parameter or type of a family differs from the one it is compared with.
    /// </summary>
    public class FamilyComparisionResult
    {
        public bool typeNotFound;
        public bool differentParameterNotFound;
        public bool differentIsInstance;
        public bool differentParameterGroup;
        public bool differentParameterType;
        public bool differentBuiltInParameter;
        public bool differentIsShared;
        public bool differentTypeParameterValue;
    }
}
