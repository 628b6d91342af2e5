using BraveNo.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using BraveNo.Revit.WPFStyles.Base;
using BraveNo.Revit.WPFStyles.ObservableCollections;

namespace BraveNo.CommonControls.UI.TreeConfiguration.Classes.Interfaces
{
    /// <summary>
    /// A page of a configuration tree node: its caption, images and the settings it edits.
    /// </summary>
    public interface ITreeViewTabProvider
    {
        string TAG { get; set; }
        string DisplayName { get; set; }
        string TabOutterImage { get; set; }
        string TabOutterToolTipImage { get; set; }
        object Data { get; set; }
        bool ShowNotificationCircle { get; set; }
    }
}

namespace BraveNo.CommonControls.UI.TreeConfiguration.Classes
{
    /// <summary>
    /// Base of the configuration pages; the page's template is picked by its type.
    /// </summary>
    public class TreeViewTabProviderBase : BindableBase, ITreeViewTabProvider
    {
        private string _displayName;
        private string _tabOutterImage;
        private string _tabOutterToolTipImage;
        private object _data;
        private bool _showNotificationCircle;

        public string TAG { get; set; }

        public string DisplayName
        {
            get => _displayName;
            set => SetProperty(ref _displayName, value);
        }

        public string TabOutterImage
        {
            get => _tabOutterImage;
            set => SetProperty(ref _tabOutterImage, value);
        }

        public string TabOutterToolTipImage
        {
            get => _tabOutterToolTipImage;
            set => SetProperty(ref _tabOutterToolTipImage, value);
        }

        public object Data
        {
            get => _data;
            set => SetProperty(ref _data, value);
        }

        public bool ShowNotificationCircle
        {
            get => _showNotificationCircle;
            set => SetProperty(ref _showNotificationCircle, value);
        }
    }

    /// <summary>
    /// A node of the configuration tree with its pages.
    /// </summary>
    public class TreeViewNodeProvider : BindableBase
    {
        private object _data;
        private bool _showNotificationCircle;
        private string _imageResourceName;

        public TreeViewNodeProvider(string caption, ObservableCollectionEx<ITreeViewTabProvider> tabsProvider, string tag)
        {
            Caption = caption;
            TabsProvider = tabsProvider ?? new ObservableCollectionEx<ITreeViewTabProvider>();
            TAG = tag;
        }

        public string Caption { get; }
        public string TAG { get; }
        public ObservableCollectionEx<ITreeViewTabProvider> TabsProvider { get; }

        public object Data
        {
            get => _data;
            set => SetProperty(ref _data, value);
        }

        public bool ShowNotificationCircle
        {
            get => _showNotificationCircle;
            set => SetProperty(ref _showNotificationCircle, value);
        }

        public string ImageResourceName
        {
            get => _imageResourceName;
            set => SetProperty(ref _imageResourceName, value);
        }
    }

    /// <summary>
    /// The nodes shown in a configuration tree window.
    /// </summary>
    public class TreeWindowVM : BindableBase
    {
        public ObservableCollectionEx<TreeViewNodeProvider> TreeNodes { get; } = new ObservableCollectionEx<TreeViewNodeProvider>();
    }
}
