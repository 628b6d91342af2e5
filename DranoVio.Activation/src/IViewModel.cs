/*
 * Defines the contract an activation view model fulfils: key entry, activation and deactivation,
 * trials, free-tool registration, and license listing and removal. It also adds a generic one-way
 * mapper interface. Extending IViewModel and INotifyPropertyChanged lets implementations be bound
 * to views and raise change notifications.
 */
using DranoVio.Events;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.BaseClasses;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace DranoVio.Activation
{
    public interface IActivationViewModel: IViewModel, INotifyPropertyChanged
    {
        string ActivationKey { get; set; }
        void SetAppActivationStatus(ProductModel product);
        Task<List<string>> ActivateAppsAsync();
        List<string> Deactivate();
        void StartFreeToolRegistration(StartFreeToolActivationEventArgs freePackId);
        void StartTrial(string packForTrialName, string packForTrialGuid, TrialType trialType);
        Task<bool> SendTrialRequest(bool isAutoActivation);
        bool RemoveLicense(string licenseKey);
        void ManageLicenses();
        List<LicenseItemModel> GetAllActiveLicenses();
        void Refresh(object obj);
        List<LicenseListItemModel> GetNetworkLicenses();
        bool ForLicenseManagementOnly { get; set; }
        void Load();
        /// <summary>
        /// Resolves which products a key would activate from the key and a list of feature names.
        /// </summary>
        List<ProductModel> GetProductsBeingActivated(string activationKey, List<string> features);
    }
    public interface IMapper<TFrom, TTo>
    {
        /// <summary>
        /// Converts one TFrom instance into a TTo.
        /// </summary>
        TTo Map(TFrom from);
    }
}
