namespace BelvaTro.Revit.SmartBrowser.ProductVersionServiceReference
{
    /// <summary>
    /// The request of SoftwareInformationSoap.GetLatestBuildVersion: the product asked about.
    /// </summary>
    [System.ServiceModel.MessageContract(WrapperName = "GetLatestBuildVersion", WrapperNamespace = "http://schemas.vendor.example/Tools4Revit/WebServices/SoftwareInformation", IsWrapped = true)]
    public class GetLatestBuildVersionRequest
    {
        [System.ServiceModel.MessageBodyMember(Namespace = "http://schemas.vendor.example/Tools4Revit/WebServices/SoftwareInformation", Order = 0)]
        public string productName;
    }

    /// <summary>
    /// The answer: the latest published build ("major.minor.build").
    /// </summary>
    [System.ServiceModel.MessageContract(WrapperName = "GetLatestBuildVersionResponse", WrapperNamespace = "http://schemas.vendor.example/Tools4Revit/WebServices/SoftwareInformation", IsWrapped = true)]
    public class GetLatestBuildVersionResponse
    {
        [System.ServiceModel.MessageBodyMember(Namespace = "http://schemas.vendor.example/Tools4Revit/WebServices/SoftwareInformation", Order = 0)]
        public string GetLatestBuildVersionResult;
    }
}
