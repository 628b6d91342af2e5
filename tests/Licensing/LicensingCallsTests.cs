using System;
using System.Linq;
using System.Windows.Forms;
using BraveNo.Revit.Extentions.Licencing;
using Jalvavel.Agent;
using Jalvavel.Agent.Execution;
using Xunit;

namespace Tests.Licensing
{
    /// <summary>
    /// The licensing calls the products make, through the dock's SpAgent: each ends refused by the
    /// runtime's protected entry, either while the core part that answers is created or in the call.
    /// </summary>
    public class LicensingCallsTests
    {
        private static void AssertRefused(Action call)
        {
            var e = Record.Exception(call);
            Assert.NotNull(e);
            Assert.Contains("is not available in this build", e.ToString());
        }

        [Fact]
        public void Activation_by_key_is_refused()
        {
            AssertRefused(() => SpAgent.Product.Activation.IsWellFormedKey("AAAAA-BBBBB-CCCCC-DDDDD"));
            AssertRefused(() => SpAgent.Product.Activation.OnlineActivateAsync("AAAAA-BBBBB-CCCCC-DDDDD").Wait());
        }

        [Fact]
        public void Manual_activation_request_is_refused()
        {
            AssertRefused(() => SpAgent.Product.Activation.Advanced().CreateManualActivationRequest("AAAAA-BBBBB-CCCCC-DDDDD", null));
        }

        [Fact]
        public void Licence_lists_are_refused()
        {
            AssertRefused(() => SpAgent.Product.Licenses.Valid().ToList());
            AssertRefused(() => SpAgent.Product.Licenses.All().ToList());
            AssertRefused(() => SpAgent.Product.Licenses.DueForRenewalNow().ToList());
        }

        [Fact]
        public void Store_install_and_delete_are_refused()
        {
            AssertRefused(() => SpAgent.Configuration.VerifyStoresInitialized());
            AssertRefused(() => SpAgent.Product.Stores.Install(new byte[] { 1, 2, 3 }));
            AssertRefused(() => SpAgent.Product.Stores.Delete("AAAAA-BBBBB-CCCCC-DDDDD"));
        }

        [Fact]
        public void Distributor_connect_is_refused()
        {
            Assert.Null(SpAgent.Configuration.DistributorBaseUri);
            Assert.Throws<NotLicensedException>(() => SpAgent.Distributors.CanConnect(new Uri("http://127.0.0.1:8731/")));
            Assert.Throws<NotLicensedException>(() => SpAgent.Distributors.ServiceVersion(new Uri("http://127.0.0.1:8731/")));
        }

        [Fact]
        public void Acquire_and_checkout_are_refused()
        {
            AssertRefused(() => SpAgent.Distributed.Acquire(features => new string[0]));
            AssertRefused(() => SpAgent.Distributed.Checkout.AvailableNow());
        }

        [Fact]
        public void A_protected_tool_does_not_run_and_the_user_is_told()
        {
            bool ran = false;
            string told = null;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    told = form.Text;
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                LicencingManager.LaunchProtectedTool(() => ran = true);
            }
            finally
            {
                timer.Dispose();
            }

            Assert.False(ran);
            Assert.StartsWith("TOOLS 4 BIM", told);
        }
    }
}
