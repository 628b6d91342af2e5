/*
 * Supports offline activation. GenerateManualActivationRequest asks SpAgent for request text for
 * the activation key given at construction, and SaveAsTxt writes that text to a file the user
 * picks. The user then chooses a returned license file, and InstallLicenseManually reads its bytes
 * and hands them to SpAgent's stores. Each command is enabled only once its input exists: request
 * text for saving, a path ending in ".bin" for installing.
 */
using Ac21.T4RDock.Models.BaseClasses;
using Microsoft.Win32;
using Jalvavel.Agent;
using System;
using System.IO;

namespace DranoVio.Activation
{
	public class ManualActivationViewModel : ModelBase
	{
		string _manualActivationRequest;
		public String ManualActivationRequest
		{
			get { return _manualActivationRequest; }
			set { _manualActivationRequest = value; OnPropertyChanged("ManualActivationRequest"); }
		}

		string _selectedLicenseFilePath;
		public String SelectedLicenseFilePath
		{
			get { return _selectedLicenseFilePath; }
			set { _selectedLicenseFilePath = value; OnPropertyChanged("SelectedLicenseFilePath"); }
		}

		public RelayCommandWithRS SaveAsTxtCommand { get; set; }

		public RelayCommandWithRS InstallLicenseManuallyCommand { get; set; }

		public RelayCommand SelectLicenseFileCommand { get; set; }

		ActivatedAppsRepository _activatedAppsRepository;
		String _activationKey;

		public ManualActivationViewModel(ActivatedAppsRepository activatedAppsRepo, String activationKey)
		{
			this._activatedAppsRepository = activatedAppsRepo;
			this._activationKey = activationKey;
			SaveAsTxtCommand = new RelayCommandWithRS(SaveAsTxt, CanSaveAsTxt);
			InstallLicenseManuallyCommand = new RelayCommandWithRS(InstallLicenseManually, CanInstallLicenseManually);
			SelectLicenseFileCommand = new RelayCommand(SelectLicenseFile);
		}

		private bool CanInstallLicenseManually(object obj)
		{
			// The suffix test is case-sensitive, so "license.BIN" leaves the install command
			// disabled.
			return !string.IsNullOrEmpty(SelectedLicenseFilePath) && SelectedLicenseFilePath.EndsWith(".bin");
		}

		private bool CanSaveAsTxt(object obj)
		{
			return !string.IsNullOrEmpty(this.ManualActivationRequest);
		}

		private void SelectLicenseFile(object obj)
		{
			// The dialog has no filter, so any file can be picked, and the ".bin" rule applies
			// only through CanInstallLicenseManually. Cancelling keeps the previous path.
			var openFileDialog = new OpenFileDialog();
			if (openFileDialog.ShowDialog() == true)
			{
				SelectedLicenseFilePath = openFileDialog.FileName;
			}
		}

		private void InstallLicenseManually(object obj)
		{
			try
			{
				var licenseBinaryFile = File.ReadAllBytes(SelectedLicenseFilePath);
				SpAgent.Product.Stores.Install(licenseBinaryFile);
			}
			catch (Exception) { }
		}

		void SaveAsTxt(Object obj)
		{
			// The filter offers text files first and all files second.
			var saveFileDialog = new SaveFileDialog()
			{
				Filter = "Text Files(*.txt)|*.txt|All(*.*)|*"
			};

			if (saveFileDialog.ShowDialog() == true)
			{
				try
				{
					File.WriteAllText(saveFileDialog.FileName, ManualActivationRequest);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// The constructor does not call this, so the save command stays disabled until the owner
		/// does. If the call throws, the previous request text is kept.
		/// </summary>
		public void GenerateManualActivationRequest()
		{
			try
			{
				String manualActivationRequest = SpAgent.Product.Activation.Advanced().CreateManualActivationRequest(this._activationKey,null);
				ManualActivationRequest = manualActivationRequest;
			}
			catch (Exception) { }
		}
	}
}
