using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.UI;
using BraveNo.Common.Excecutors.Implementations;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HtmlInterferenceReader;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using BraveNo.Revit.CutOpeningPro.MepOpenings.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.OpeningInterferenceReader;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using Localization = Ac.Mui.Localization;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.UI.WPF
{
    /// <summary>
    /// Picks an interference report (HTML), reads its pairs in the host's context, shows how many
    /// were taken and why the others were not, and hands the pairs on: to InvokeReaderAction, or
    /// (SetDialogResult) back to the caller as ModelData.
    /// </summary>
    public class BrowseInterferenceFileWithDetailedReportExec : Window
    {
        private readonly MepHtmlParser _htmlParser;
        private readonly NewPairsParser _pairsParser;
        private UIApplication _uiApp;
        private bool _invokeReader;
        private readonly TextBox _path = new TextBox { Margin = new Thickness(5), MinWidth = 380 };
        private readonly TextBlock _report = new TextBlock { Margin = new Thickness(5), TextWrapping = TextWrapping.Wrap };

        public BrowseInterferenceFileWithDetailedReportExec(MepHtmlParser htmlParser, NewPairsParser pairsParser)
        {
            _htmlParser = htmlParser;
            _pairsParser = pairsParser;
            Title = Localization.GetString("commandReadElements", "Read Elements");
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;

            var browse = new Button { Content = Localization.GetString("buttonBrowse", "Browse"), MinWidth = 75, Margin = new Thickness(5) };
            browse.Click += (s, e) => Browse();
            var read = new Button { Content = Localization.GetString("buttonOk", "OK"), IsDefault = true, MinWidth = 75, Margin = new Thickness(5) };
            read.Click += (s, e) => Read();
            var cancel = new Button { Content = Localization.GetString("buttonCancel", "Cancel"), IsCancel = true, MinWidth = 75, Margin = new Thickness(5) };

            var file = new StackPanel { Orientation = Orientation.Horizontal };
            file.Children.Add(_path);
            file.Children.Add(browse);
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(read);
            buttons.Children.Add(cancel);
            var panel = new StackPanel { Margin = new Thickness(5) };
            panel.Children.Add(new Label { Content = Localization.GetString("labelSelectInterferenceHtmlFile", "Select the interference check report (HTML):") });
            panel.Children.Add(file);
            panel.Children.Add(_report);
            panel.Children.Add(buttons);
            Content = panel;
        }

        public string LibraryLocation { get; set; }

        public Action<UIApplication, ModelDataAnalyzer, ConfigurationVM, string, string> InvokeReaderAction { get; set; }

        /// <summary>
        /// The window closes with DialogResult true once the pairs are read.
        /// </summary>
        public bool SetDialogResult { get; set; }

        public string HtmlFilePath { get; private set; }

        public ModelDataAnalyzer ModelData { get; private set; }

        public ActionExecutor TaskExecutor { get; private set; }

        /// <summary>
        /// The host and the executor the reading runs through; with invokeReader the reader form is
        /// opened (InvokeReaderAction) once the pairs are read.
        /// </summary>
        public void InitData(UIApplication uiApp, ActionExecutor executor, bool invokeReader)
        {
            _uiApp = uiApp;
            TaskExecutor = executor;
            _invokeReader = invokeReader;
        }

        private void Browse()
        {
            _path.Text = BraveNo.Revit.Extentions.Utilities.BrowseUtilities.BrowseForFilePath(_path.Text, "HTML files (*.html;*.htm)|*.html;*.htm", false, true);
        }

        private void Read()
        {
            string path = _path.Text;
            if (!System.IO.File.Exists(path))
            {
                _report.Text = Localization.GetString("messageCouldNotOpenHtmlFile", "The file could not be opened.");
                return;
            }
            TaskExecutor.Execute(() => ReadPairs(path));
        }

        /// <summary>
        /// Reads the report's pairs, fills and checks them, applies the configuration and leaves
        /// out those already stored in the model.
        /// </summary>
        private void ReadPairs(string path)
        {
            var read = _htmlParser.ReadHtml(path);
            var parsed = _pairsParser.Provide(read.ValidPairs);
            parsed.AddNonValid(read);

            var config = ConfigManagerCutOpening.GetDefaultConfigStatic() ?? new ConfigurationVM();
            var modelData = new ModelDataAnalyzer(_htmlParser.CutDocuments) { ModelessDomainName = ReaderShowManger.ModelessDomainName };
            modelData.ReadPairs = parsed.ValidPairs
                .Concat(parsed.MissingConfigs).Concat(parsed.ExcludedByConfig).Concat(parsed.ElementsWithError)
                .Concat(parsed.NotFoundElements).Concat(parsed.NotSupportedElements).Concat(parsed.NotSupportedIntersection)
                .Concat(parsed.IntersectionNotFound).Distinct().ToList();
            config.ProceedCutElements(modelData.ReadPairs);
            modelData.ExtractExistingPairsFromDocument();
            modelData.FilterReadPairsByAlreadyInsertedForHtmRead();

            HtmlFilePath = path;
            ModelData = modelData;
            _report.Text = Report(parsed);
            if (!parsed.AnyValid && modelData.InsertedPairs == null)
            {
                return;
            }
            if (_invokeReader)
            {
                InvokeReaderAction?.Invoke(_uiApp, modelData, config, path, LibraryLocation);
                Close();
            }
            else if (SetDialogResult)
            {
                DialogResult = true;
            }
        }

        private static string Report(PairsParsingResult result)
        {
            var lines = new List<string>
            {
                string.Format(Localization.GetString("messageReadPairsValid", "Pairs read: {0}"), result.ValidPairs.Count)
            };
            void Add(List<ElementPair> pairs, string key, string text)
            {
                if (pairs.Count > 0) lines.Add(string.Format(Localization.GetString(key, text), pairs.Count));
            }
            Add(result.MissingConfigs, "messageReadPairsMissingConfigs", "Missing configurations: {0}");
            Add(result.ExcludedByConfig, "messageReadPairsExcludedByConfig", "Rejected by configuration: {0}");
            Add(result.ElementsWithError, "messageReadPairsWithError", "With errors: {0}");
            Add(result.NotFoundElements, "messageReadPairsNotFound", "Elements not found: {0}");
            Add(result.NotSupportedElements, "messageReadPairsNotSupported", "Not supported elements: {0}");
            Add(result.NotSupportedIntersection, "messageReadPairsNotSupportedIntersection", "Not supported intersections: {0}");
            Add(result.IntersectionNotFound, "messageReadPairsIntersectionNotFound", "Intersections not found: {0}");
            return string.Join(Environment.NewLine, lines);
        }
    }
}
