using System;
using System.Collections.Generic;
using Ac21.T4RDock.Models.BaseClasses;
using Newtonsoft.Json;

namespace Ac21.T4RDock.Models
{
    /// <summary>
    /// The customer's details, kept in ClientInfo2019.xml and sent with licence requests.
    /// </summary>
    public class ClientInfoModel
    {
        public string Firstname { get; set; }
        public string Surname { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string ConfirmedEmail { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public bool? Newsletter { get; set; }
        public string ComputerID { get; set; }
    }

    /// <summary>
    /// A licence of the licence store as the dock sees it.
    /// </summary>
    public class LicenseItemModel
    {
        public string ActivationKey { get; set; }
        public IDictionary<string, string> Tags { get; set; } = new Dictionary<string, string>();
        public DateTime ValidUntil { get; set; }
        public DateTime MaintenanceValidUntil { get; set; }
        public bool IsTrial { get; set; }
        public bool IsSubscription { get; set; }
        public bool IsNetworkLicence { get; set; }
        public IEnumerable<string> Features { get; set; } = new List<string>();
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
        public string ProductGuid { get; set; }
        public LicenseType LicenseType { get; set; }
        public AppActivationStatus LicenseLifeCycle { get; set; }
    }

    /// <summary>
    /// A row of the licence list.
    /// </summary>
    public class LicenseListItemModel : ModelBase
    {
        public string LicenseKey { get; set; }
        public List<string> Features { get; set; } = new List<string>();
        public string ExpirationDate { get; set; }
        public string ProductName { get; set; }
        public ProductModel ProductFull { get; set; }
        public bool IsInstalled { get; set; }
        public bool SelectedForRemoval { get; set; }
        public bool IsBorrowed { get; set; }
        public string BorrowedUntil { get; set; }
        public AppActivationStatus ActivationStatus { get; set; }
        public LicenseType LicenseType { get; set; }
    }

    /// <summary>
    /// What the dock sends to the licence endpoints (activation, deactivation, trials).
    /// </summary>
    public class LicenseRequestModel
    {
        public ClientInfoModel ClientData { get; set; }
        public string ActivationKey { get; set; }
        public LicenseType LicenseType { get; set; }
        public DateTime ValidUntil { get; set; }
        public bool IsTrial { get; set; }
        public bool IsSubscription { get; set; }
        public bool IsNetworkLicence { get; set; }
        public List<string> RequestedFeatures { get; set; } = new List<string>();
        public string RequestedFeaturesProductGuid { get; set; }
        public string GroupName { get; set; }
        public string TrialType { get; set; }
    }

    /// <summary>
    /// A support request of the help form.
    /// </summary>
    public class SupportRequestModel
    {
        public ClientInfoModel ClientInfo { get; }
        public string Message { get; }
        public string IssueType { get; }
        public string ProblemApp { get; }
        public List<LicenseItemModel> Licenses { get; }

        public SupportRequestModel(ClientInfoModel clientInfo, string message, string issueType, string problemApp, List<LicenseItemModel> licenses)
        {
            ClientInfo = clientInfo;
            Message = message;
            IssueType = issueType;
            ProblemApp = problemApp;
            Licenses = licenses ?? new List<LicenseItemModel>();
        }

        /// <summary>
        /// The request as the support endpoint takes it (JSON).
        /// </summary>
        public string GetRequestFormat()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// A news item of the vendor's feed.
    /// </summary>
    public class NewsfeedItemModel
    {
        public string id { get; set; }
        public string date { get; set; }
    }

    /// <summary>
    /// A licence key and the products it was bought for.
    /// </summary>
    public class MaintenanceLicenseModel
    {
        public string Code { get; set; }
        public List<string> Guids { get; set; } = new List<string>();
    }

    /// <summary>
    /// The user's dock settings (DockSettings.xml).
    /// </summary>
    public class DockSettingsModel
    {
        public string LanguageTwoLetters { get; set; }
    }
}
