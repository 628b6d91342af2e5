/*
 * Collects the client's details for activation and validates them through IDataErrorInfo. The
 * constructor loads any stored ClientInfo from the repository or else starts an empty one. Each
 * bound property reads and writes a field of that model and raises a change notification under its
 * own name. The indexer validates one property per query and records whether it failed, and
 * HasErrorsLocal reads those records. Continuing saves the details whatever their state, but moves
 * on to activation only when no recorded check failed and a newsletter choice was made. Cancel
 * returns to the activation view without saving.
 */
using Ac21.T4RDock.Mui;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Services.Utils;
using Ac21.T4RDock.Style.ValidationUtils;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DranoVio.Activation.Events;
using DranoVio.Data.DataProviders;
using BraveNo.Repository.Repositories.Interfaces;

namespace DranoVio.Activation
{
	public class ClientInfoViewModel : ViewModelBaseWithUIValidation, IViewModel, IDataErrorInfo
	{
		private ClientInfoModel _clientInfo;
		private IEventAggregator _eventAggregator;
		private IRepository<ClientInfoProvider> _clientInfoProvider;

		public System.Windows.Threading.Dispatcher ParentDispatcher { get; set; }

		/// <summary>
		/// Maps a property name to whether its last validation failed. Entries appear only after
		/// the indexer has been queried for that name, so a property never queried does not count
		/// as an error.
		/// </summary>
		private Dictionary<string, bool> errors = new Dictionary<string, bool>();

		public ClientInfoViewModel(IEventAggregator eventAggregator, IRepository<ClientInfoProvider> clientInfoProvider) : base()
		{
			_eventAggregator = eventAggregator;
			_clientInfoProvider = clientInfoProvider;
			LoadClientInfo();
			CancelCommand = new RelayCommand(GoBackToActivationWindow);
			ActivationCommand = new RelayCommand(ContinueActivation);
		}

		public ICommand ActivationCommand { get; private set; }
		public ICommand CancelCommand { get; private set; }
		public ClientInfoModel ClientInfo
		{
			get
			{
				return _clientInfo;
			}

			set
			{
				_clientInfo = value;
				OnPropertyChanged("ClientInfo");
			}
		}

		/// <summary>
		/// Leaves ClientInfo non-null, which the wrapper properties below depend on, since they
		/// read through it without a null check.
		/// </summary>
		private void LoadClientInfo()
		{
			var provider = _clientInfoProvider.Load();
			if (provider.ClientInfo != null)
			{
				ClientInfo = provider.ClientInfo;
				return;
			}

			ClientInfo = new ClientInfoModel();
		}
		/// <summary>
		/// Setting ClientInfo raises only "ClientInfo", so these wrapper properties notify only
		/// when they are set themselves.
		/// </summary>
		public string ComputerID
		{
			get
			{
				return ClientInfo.ComputerID;
			}
			set
			{
				ClientInfo.ComputerID = value;
				OnPropertyChanged("ComputerID");
			}
		}
		public string FirstName
		{
			get
			{
				return ClientInfo.Firstname;
			}
			set
			{
				ClientInfo.Firstname = value;
				OnPropertyChanged("FirstName");
			}
		}
		public string LastName
		{
			get
			{
				return ClientInfo.Surname;
			}
			set
			{
				ClientInfo.Surname = value;
				OnPropertyChanged("LastName");
			}
		}

		public string Email
		{
			get
			{
				return ClientInfo.Email;
			}
			set
			{
				ClientInfo.Email = value;
				OnPropertyChanged("Email");
			}
		}

		public string ConfirmedEmail
		{
			get
			{
				return ClientInfo.ConfirmedEmail;
			}
			set
			{
				ClientInfo.ConfirmedEmail = value;
				OnPropertyChanged("ConfirmedEmail");
			}
		}

		public string Country
		{
			get
			{
				return ClientInfo.Country;
			}
			set
			{
				ClientInfo.Country = value;
				OnPropertyChanged("Country");
			}
		}
		public bool? Newsletter
		{
			get
			{
				return ClientInfo.Newsletter;
			}
			set
			{
				ClientInfo.Newsletter = value;
				OnPropertyChanged("Newsletter");
			}
		}

		public List<string> CountryList
		{
			get
			{
				return RegionalInfoUtils.CountryNames;
			}
		}

		public string Error { get { return null; } }
		/// <summary>
		/// Names outside the switch get null and are still recorded, as not failing.
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				string result = null;
				var errorMessage = MuiHelper.TranslateText("labelRequiredField", "Required field");
				switch (columnName)
				{
					case "FirstName":
						if (String.IsNullOrWhiteSpace(FirstName))
						{
							result = errorMessage;
						}
						break;

					case "LastName":
						if (String.IsNullOrWhiteSpace(LastName))
						{
							result = errorMessage;
						}
						break;

					case "Email":
						if (!EmailValidationUtils.IsValidEmail(Email))
						{
							result = MuiHelper.TranslateText("messageEnterValidEmail", "Enter valid email");
						}
						break;
					case "ConfirmedEmail":
						if (!IsValidConfirmedEmail(ConfirmedEmail))
						{
							result = errorMessage;
						}
						break;
					case "Country":
						if (String.IsNullOrWhiteSpace(Country))
						{
							result = errorMessage;
						}
						break;

				}

				// Adds a new entry or overwrites the old one, e.g. FirstName "" records true, and
				// a later query with "Ann" turns it to false.
				if (errors.ContainsKey(columnName))
				{
					errors[columnName] = result != null;
				}
				else
				{
					errors.Add(columnName, result != null);
				}

				return result;
			}
		}

		private Boolean IsValidConfirmedEmail(String confirmedEmail)
		{
			try
			{
				return (!string.IsNullOrEmpty(confirmedEmail) && (confirmedEmail == this.Email));
			}
			catch
			{
				return false;
			}
		}

		public Boolean HasErrorsLocal()
		{
			try
			{
				// Newsletter is not checked by the indexer, so a null choice is caught only here
				// and blocks continuing until yes or no is picked.
				return errors.Values.Any(x => x == true) || Newsletter == null;
			}
			catch (Exception) { }
			return false;
		}

		private void GoBackToActivationWindow(Object obj)
		{
			_eventAggregator.GetEvent<OpenActivationViewEvent>().Publish(new OpenActivationViewEventArgs() { ViewModelType = typeof(ActivationViewModel) });
		}

		private void ContinueActivation(object obj)
		{
			//Insert person details
			if (ClientInfo != null)
			{
				// The repository is loaded again and the details are saved before the error check,
				// so incomplete input is stored as well.
				var clientInfoRepository = _clientInfoProvider.Load();
				clientInfoRepository.ClientInfo = this.ClientInfo;
				_clientInfoProvider.Save(clientInfoRepository);

				if (!HasErrorsLocal())
				{
					// The continue event is published before the view switches back to activation.
					_eventAggregator.GetEvent<ContinueActivationEvent>().Publish();
					_eventAggregator.GetEvent<OpenActivationViewEvent>().Publish(new OpenActivationViewEventArgs() { ViewModelType = typeof(ActivationViewModel) });
				}
			}
		}
	}
}
