/*
 * A view model for a panel that shows a family library as a tree of filter nodes. When a
 * repository-changed event arrives, it loads the library, running that load in the background if
 * it has no families yet. It then runs the families through the organizer's filter factories into
 * a filterable collection and builds tree item view models from the current searcher's result.
 * Selected nodes become filter paths from the root; the families matching those paths are
 * published as the current collection, and family searches and the modify commands use the same
 * paths. Expand/collapse commands walk the tree recursively, and a flag blocks the per-node
 * expansion check while they run.
 */
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.WPFStyles.Base;
using BraveNo.Revit.WPFStyles.Controls.TreeViews;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Collections;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser.HelperViewModels;
using BelvaTro.SmartBrowser.UI.ViewModels.Events;
using BelvaTro.SmartBrowser.UI.Views.FamiliesBrowses;
using Prism.Events;

using Autodesk.Revit.DB;

using BraveNo.ElementExtentions;
using BraveNo.Common.Excecutors.Interfaces;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.CommonControls.UI.Progress;
using BraveNo.Utilities;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using System.Threading.Tasks;
using System.Windows.Controls.Primitives;


namespace BelvaTro.SmartBrowser.UI.ViewModels.Browser.BrowserTreeOrganizer
{
	/// <summary>
	///  This class implements a view mode for trrePanel in which all families are stored in a tree view
	/// </summary>
	public class FamiliesTreeViewModel : ViewModelBase
	{
		/// <summary>
		/// Wires up the selection handler before the commands and event subscriptions are created,
		/// so a repository event cannot reach a half-built instance. The filtered collection stays
		/// null until the tree is first built with a non-null library.
		/// </summary>
		public FamiliesTreeViewModel(SmartBrowserType								browserType,
									 DocumentContainer								docH,
									 IEventAggregator								eventAggregator,
									 IExecutor<Action>								taskExecutor,
									 IMessageDialogService							messageDialogService,
									 IProgressDialogService							progressDialogService,
									 BrowserTreeOrganizerViewModel					browserTreeOrganizerVM,
									 IFactory<ISearcher<FilterTree<oFamily>>, string>	filterSearcherFactory)
		{
			_browserType					= browserType;
			_docH							= docH;
			_eventAggregator				= eventAggregator;
			_taskExecutor					= taskExecutor;
			_messageDialogService			= messageDialogService;
			_progressDialogService			= progressDialogService;

			SelectedNodes					= new ObservableCollection<TreeItemViewModel<FilterTree<oFamily>>>();
			SelectedNodes.CollectionChanged	+= SelectedNodes_CollectionChanged;

			BrowserTreeOrganizerVM			= browserTreeOrganizerVM;
			_filterSearcherFactory 			= filterSearcherFactory;

			InitializeCommands();

			SubscribeEvents();
		}

		
		private SmartBrowserType				_browserType				= SmartBrowserType.Families;
		public SmartBrowserType				BrowserType
		{
			get => _browserType;
			set
			{
				SetProperty(ref _browserType, value);
			}
		}
	
		/// <summary>
		/// True while the tree is not fully expanded, so the expand-all control is offered;
		/// expand-all sets it to false and collapse-all sets it back to true.
		/// </summary>
		private bool						_expandAllVisible			= true;
		public bool							ExpandAllVisible
		{
			get => _expandAllVisible;
			set
			{
				SetProperty(ref _expandAllVisible, value);
			}
		}

		public ICommand						ExpandingCommand			{ get; set; }

		public BrowserTreeOrganizerViewModel	BrowserTreeOrganizerVM	{ get; set; }


		#region COMMANDS DECLARATION
		public RelayCommand				ShowFiltersFactoriesCommand					{ get; private set; }
		public RelayCommand				ExpandAllCommand							{ get; private set; }
		public RelayCommand				CollapseAllCommand							{ get; private set; }

		public RelayCommand				TreeExpanderOnMouseEnterCommand				{ get; private set; }
		public RelayCommand				TreeExpanderOnMouseLeaveCommand				{ get; private set; }
		public RelayCommandWithRS		ModifyFamiliesCommand						{ get; private set; }
		public RelayCommandWithRS		AddFamiliesToModificationCommand			{ get; private set; }
		#endregion COMMANDS DECLARATION


		#region PROPERTIES

		#region BINDABLE


		private bool											_treeIsVisible;
		public bool												TreeIsVisible
		{
			get { return _treeIsVisible; }
			set { SetProperty(ref _treeIsVisible, value); }
		}

		private List<IEnumerable<ITreeFilter<oFamily>>>				_selectedTreeFilters;
		public List<IEnumerable<ITreeFilter<oFamily>>>				SelectedTreeFilters
		{
			get => _selectedTreeFilters; 
			// Each assignment first publishes an empty types searcher to reset any type search. It
			// then publishes the families that match every selected filter path, or an empty list
			// when the value is null. Both events fire even if the same list is assigned again.
			set 
			{ 
				SetProperty(ref _selectedTreeFilters, value); 

				_eventAggregator.GetEvent<SearchEvent<oType>>()
							.Publish(new SearchData<oType>(null, _typesSeacherEmpty));

				_eventAggregator.GetEvent<FamilyCollectionChangedEvent>()
							    .Publish(SelectedTreeFilters == null
											? new List<oFamily>()
											: _filteredModels.GetFiltered(SelectedTreeFilters)); }
		}

		private ObservableCollection<TreeItemViewModel<FilterTree<oFamily>>>	_nodes;
		public ObservableCollection<TreeItemViewModel<FilterTree<oFamily>>>		Nodes
		{
			get => _nodes; 
			set { SetProperty(ref _nodes, value); }
		}

		private ObservableCollection<TreeItemViewModel<FilterTree<oFamily>>>	_selectedNodes;
		public ObservableCollection<TreeItemViewModel<FilterTree<oFamily>>>		SelectedNodes
		{
			get => _selectedNodes; 
			set { SetProperty(ref _selectedNodes, value); }
		}

		/// <summary>
		/// True only when the tree has no nodes while the filtered collection has at least one
		/// element, meaning the loaded families produced no tree for the current search.
		/// </summary>
		public bool												FiltersFound
		{
			get
			{
				if (Nodes == null || _filteredModels == null)
					return false;

				return Nodes.FirstOrDefault() == null && _filteredModels.FirstOrDefault() != null;
			}
		}

		private string											_searchCriteria;
		public string											SearchCriteria
		{
			get => _searchCriteria;
			// Setting the text rebuilds the tree at once and expands every node, so matches are
			// visible.
			set
			{ 
				SetProperty(ref _searchCriteria, value);

				SearchTree();
			}
		}
		#endregion BINDABLE
	
		#endregion PROPERTIES
	
	
		private IEventAggregator										_eventAggregator;
		private IExecutor<Action>										_taskExecutor;
		private DocumentContainer										_docH;
		private IMessageDialogService									_messageDialogService;
		private IProgressDialogService									_progressDialogService;
	
		private LibraryRepositoryViewModel								_lib;
		private FilterableCollection<oFamily>							_filteredModels;

		private IFactory<ISearcher<FilterTree<oFamily>>, string>		_filterSearcherFactory;
		private ISearcher<FilterTree<oFamily>>							_searcher;

		/// <summary>
		/// Cleared during bulk expand or collapse, so the expanding command reports it cannot
		/// execute while nodes change one by one.
		/// </summary>
		private bool													_checkTreeState				= true;

		/// <summary>
		/// Published by the selected filters setter to clear any previous type search.
		/// </summary>
		private ISearcher<oType>									_typesSeacherEmpty			= new EmptySearcher<oType>();

		#region INITIALIZATIONS
		private void SelectedNodes_CollectionChanged(object						sender, 
													 NotifyCollectionChangedEventArgs	e)
		{
			// Recomputes the whole filter list on every change to the selection. Top nodes are
			// reduced with CollectDistinctTopNodes, and each one yields its chain of filters from
			// the root. An empty selection, including the Clear during a rebuild, gives null and
			// so publishes an empty family list.
			List<IEnumerable<ITreeFilter<oFamily>>>		res								= null;

			if (SelectedNodes != null && SelectedNodes.Count > 0)
			{
				var		roots							= TreeItemViewModel<FilterTree<oFamily>>.CollectDistinctTopNodes(SelectedNodes.ToList());

				// Refresh selected filter
				if (!CollectionUtils.IsNullOrEmptyIList(roots))
				{
					res											= new List<IEnumerable<ITreeFilter<oFamily>>>();
					foreach (var node in roots)
					{
						var	fromRoot							= node.NodeItem.GetFromRoot().ToList();
						if (fromRoot != null)
							res.Add(fromRoot);
					}
				}
			}

			SelectedTreeFilters								= res;
		}
	
		/// <summary>
		/// Subscribes to events
		/// </summary>

		private void SubscribeEvents()
		{
			// The handler is an async lambda, so the publisher does not wait for the library load
			// or the tree rebuild to finish.
			_eventAggregator.GetEvent<FamiliesRepositoryChangedEvent>()
						    .Subscribe(async (args)	=> 
													  {
														  await ChangeRepository(args);
													  });

			_eventAggregator.GetEvent<SearchEvent<oFamily>>()     .Subscribe(SearchFamilies);
		}
		private void InitializeCommands()
		{
			ShowFiltersFactoriesCommand			= new RelayCommand(ExecuteShowFiltersFactoriesCommand);
			CollapseAllCommand					= new RelayCommand(ExecuteCollapseAllCommand);
			ExpandAllCommand					= new RelayCommand(ExecuteExpandAllCommand);
			TreeExpanderOnMouseEnterCommand		= new RelayCommand(SetTreeVisible);
			TreeExpanderOnMouseLeaveCommand		= new RelayCommand(SetTreeCollapsed);
			// Both modify commands are enabled only while at least one filter path is selected.
			ModifyFamiliesCommand				= new RelayCommandWithRS(ExecuteModifyFamiliesCommand, IsTreeSelected);
			AddFamiliesToModificationCommand	= new RelayCommandWithRS(ExecuteAddFamiliesToModificationCommand, IsTreeSelected);

			ExpandingCommand					= new RelayCommand(ExecuteExpandingCommand, CanExecuteExpandingCommand);
		}

		private bool CanExecuteExpandingCommand(object obj)
		{
			return _checkTreeState;
		}
		#endregion INITIALIZATIONS

		#region SELECTIONS
		/// <summary>
		/// Runs after a node is expanded or collapsed. For example, with one root holding a single
		/// leaf, expanding the root makes every branch expanded, so the expand-all control is
		/// hidden. Collapsing it again shows the control.
		/// </summary>
		private void ExecuteExpandingCommand(object obj)
		{ 
			try
			{
				// Check for state of the nodes after expanding
				if (AreAllNodesExpandedCollapsed(true) && ExpandAllVisible)
				{
					// All nodes expanded - set state of props
					ExpandAllVisible			= false;
				}
				else
				if (AreAllNodesExpandedCollapsed(false) && !ExpandAllVisible)
				{
					// All nodes collapsed - set state of props
					ExpandAllVisible			= true;
				}
			}
			catch
			{ }
		}


		/// <summary>
		/// Провярка за състоянието на възлите - всыки от тях expanded/collapsed
		/// </summary>
		/// <param name="state"></param>
		/// <returns></returns>

		private bool AreAllNodesExpandedCollapsed(bool state)
		{
			// Returns true when there are no nodes, and also when an exception is swallowed,
			// because the catch falls through to the final return.
			try
			{
				if (Nodes != null && Nodes.Count > 0)
				{
					foreach (var node in Nodes)
					{
						if (!AreAllNodesExpandedCollapsed(node, state))
							return false;
					}
				}
			}
			catch
			{ }
			
			return true;
		}
		/// <summary>
		/// Провярка за състоянието на node и неговите
		/// възможни деца - всыки от тях expanded/collapsed
		/// </summary>

		private bool AreAllNodesExpandedCollapsed(TreeItemViewModel<FilterTree<oFamily>> node, bool state)
		{
			try
			{
				if (node != null)
				{
					// A mismatch counts only for nodes that have children. Leaves are ignored, so
					// a tree made only of leaves counts as both fully expanded and fully
					// collapsed.
					if (node.IsExpanded != state &&
						!CollectionUtils.IsNullOrEmptyIList(node.Children))
						return false;

					if (!CollectionUtils.IsNullOrEmptyIList(node.Children))
					{
						foreach (var child in node.Children)
						{
							if (!AreAllNodesExpandedCollapsed(child, state))
								return false;
						}
					}
				}
			}
			catch
			{ }
			
			return true;
		}

		
		private void ExecuteCollapseAllCommand(object obj)
		{
			// The flag is restored after the loop even on failure, because the catch swallows any
			// exception.
			_checkTreeState						= false;

			try
			{
				if (Nodes != null && Nodes.Count > 0)
				{
					foreach (var node in Nodes)
					{
						ExpandCollapseNode(node, false);
					}

					// Changed only when there are nodes, so an empty tree keeps its previous
					// button state.
					ExpandAllVisible			= true;
				}
			}
			catch
			{ }

			_checkTreeState						= true;
		}
		private void ExecuteExpandAllCommand(object obj)
		{
			_checkTreeState						= false;

			try
			{
				if (Nodes != null && Nodes.Count > 0)
				{
					foreach (var node in Nodes)
					{
						ExpandCollapseNode(node, true);
					}

					ExpandAllVisible			= false;
				}
			}
			catch
			{ }

			_checkTreeState						= true;
		}
		private void ExpandCollapseNode(TreeItemViewModel<FilterTree<oFamily>> node, bool expanded)
		{
			try
			{
				if (node != null)
				{
					// The parent's state is set before its children are visited, working
					// depth-first.
					node.IsExpanded					= expanded;

					if (!CollectionUtils.IsNullOrEmptyIList(node.Children))
					{
						foreach (var child in node.Children)
						{
							ExpandCollapseNode(child, expanded);
						}
					}
				}
			}
			catch
			{ }
		}


		private void SetTreeVisible(object obj)
		{
			TreeIsVisible			= true;
		}
		private void SetTreeCollapsed(object obj)
		{
			TreeIsVisible			= false;
		}


		private void ExecuteShowFiltersFactoriesCommand(object obj)
		{
			// A modal organizer window. Only on OK is the tree rebuilt, with sameLib true, so the
			// organizer is not pointed at the repository again.
			BrowserTreeOrganizerWindow	win	= new BrowserTreeOrganizerWindow(BrowserTreeOrganizerVM);

			if (win.ShowDialog() == true)
				ContructTreeByFilters(true);
		}

		#endregion SELECTIONS

		/// <summary>
		/// A null repository leads to a rebuild that clears the tree and sets the selected filters
		/// to null. A repository whose family list is empty is loaded in the background with
		/// Load(true) first. A repository that already has families is rebuilt directly.
		/// </summary>
		private async Task ChangeRepository(LibraryRepositoryViewModel libraryRepository)
		{
			_lib						= libraryRepository;

			if (_lib != null)
			{
				if (CollectionUtils.IsNullOrEmptyIList(_lib?.Lib?.Family))
				{
					_eventAggregator.GetEvent<FamiliesLibraryLoadingStartedEvent>().Publish();

					// ContinueWith is given no continuation options, so the finished event and the
					// rebuild run even if the load faulted. The scheduler is the caller's UI
					// context when one exists.
					await Task
							.Run(()	=>	{ _lib.Load(true); })
							.ContinueWith((t) => {
													 _eventAggregator.GetEvent<FamilyLoadingFinishedEvent>().Publish();

													 ContructTreeByFilters(false);
												 }, System.Threading.SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Current);
				}
				else
					ContructTreeByFilters(false);
			}
			else
				ContructTreeByFilters(false);
		}

		/// <summary>
		/// Clears the nodes and the selection first, which publishes an empty family collection
		/// before any work starts. Because this is async void, callers cannot await it or observe
		/// its exceptions.
		/// </summary>
		private async void ContructTreeByFilters(bool sameLib)
		{
			Nodes							= null;
			SelectedNodes.Clear();

			if (_lib != null)
			{
				// Clears the search text and searcher, so the new tree is built without a text
				// filter.
				ResetSearch();
			
				_eventAggregator.GetEvent<FamilyLoadingStartedEvent>().Publish();

				// A fresh collection on each rebuild, so filters from the previous library do not
				// carry over.
				_filteredModels				= new FilterableCollection<oFamily>();

				if (!sameLib)
					BrowserTreeOrganizerVM.ChangeRepository(_lib);

				// Filtering runs off the UI thread. The await resumes on the captured context, if
				// there is one, before Nodes is assigned.
				await Task
						.Run(() =>
								{
									_filteredModels
										.Filter(_lib.Load(false), BrowserTreeOrganizerVM.FilterFactories);
								});

				Nodes						= SearchTree(_filteredModels, _searcher);

				// Selects only the first filter as a one-element path, which publishes the
				// families that match it.
				SelectedTreeFilters			= new List<IEnumerable<ITreeFilter<oFamily>>>() { _filteredModels.Filters.Take(1) };

				_eventAggregator.GetEvent<FamilyLoadingFinishedEvent>().Publish();
			}
			else
				SelectedTreeFilters			= null;
		}

		private void SearchTree()
		{
			// A null criterion is passed to the factory as an empty string.
			_searcher						= _filterSearcherFactory.Construct(SearchCriteria ?? "");

			Nodes							= SearchTree(_filteredModels, 
														 _searcher);

			ExecuteExpandAllCommand(null);
		}

		private ObservableCollection<TreeItemViewModel<FilterTree<oFamily>>>	SearchTree(FilterableCollection<oFamily>			collection,
																						   ISearcher<FilterTree<oFamily>>		searcher)
		{
			// A null search result leaves Nodes null, which FiltersFound reports as false.
			var trees				= searcher.Search(collection);

			if (trees != null)
			{
				var	newNodes			= new List<TreeItemViewModel<FilterTree<oFamily>>>();

				ConvertToTreeItemViewModels(ref newNodes, 
											trees, 
											null);

				return new ObservableCollection<TreeItemViewModel<FilterTree<oFamily>>>(newNodes);
			}

			return null;
		}

		/// <summary>
		/// Builds view models depth-first. Each FilterTree becomes a node labelled with its
		/// filter's TextValue and linked to its parent, and inner filters are collected into a
		/// separate list that becomes the node's Children. Returns the same list it was given, with
		/// the new top nodes appended.
		/// </summary>
		public List<TreeItemViewModel<FilterTree<oFamily>>>ConvertToTreeItemViewModels(ref List<TreeItemViewModel<FilterTree<oFamily>>>	nodes,
																						   IEnumerable<FilterTree<oFamily>>					filters,
																						   TreeItemViewModel<FilterTree<oFamily>>				parent)
		{
			foreach (var	filter in filters)
			{
				TreeItemViewModel<FilterTree<oFamily>>		filterVM	= new TreeItemViewModel
																			<FilterTree<oFamily>>(filter.Filter.TextValue,
																								  filter,
																								  parent);

				if (!CollectionUtils.IsNullOrEmptyIList(filter.InnerFilters))
				{
					var		childVMs	= new List<TreeItemViewModel<FilterTree<oFamily>>>();

					_ = ConvertToTreeItemViewModels(ref childVMs, filter.InnerFilters, filterVM);

					filterVM.Children	= childVMs;
				}

				nodes.Add(filterVM);
			}

			return nodes;
		}

		private void ResetSearch()
		{
			SearchCriteria				= null;
			// Unlike SearchTree, this passes null, not an empty string, to the factory.
			_searcher					= _filterSearcherFactory.Construct(SearchCriteria);
		}


		/// <summary>
		/// Clears the tree's highlighted selection before searching. It searches all library
		/// families when the settings ask for all catalogs or nothing is selected, and otherwise
		/// searches only the families matched by the selected paths. An empty list is searched when
		/// no library is loaded.
		/// </summary>
		private void SearchFamilies(SearchData<oFamily> searchData)
		{
			ResetTreeViewSelection();

			// Search all families
			IEnumerable<oFamily>		typesObjects				= null;

			if (searchData.Settings.SearchInAllCatalogs || SelectedTreeFilters == null)
				typesObjects		= _lib == null
											? new List<oFamily>()
											: searchData.Searcher.Search(_lib.Load(false));
			else
			{
				var	fams				= SelectedTreeFilters == null
											? new List<oFamily>()
											: _filteredModels.GetFiltered(SelectedTreeFilters);

				typesObjects			= searchData.Searcher.Search(fams);
			}
	
			_eventAggregator.GetEvent<FamilyCollectionChangedEvent>()
						    .Publish(typesObjects);
		}

		/// <summary>
		/// Calls SetSelected(false) once per selected path, and each call deselects the whole tree.
		/// </summary>
		private void ResetTreeViewSelection()
		{
			try
			{
				if (SelectedTreeFilters != null)
				{
					foreach (var	item in SelectedTreeFilters)
					{
						SetSelected(false);
					}
				}

			}
			catch
			{ }
		}


		private bool IsTreeSelected(object parameter)
		{
			return !CollectionUtils.IsNullOrEmptyList(SelectedTreeFilters);
		}

		/// <summary>
		/// Publishes the families matched by the current filter paths. The command's can-execute
		/// check ensures some paths are selected.
		/// </summary>
		public	void ExecuteModifyFamiliesCommand(object parameter)
		{
			_eventAggregator.GetEvent<ModifyFamiliesChangedEvent>()
							.Publish(_filteredModels.GetFiltered(SelectedTreeFilters));
		}

		public	void ExecuteAddFamiliesToModificationCommand(object parameter)
		{
			_eventAggregator.GetEvent<AddFamiliesToExistingJobChangedEvent>()
							.Publish(_filteredModels.GetFiltered(SelectedTreeFilters));
		}


		private void SetSelected(bool selected)
		{
			try
			{
				if (Nodes != null && Nodes.Count > 0)
				{
					foreach (var node in Nodes)
					{
						SetSelected(node, selected);
					}
				}
			}
			catch
			{ }
		}

		/// <summary>
		/// Sets the node before recursing into its children, and skips null nodes.
		/// </summary>
		private void SetSelected(TreeItemViewModel<FilterTree<oFamily>> node, bool selected)
		{
			try
			{
				if (node != null)
				{
					node.IsSelected					= selected;

					if (!CollectionUtils.IsNullOrEmptyIList(node.Children))
					{
						foreach (var child in node.Children)
						{
							SetSelected(child, selected);
						}
					}
				}
			}
			catch
			{ }
		}
	}

}
