namespace BelvaTro.SmartBrowser.Models
{
    /// <summary>
    /// Editions, browser kinds and library kinds the browser is started as.
    /// </summary>
    public enum SmartBrowserType
    {
        Free,
        Pro,
        Simple,
        Power,
        PowerManage,
        SmartBrowser,
        external,
        projectBrowser,
        abacusEdition,
        MODIFY,
        Local,
        Company,
        OnlineFree,
        OnelinePremium,
        CategorySmartBrowser,
        CompanySmartBrowser,
        ExternalSmartBrowser,
        Families,
        LoadableFamilies,
        ConceptualComponents,
        Combined
    }
}
