/*
 * Registers a free pack without a trial or key. It gathers the short app names of every feature in
 * the pack and builds a license that is neither trial, subscription nor network. It then passes
 * the client info, the label "Free", that license and the feature list to
 * WebRequestService.SendClientInfo.
 */
using DranoVio.Activation.Services;
using DranoVio.Data.Interfaces;
using DranoVio.Events;
using Ac21.MsiAppInstaller;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Services.Logger;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DranoVio.Activation.ActivationControllers
{
    public class FreeToolActivationController
    {
        public void ExecuteFreeToolActivation(ProductModel packToBeActivated, string packToBeActivatedGuid, ClientInfoModel clientInfo)
        {
            List<string> packActivatedFeatures = new List<string>();
            packActivatedFeatures.AddRange(packToBeActivated.Features.Select(s=>s.AppShortName).ToList());

            LicenseItemModel license = new LicenseItemModel();
            // DateTime.MaxValue gives the free license no end date, so any expiry check against it
            // never passes.
            license.ValidUntil = DateTime.MaxValue;
            license.IsTrial = false;
            license.IsSubscription = false;
            license.IsNetworkLicence = false;
            license.ProductName = packToBeActivated.Name;
            license.ProductGuid = packToBeActivatedGuid;

            WebRequestService webService = new WebRequestService();
            webService.SendClientInfo(clientInfo, "Free", license, packActivatedFeatures);
        }
    }
}
