/*
 * Backs the help and support screen: it switches between the help overview, a support form and a
 * sent confirmation, and sends the form as a support email. The constructors load the saved client
 * details and build the commands before any binding reads them. The send command stays disabled
 * until the required fields are filled and the server can be reached. On send, the fields go into
 * a request model and are posted through the injected email service, and the reply picks the next
 * screen or a failure message. GoBack leaves the screen through the event aggregator or returns
 * from the form to the overview.
 */
using System.Collections.Generic;
using System.Linq;
using Ac21.T4RDock.Models;
using System.Windows.Input;
using Prism.Events;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Services.WebServices;
using System.Windows.Threading;
using BraveNo.Repository.Repositories.Interfaces;
using Ac.Gui.Controls;
using DranoVio.Data.DataProviders;
using DranoVio.Events;
using Ac21.T4RDock.Services.Logger;
using Ac21.T4RDock.Services;
using DranoVio.Themes;
using System.Net;
using Ac21.T4RDock.Services.Utils;
using Ac21.T4RDock.Mui;
using Ac21.Utilities;
using Ac21.T4RDock.Style.ValidationUtils;

namespace DranoVio.UI.ViewModels
{
    /// <summary>
    /// View model for the help window, with per-field validation messages exposed through a string
    /// indexer.
    /// </summary>
    public class HelpAndSupportViewModel : ViewModelBaseWithUIValidation
    {
        private IEventAggregator _eventAggregator;
        private ProductModel _currentProduct;
        private HelpSupportTemplate _currentTemplate;
        private ClientInfoModel _clientInfo;

        /// <summary>
        /// Repository used to read the stored client details that fill in the contact fields of the
        /// form.
        /// </summary>
        private IRepository<ClientInfoProvider> _clientInfoProvider;

        /// <summary>
        /// Product names offered for the problem-app selection, stored as passed to the
        /// constructor.
        /// </summary>
        private List<string> _appList;

        private IEmailService _emailService;

        private string _userMessage;

        private string _selectedProblemApp;
        private string _selectedIssueType;

        /// <summary>
        /// Licenses passed to the constructor and included in each support request sent.
        /// </summary>
        private List<LicenseItemModel> _allActiveLicenses;
        /// <summary>
        /// Bundle product to return to from a single app's help; null when there is none.
        /// </summary>
        private ProductModel _parentProduct;


        public Dispatcher ParentDispatcher { get; set; }
        public ICommand GoBackCommand { get; private set; }
        public ICommand BackToHelpMainCommand { get; private set; }

        public RelayCommandWithRS SendHelpRequestCommand { get; private set; }

        public ICommand ContactSupportCommand { get; private set; }

        public ICommand OpenLinkCommand { get; private set; }
        /// <summary>
        /// The setter raises no change notification, so bindings do not see a later assignment. A
        /// null value marks the help overview that GoBack closes back to the apps list.
        /// </summary>
        public ProductModel CurrentProduct
        {
            get => _currentProduct;
            set
            {
                _currentProduct = value;
            }
        }
        public ProductModel ParentProduct
        {
            get => _parentProduct;
            set
            {
                _parentProduct = value;
            }
        }
        public HelpSupportTemplate CurrentViewTemplate
        {
            get => _currentTemplate;
            set
            {
                _currentTemplate = value;
                OnPropertyChanged("CurrentViewTemplate");
            }
        }
        public ClientInfoModel ClientInfo
        {
            get => _clientInfo;
            set
            {
                _clientInfo = value;
                OnPropertyChanged("ClientInfo");
            }
        }
        public string UserMessage
        {
            get => _userMessage;
            set
            {
                _userMessage = value;
                OnPropertyChanged("UserMessage");
            }
        }
        /// <summary>
        /// Reads and writes straight through to ClientInfo, so ClientInfo must be non-null before
        /// any binding reads it. LoadClientInfo makes sure it is.
        /// </summary>
        public string FirstName
        {
            get => ClientInfo.Firstname;
            set
            {
                ClientInfo.Firstname = value;
                OnPropertyChanged("FirstName");
            }
        }

        public string LastName
        {
            get => ClientInfo.Surname;
            set
            {
                ClientInfo.Surname = value;
                OnPropertyChanged("LastName");
            }
        }

        public string Email
        {
            get => ClientInfo.Email;
            set
            {
                ClientInfo.Email = value;
                OnPropertyChanged("Email");
            }
        }

        public string Company
        {
            get => ClientInfo.Company;
            set
            {
                ClientInfo.Company = value;
                OnPropertyChanged("Company");
            }
        }

        public string Phone
        {
            get => ClientInfo.Phone;
            set
            {
                ClientInfo.Phone = value;
                OnPropertyChanged("Phone");
            }
        }
        public List<string> AppList { get => _appList; }
        public string SelectedProblemApp
        {
            get => _selectedProblemApp;
            set
            {
                _selectedProblemApp = value;
                OnPropertyChanged("SelectedProblemApp");
            }
        }
        /// <summary>
        /// Returns the shared static list, not a copy, so every instance shows the same translated
        /// issue types.
        /// </summary>
        public List<string> IssueTypeList => HelpSupportProblemDescription.ProblemDesriptions;

        public string SelectedIssueType
        {
            get => _selectedIssueType;
            set
            {
                _selectedIssueType = value;
                OnPropertyChanged("SelectedIssueType");
            }
        }


        /// <summary>
        /// Used when help is opened without a product, so CurrentProduct stays null and GoBack
        /// returns to the apps list. The template is set on the field, so no change notification
        /// fires during construction.
        /// </summary>
        public HelpAndSupportViewModel(IEventAggregator eventAggregator, List<string> productList, List<LicenseItemModel> activeLicenses, IEmailService emailService)
        {
            _eventAggregator = eventAggregator;
            _allActiveLicenses = activeLicenses;
            _appList = productList;
            _emailService = emailService;
            LoadClientInfo();
            LoadCommands();
            _currentTemplate = HelpSupportTemplate.Main;
        }

        /// <summary>
        /// Opens help for one product and preselects that product as the problem app. product must
        /// be non-null because its Name is read here. parentProduct may be null.
        /// </summary>
        public HelpAndSupportViewModel(ProductModel product, List<string> productList, IEventAggregator eventAggregator, List<LicenseItemModel> activeLicenses, IEmailService emailService, ProductModel parentProduct)
        {
            this._eventAggregator = eventAggregator;
            _currentProduct = product;
            _appList = productList;
            _allActiveLicenses = activeLicenses;
            _emailService = emailService;
            _parentProduct = parentProduct;
            LoadClientInfo();
            LoadCommands();
            _selectedProblemApp = CurrentProduct.Name;
            _currentTemplate = HelpSupportTemplate.Main;
        }

        private void LoadCommands()
        {
            GoBackCommand = new RelayCommand(GoBack);
            ContactSupportCommand = new RelayCommand(OpenSupportForm);
            BackToHelpMainCommand = new RelayCommand(GoBackToMainHelpWindow);
            // The second delegate decides whether the send command is enabled.
            SendHelpRequestCommand = new RelayCommandWithRS(SendHelpAndSupportRequest, CanSendHelpRequest);
            OpenLinkCommand = new RelayCommand<string>(OpenLink);
        }

        private void OpenLink(string link)
        {
            HttpLinkLauncher.OpenLink(link);
        }


        /// <summary>
        /// Requires non-blank first name, surname, company, email and message, a chosen issue type
        /// and problem app, and a live server connection. For email it only checks that the field
        /// is not blank. The format check lives in the indexer below. The connection test runs
        /// last, so it is reached only when every field is filled.
        /// </summary>
        private bool CanSendHelpRequest(object obj)
        {
            return !string.IsNullOrWhiteSpace(ClientInfo.Firstname) &&
                !string.IsNullOrWhiteSpace(ClientInfo.Surname) &&
                !string.IsNullOrWhiteSpace(ClientInfo.Company) &&
                !string.IsNullOrWhiteSpace(ClientInfo.Email) &&
                !string.IsNullOrWhiteSpace(UserMessage) &&
                !string.IsNullOrEmpty(SelectedIssueType) &&
                !string.IsNullOrEmpty(SelectedProblemApp) &&
                InternetConnectionService.ServerConnectionAvailable();
        }
        /// <summary>
        /// Builds the request from the current form state and posts it synchronously through the
        /// email service, disposing the response afterwards. The outcome picks the next screen. A
        /// null response or any status other than OK keeps the form open and shows a translated
        /// failure message. OK switches to the sent confirmation template.
        /// </summary>
        private void SendHelpAndSupportRequest(object obj)
        {
            SupportRequestModel supportRequest = new SupportRequestModel(ClientInfo, UserMessage, SelectedIssueType, SelectedProblemApp, _allActiveLicenses);

            // The captions and messages are translated, and the second argument is the fallback
            // text.
            string messageCaption = MuiHelper.TranslateText("labelTOOLS4BIMDock", "TOOLS 4 BIM Dock");
            string messageSucceded = MuiHelper.TranslateText("messageEmailSent", "Email was succesfully sent.");
            string messageFailed = MuiHelper.TranslateText("messageEmailError", "Something went wrong.\nCould not send email.");

            string vendor = ThemeManager.GetVendorValue();
            string emailUrl = ThemeManager.GetSupportRequestUrl();

            MessageService modalContentService = new MessageService();
            WebResponseReader webResponseReader = new WebResponseReader();
            LoggerInternal.WriteLine($"Sending support email");

            // The using block disposes the response on every path, including the early return on
            // null.
            using (var webResponse = _emailService.SendEmail(emailUrl, supportRequest.GetRequestFormat()))
            {
                if (webResponse == null)
                {
                    LoggerInternal.WriteLine($"Help support response is null");
                    modalContentService.ShowMessage(messageFailed, messageCaption);
                    return;
                }
                // Only HTTP 200 counts as success. For example, a 201 or a 500 both take the
                // failure branch and are logged with their status code.
                if (webResponse.StatusCode == HttpStatusCode.OK)
                {
                    string mesageRes = webResponseReader.ReadResponseMessage(webResponse);
                    CurrentViewTemplate = HelpSupportTemplate.HelpSupportRequestSent;
                }
                else
                {
                    LoggerInternal.WriteLine($"Help support response is not null. Response StatusCode is - {webResponse.StatusCode}");
                    modalContentService.ShowMessage(messageFailed, messageCaption);
                }

            }
        }

        private void GoBackToMainHelpWindow(object obj)
        {
            CurrentViewTemplate = HelpSupportTemplate.Main;
        }

        private void OpenSupportForm(object obj)
        {
            CurrentViewTemplate = HelpSupportTemplate.HelpSupportForm;
        }

        /// <summary>
        /// Where back leads depends on the template and on whether a product is set. On the
        /// overview or the sent confirmation with no product, it publishes a request to open the
        /// apps list. With a product, it opens the product detail view for the parent bundle if one
        /// was given, otherwise for the current product. On the form, it returns to the overview.
        /// Any other template does nothing.
        /// </summary>
        private void GoBack(object obj)
        {
            // If we are inside of the Apps list view:
            if (CurrentViewTemplate == HelpSupportTemplate.Main || CurrentViewTemplate == HelpSupportTemplate.HelpSupportRequestSent)
            {
                // If we are inside of Help Overview form 
                if (CurrentProduct == null) // Help Overview is always opened with product = null.
                {
                    // Close the help window
                    _eventAggregator.GetEvent<OpenViewEvent>().Publish(new OpenViewEventArgs { ViewModelType = typeof(AppsViewModel) });
                    return;
                }
            }

            // If we are inside of the Apps list view or Help support request finished view
            if (CurrentViewTemplate == HelpSupportTemplate.Main || CurrentViewTemplate == HelpSupportTemplate.HelpSupportRequestSent)
            {
                // For example, an app opened from a bundle has a non-null parent, so back shows
                // the bundle's detail page instead of the app's.
                ProductModel product = CurrentProduct;
                // If we are inside help support for individual app: open Help support for bundle. 
                if (_parentProduct != null)
                {
                    product = _parentProduct;
                }

                // Go back to product detail view
                _eventAggregator.GetEvent<OpenViewEvent>().Publish(new OpenViewEventArgs { ViewModelType = typeof(ProductDetailViewModel), Pack = product });
                return;
            }

            if (CurrentViewTemplate == HelpSupportTemplate.HelpSupportForm)
            {
                CurrentViewTemplate = HelpSupportTemplate.Main;
                return;
            }
        }





        /// <summary>
        /// Replaces a missing stored ClientInfo with an empty model, so the field proxies and
        /// CanSendHelpRequest never dereference null. The value is set through the property, so a
        /// change notification is raised.
        /// </summary>
        private void LoadClientInfo()
        {
            _clientInfoProvider = ClientInfoProvider.ConstructRepository();
            ClientInfoProvider infoProvider = _clientInfoProvider.Load();

            if (infoProvider.ClientInfo != null)
            {
                ClientInfo = infoProvider.ClientInfo;
            }
            else
            {
                ClientInfo = new ClientInfoModel();
            }
        }

        /// <summary>
        /// Records, per column name, whether the indexer last returned a message for it. Only
        /// columns the indexer has been asked about appear here.
        /// </summary>
        private Dictionary<string, bool> errors = new Dictionary<string, bool>();

        /// <summary>
        /// Always null, so there is never an object-level error message.
        /// </summary>
        public string Error => null;

        /// <summary>
        /// Returns a translated message for an invalid field, or null when it is valid, and records
        /// the outcome in errors. The name fields, company and message must not be blank. Email
        /// must pass EmailValidationUtils. For example, asking for "LastName" while it is "  "
        /// returns the required-field text and stores true. Column names outside the switch always
        /// return null and store false.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string res = null;
                string messageBlankField = MuiHelper.TranslateText("labelRequiredField", "Required field");
                switch (columnName)
                {
                    case nameof(FirstName):
                        res = !string.IsNullOrWhiteSpace(FirstName) ? null : messageBlankField;
                        break;
                    case nameof(LastName):
                        res = !string.IsNullOrWhiteSpace(LastName) ? null : messageBlankField;
                        break;
                    case nameof(Email):
                        res = EmailValidationUtils.IsValidEmail(Email) ? null : MuiHelper.TranslateText("messageEnterValidEmail", "Enter valid email");
                        break;

                    case nameof(Company):
                        res = !string.IsNullOrWhiteSpace(Company) ? null : messageBlankField;
                        break;
                    case nameof(UserMessage):
                        res = !string.IsNullOrWhiteSpace(UserMessage) ? null : messageBlankField;
                        break;

                }

                // This updates the existing entry or adds a new one, so asking about the same
                // column again overwrites its previous outcome.
                if (errors.ContainsKey(columnName))
                    errors[columnName] = (res != null);
                else errors.Add(columnName, (res != null));

                return res;
            }
        }
        /// <summary>
        /// True only for a non-empty value equal to Email under ordinary string equality. Any
        /// exception yields false.
        /// </summary>
        private bool IsValidConfirmedEmail(string confirmedEmail)
        {
            try
            {
                return (!string.IsNullOrEmpty(confirmedEmail)) && confirmedEmail == Email;
            }
            catch (System.Exception exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True when any recorded column last failed validation. It reflects only the columns the
        /// indexer has checked, so an untouched form reports false. Any exception also yields
        /// false.
        /// </summary>
        public bool HasErrorsLocal()
        {
            try
            {
                return errors.Values.Any((bool x) => x == true);
            }
            catch
            { }
            return false;
        }
    }
}
