namespace BelvaTro.Revit.SmartBrowser.ProductVersionServiceReference
{
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContract(Namespace = "http://schemas.vendor.example/Tools4Revit/WebServices/SoftwareInformation", ConfigurationName = "ProductVersionServiceReference.SoftwareInformationSoap")]
    public interface SoftwareInformationSoap
    {
        [System.ServiceModel.OperationContract(Action = "http://schemas.vendor.example/Tools4Revit/WebServices/SoftwareInformation/GetLatestBuildVersion", ReplyAction = "*")]
        GetLatestBuildVersionResponse GetLatestBuildVersion(GetLatestBuildVersionRequest request);
    }
}
