/*
 * Edits two update settings for the dock and saves them. The constructor copies the current values
 * from SettingsModel and checks whether OptionsController can open the dock settings key under
 * LocalMachine. Saving copies the values back into SettingsModel, writes them through
 * OptionsController and then publishes events to reload activated apps and products. Closing
 * publishes an event that opens the license manager.
 */
using Ac21.MsiAppInstaller;
using Ac21.MsiAppInstaller.Controllers;
using Ac21.MsiAppInstaller.Models;
using Ac21.T4RDock.Models.BaseClasses;
using Prism.Events;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DranoVio.Activation.Events;
using DranoVio.Events;
using Microsoft.Win32;

namespace DranoVio.Activation
{
	public class AdvancedOptionsViewModel : ModelBase, IViewModel
	{
		private readonly IEventAggregator _eventAggregator;
		private bool _installAppsInProgramData;

		public System.Windows.Threading.Dispatcher ParentDispatcher { get; set; }

		public bool LocalMachineRegistriesEnabled { get; set; }

		public UpdateAction UpdateSettingsValue { get; set; }

		public Boolean InstallAppsInProgramData
		{
			get
			{
				return false;
			}
			set
			{
				_installAppsInProgramData = value;
			}
		}
		
		public RelayCommandWithRS SaveAdvancedOptionsCommand { get; private set; }
		public ICommand CloseAdvancedOptionsCommand { get; private set; }

		public AdvancedOptionsViewModel(IEventAggregator eventAggregator)
		{
			_eventAggregator = eventAggregator;
			
			InstallAppsInProgramData = SettingsModel.InstallAppsInProgramData;
			// The key is checked only here, so the save command's enabled state does not change
			// while this view model lives.
			LocalMachineRegistriesEnabled = OptionsController.GetDockSettingsKey(true, RegistryHive.LocalMachine) != null;
			UpdateSettingsValue = SettingsModel.UpdateActionSetting;
			SaveAdvancedOptionsCommand = new RelayCommandWithRS(SaveAdvancedOptions, CanSave);
			CloseAdvancedOptionsCommand = new RelayCommand(CloseAdvancedOptions);
		}

		private void CloseAdvancedOptions(object obj)
		{
			_eventAggregator.GetEvent<OpenLicenseManagerEvent>().Publish();
		}

		private void SaveAdvancedOptions(object obj)
		{
			SettingsModel.InstallAppsInProgramData = InstallAppsInProgramData;
			SettingsModel.UpdateActionSetting = UpdateSettingsValue;
			// SettingsModel is filled before the write, and the reload events follow it, so
			// anything reloading afterwards works from the values just written.
			OptionsController.WriteOptionsToRegister();
			_eventAggregator.GetEvent<ReloadActivatedAppsEvent>().Publish();
			_eventAggregator.GetEvent<ReloadAllProductsEvent>().Publish();
		}

		/// <summary>
		/// Ignores its argument and depends only on the LocalMachine check made in the constructor.
		/// </summary>
		private bool CanSave(object obj)
		{
			return LocalMachineRegistriesEnabled;
		}
	}
}
