/*
 * Holds the browser's shared settings: file and folder names, grid column names, search and
 * category captions, row colours and paths, plus helpers that map parameter names to caption keys
 * and pick a subcategories file. Most values are static fields set in textual order when the class
 * is first touched. Many come from Localization.GetString, so they keep the language active at
 * that moment. libraryPath reads CurrentComponent.InstalledComponent, so initialising this class
 * also runs the component and package lookups, and a failure there makes every later use of this
 * class throw TypeInitializationException.
 */
using System;

using Autodesk.Revit.DB;

using Ac.Mui;
using BelvaTro.Revit.SmartBrowser.Properties;
using BraveNo.Utilities;

using StringDictionary = System.Collections.Generic.Dictionary<string, string>;

namespace BelvaTro.Revit.SmartBrowser
{
    public class SBGlobalConstants
    {
		#region // Constants

		// XML Version

		public static string XML_Version = "5.0";

		// directory structure

        public static string File_SavedJobs = "SavedJobs.xml";
		/// <summary>
		/// A const, so its value is compiled into each caller and changing it needs callers
		/// rebuilt, unlike the static file names around it.
		/// </summary>
		public const string File_FamilyBrowserConfigurationSettings = "FamilyBrowserConfigurationSettings.xml";

		/// <summary>
		/// Folder names are relative and are joined onto a base folder elsewhere.
		/// </summary>
		public static string Folder_MultiConfig = "MF";
		/// <summary>
		/// The sort-filter folder sits inside the multi-config folder, but its text repeats "MF"
		/// rather than building on Folder_MultiConfig, so changing one does not change the other.
		/// </summary>
		public static string Folder_SortFilter = "MF\\_SFS";
		public static string Folder_History = "History";

		/// <summary>
		/// These copy the values above once at initialisation, which needs those lines to come
		/// first; later assignments to the source fields do not carry over into these.
		/// </summary>
		public static string Folder_CurrentMultiConfig = Folder_MultiConfig;
		public static string Folder_CurrentSortFilter = Folder_SortFilter;

		/// <summary>
		/// Name of the file to keep all the runing data file names
		/// </summary>
		public const string File_FamiliesXML = "FamilyParameters.xml";

		/// <summary>
		/// xml file full name - stores the subCategories from the Revit project
		/// </summary>
		public const string File_SelectedParametersSubCategoryDataFile = "SubCategorySelectedParameters.xml";

		/// <summary>
		/// xml file full name - stores the subCategories from the xml file to create
		/// </summary>
		public const string File_SelectedParametersSharedParameterCreationDataFile = "SharedParameterCreationSelectedParameters.xml";

		/// <summary>
		/// xml file full name - stores configuration data used by the subcategories windows
		/// </summary>
		public const string File_SubCategoryDataConfigurationDataFile = "_SubCategoryConfigurationData.xml";

		/// <summary>
		/// xml file full name - stores configuration data used by the SharedParameeter Creation windows
		/// </summary>
		public const string File_SharedParameterCreationConfigurationDataFile = "_SharedParameterCreationConfigurationData.xml";

		/// <summary>
		/// Static rather than const, so this temporary file name can be reassigned while running.
		/// </summary>
		public static string File_SelectedParametersTMP = "tmpSelectedParameters.xml";

		/// <summary>
		/// xml file full name - stores the file names of the created (rfa) parameters - the field TemporaryShared file is null
		/// </summary>
		public const string File_SharedParametersSelectedRowsFile = "CreatedSharedParametersFile.xml";

		/// <summary>
		/// sub categories selection from external file name
		/// </summary>
		public const string File_DataLoadConfigurationFile = "SubCategoriesConfiguration.xml";

		/// <summary>
		/// XML File generic data load configuration for sub categories
		/// </summary>
		public const string File_XMLDataLoadConfigurationFile = "XMLDataLoadConfiguration.xml";

		/// <summary>
		/// XML File generic data load configuration for Companies
		/// </summary>
		public const string File_XMLDataLoadConfigurationCompanyFile = "XMLCompanyDataLoadConfiguration.xml";

		/// <summary>
		/// location to export all the xml files generated
		/// </summary>
		public const string File_XMLDataLocationFile = "XMLDataLocationFile.xml";

		/// <summary>
		/// options file name
		/// </summary>
		public const string File_BrowserOptionsFormSetting = "BrowserOptionsFormSettings.xml";

		/// <summary>
		/// shared parameters git locations
		/// </summary>
		public const string File_SharedParametersLocationsFile = "SharedParametersLocationsConfigurationFile.xml";

		/// <summary>
		/// configuration file that is a part of this project ... just to load the window grid columns
		/// </summary>
		public const string File_GeneralConfigurationFile = "GeneralConfigurationFile.xml";

		/// <summary>
		/// stores the username, password and store credentials flag used on smart search window
		/// </summary>
		public const string File_UserCredentialsFile = "UserCredentials.xml";

		/// <summary>
		/// template project file used for loading families
		/// </summary>
		public const string File_templatefile = "tmpForLoading.rvt";

		/// <summary>
		/// temporary shared parameters file -used only for checking but not saved in the XML - when you browse and select a sub category and click Define Shared Parameters is created this file
		/// </summary>
		public static string File_temporarySharedParametersFile = "tmp_sharedParameters.txt";

		/// <summary>
		/// used on the last step to rename Type and parameter of Configuration files
		/// </summary>
		public static string File_RenameConfigurations = "RenameConfiguration.xml";

		#endregion
		#region // Constants for reading configuration file

		/// <summary>
		/// Kept as a const, so its text is compiled into callers.
		/// </summary>
		public const string treeChildEmpty = "<Empty>";
		/// <summary>
		/// Both web strings are bases, not full addresses; the second ends with an open query
		/// value, so callers append a value to it.
		/// </summary>
		public const string ImageLocation = "http://www.cgtrader.com/out/pictures/master/1/";
		public const string ItemToByLink = "http://www.cgtrader.com/index.php?cl=details&anid=";
		public const string treeRootFamiliesWeb = "CGTRADER Families";

		/// <summary>
		/// The ForRead value differs from the plain one in case and by its th tags, so the two
		/// cannot stand in for each other.
		/// </summary>
		public const string htmlInnerText_Type = "Type";
		public const string htmlInnerText_TypeForRead = "<th>type</th>";
		public const string htmlAlignLeft = "left";
		public const string htmlAlignCenter = "center";
		/// <summary>
		/// Element names for header and data table cells.
		/// </summary>
		public const string htmlTh = "th";
		public const string htmlTd = "td";
		
		#endregion
		#region // Columns Names
		

		/// <summary>
		/// These AGA names are fixed keys, not localized, so they stay the same in every language.
		/// </summary>
		public static string ColumnName_GUID = "AGAGUID";
		public static string ColumnName_AGAOriginalFamily = "AGAOriginalFamily";
		public static string ColumnName_AGACurrentFamilyTypeInfo = "AGACurrentFamily";
		public static string ColumnName_AGAoType = "AGAoType";
		public static string ColumnName_AGAFamilyParameters = "AGAFamilyParameters";
		
		public static string ColumnName_ParametrName = "ParameterName";
		public static string ColumnName_FullPath = "FullPath";
		public static string ColumnName_PngPath = "PngPath";
		public static string ColumnName_DwfxPath = "DwfxPath";
		public static string ColumnName_Path = "Path";
		public static string ColumnName_Category = "Category";
		public static string ColumnName_FamilyName = "Family";
		public static string ColumnName_InsertType = "InsertType";
		public static string ColumnName_UnitSystem = "UnitSystem";
		/// <summary>
		/// Fetched from Revit for the OmniClass description parameter, so the Revit API must be
		/// loaded when this class initialises, and the text follows Revit's language.
		/// </summary>
		public static string ColumnName_OmniClassTitle = LabelUtils.GetLabelFor(BuiltInParameter.OMNICLASS_DESCRIPTION);
		public static string ColumnName_TypeName = "Type";
		public static string ColumnName_Select = "Select";
		/// <summary>
		/// Some names in this group are localized when the class initialises and some are fixed
		/// text; only the fixed ones stay the same across languages.
		/// </summary>
		public static string ColumnName_OriginalFileName = Localization.GetString("column_OriginalFileName");
		public static string ColumnName_JobName = "Job Name";
		public static string ColumnName_Name = Localization.GetString("column_Name");
		public static string ColumnName_JobFolder = "JobFolder";
		public static string ColumnName_OriginailFilePath = "OriginalFilePath";
		public static string ColumnName_ModificationRunDate = Localization.GetString("column_ModificationRunDate");
		public static string ColumnName_Date = Localization.GetString("column_Date");
		public static string ColumnName_SavedJob = "SavedJobObject";
		/// <summary>
		/// Same text as ColumnName_FullPath, so both name one column.
		/// </summary>
		public static string ColumnName_FullPathSort = "FullPath";
		public static string ColumnName_ValueSort = "Value";
		public static string ColumnName_FilesSort = "Files";

		/// <summary>
		/// No member has value 0, so a default or uninitialised SynchronizationStatus matches none
		/// of them.
		/// </summary>
		public enum SynchronizationStatus
		{
			NewFiles = 1,
			UpdatedFiles = 2,
			/// <summary>
			/// 3 equals NewFiles | UpdatedFiles (1 | 2), though the enum has no Flags attribute.
			/// </summary>
			NewAndUpdatedFiles = 3,
			NoModifications = 4
		};



		/// <summary>
		/// FromArgb with three arguments sets alpha to 255, so every colour here is fully opaque;
		/// the fields are static, so a colour can be replaced at runtime.
		/// </summary>
		public static System.Drawing.Color Color_sharedParameter		= System.Drawing.Color.FromArgb(155, 211, 221);
		public static System.Drawing.Color Color_newSharedParameter		= System.Drawing.Color.FromArgb( 38, 196, 198);
		public static System.Drawing.Color Color_newParameter			= System.Drawing.Color.FromArgb(181, 223, 159);
		public static System.Drawing.Color Color_missingParameter		= System.Drawing.Color.FromArgb(240, 142, 142);
		public static System.Drawing.Color Color_typeParameter			= System.Drawing.Color.FromArgb(223, 198, 168);
		public static System.Drawing.Color Color_FamilyParameter		= System.Drawing.Color.FromArgb(180, 130, 70);
		public static System.Drawing.Color Color_instanceParameter		= System.Drawing.Color.FromArgb(255, 255, 255);
		public static System.Drawing.Color Color_noParameter			= System.Drawing.Color.FromArgb(135, 135, 135);
		public static System.Drawing.Color Color_changedInstanceType	= System.Drawing.Color.FromArgb(110, 160, 140);
		public static System.Drawing.Color Color_changedGroup			= System.Drawing.Color.FromArgb(128, 128, 000);
		public static System.Drawing.Color Color_changedParameterType	= System.Drawing.Color.FromArgb( 64, 000,  64);
		public static System.Drawing.Color Color_changedBuiltInParameter= System.Drawing.Color.FromArgb(255, 128, 192);
		public static System.Drawing.Color Color_changedIsShared		= System.Drawing.Color.FromArgb(255, 230, 140);
		public static System.Drawing.Color Color_changedValue			= System.Drawing.Color.FromArgb(000, 130, 000);
		/// <summary>
		/// The only system colour in the list; the others are fixed RGB values.
		/// </summary>
		public static System.Drawing.Color Color_readOnlyValue			= System.Drawing.Color.Gray;

		public static System.Drawing.Color Color_modifiedParameter		= System.Drawing.Color.FromArgb(253, 207, 102);
		public static System.Drawing.Color Color_definedByFormula		= System.Drawing.Color.FromArgb(226, 219, 114);

		
		public static System.Drawing.Color Color_CreateSubCategories	= System.Drawing.Color.FromArgb(170, 170, 0);

		// dictionary key idicatin the value is the default
		public static string variable_IsDefault = "IsDefault";

		

		#endregion
		#region // Prefix file names

		/// <summary>
		/// sp_ and _sp, and sg_ and _sg, differ only in where the underscore sits, so each must be
		/// used as its own string.
		/// </summary>
		public static string Prefix_sp_ = "sp_";
		public static string Prefix_sg_ = "sg_";
		public static string Prefix_grouping_ = "grouping_";
		public static string Prefix__sp = "_sp";
		public static string Prefix__sg = "_sg";
		public static string Prefix__sfs = "_sfs";

		#endregion
		#region // Initial Directory for Save

		/// <summary>
		/// Maps a grid parameter name to its localized caption, ignoring case: "LineWeight" lowers
		/// to "lineweight" and returns the text for key globalCaptionLineWeight. Any other name,
		/// such as "Foo", comes back unchanged with its case kept. A null name throws on ToLower.
		/// </summary>
		internal static string GetColumnName(string parameterName)
		{
			switch (parameterName.ToLower())
			{
				case "categoryname":
					return Localization.GetString("globalCaptionCategoryName");

				case "subcategoryname":
					return Localization.GetString("globalCaptionSubCategoryName");

				case "lineweight":
					return Localization.GetString("globalCaptionLineWeight");

				case "iscuttable":
					return Localization.GetString("globalCaptionIsCuttable");

				case "lineweightforcut":
					return Localization.GetString("globalCaptionLineWeightForCut");

				case "linecolor":
					return Localization.GetString("globalCaptionLineColor");

				case "material":
					return Localization.GetString("globalCaptionMaterial");

				case "selected":
					return Localization.GetString("globalCaptionSelected");

				default:
					return parameterName;
			}

		}

        /// <summary>
        /// Same mapping as GetColumnName, but returns the resource key itself rather than its text,
        /// so the result is the same in every language; GettxtName reverses it.
        /// </summary>
        internal static string GetGlobalCaptionName(string parameterName)
		{
			switch (parameterName.ToLower())
			{
				case "categoryname":
					return "globalCaptionCategoryName";

				case "subcategoryname":
					return "globalCaptionSubCategoryName";

				case "lineweight":
					return "globalCaptionLineWeight";

				case "iscuttable":
					return "globalCaptionIsCuttable";

				case "lineweightforcut":
					return "globalCaptionLineWeightForCut";

				case "linecolor":
					return "globalCaptionLineColor";

				case "material":
					return "globalCaptionMaterial";

				case "selected":
					return "globalCaptionSelected";

				default:
					return parameterName;
			}

		}

		/// <summary>
		/// Reverses GetGlobalCaptionName: a key such as "globalCaptionLineWeight", in any case,
		/// returns "LineWeight", the text of txtLineWeight. So
		/// GettxtName(GetGlobalCaptionName("lineweight")) gives "LineWeight", normalising the case.
		/// Unknown input comes back unchanged.
		/// </summary>
		internal static string GettxtName(string parameterName)
		{
			switch (parameterName.ToLower())
			{
				case "globalcaptioncategoryname":
					return "CategoryName";

				case "globalcaptionsubcategoryname":
					return "SubCategoryName";

				case "globalcaptionlineweight":
					return "LineWeight";

				case "globalcaptioniscuttable":
					return "IsCuttable";

				case "globalcaptionlineweightforcut":
					return "LineWeightForCut";

				case "globalcaptionlinecolor":
					return "LineColor";

				case "globalcaptionmaterial":
					return "Material";

				case "globalcaptionselected":
					return "Selected";

				default:
					return parameterName;
			}

		}

		/// <summary>
		/// Per-user product folder, built from two resource strings when the class initialises.
		/// </summary>
		public static string InitialDirectory = BraveNo.Utilities.AppDomainUtils.ApplicationData.GetFolderPath(Properties.Resources.ApplicationData_ProductC70, Properties.Resources.ApplicationData_SubProductC70);

		/// <summary>
		/// Fixed text, not localized, unlike the captions further down.
		/// </summary>
		public static string ParameterName_Manufacturer = "Manufacturer";
		public static string ParameterName_Version = "SmartRevit_Versie";
		public static string ParameterValue_Version = "2012.1";
		public static string ParameterName_UpdateDate = "Datum_Gewijzigd";

		#endregion
		#region // Column Names for Grid

		/// <summary>
		/// Internal grid column names; their text equals what GettxtName returns, so keys map back
		/// onto these columns.
		/// </summary>
		public static string txtCategoryName = "CategoryName";
		public static string txtSubCategoryName = "SubCategoryName";
		public static string txtLineWeight = "LineWeight";
		public static string txtIsCuttable = "IsCuttable";
		public static string txtLineColor = "LineColor";
		public static string txtMaterial = "Material";
		public static string txtSelected = "Selected";
		public static string txtLineWeightForCut = "LineWeightForCut";
		/// <summary>
		/// Localized once at initialisation with the same keys GetColumnName uses, rather than
		/// fetched on each call.
		/// </summary>
		public static string ColumnHeaderName_CategoryName = Ac.Mui.Localization.GetString("globalCaptionCategoryName");
		public static string ColumnHeaderName_Selected = Ac.Mui.Localization.GetString("globalCaptionSelected");

		#endregion
		#region // Root Description for Tree (Families and Web Families)

		public static string treeRootFamilies = Localization.GetString("globalCaptionCatalogFamilies");
		#endregion
		#region // Description of items on the grid
		
		/// <summary>
		//// column with file name formatted as some description of the browser
		/// </summary>
        public static string FamilyName                  = Localization.GetString("comboBoxItemSearchFamilyName");
        /// <summary>
        /// Search field and operator captions, each read once from Localization when the class
        /// initialises; later language changes do not update them.
        /// </summary>
        public static string FamilyType                  = Localization.GetString("comboBoxItemSearchFamilyType");
        public static string ParameterName               = Localization.GetString("comboBoxItemSearchParameterName");
        public static string ParameterValue              = Localization.GetString("comboBoxItemSearchParameterValue");
        /// <summary>
        /// VersionValue and ColumnName_Version use the same key, so they hold the same text.
        /// </summary>
        public static string VersionValue                = Localization.GetString("columnHeaderVersion");
        public static string equals                      = Localization.GetString("comboBoxItemSearchEquals"               );
        public static string doesNotEqual                = Localization.GetString("comboBoxItemSearchDoesNotEqual"         );
        public static string isGreaterThan               = Localization.GetString("comboBoxItemSearchIsGreaterThan"        );
        public static string isGreaterThanOrEqualsTo     = Localization.GetString("comboBoxItemSearchIsGreaterThanOrEqualsTo");
        public static string isLessThan                  = Localization.GetString("comboBoxItemSearchIsLessThan"           );
        public static string isLessThanOrEqualsTo        = Localization.GetString("comboBoxItemSearchIsLessThanOrEqualsTo" );
        public static string contains                    = Localization.GetString("comboBoxItemSearchContains"             );
        public static string doesNotContain              = Localization.GetString("comboBoxItemSearchDoesNotContain"       );
        public static string beginsWith                  = Localization.GetString("comboBoxItemSearchBeginsWith"           );
        public static string doesNotBeginWith            = Localization.GetString("comboBoxItemSearchDoesNotBeginWith"     );
        public static string endsWith                    = Localization.GetString("comboBoxItemSearchEndsWith"             );
        public static string doesNotEndWith              = Localization.GetString("comboBoxItemSearchDoesNotEndWith"       );
        public static string ColumnName_Version          = Localization.GetString("columnHeaderVersion"                    );
        public static string ColumnName_Price            = Localization.GetString("comboBoxItemSearchPrice"                );
        public static string ColumnName_Description      = Localization.GetString("labelDescription"                       );
        public static string ColumnName_Seller           = Localization.GetString("columnHeaderSeller"                     );
        public static string ColumnName_Manufacturer     = Localization.GetString("labelManufacturer"                      );

		#endregion
		#region // Description of Product Category
        /// <summary>
        /// Product category captions, localized once like the search captions above.
        /// </summary>
        public static string AllCategories               = Localization.GetString("comboBoxItemAllCategories"              );
        public static string SmartModelling              = Localization.GetString("comboBoxItemSmartModelling"             );
        public static string FastDocumentation           = Localization.GetString("comboBoxItemFastDocumentation"          );
        public static string BimTreeManager              = Localization.GetString("comboBoxItemBimTreeManager"             );
        public static string SmartAssemblies             = Localization.GetString("comboBoxItemSmartAssemblies"            );
        public static string CutOpeningPro               = Localization.GetString("comboBoxItemCutOpeningPro"              );
        public static string SustainableDesign           = Localization.GetString("comboBoxItemSustainableDesign"          );
		public static string WoodFraming				 = Localization.GetString("comboBoxItemWoodFraming"				   );
		public static string MEPEngineeringPro			 = Localization.GetString("comboBoxItemMEPEngineeringPro"		   );
		public static string SmartBrowserPro			 = Localization.GetString("comboBoxItemSmartBrowserPro"			   );

        #endregion
		#region Metric Template Content

		/// <summary>
		/// Folder name joined onto the installed library location to form libraryPath.
		/// </summary>
		public static string libraryName = "Metric";

		/// <summary>
		/// Reads CurrentComponent.InstalledComponent, which runs CurrentComponent's static
		/// constructor and, through it, CurrentPackage's; if either throws, this class fails to
		/// initialise.
		/// </summary>
		public static string libraryPath = System.IO.Path.Combine(BraveNo.Revit.Extentions.Utilities.LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent), libraryName);

		/// <summary>
		/// This must stay below libraryPath, which it reads, and the file name matches File_templatefile.
		/// </summary>
		public static string FilePath_RfaTemplate = System.IO.Path.Combine(libraryPath, "tmpForLoading.rvt");

		/// <summary>
		/// The per-user roaming application data folder from the system, not a product subfolder;
		/// folderPath starts as the same string.
		/// </summary>
		public static string ApplicationDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
		public static string folderPath = ApplicationDataPath;

		/// <summary>
		/// Uses a literal file name equal to File_templatefile, so the two must change together.
		/// </summary>
		public static string fullPathTemplateToCopy = BraveNo.Utilities.AppDomainUtils.ApplicationData.GetFilePath("tmpForLoading.rvt");

		/// <summary>
		/// Log file path built by ApplicationData.GetFilePath from a resource name.
		/// </summary>
		public static string logFile = BraveNo.Utilities.AppDomainUtils.ApplicationData.GetFilePath(Resources.SmartBrowser_LogFile);

        #endregion

        /// <summary>
        /// Returns a file name, not a path, for the caller to join with directory. It gives
        /// "SubCategories.nl.txt" when the location id is 176 or the two-letter language code is
        /// "nl" and that file exists in directory, else "SubCategories.txt". Example: language nl
        /// with the file present gives the nl name; with it missing, the default.
        /// </summary>
        public static string GetSubcategoriesFileNameByRegionalSettings(string directory)
        {
			string val = "SubCategories.txt";

			// Any failure in the region lookups or the file check is swallowed and leaves the
			// default name.
			try
            {
				int geoID = BraveNo.Utilities.RegionalUtilsHelper.GetMachineCurrentLocationGeoID();

				string languageSet = BraveNo.Utilities.RegionUtils.GetCurrentCultureInfoTwoLettersForLanguageSet();

				// The inner if has no braces and belongs to this one, so the existence check runs
				// only when a condition here holds.
				if (geoID == 176 || languageSet == "nl")
					if (BraveNo.Utilities.InputOutputUtilities.FileExists(System.IO.Path.Combine(directory, "SubCategories.nl.txt")))
						val = "SubCategories.nl.txt";
			}
			catch
            {}

            return val;
		}
    

		/// <summary>
		/// The outside program to start: the one the environment variable names, else the default
		/// beside this assembly.
		/// </summary>
		internal static string ExternalProgram(string setting, string defaultPath)
		{
			// GetEnvironmentVariable returns null when the variable is unset.
			string path = Environment.GetEnvironmentVariable(setting);
			// Only null and empty fall back: a value of spaces is returned as is, and neither path
			// is checked for existence. Example: an unset setting gives defaultPath.
			return string.IsNullOrEmpty(path) ? defaultPath : path;
		}
    }
}
