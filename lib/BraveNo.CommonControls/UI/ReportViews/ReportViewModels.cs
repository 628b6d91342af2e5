using System.Collections.Generic;
using BraveNo.Revit.WPFStyles.Base;

namespace BraveNo.CommonControls.UI.ReportViews
{
    /// <summary>
    /// One report line: the group it belongs to (e.g. a family), the item and its message.
    /// </summary>
    public class SimpleReportItemViewModel
    {
        public SimpleReportItemViewModel(string key, string name, string message)
        {
            Key = key;
            Name = name;
            Message = message;
        }

        public string Key { get; }
        public string Name { get; }
        public string Message { get; }
    }

    /// <summary>
    /// A processing report: how many items were processed, succeeded and failed, and the lines
    /// of those with warnings.
    /// </summary>
    public class ProcessedElementsWithWarningsReportViewModel : ViewModelBase
    {
        public ProcessedElementsWithWarningsReportViewModel(string caption, object header, object footer, object tag,
                                                            int processed, int succeeded, int failed,
                                                            string keyCaption, List<SimpleReportItemViewModel> items)
        {
            Caption = caption;
            Processed = processed;
            Succeeded = succeeded;
            Failed = failed;
            KeyCaption = keyCaption;
            Items = items;
            CloseCommand = new RelayCommand(x => CloseView(true));
        }

        public string Caption { get; }
        public int Processed { get; }
        public int Succeeded { get; }
        public int Failed { get; }
        public string KeyCaption { get; }
        public List<SimpleReportItemViewModel> Items { get; }
        public RelayCommand CloseCommand { get; }
    }
}
