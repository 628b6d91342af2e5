/*
 * Loads the news feed from the server and tracks which items the user has already seen. The
 * constructor fetches the feed into NewsItems. CheckIfNewsAvailable compares the item IDs with the
 * IDs stored by the repository and sets NewsAvailable. SaveNewsFeedList then overwrites the stored
 * IDs with the current ones. Calling check before save flags unseen items, and saving afterwards
 * clears the flag on the next check until the feed gains an item.
 */
using DranoVio.Data.DataProviders;
using DranoVio.Events;
using BraveNo.Repository.Repositories.Interfaces;
using Ac.Gui.Controls;
using DranoVio.Themes;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Services;
using Ac21.T4RDock.Services.Logger;
using Ac21.T4RDock.Services.Utils;
using Ac21.Utilities;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;

namespace DranoVio.UI.ViewModels
{
    public class NewsFeedViewModel : ModelBase, IViewModel
    {
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Repository that persists the IDs of news items already shown.
        /// </summary>
        private IRepository<NewsFeedIdProvider> _newsFeedIdsProvider;
        private bool _newsAvailable;

        public Dispatcher ParentDispatcher { get; set; }


        public ICommand CloseNewsfeedCommand { get; private set; }
        public ICommand OpenNewsLinkCommand { get; set; }

        public ObservableCollection<NewsfeedItemModel> NewsItems { get; private set; }



        public bool NewsAvailable
        {
            get
            {
                return _newsAvailable;
            }
            set
            {
                _newsAvailable = value;
                OnPropertyChanged("NewsAvailable");
            }
        }

        public NewsFeedViewModel(IEventAggregator eventAggregator, IRepository<NewsFeedIdProvider> newsFeedIdsProvider)
        {
            _eventAggregator = eventAggregator;
            _newsFeedIdsProvider = newsFeedIdsProvider;
            Load();
            CloseNewsfeedCommand = new RelayCommand(GoBackToAllApps);
            OpenNewsLinkCommand = new RelayCommand<string>(OpenNewsLink);
        }

        private void OpenNewsLink(string url)
        {
            HttpLinkLauncher.OpenLink(url);
        }

        /// <summary>
        /// Creates NewsItems first, so it is an empty collection rather than null when offline,
        /// when the download returns null, or when an exception occurs. The feed is downloaded only
        /// when the server is reachable. An exception is logged as a warning, and any items added
        /// before it stay in the list.
        /// </summary>
        private void Load()
        {
            try
            {

                NewsItems = new ObservableCollection<NewsfeedItemModel>();
                List<NewsfeedItemModel> newsFeedList = null;

                string url = AppStoreSourceConstants.GetNewsfeedUrl();
                if (InternetConnectionService.ServerConnectionAvailable())
                {
                    newsFeedList = JsonDeserializer<List<NewsfeedItemModel>>.DeserializeJsonFromUrl(url);
                }

                if (newsFeedList != null)
                {
                    foreach (NewsfeedItemModel item in newsFeedList)
                    {
                        // Parse the input date string
                        DateTime date;
                        // A date that parses is rewritten as the month abbreviation for the
                        // current culture plus a two-digit day. A date that does not parse is kept
                        // as received.
                        if (DateTime.TryParse(item.date, out date))
                        {
                            // Format the date to the desired format
                            item.date = date.ToString("MMM dd");
                        }
                        NewsItems.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {

                LoggerInternal.WriteLine("News load failure.", ex, (int)ErrorSeverityLevel.Warning);
            }
        }

        /// <summary>
        /// Sets NewsAvailable to true when any loaded item's id is missing from the stored IDs, and
        /// to false otherwise. For example, stored {a, b} with loaded {a, c} gives true, while
        /// loaded {b} gives false. When the stored container is null, the stored list is empty or
        /// nothing was loaded, NewsAvailable keeps its previous value.
        /// </summary>
        public void CheckIfNewsAvailable()
        {
            NewsFeedIdProvider newsFeedIdsContainer = _newsFeedIdsProvider.Load();
            if (newsFeedIdsContainer != null)
            {
                List<string> ids = newsFeedIdsContainer.NewsfeedIds;
                if (ids.Count > 0 && NewsItems.Count > 0)
                {
                    // Check if there are some new news in the feed
                    // New if we find one item that is not in the stored list.
                    if (NewsItems.Any(item => !ids.Any(id => id == item.id)))
                    {
                        NewsAvailable = true;
                    }
                    else NewsAvailable = false;
                }
            }
        }
        /// <summary>
        /// Replaces the stored IDs with those of the currently loaded items and saves them. If
        /// nothing was loaded, the stored list is emptied. Nothing is saved when the repository
        /// returns no container.
        /// </summary>
        public void SaveNewsFeedList()
        {
            NewsFeedIdProvider newsFeedIdsContainer = _newsFeedIdsProvider.Load();
            if (newsFeedIdsContainer != null)
            {
                List<string> ids = NewsItems.Select(i => i.id).ToList();
                newsFeedIdsContainer.NewsfeedIds.Clear();
                newsFeedIdsContainer.NewsfeedIds.AddRange(ids);
                _newsFeedIdsProvider.Save(newsFeedIdsContainer);
            }
        }

        /// <summary>
        /// Publishes a request to return to the apps list. The view model itself keeps its state.
        /// </summary>
        private void GoBackToAllApps(object obj)
        {
            _eventAggregator.GetEvent<GoBackToAllAppsEvent>().Publish();
        }
    }
}
