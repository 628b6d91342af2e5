/*
 * Manages the cut-opening configurations shown in a tree configuration window: it loads
 * configuration files from a folder, lists them in the form's combo box, and saves, copies,
 * renames or deletes them on button clicks. The folder comes from a path setting stored in
 * PathConfiguration.xml, or from the application data "Configurations" folder when that setting is
 * blank or cannot be read. The constructor builds the repository and list, wires buttons according
 * to the FormState, selects an entry, and then binds the form through RefreshControls. Each edit
 * handler writes to disk and then calls Reload, which re-reads the folder and reselects the entry
 * named by _defaultConfigName. The _refresh flag lets Reload change the list without the selection
 * handler rebinding the form.
 */
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryPath.Model;
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryPath.ModelView;
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryPath.View;
using BraveNo.CommonControls.UI.TreeConfiguration.Configuration;
using BraveNo.CommonControls.UI.TreeConfiguration.Classes;
using BraveNo.Global;
using BraveNo.Repository.Configuration;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Utilities;
using BraveNo.Utilities.AppDomainUtils;
using BraveNo.Utilities.SerializationUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig
{
    /// <summary>
    /// Holds the repository for the current folder and ties the combo box selection to the window's
    /// bound configuration; the combo box, the window, the folder path and the default name used
    /// here are not declared in this class.
    /// </summary>
    public class ConfigManagerCutOpening : ConfigManagerBase, IConfigManagerVM<ConfigurationTreeWindowVM>
    {
        /// <summary>
        /// Decides which buttons are wired and enabled: Edit gets the full set, ReadOnly disables
        /// saving and shows Close, and any other state keeps only Save active.
        /// </summary>
        FormState _formState;
        /// <summary>
        /// Replaced whenever the user picks a different configuration folder, so handlers must
        /// always read it from this field rather than keep a copy.
        /// </summary>
        ConfigurationFilesRepositorySimple<ConfigurationVM> _repository;
        /// <summary>
        /// While false, ComboBox_SelectionChanged skips rebinding the form; Reload lowers it around
        /// its own list and selection changes and always sets it back to true.
        /// </summary>
        bool _refresh = true;
        /// <summary>
        /// The initial configuration, when given, wins over the repository default as the selected
        /// entry, and its name becomes the default name that Reload later reselects.
        /// </summary>
        public ConfigManagerCutOpening(BraveNo.CommonControls.UI.TreeConfiguration.TreeConfigMainWindow form,
            Autodesk.Revit.DB.Document doc, ConfigurationVM initialConfig, FormState formState) : base(doc, form)
        {
            _formState = formState;
            this.PathToConfigs = GetCOConfigurationsFolderPath();
            _repository = new ConfigurationFilesRepositorySimple<ConfigurationVM>(PathToConfigs);
            // Fresh entries loaded from the folder; the caller's object is merged into this list
            // below so the combo box holds that same instance.
            List<ConfigurationVM> configNames = _repository.GetConfigBaseInfo(false);
            if (initialConfig != null)
            {
                _defaultConfigName = initialConfig.ConfigurationName;
                // The configuration passed in from the caller is pushed into the repository. In
                // the list it replaces the loaded entry with the same name, or is appended when no
                // entry has that name, so selecting initialConfig by reference below finds the
                // same object.
                _repository.UpdateConfigs(initialConfig);
                // A null or empty list is replaced by a one-item list holding only the initial
                // configuration.
                if (!configNames.IsNullOrEmptyIList())
                {
                    for (int i = 0; i < configNames.Count; i++)
                    {
                        // Names must match exactly, including case; for example "Walls" and
                        // "walls" are treated as different entries, so the second would be
                        // appended.
                        if (configNames[i].ConfigurationName == initialConfig.ConfigurationName)
                        {
                            configNames[i] = initialConfig;
                            break;
                        }
                    }
                    // The reference check tells whether the loop above swapped in the caller's
                    // object; if no name matched, the object is appended at the end.
                    if (!configNames.Any(x => ReferenceEquals(x, initialConfig)))
                    {
                        configNames.Add(initialConfig);
                    }
                }
                else
                {
                    configNames = new List<ConfigurationVM>() { initialConfig };
                }
            }
            else
            {
                // With no initial configuration, the repository's stored default name is what
                // Reload will try to reselect.
                _defaultConfigName = _repository.DefaultConfigInfo.ConfigurationName;
            }
            cbConfigs = _form.cbConfigsA;
            // Save is wired in every state, but ReadOnly disables the button below, so only Edit
            // and the save-only state can actually save.
            _form.btSaveA.Click += new RoutedEventHandler(btSave_Click);
            if (_formState == FormState.Edit)
            {
                _form.btSaveAsA.Click += new RoutedEventHandler(btSaveAsA_Click);
                _form.btDeleteA.Click += new RoutedEventHandler(btDelete_Click);
                _form.btRenameA.Click += new RoutedEventHandler(btRename_Click);

                _form.btConfigure.Visibility = Visibility.Visible;
                _form.btConfigure.Click += new RoutedEventHandler(btConfigure_Click);

                // The selection handler is hooked only in Edit, because the combo box is disabled
                // in the other states and the selection cannot change there.
                cbConfigs.SelectionChanged += ComboBox_SelectionChanged;
            }
            else
            {
                cbConfigs.IsEnabled = false;
                if (_formState == FormState.ReadOnly)
                {
                    _form.btSaveA.IsEnabled = false;
                    _form.buttonOk.Visibility = Visibility.Collapsed;
                    _form.buttonCancel.Content = Ac.Mui.Localization.GetString("buttonClose", "Close");
                }
                _form.btSaveAsA.IsEnabled = false;
                _form.btDeleteA.IsEnabled = false;
                _form.btRenameA.IsEnabled = false;
                
            }

            
            //Add a placeholder entry when no configuration exists yet
            if (_repository.Configurations.Count() == 0)
            {
                // The placeholder name acts as a sentinel: Save routes it to Save As, and Save As
                // and Rename refuse to store it as a file name.
                ConfigurationVM defaultConfig = new ConfigurationVM();
                defaultConfig.ConfigurationName = "-- Select Configuration --";
                configNames.Add(defaultConfig);
            }


            // The placeholder check above uses the repository count, not the list length, so the
            // placeholder can sit next to an initial configuration that has no file yet.
            cbConfigs.ItemsSource = configNames;
            cbConfigs.DisplayMemberPath = "ConfigurationName";
            

            // Selection order is: a single entry is picked outright, otherwise the caller's
            // configuration, otherwise the repository default. In Edit, setting the selection here
            // already fires the selection handler.
            if (cbConfigs.Items != null && cbConfigs.Items.Count == 1)
            {
                //If only one config available - click it
                cbConfigs.SelectedIndex = 0;
            }
            else if (initialConfig != null)
            {
                cbConfigs.SelectedItem = initialConfig;
            }
            else  //We dont have initial config need to select it here
            {
                // When no default is found, nothing is selected and the form is bound to an empty
                // new configuration by GetCurentConfig.
                var defConfig = _repository.GetDefaultConfig();
                if (defConfig != null && defConfig.Item != null)
                {
                    cbConfigs.SelectedItem = defConfig.Item;
                }
            }

            // Binds the form to whatever ended up selected and sets the Delete and Rename buttons
            // for that item.
            RefreshControls();
        }

        /// <summary>
        /// Swaps the whole repository when the user moves the configuration folder; any exception
        /// is swallowed and the current list stays as it was.
        /// </summary>
        void btConfigure_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var result = InvokeConfigurePaths();
                if (result != null)
                {
                    // A null result means the dialog failed and false means it was cancelled; only
                    // true leads to reloading.
                    if (result == true)
                    {
                        string newPathToConfig = GetCOConfigurationsFolderPath();
                        // Choosing the same folder again changes nothing, so unsaved edits in the
                        // current list are kept.
                        if (this.PathToConfigs != newPathToConfig)
                        {
                            this.PathToConfigs = newPathToConfig;

                            _repository = new ConfigurationFilesRepositorySimple<ConfigurationVM>(PathToConfigs);

                            List<ConfigurationVM> configNames = _repository.GetConfigBaseInfo(false);
                            // Unlike the constructor, there is no initial configuration here, so
                            // the default name always comes from the new folder's repository.
                            _defaultConfigName = _repository.DefaultConfigInfo.ConfigurationName;
                            cbConfigs = _form.cbConfigsA;

                            if (_repository.Configurations.Count() == 0)
                            {
                                ConfigurationVM defaultConfig = new ConfigurationVM();
                                defaultConfig.ConfigurationName = "-- Select Configuration --";
                                configNames.Add(defaultConfig);
                            }


                            cbConfigs.ItemsSource = configNames;
                            cbConfigs.DisplayMemberPath = "ConfigurationName";

                            if (cbConfigs.Items != null && cbConfigs.Items.Count == 1)
                            {
                                //If only one config available - click it
                                cbConfigs.SelectedIndex = 0;
                            }
                            else
                            {
                                var defConfig = _repository.GetDefaultConfig();
                                if (defConfig != null && defConfig.Item != null)
                                {
                                    cbConfigs.SelectedItem = defConfig.Item;
                                }
                            }

                            RefreshControls();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows form where user can select path where to store Cut Opening configs
        /// </summary>
        /// <returns>null when failed, false if operation cancelled, true when operation succeeded</returns>
        static bool? InvokeConfigurePaths()
        {
            // The dialog edits the same PathConfiguration.xml repository that
            // GetCOConfigurationsFolderPath reads, so after it returns true that method gives back
            // the newly chosen folder.
            var conf_path_form = new ConfigurePathsView(new ConfigurePathsViewModel
                (ConstructCutOpeningPathsConfigurationRepository(), null), "");
            conf_path_form.Icon = new System.Windows.Media.Imaging.BitmapImage
                (new Uri("pack://application:,,,/BraveNo.Revit.CutOpeningPro;component/MepOpenings/MepOpeningsConfig/Resources/Images/FileLocation_16x16.png",
                                                          UriKind.RelativeOrAbsolute));
            conf_path_form.Title = Ac.Mui.Localization.GetString("cPathConfiguration");
            conf_path_form.groupBox1.Header = Ac.Mui.Localization.GetString("labelSelectWhereToStoreCutOpeningConfigFiles", "Select where to store Cut Opening configuration files");
            return conf_path_form.ShowDialog();
        }

        /// <summary>
        /// Stores the selected configuration under a new name as an independent, non-predefined
        /// copy and then selects that copy.
        /// </summary>
        public void btSaveAsA_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string newConfigName = null;

                // With nothing selected, the handler does nothing and no dialog opens.
                var configItem = cbConfigs.SelectedItem as ConfigurationVM;
                if (configItem != null)
                {
                    BraveNo.CommonControls.UI.GetValueViews.GetValue form = new BraveNo.CommonControls.UI.GetValueViews.GetValue(false);

                    //Inform form about configs already registered (to warn user if duplicate entered)
                    try
                    {
                        if (_repository != null && _repository.Configurations != null)
                        {
                            // Only entries whose item has loaded are listed; if building the list
                            // throws, the dialog opens without reserved names.
                            form.ReservedNames = _repository.Configurations.Where(x => x.Item != null)
                                                                            .Select(x => x.Item.ConfigurationName).ToList();
                        }
                    }
                    catch { }

                    form.Title = _form.btSaveAsA.Content.ToString();
                    form.labelValue.Content = Ac.Mui.Localization.GetString("messageEnterConfigurationName");
                    // Sentinel names are not offered as suggestions; for example, saving from
                    // "Default Configuration" proposes "Cut Opening Configuration".
                    if (configItem.ConfigurationName != "-- Select Configuration --" && configItem.ConfigurationName != "Default Configuration")
                    {
                        form.tbValue.Text = configItem.ConfigurationName;
                    }
                    else
                    {
                        form.tbValue.Text = "Cut Opening Configuration";
                    }
                    form.Owner = _form;
                    form.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                    var dialogsResult = form.ShowDialog();

                    if (dialogsResult.HasValue && dialogsResult.Value)
                    {
                        newConfigName = form.tbValue.Text;
                        // The placeholder name is rejected here; a name that fails the file-name
                        // check closes the flow silently, with no message.
                        if (FileNameUtils.IsFileNameValid(newConfigName, true) && newConfigName != "-- Select Configuration --")
                        {
                            configItem.Persist(newConfigName);
                            //persist renames model name to new config name, we need to reload old
                            //and rename it to new
                            var loadOldConfiguration = ConfigurationVM.Get(newConfigName);
                            // If the newly written file cannot be loaded back, only the first
                            // Persist call has taken effect.
                            if (loadOldConfiguration != null)
                            {
                                loadOldConfiguration.ConfigurationName = newConfigName;
                                //since persist with non-empty config name will inform repository to update default config
                                //it is not good idea, so we have persisting twice here
                                loadOldConfiguration.GUID = Guid.NewGuid().ToString();
                                // Clearing the predefined flag lets RefreshControls enable Delete
                                // and Rename for the new copy.
                                loadOldConfiguration.IsPedefinedConfig = false;
                                loadOldConfiguration.Persist("");
                            }

                            // Setting the default name before Reload makes the reloaded list
                            // select the new copy by its name.
                            _defaultConfigName = newConfigName;
                            Reload(true);
                        }
                    }
                }


            }
            catch { }
        }

        /// <summary>
        /// Deletes the file for the selected entry by its name; no confirmation is asked in this
        /// handler.
        /// </summary>
        public void btDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var configItem = cbConfigs.SelectedItem as ConfigurationVM;
                if (configItem != null)
                {
                    DeleteFile(configItem.ConfigurationName);
                    // If the deleted entry was the one named by the default name, Reload cannot
                    // find it and falls back to the first entry in the list.
                    Reload(true);
                }
            }
            catch { }
        }

        /// <summary>
        /// Renames the selected configuration by saving it under the new name and then removing the
        /// old file.
        /// </summary>
        void btRename_Click(object sender, RoutedEventArgs e)
        {


            var configItem = cbConfigs.SelectedItem as ConfigurationVM;
            if (configItem != null)
            {
                string configToReplaceName = null;

                BraveNo.CommonControls.UI.GetValueViews.GetValue form = 
                    new BraveNo.CommonControls.UI.GetValueViews.GetValue(false);

                //Inform form about configs already registered (to warn user if duplicate entered)
                try
                {
                    if (_repository != null && _repository.Configurations != null)
                    {
                        form.ReservedNames = _repository.Configurations.Where(x => x.Item != null)
                                                                        .Select(x => x.Item.ConfigurationName).ToList();
                        // The two sentinel names are added below only when the repository and its
                        // list could be read.
                        if (form.ReservedNames == null)
                        {
                            form.ReservedNames = new List<string>();
                        }
                        //We need to prevent renaming to reserved name
                        if (!form.ReservedNames.Any(x => x == "-- Select Configuration --"))
                        {
                            // Adding the sentinels to the reserved list makes the dialog warn when
                            // the user tries to rename to either of them.
                            form.ReservedNames.Add("-- Select Configuration --");
                        }
                        if (!form.ReservedNames.Any(x => x == "Default Configuration"))
                        {
                            form.ReservedNames.Add("Default Configuration");
                        }
                    }
                }
                catch { }
                

                form.Title = _form.btRenameA.Content.ToString();
                form.labelValue.Content = Ac.Mui.Localization.GetString("messageEnterConfigurationName");
                // The dialog opens prefilled with the current name, so confirming it without
                // changes passes the same name on.
                form.tbValue.Text = configItem.ConfigurationName;
                form.Owner = _form;
                form.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                var dialogsResult = form.ShowDialog();

                if (dialogsResult.HasValue && dialogsResult.Value)
                {
                    configToReplaceName = form.tbValue.Text;
                    // Unlike Save As, this check alone guards the new name; the sentinel names are
                    // kept out only through the reserved list above.
                    if (FileNameUtils.IsFileNameValid(configToReplaceName, true))
                    {
                        // The item is persisted under the new name before the old file is deleted.
                        // If Persist fails, the old name is restored and the old file is kept. The
                        // old file is deleted only when the new name maps to another file.
                        string oldConfigName = configItem.ConfigurationName;
                        try
                        {
                            configItem.ConfigurationName = configToReplaceName;
                            configItem.Persist("");
                        }
                        catch
                        {
                            configItem.ConfigurationName = oldConfigName;
                            return;
                        }
                        try
                        {
                            // Spaces and case are ignored in this comparison; for example,
                            // renaming "My Config" to "myconfig" compares "MyConfig" with
                            // "myconfig", finds them equal, and keeps the file.
                            if (!String.Equals((oldConfigName ?? "").Replace(" ", ""), configToReplaceName.Replace(" ", ""), StringComparison.OrdinalIgnoreCase))
                            {
                                DeleteFile(oldConfigName);
                            }
                        }
                        catch { }
                        // The new name becomes the default name so that Reload reselects the
                        // renamed entry.
                        _defaultConfigName = configToReplaceName;
                        // Reload(true) rebuilds the list and rebinds the form to the reloaded
                        // item carrying the new name.
                        Reload(true);
                    }
                }
            }

        }
        /// <summary>
        /// Saves the selected entry in place; entries carrying a sentinel name are sent to Save As
        /// so that they get a real name first.
        /// </summary>
        public void btSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var configItem = cbConfigs.SelectedItem as ConfigurationVM;
                if (configItem != null)
                {
                    // In the save-only state the entry is written through ResafeConfigOnEdit,
                    // which persists a deserialized copy instead of the object bound to the form.
                    if (_formState == FormState.CouldEditOnlyViaSaveFunction)
                    {
                        if (configItem.ConfigurationName != "-- Select Configuration --"
                            || configItem.ConfigurationName != "Default Configuration")
                        {
                            ResafeConfigOnEdit(configItem);
                        }

                    }
                    else
                    {
                        if (configItem.ConfigurationName != "-- Select Configuration --" && configItem.ConfigurationName != "Default Configuration")
                        {
                            if (_formState == FormState.CouldEditOnlyViaSaveFunction)
                            {
                                ResafeConfigOnEdit(configItem);
                            }
                            else
                            {
                                // Persisting with an empty name stores the item under its own name
                                // without updating the repository's default entry, which the Save
                                // As comments describe for non-empty names.
                                configItem.Persist("");
                            }
                        }
                        else
                        {
                            // The same sender and event arguments are passed on, so Save As
                            // behaves as if its own button had been clicked.
                            btSaveAsA_Click(sender, e);
                        }
                    }

                }
            }
            catch { }
        }

        /// <summary>
        /// Serializes the configuration to XML and deserializes it to get a separate object, so the
        /// persisted copy is not the instance the form is editing.
        /// </summary>
        private static void ResafeConfigOnEdit(ConfigurationVM config)
        {
            string cfgSerialized = Serializer.SerializeXml(config);
            // An empty or whitespace serialization, or a result that is not a ConfigurationVM,
            // means nothing is saved and no error is raised.
            if (!String.IsNullOrWhiteSpace(cfgSerialized))
            {
                ConfigurationVM cfgLocal = Serializer.DeserializeXml(cfgSerialized, typeof(ConfigurationVM), true) as ConfigurationVM;
                if (cfgLocal != null)
                {
                    cfgLocal.ResetNotification();
                    cfgLocal.Persist("");
                    cfgLocal = null;
                }
            }

        }


        /// <summary>
        /// Reloads all files in repository and recreates UI control binding to repository values
        /// </summary>
        public void Reload(bool refreshForm = true)
        {
            // Any exception during the reload is swallowed, which can leave the combo box with the
            // previous list.
            try
            {
                // Re-reading the folder creates new objects, so references to entries from the old
                // list no longer match anything in the combo box.
                _repository.ReLoad();
                List<ConfigurationVM> configInfos = _repository.GetConfigBaseInfo(false);
                if (_repository.Configurations.Count() == 0)
                {
                    ConfigurationVM defaultConfig = new ConfigurationVM();
                    defaultConfig.ConfigurationName = "-- Select Configuration --";
                    configInfos.Add(defaultConfig);
                }
                // Passing false lets a caller refill the list without the selection handler
                // rebinding the form in the middle of the change.
                _refresh = refreshForm;
                cbConfigs.ItemsSource = configInfos;
                _refresh = true;
                cbConfigs.DisplayMemberPath = "ConfigurationName";

                try
                {
                    // When the default name is blank, the selection is left to whatever the combo
                    // box does after its items are replaced.
                    if (!String.IsNullOrWhiteSpace(_defaultConfigName))
                    {
                        // The lookup uses the exact name; when it finds nothing and the list is
                        // not empty, the first entry is selected instead.
                        ConfigurationVM cfg = configInfos.Find(x => x.ConfigurationName == _defaultConfigName);
                        if (cfg != null)
                        {
                            _refresh = refreshForm;
                            cbConfigs.SelectedItem = cfg;
                            _refresh = true;
                        }
                        else if (cbConfigs.Items.Count > 0)
                        {
                            cbConfigs.SelectedIndex = 0;
                        }
                    }

                }
                catch { }

                if (refreshForm)
                {
                    // Done once here, after the list and selection are settled, instead of for
                    // each selection change.
                    RefreshControls();
                }
            }
            catch { }
        }
        /// <summary>
        /// Binds the form to the current selection and sets the button states; it repeats the
        /// constructor's disabling so that states stay consistent after every reload.
        /// </summary>
        public void RefreshControls()
        {
            try
            {
                _form.BindCurrentConfig(GetCurentConfigVM());

                if (_formState == FormState.Edit)
                {
                    var configItem = cbConfigs.SelectedItem as ConfigurationVM;
                    // Predefined configurations cannot be deleted or renamed; copies made through
                    // Save As can, because that handler clears the flag.
                    if (configItem != null && configItem.IsPedefinedConfig)
                    {
                        _form.btDeleteA.IsEnabled = false;
                        _form.btRenameA.IsEnabled = false;
                    }
                    else
                    {
                        _form.btDeleteA.IsEnabled = true;
                        _form.btRenameA.IsEnabled = true;
                    }
                }
                else
                {
                    cbConfigs.IsEnabled = false;
                    if (_formState == FormState.ReadOnly)
                    {
                        _form.btSaveA.IsEnabled = false;
                    }
                    _form.btSaveAsA.IsEnabled = false;
                    _form.btDeleteA.IsEnabled = false;
                    _form.btRenameA.IsEnabled = false;
                    
                }
            }
            catch { }
        }

        /// <summary>
        /// Never returns null: with no selection, or if reading it throws, an empty new
        /// configuration is returned and bound instead.
        /// </summary>
        public ConfigurationVM GetCurentConfig()
        {
            try
            {
                if ((cbConfigs.SelectedItem as ConfigurationVM) != null)
                {
                    ConfigurationVM config = cbConfigs.SelectedItem as ConfigurationVM;
                    return config;
                }
            }
            catch { }
            return new ConfigurationVM();
        }

        /// <summary>
        /// Reached only in Edit; it is skipped while Reload has lowered the _refresh flag.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_refresh)
                {
                    _form.BindCurrentConfig(GetCurentConfigVM());
                    RefreshControls();
                }
            }
            catch { }
        }
        /// <summary>
        /// Records the selected entry's name as the repository default, so the next time the window
        /// opens without an initial configuration, that entry is selected.
        /// </summary>
        public void PersistDefault()
        {
            try
            {
                _repository.DefaultConfigInfo.ConfigurationName = GetCurentConfig().ConfigurationName;
                _repository.DefaultConfigInfo.Persist();
            }
            catch { }
        }
        public ConfigurationTreeWindowVM GetCurentConfigVM()
        {
            return new ConfigurationTreeWindowVM(GetCurentConfig());
        }
        /// <summary>
        /// Saves the selected entry first and then records it as the default; because the save
        /// handler gets null arguments, a Save As dialog it opens gets no real sender.
        /// </summary>
        public void SaveAndSetDefaultConfig()
        {
            try
            {
                btSave_Click(null, null);
                PersistDefault();
            }
            catch { }
        }
        //Used when no access to form instance
        public static ConfigurationVM GetDefaultConfigStatic()
        {
            // Builds a new repository from the current folder on each call, so it reflects the
            // folder setting at the time of the call and does not depend on an open window.
            ConfigurationFilesRepositorySimple<ConfigurationVM> rep = new ConfigurationFilesRepositorySimple<ConfigurationVM>(GetCOConfigurationsFolderPath());
            return rep.GetDefaultConfiggg();
        }

        /// <summary>
        /// Returns the stored configuration folder when the path setting loads and is not blank;
        /// otherwise, including on any exception, it returns the application data "Configurations"
        /// folder.
        /// </summary>
        public static string GetCOConfigurationsFolderPath()
        {
            try
            {
                string configPath = ConfigManagerCutOpening.ConstructCutOpeningPathsConfigurationRepository().Load().GetPath();

                if (!string.IsNullOrWhiteSpace(configPath))
                {
                    return configPath;
                }
            }
            catch
            {
            }

            return GetConfigurationsFolderPath();     
        }

        /// <summary>
        /// The repository reads and writes PathConfiguration.xml in the application data, with the
        /// application data "Configurations" folder passed as its default path.
        /// </summary>
        internal static IRepository<ConfigurationPathConfig> ConstructCutOpeningPathsConfigurationRepository()
        {
            return ConfigurationPathConfig.ConstructRepository(ApplicationData.GetFileName("PathConfiguration.xml", false),
                                                               GetConfigurationsFolderPath());
        }


        public static string GetConfigurationsFolderPath()
        {
            // Always a "Configurations" subfolder of the application's data and tool folder; this
            // is the fallback used whenever no other folder is set.
            return Path.Combine(ApplicationData.GetApplicationDataAndToolFolder(), "Configurations");
        }
    }


}
