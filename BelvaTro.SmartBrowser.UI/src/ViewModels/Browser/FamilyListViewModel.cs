using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BraveNo.Common.Excecutors.Interfaces;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.CommonControls.UI.Progress;
using BraveNo.ElementExtentions;
using BraveNo.Revit.WPFStyles.Base;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.UI.ViewModels.Events;
using Prism.Events;

namespace BelvaTro.SmartBrowser.UI.ViewModels.Browser
{
    /// <summary>
    /// The list of the families that the tree branch or the search gives; the families picked in it
    /// go to the selected-family panel.
    /// </summary>
    public class FamilyListViewModel : ViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private ObservableCollection<oFamily> _families;
        private ObservableCollection<oFamily> _selected;

        public FamilyListViewModel(SmartBrowserType browserType,
                                   DocumentContainer docH,
                                   IEventAggregator eventAggregator,
                                   IExecutor<Action> taskExecutor,
                                   IMessageDialogService messageDialogService,
                                   IProgressDialogService progressDialogService)
        {
            BrowserType = browserType;
            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<FamilyCollectionChangedEvent>().Subscribe(ShowFamilies);
        }

        public SmartBrowserType BrowserType { get; }

        public ObservableCollection<oFamily> Families
        {
            get => _families;
            set => SetProperty(ref _families, value);
        }

        /// <summary>
        /// The picked families; a new collection or a change of it is published.
        /// </summary>
        public ObservableCollection<oFamily> Selected
        {
            get => _selected;
            set
            {
                if (_selected != null)
                    _selected.CollectionChanged -= Selected_CollectionChanged;
                SetProperty(ref _selected, value);
                if (_selected != null)
                    _selected.CollectionChanged += Selected_CollectionChanged;
                PublishSelection();
            }
        }

        private void Selected_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            PublishSelection();
        }

        private void PublishSelection()
        {
            _eventAggregator.GetEvent<FamilySelectionChangedEvent>().Publish(_selected ?? new ObservableCollection<oFamily>());
        }

        private void ShowFamilies(IEnumerable<oFamily> families)
        {
            Families = new ObservableCollection<oFamily>(families ?? new List<oFamily>());
            Selected = null;
        }
    }
}
