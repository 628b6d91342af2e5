extern alias Dock;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BraveNo.Revit.Extentions.Licencing;
using Jalvavel.Agent;
using Jalvavel.Agent.Execution;
using Xunit;
using SpAgent = Dock::Jalvavel.Agent.SpAgent;

namespace Tests.Licensing
{
    /// <summary>
    /// The runtime as the products reach it (the dock's SpAgent, LicencingManager): the core of
    /// permutation fensadex is found, and every call ends in the protected entry's refusal. How the
    /// dock's screens handle these refusals is tested in tests/Dock.
    /// </summary>
    public class LicensingCallsTests
    {
        private const string Refusal = "is not available in this build";

        /// <summary>
        /// The refusal is named in the error: the core part was found and its protected setup or
        /// call refused. (Which call refuses first depends on whether the permutation was already
        /// configured in this process.) A core that is not found fails without it.
        /// </summary>
        private static void AssertRefused(Action call)
        {
            Exception e = Record.Exception(call);
            Assert.NotNull(e);
            Assert.Contains(Refusal, e.ToString());
        }

        [Fact]
        public void Core_parts_are_found_and_refuse()
        {
            AssertRefused(() => SpAgent.Product.Licenses.Valid().ToList());
            AssertRefused(() => SpAgent.Product.Activation.IsWellFormedKey("AAAAA-BBBBB-CCCCC-DDDDD-EEEEE"));
            AssertRefused(() => SpAgent.Product.Stores.Delete("AAAAA-BBBBB-CCCCC-DDDDD-EEEEE"));
        }

        [Fact]
        public void Core_parts_are_found_with_several_private_bin_paths()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(baseDirectory, "probe1"));
            Directory.CreateDirectory(Path.Combine(baseDirectory, "probe2"));
            AppDomain domain = AppDomain.CreateDomain("probing", null, new AppDomainSetup { ApplicationBase = baseDirectory, PrivateBinPath = "probe1;probe2" });
            try
            {
                domain.DoCallBack(CallTheCore);
                Assert.Contains(Refusal, (string)domain.GetData("error"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void CallTheCore()
        {
            Exception e = Record.Exception(() => SpAgent.Product.Licenses.Valid().ToList());
            AppDomain.CurrentDomain.SetData("error", e == null ? null : e.ToString());
        }

        [Fact]
        public void Distributor_questions_and_network_licences_are_refused()
        {
            Assert.Throws<NotLicensedException>(() => SpAgent.Distributors.CanConnect(new Uri("http://127.0.0.1:8731/")));
            Assert.Throws<NotLicensedException>(() => SpAgent.Distributed.Acquire(features => new string[0]));
        }

        [Fact]
        public void A_protected_tool_does_not_run_and_the_user_is_told()
        {
            bool ran = false;
            string told = null;
            // The message box is modal: a timer of its message loop reads and closes it (only forms of
            // this thread, so other tests' forms are left alone).
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).ToList())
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
            Assert.Equal("TOOLS 4 BIM", told);
        }
    }
}
