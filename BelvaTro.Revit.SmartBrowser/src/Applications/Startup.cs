/*
 * Sets up the add-in when Revit starts and tears it down when Revit closes. OnStartup first
 * derives a set of public static edition switches from the package's installation type and the
 * component's parameters. It then closes any DWF viewer form, resets the culture and runs the
 * package and software check, and builds the menu only if that check passes. The static switches
 * are shared state that other classes read, for example the help command when it picks its page.
 * OnShutdown closes open forms and removes a copied template file, and CheckForReviewShow keeps a
 * launch counter in the registry to decide when to ask for a rating.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using BraveNo.Utilities;
using BraveNo.Utilities.AppDomainUtils;
using Ac.Mui;
using Ac.Mui.Utils;
using BelvaTro.SmartBrowser.Common;
using BelvaTro.Revit.SmartBrowser.Core;
using BelvaTro.Revit.SmartBrowser.Forms;
using BelvaTro.Revit.SmartBrowser.Menu;
using BelvaTro.Revit.SmartBrowser.Properties;
using BraveNo.Revit.RatingControl;

namespace BelvaTro.Revit.SmartBrowser.Applications
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class StartUp : IExternalApplication
    {
		// Booleans to secify included software and deffault init form
		public static bool ProSB = true;
		public static bool App = false;
		public static bool ITXMenu = false;
		public static bool HidePurge = true;
		public static bool IncludeCreateSharedParameters = false;
		public static bool HideTabs = false;

		public static bool HideUserTab = false;
		public static bool HideCompanyTab = false;
		public static bool Free = false;
		public static bool HideOpenFolderButtonInBrowserForm = false;
		public static bool OnFamilyLoadWriteToLog = false;
		/// <summary>
		/// Registry value name under which CheckForReviewShow stores its launch counter.
		/// </summary>
		public static string RegistryKey = "SBLaunchCount";
		public static bool IncludeFamilyReload = true;
		public static bool IncludeSubCategories = true;

		internal static bool Power = false;
		internal static bool Simple = false;
		
		/// <summary> Method to init app with Revit API application </summary>
		/// <param name="application"> Revit Software Application </param>
		/// <returns>
		/// Revit API Result of StartUp (Result of init fater all) 
		/// All has happend normally if result is OK ... 
		/// otherwise startup method was terminated with Failed
		/// </returns>
		public Result OnStartup(UIControlledApplication application)
		{
			// The switches are set first, so the edition flags are in place before the check and
			// the menu build run.
			ManageInitialSwitches();
			DwfxViewerUtils.DWFViewerFormShutDown();
			Culture.ResetCurrentCultureToOriginal();
			// A failed check ends startup before CreateMenu runs, so no menu is created.
			if (!CheckCurrentPackageAndSoftware.Check()) return Result.Failed;
			CreateMenu.InitializedFromRevitStartUp = true;
			CreateMenu.Create(application);
			return Result.Succeeded;
		}

		/// <summary> Init switches for special purposes from Advanced Config File </summary>
		internal static void ManageInitialSwitches()
		{
			//Find InstallationType - if not defined return ProSimple as initial licence
			InstallationTypeManager.InstallationType tInstallationTypeFromInitiFile = InstallationTypeManager.InstallationType.ProSimple; 
			// Any exception while reading or mapping the InstallationType parameter is swallowed,
			// which leaves ProSimple as the edition.
			try {tInstallationTypeFromInitiFile = InstallationTypeManager.GetInstallationType(CurrentPackage.Package.Parameters.GetValue("InstallationType"));} catch {}
			// Change swithes according initial licence
			if (tInstallationTypeFromInitiFile == InstallationTypeManager.InstallationType.FreeSmart)
			{
				Free = true;	HideUserTab = true; HideCompanyTab = true;	ProSB =	false;
				IncludeFamilyReload = false;
			}
			else if (tInstallationTypeFromInitiFile == InstallationTypeManager.InstallationType.ProSimple)
			{
				Simple = true; Free = false; HideUserTab = true; HideCompanyTab = false; ProSB = false;
				HideOpenFolderButtonInBrowserForm = true;
			}
			else
			{
				// Any other installation type sets Power but leaves ProSB as it was, which is true
				// by default.
				Power = true; 
			}
			
			try
			{
				Boolean tOut = false;
				// A missing or unparsable value leaves tOut false, and this block only ever sets
				// App to true, never back to false.
				Boolean.TryParse(CurrentComponent.Component.Parameters.GetValue("App"), out tOut);
				if(tOut) { App = true;}
			} catch {}

			try
			{
				Boolean tOut = false;
				Boolean.TryParse(CurrentComponent.Component.Parameters.GetValue("HideAds"), out tOut);
				if (tOut) { HideTabs = true; }
			}
			catch { }

			// These Are Required switches
			if (ProSB)
			{
				IncludeCreateSharedParameters = true;
				HideTabs = true;
			}
			// Set Revit language for AppApi setLocalization

			BelvaTro.Revit.SmartBrowser.Core.Core.SetLocalization();
		}

        /// <summary>
        /// Returns the configured StartExternalSmartBrowserAutomaticaly value when the XML file
        /// deserializes, and otherwise returns initializeExternalBrowser unchanged; a
        /// deserialization exception is treated the same as a null result.
        /// </summary>
        private static bool ReadGeneralConfigFile(bool initializeExternalBrowser)
		{
			BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete.DataLoadConfigurationFields cConfig = new BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete.DataLoadConfigurationFields();
			
			try
			{
				// read General Configuration File
 
			cConfig = 
			(BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete.DataLoadConfigurationFields) ApplicationData.DeserializeXml(
                cConfig.GetType(),
                    "GeneralConfigurationFile.xml",
                Resources.ApplicationData_ProductC70,
                Resources.ApplicationData_SubProductC70);
			}
			catch 
			{
				cConfig = null;
			}

			if (cConfig != null)
				initializeExternalBrowser = cConfig.StartExternalSmartBrowserAutomaticaly;
			
			return initializeExternalBrowser;
			
		}

		public Result OnShutdown(UIControlledApplication application)
		{
			// Check if is OPened Form  and if YES shutDown them
			global::Utilities.FamilyBrowserFormShutDown();
			DwfxViewerUtils.DWFViewerFormShutDown();

			if (Ac.ProgressBar.Progress.IsShown) {Ac.ProgressBar.Progress.Hide(true); }
			// The copied template file is deleted on shutdown, and only when it exists.
			if (InputOutputUtilities.FileExists(SBGlobalConstants.fullPathTemplateToCopy)) {InputOutputUtilities.DeleteFile(SBGlobalConstants.fullPathTemplateToCopy);}
			return Result.Succeeded;
		}

		/// <summary>
		/// Counts calls in the registry, starting from 1 when no value is stored, and shows a
		/// rating prompt once the stored count reaches 30.
		/// </summary>
		public static void CheckForReviewShow()
		{
			string tCount = RegistryConfig.LoadLastValue(Resources.SoftwareName, StartUp.RegistryKey, "1");
			int tValue = 1;
			try
			{
				// A non-numeric stored value skips everything, so nothing is saved and no prompt
				// shows.
				if (int.TryParse(tCount, out tValue))
				{
					// Example: a stored 29 becomes 30 and is saved, so the next call shows the
					// prompt. Accepting saves 31, then 31 becomes 32, which is not saved, so the
					// count stays at 31 and the prompt never returns.
					if (tValue == 30)
					{
						// If the user cancels in this branch, the value stays at 30 and is saved
						// again, so the same prompt appears on the next call.
						if (App)
						{
							if (MessageBox.Show(string.Format(Localization.GetString("messagePleaseWriteFeedback"), CurrentComponent.Component.DisplayName), CurrentComponent.Component.DisplayName, 
															MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
							{
								Ac.Gui.Controls.HttpLinkLauncher.OpenLink("http://apps.exchange.autodesk.com/RVT/2013/en/Detail/Index?id=Tools4Revit.com%3asmartbrowser%3aen#add-comment");
								ReviewFromAppStore.SendReview(BraveNo.Revit.RatingControl.CommonFunctions.CommonFunctions.GetUserInformation(""));
								tValue = tValue + 1;
							}
						}
						else
						{
							FormRate tRate = new FormRate();
							if (tRate.ShowDialog() == DialogResult.OK)
							{
								tValue = tValue + 1;
							}
							else
								tValue = 0;
						}
					}
					else tValue = tValue + 1;
					if (tValue < 32)
						RegistryConfig.SaveLastValue(Resources.SoftwareName, StartUp.RegistryKey, Convert.ToString(tValue));
				}
			}
			catch { }
		}
    }
}
