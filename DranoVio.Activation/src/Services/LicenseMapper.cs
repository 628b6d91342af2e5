using System;
using System.Linq;
using Ac21.T4RDock.Models;
using BraveNo.Repository.Repositories.Interfaces;
using DranoVio.Data.DataProviders;

namespace DranoVio.Activation.Services
{
    /// <summary>
    /// Builds the notice sent for a licence (deactivation): the saved client info and the licence's
    /// key, kind, end date and features.
    /// </summary>
    public class LicenseMapper : IMapper<LicenseItemModel, LicenseRequestModel>
    {
        private readonly IRepository<ClientInfoProvider> _clientInfoProvider;

        public LicenseMapper(IRepository<ClientInfoProvider> clientInfoProvider)
        {
            _clientInfoProvider = clientInfoProvider;
        }

        public LicenseRequestModel Map(LicenseItemModel from)
        {
            if (from == null) throw new ArgumentNullException(nameof(from));

            var request = new LicenseRequestModel
            {
                ClientData = _clientInfoProvider?.Load().ClientInfo,
                ActivationKey = from.ActivationKey,
                LicenseType = from.LicenseType,
                ValidUntil = from.ValidUntil,
                IsTrial = from.IsTrial,
                IsSubscription = from.IsSubscription,
                IsNetworkLicence = from.IsNetworkLicence,
                RequestedFeaturesProductGuid = from.ProductGuid
            };
            request.RequestedFeatures.AddRange(from.Features ?? Enumerable.Empty<string>());
            return request;
        }
    }
}
