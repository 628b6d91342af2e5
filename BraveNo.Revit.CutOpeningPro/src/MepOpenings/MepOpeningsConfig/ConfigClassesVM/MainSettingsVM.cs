/*
 * Bindable general settings for the MEP openings configuration: use of modeless dialogs, a check
 * for cutting elements, the shared parameters file path and three parameter descriptors. The
 * shared parameters path falls back to a default file in the application data folder whenever it
 * is blank. A browse command lets the user replace that path through a TXT file dialog. Commands
 * are created on first access, and their can-execute test never disables them. Only public
 * properties without XmlIgnore reach the XML settings file, so the commands, the notification flag
 * and the parameter descriptors stay out of it.
 */
using BraveNo.CollectionExtensions;
using BraveNo.Revit.CutOpeningPro;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Revit.WPFStyles.Base;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Contexts;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Windows.Forms;
using BraveNo.ElementExtentions;
using BraveNo.Utilities;
using AppDomainUtils = BraveNo.Utilities.AppDomainUtils;



// Ignore Spelling: Vm Param Res


namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM
{
    [XmlType("MainSettings")]
    public class MainSettingsVM : BindableBase
    {
        private bool _showNotificationCircle;
        private bool _useModelessDialogs =true;
        private bool _checkCuttingElementsPresence;
        private string _sharedParametersPath="";
        private ParameterInfoBase _markParameter;
        private ParameterInfoBase _shapeParameter;
        private ParameterInfoBase _elevationParameter;
        [XmlIgnore]
        private ICommand _selectParameter;
        [XmlIgnore]
        private ICommand _BrowseForSharedParametersFile;

        [XmlIgnore]
        public bool ShowNotificationCircle
        {
            get => _showNotificationCircle;
            set => SetProperty(ref _showNotificationCircle, value);
        }

        public bool UseModelessDialogs
        {
            get =>_useModelessDialogs;
            set => SetProperty(ref _useModelessDialogs , value );
        }

        public bool CheckCuttingElementsPresence
        {
            get => _checkCuttingElementsPresence;
            set => SetProperty(ref _checkCuttingElementsPresence, value);
        }

        public string SharedParametersPath
        {
            get 
            { 
                // A null, empty or whitespace path is replaced with the default shared parameters
                // file name and stored in the field, so later reads and serialization see that
                // resolved path instead of a blank one.
                if (string.IsNullOrWhiteSpace(_sharedParametersPath) ) 
                { 
                    _sharedParametersPath = AppDomainUtils.ApplicationData.GetFileName(GlobalParametersOpenings.File_T4R_Cut_Opening_SharedParameters, false); 
                } 
                return _sharedParametersPath; 
            }
            set => SetProperty(ref _sharedParametersPath , value );
        }

        /// <summary>
        /// XmlIgnore sits alongside XmlElement, so XmlSerializer skips this property and the
        /// element name goes unused; the same holds for ShapeParameter and ElevationParameter.
        /// </summary>
        [XmlElement("MarkParameter")]
        [XmlIgnore]
        public ParameterInfoBase MarkParameter
        {
            get => _markParameter;
            set => SetProperty(ref _markParameter, value);
        }

        [XmlIgnore]
        [XmlElement("ShapeParameter")]
        public ParameterInfoBase ShapeParameter
        {
            get => _shapeParameter;
            set => SetProperty(ref _shapeParameter, value);
        }

        [XmlElement("ElevationParameter")]
        [XmlIgnore]
        public ParameterInfoBase ElevationParameter
        {
            get => _elevationParameter;
            set => SetProperty(ref _elevationParameter, value);
        }
       

        public MainSettingsVM() {            
        
        }




        [XmlIgnore]
        public ICommand SelectParameter
        {
            get
            {
                // The command is created once on first read and then reused. Its can-execute test
                // always returns true, and the setter can swap in a different command.
                if (_selectParameter == null)
                {
                    _selectParameter = new RelayCommandWithRS(param => InvokeParameterSelection(param), param => true);
                }
                return _selectParameter;
            }
            set
            {
                _selectParameter = value;
            }
        }



        public void InvokeParameterSelection(object parameters)
        {
        }

        [XmlIgnore]
        public ICommand BrowseForSharedParametersFile
        {
            get
            {
                if (_BrowseForSharedParametersFile == null)
                {
                    _BrowseForSharedParametersFile = new RelayCommandWithRS(param => InvokeBrowseForSharedParametersFile(), param => true);
                }
                return _BrowseForSharedParametersFile;
            }
            set
            {
                _BrowseForSharedParametersFile = value;
            }
        }

        public void InvokeBrowseForSharedParametersFile()
        {
            try
            {
                // The dialog starts from the backing field rather than the property, so a path
                // that has never been read is not defaulted first. Any exception leaves the
                // existing path unchanged.
                SharedParametersPath = BraveNo.Revit.Extentions.Utilities.BrowseUtilities.BrowseForFilePath(_sharedParametersPath, "TXT files (*.txt)|*.txt", false, true );
            }
            catch { }
        }

               


    }
}
