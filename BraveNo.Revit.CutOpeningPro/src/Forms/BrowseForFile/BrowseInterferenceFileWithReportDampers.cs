using System;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.UI;
using Ac.Gui.Controls;
using BraveNo.Revit.CutOpeningPro.Persistance.DampersMapping;
using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;
using Localization = Ac.Mui.Localization;

namespace BraveNo.Revit.CutOpeningPro.Forms.BrowseForFile
{
    /// <summary>
    /// Picks the interference report for dampers, reads its pairs (DampersReportReader) and shows
    /// what was left out; closes with DialogResult true and the read ModelData. The mapping can be
    /// edited from here (EditConfigFunction) and is then read again from the document.
    /// </summary>
    public class BrowseInterferenceFileWithReportDampers : Window
    {
        private readonly TextBox _path = new TextBox { Margin = new Thickness(5), MinWidth = 380 };
        private readonly TextBlock _report = new TextBlock { Margin = new Thickness(5), TextWrapping = TextWrapping.Wrap };
        private UIApplication _uiApp;
        private string _modelessDomainName;

        public BrowseInterferenceFileWithReportDampers()
        {
            Title = Localization.GetString("commandInsertUpdateDuctAccesories", "Insert/Update Duct Accessories");
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;

            var browse = new Button { Content = Localization.GetString("buttonBrowse", "Browse"), MinWidth = 75, Margin = new Thickness(5) };
            browse.Click += (s, e) => Browse();
            var config = new Button { Content = Localization.GetString("commandMapTypesToDuctAccesories", "Mapping"), MinWidth = 75, Margin = new Thickness(5) };
            config.Click += (s, e) => EditConfig();
            var help = new Button { Content = Localization.GetString("buttonHelp", "Help"), MinWidth = 75, Margin = new Thickness(5) };
            help.Click += (s, e) => HttpLinkLauncher.OpenLink(HelpUrl);
            var read = new Button { Content = Localization.GetString("buttonOk", "OK"), IsDefault = true, MinWidth = 75, Margin = new Thickness(5) };
            read.Click += (s, e) => Read();
            var cancel = new Button { Content = Localization.GetString("buttonCancel", "Cancel"), IsCancel = true, MinWidth = 75, Margin = new Thickness(5) };

            var file = new StackPanel { Orientation = Orientation.Horizontal };
            file.Children.Add(_path);
            file.Children.Add(browse);
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(config);
            buttons.Children.Add(help);
            buttons.Children.Add(read);
            buttons.Children.Add(cancel);
            var panel = new StackPanel { Margin = new Thickness(5) };
            panel.Children.Add(new Label { Content = Localization.GetString("labelSelectInterferenceHtmlFile", "Select the interference check report (HTML):") });
            panel.Children.Add(file);
            panel.Children.Add(_report);
            panel.Children.Add(buttons);
            Content = panel;
        }

        public Func<UIApplication, Result> EditConfigFunction { get; set; }

        public string HelpUrl { get; set; }

        public string HtmlFilePath { get; private set; }

        public ModelDataAnalyzerOld ModelData { get; private set; }

        public MappingInfo MappingConfiguration { get; private set; }

        public void InitModelDataAnalyzer(UIApplication uiApp, MappingInfo mappingConfiguration, string modelessDomainName)
        {
            _uiApp = uiApp;
            MappingConfiguration = mappingConfiguration;
            _modelessDomainName = modelessDomainName;
        }

        private void Browse()
        {
            _path.Text = BraveNo.Revit.Extentions.Utilities.BrowseUtilities.BrowseForFilePath(_path.Text, "HTML files (*.html;*.htm)|*.html;*.htm", false, true);
        }

        private void EditConfig()
        {
            if (EditConfigFunction != null && EditConfigFunction(_uiApp) == Result.Succeeded)
            {
                MappingConfiguration = MappingPersistance.ReadDampertMappingInfoForDocument(_uiApp.ActiveUIDocument.Document);
            }
        }

        private void Read()
        {
            string report;
            var modelData = DampersReportReader.Read(_uiApp, _modelessDomainName, _path.Text, out report);
            _report.Text = report;
            if (modelData != null)
            {
                HtmlFilePath = _path.Text;
                ModelData = modelData;
                DialogResult = true;
            }
        }
    }
}
