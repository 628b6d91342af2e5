/*
 * Builds the view model for a settings tree window from one configuration object and keeps the tab
 * images in step with it. The constructor stores the configuration, attaches SettingsChangeed to
 * its PropertyChanged event and calls InitTabs. InitTabs fills the inherited TreeNodes with
 * thirteen nodes: main settings, insulation, three duct shapes, four pipe systems, cable trays,
 * conduits and beams. Each node gets a localized caption, a pack-URI icon, a Data object and a
 * list of tabs whose own Data and notification flags are read from the configuration once, while
 * the tree is built. After building, and on every later PropertyChanged, SettingsChangeed calls a
 * RefreshTabImages method by reflection on every tab, passing SAS.
 */
using BraveNo.CommonControls.UI.TreeConfiguration.Classes;
using System.Linq;
using Ac.Mui;
using BraveNo.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using BraveNo.Revit.WPFStyles.ObservableCollections;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig {
	/// <summary>
	/// All state lives in two places: the configuration held in _sas and the nodes that InitTabs
	/// adds to the inherited TreeNodes collection.
	/// </summary>
	public class ConfigurationTreeWindowVM : TreeWindowVM {
		/// <summary>
		/// Configuration that every node and tab reads from. The object created by this initializer
		/// is replaced in the constructor, so after construction this holds the caller's object.
		/// </summary>
		private ConfigClassesVM.ConfigurationVM _sas = new ConfigClassesVM.ConfigurationVM();
		/// <summary>
		/// Assigning SAS only swaps the reference. It does not attach SettingsChangeed to the new
		/// object and does not rebuild TreeNodes. Tabs keep the objects they were given at
		/// construction, while SettingsChangeed passes the new object to RefreshTabImages.
		/// </summary>
		public ConfigClassesVM.ConfigurationVM SAS {
			get { return _sas; }
			set { _sas = value; }
		}
		/// <summary>
		/// The configuration is stored first because InitTabs reads every section from _sas. The
		/// handler is attached before the tree exists, so a change raised while the tree is being
		/// built reaches SettingsChangeed with TreeNodes only partly filled. A null argument throws
		/// at the subscription.
		/// </summary>
		public ConfigurationTreeWindowVM(ConfigurationVM sas) {
			_sas = sas;

			// Only events raised by the top-level configuration object are handled; this class
			// subscribes to none of its nested objects. Any property name triggers the same full
			// refresh.
			_sas.PropertyChanged += SettingsChangeed;
			InitTabs();
		}

		/// <summary>
		/// Adds the nodes in display order, one braced block per node, so each block can reuse the
		/// local names caption, tabs and node. Every block follows the same steps: create the tabs,
		/// point each tab's Data at a settings object, set its notification flag, wrap the tabs in
		/// a TreeViewNodeProvider with a caption, key and icon, then add the node. Nothing clears
		/// TreeNodes first, so a second call would append a second copy of every node.
		/// </summary>
		private void InitTabs() {
			{ // Main Settings
				// The main settings node has one tab. The tab and the node both point at the same
				// MainSettings object.
				var tabmain = new MainSettingsTab { Data = _sas.MainSettings };

				// Captions are resolved through Localization by key each time the tree is built.
				// Every node uses its own key. Only the shared Cut Offsets tab title reuses one
				// key across nodes.
				string caption =
					Localization.GetString("globalCaptionMainSettings", "Main Settings");

				// The list is typed to ITreeViewTabProvider so different tab classes can sit in
				// one collection. The order of items here is the order the tabs are added and
				// later visited.
				var tabs = new ObservableCollectionEx<ITreeViewTabProvider> { tabmain };
				// The third argument is a fixed string, distinct for each of the thirteen nodes.
				var node = new TreeViewNodeProvider(caption, tabs, "MainSettings");
				// Icons are WPF pack URIs into this assembly's component resources, so each image
				// must be compiled as a resource at exactly that path.
				node.ImageResourceName =
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Tree\\MainSettings.png";

				node.Data = _sas.MainSettings;
				// The flag is copied once here. A later change to
				// MainSettings.ShowNotificationCircle does not update the node, because
				// SettingsChangeed only asks tabs to refresh images.
				node.ShowNotificationCircle = _sas.MainSettings.ShowNotificationCircle;
				// Node order in TreeNodes follows the order of these blocks.
				TreeNodes.Add(node);
			}

			{ // Insulation Settings
				// The constructor takes a caption between two pack URIs. The first URI points into
				// the Side image folder and the last into the ToolTips folder.
				var tabInsWindRect = new InsulationSettingTab(
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Side\\InsulationConfigRect.png",
					Localization.GetString("globalCaptionDucts", "Ducts"),
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\ToolTips\\InsulationConfigRectToolTip.png");
				// This tab edits DuctsInsulations, the same object that the three duct nodes below
				// hand to all of their tabs.
				tabInsWindRect.Data = _sas.InsulationSettings.DuctsInsulations;
				// Each insulation tab's flag mirrors the flag of the collection it edits, read
				// once here.
				tabInsWindRect.ShowNotificationCircle = _sas.InsulationSettings.DuctsInsulations.ShowNotificationCircle;

				var tabInsWindRound = new InsulationSettingTab(
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Side\\InsulationConfigRound.png",
					Localization.GetString("globalCaptionPipes", "Pipes"),
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\ToolTips\\InsulationConfigRoundToolTip.png");
				// PipesInsulations is likewise the object that all four pipe nodes below hand to
				// their tabs.
				tabInsWindRound.Data = _sas.InsulationSettings.PipesInsulations;
				tabInsWindRound.ShowNotificationCircle = _sas.InsulationSettings.PipesInsulations.ShowNotificationCircle;

				string caption =
					Localization.GetString("globalCaptionInsulationSettings", "Insulation Settings");

				// The ducts tab is listed before the pipes tab.
				var tabs = new ObservableCollectionEx<ITreeViewTabProvider> { tabInsWindRect, tabInsWindRound };

				var node = new TreeViewNodeProvider(caption, tabs, "InsulationSettings");
				node.ImageResourceName =
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Tree\\InsulationConfig.png";
				// The insulation node carries the whole InsulationSettings object, the parent of
				// both tab collections.
				node.Data = _sas.InsulationSettings;
				// The node's flag is the OR of the two collection flags, so ducts false and pipes
				// true gives true. The cable tray, conduit and beam insulation collections do not
				// affect this node.
				node.ShowNotificationCircle = _sas.InsulationSettings.DuctsInsulations.ShowNotificationCircle ||
				                              _sas.InsulationSettings.PipesInsulations.ShowNotificationCircle ;
				TreeNodes.Add(node);
			}

			{ // Rectangular Ducts
				// Every duct and pipe node gets the same three kinds of tab: offsets, join
				// openings and interference. Only the offsets tab takes images and a caption in
				// its constructor. The other two are created with just Data.
				var tabOffsetsWind = new OffsetsTab(
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Side\\RectangularDuctOpening.png",
					Localization.GetString("globalCaptionCutOffsets", "Cut Offsets"),
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\ToolTips\\RectangularDuctOpeningToolTip.png");
				// The tab's Data is the whole ducts insulation collection, not
				// RectangularDuctsConfig, which goes to the node. The category is used here only
				// when computing the flag below.
				tabOffsetsWind.Data = _sas.InsulationSettings.DuctsInsulations;
				// The tab shows its circle when at least one insulation entry has, for this
				// category, settings whose Offsets part is non-null and flagged. The && chain
				// stops at the first null, so an entry with no settings for RectangularDuct is
				// skipped instead of throwing, and an empty Insulations list gives false. Example:
				// entry A returns null and entry B has Offsets flagged; A gives false, B gives
				// true, the result is true and no later entries are checked. The method is called
				// again for each member access, so the guards rely on it returning the same object
				// each time.
				tabOffsetsWind.ShowNotificationCircle =
					_sas.InsulationSettings.DuctsInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RectangularDuct) != null &&
																				 x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RectangularDuct).Offsets != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RectangularDuct).Offsets
																					 .ShowNotificationCircle);

				// The join openings tab reuses the same collection and tests the JoinOpenings part
				// of the same per-category settings.
				var tabJoinOpeningsWind = new JoinOpeningsTab { Data = _sas.InsulationSettings.DuctsInsulations };
				tabJoinOpeningsWind.ShowNotificationCircle =
					_sas.InsulationSettings.DuctsInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RectangularDuct) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RectangularDuct).JoinOpenings != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RectangularDuct).JoinOpenings
						                                                             .ShowNotificationCircle);

				// The interference tab repeats the test on the Interference part.
				var tabInterferenceWind = new InterferenceTab {Data = _sas.InsulationSettings.DuctsInsulations};
				tabInterferenceWind.ShowNotificationCircle =
					_sas.InsulationSettings.DuctsInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RectangularDuct) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RectangularDuct).Interference != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RectangularDuct).Interference.
						                                                             ShowNotificationCircle);

				string caption =
					Localization.GetString("globalCaptionRectangularDucts", "Rectangular Ducts");

				// Tab order on every category node is offsets, join openings, interference.
				var tabs = new ObservableCollectionEx<ITreeViewTabProvider> { tabOffsetsWind, tabJoinOpeningsWind, tabInterferenceWind };

				var node = new TreeViewNodeProvider(caption, tabs, "RectangularDucts");
				// The node's Data is the category's own config object, while all three tabs point
				// at the shared insulation collection.
				node.Data = _sas.RectangularDuctsConfig;
				// The node's flag comes from RectangularDuctsConfig alone and is not derived from
				// the three tab flags above. A tab can therefore show a circle while its node does
				// not, or the reverse.
				node.ShowNotificationCircle = _sas.RectangularDuctsConfig.ShowNotificationCircle;
				node.ImageResourceName =
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Tree\\RectangularDucts.png";
				TreeNodes.Add(node);
			}

			{ // Round Ducts
				// Round ducts repeat the rectangular block with RoundDuct as the lookup category
				// and round-duct images. Data still points at DuctsInsulations.
				var tabOffsetsWind = new OffsetsTab(
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Side\\RoundDuctOpening.png",
					Localization.GetString("globalCaptionCutOffsets", "Cut Offsets"),
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\ToolTips\\RoundDuctOpeningToolTip.png");
				tabOffsetsWind.Data = _sas.InsulationSettings.DuctsInsulations;
				// Only the category argument differs from the rectangular test; the null guards
				// and the empty-list result are the same.
				tabOffsetsWind.ShowNotificationCircle =
					_sas.InsulationSettings.DuctsInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RoundDuct) != null &&
																				 x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RoundDuct).Offsets != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RoundDuct).Offsets
						                                                             .ShowNotificationCircle);

				var tabJoinOpeningsWind = new JoinOpeningsTab { Data = _sas.InsulationSettings.DuctsInsulations };
				tabJoinOpeningsWind.ShowNotificationCircle =
					_sas.InsulationSettings.DuctsInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RoundDuct) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RoundDuct).JoinOpenings != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RoundDuct).JoinOpenings
						                                                             .ShowNotificationCircle);

				var tabInterferenceWind = new InterferenceTab { Data = _sas.InsulationSettings.DuctsInsulations };
				tabInterferenceWind.ShowNotificationCircle =
					_sas.InsulationSettings.DuctsInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RoundDuct) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RoundDuct).Interference != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.RoundDuct).Interference
						                                                             .ShowNotificationCircle);

				string caption =
					Localization.GetString("globalCaptionRoundDucts", "Round Ducts");

				var tabs = new ObservableCollectionEx<ITreeViewTabProvider> { tabOffsetsWind, tabJoinOpeningsWind, tabInterferenceWind };

				var node = new TreeViewNodeProvider(caption, tabs, "RoundDucts");
				// The node's data and flag come from RoundDuctsConfig.
				node.Data = _sas.RoundDuctsConfig;
				node.ShowNotificationCircle = _sas.RoundDuctsConfig.ShowNotificationCircle;
				node.ImageResourceName =
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Tree\\RoundDucts.png";
				TreeNodes.Add(node);
			}

			{ // Oval Ducts
				// Oval ducts follow the same pattern with OvalDuct as the category and
				// OvalDuctsConfig for the node.
				var tabOffsetsWind = new OffsetsTab(
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Side\\OvalDuctOpening.png",
					Localization.GetString("globalCaptionCutOffsets", "Cut Offsets"),
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\ToolTips\\OvalDuctOpeningToolTip.png");
				tabOffsetsWind.Data = _sas.InsulationSettings.DuctsInsulations;
				tabOffsetsWind.ShowNotificationCircle =
					_sas.InsulationSettings.DuctsInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.OvalDuct) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.OvalDuct).Offsets != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.OvalDuct).Offsets
						                                                             .ShowNotificationCircle);

				var tabJoinOpeningsWind = new JoinOpeningsTab { Data = _sas.InsulationSettings.DuctsInsulations };
				tabJoinOpeningsWind.ShowNotificationCircle =
					_sas.InsulationSettings.DuctsInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.OvalDuct) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.OvalDuct).JoinOpenings != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.OvalDuct).JoinOpenings
						                                                             .ShowNotificationCircle);

				var tabInterferenceWind = new InterferenceTab { Data = _sas.InsulationSettings.DuctsInsulations };
				tabInterferenceWind.ShowNotificationCircle =
					_sas.InsulationSettings.DuctsInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.OvalDuct) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.OvalDuct).Interference != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.OvalDuct).Interference
						                                                             .ShowNotificationCircle);

				string caption =
					Localization.GetString("globalCaptionOvalDucts", "Oval Ducts");

				var tabs = new ObservableCollectionEx<ITreeViewTabProvider> { tabOffsetsWind, tabJoinOpeningsWind, tabInterferenceWind };

				var node = new TreeViewNodeProvider(caption, tabs, "OvalDucts");
				node.Data = _sas.OvalDuctsConfig;
				node.ShowNotificationCircle = _sas.OvalDuctsConfig.ShowNotificationCircle;
				node.ImageResourceName =
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Tree\\OvalDuct.png";
				TreeNodes.Add(node);
			}

			{ // Pipes Fire Protection
				// The four pipe nodes share the PipeOpening side and tooltip images and the Pipes
				// tree icon. They differ only in the ElementCategory used for the lookups, the
				// caption key, the node key and the node's config object.
				var tabOffsetsWind = new OffsetsTab(
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Side\\PipeOpening.png",
					Localization.GetString("globalCaptionCutOffsets", "Cut Offsets"),
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\ToolTips\\PipeOpeningToolTip.png");
				// All four pipe nodes hand this same PipesInsulations object to their tabs.
				tabOffsetsWind.Data = _sas.InsulationSettings.PipesInsulations;
				// Same null-guarded Any test as the duct blocks, with PipesFireProtection as the
				// category.
				tabOffsetsWind.ShowNotificationCircle =
					_sas.InsulationSettings.PipesInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesFireProtection) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesFireProtection).Offsets != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesFireProtection).Offsets
						                                                             .ShowNotificationCircle);

				var tabJoinOpeningsWind = new JoinOpeningsTab { Data = _sas.InsulationSettings.PipesInsulations };
				tabJoinOpeningsWind.ShowNotificationCircle =
					_sas.InsulationSettings.PipesInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesFireProtection) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesFireProtection).JoinOpenings != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesFireProtection).JoinOpenings
						                                                             .ShowNotificationCircle);

				var tabInterferenceWind = new InterferenceTab { Data = _sas.InsulationSettings.PipesInsulations };
				tabInterferenceWind.ShowNotificationCircle =
					_sas.InsulationSettings.PipesInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesFireProtection) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesFireProtection).Interference != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesFireProtection).Interference
						                                                             .ShowNotificationCircle);

				string caption =
					Localization.GetString("globalCaptionPipesFireProtection",
						"Pipes: Fire Protection");

				var tabs = new ObservableCollectionEx<ITreeViewTabProvider> { tabOffsetsWind, tabJoinOpeningsWind, tabInterferenceWind };

				var node = new TreeViewNodeProvider(caption, tabs, "PipesFireProtection");
				node.Data = _sas.PipesFireProtectionConfig;
				node.ShowNotificationCircle = _sas.PipesFireProtectionConfig.ShowNotificationCircle;
				node.ImageResourceName =
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Tree\\Pipes.png";
				TreeNodes.Add(node);
			}

			{ // Pipes Plumbing
				// Plumbing uses the PipesPlumbing category and PipesPlumbingConfig for the node.
				var tabOffsetsWind = new OffsetsTab(
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Side\\PipeOpening.png",
					Localization.GetString("globalCaptionCutOffsets", "Cut Offsets"),
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\ToolTips\\PipeOpeningToolTip.png");
				tabOffsetsWind.Data = _sas.InsulationSettings.PipesInsulations;
				tabOffsetsWind.ShowNotificationCircle =
					_sas.InsulationSettings.PipesInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesPlumbing) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesPlumbing).Offsets != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesPlumbing).Offsets
						                                                             .ShowNotificationCircle);

				var tabJoinOpeningsWind = new JoinOpeningsTab { Data = _sas.InsulationSettings.PipesInsulations };
				tabJoinOpeningsWind.ShowNotificationCircle =
					_sas.InsulationSettings.PipesInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesPlumbing) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesPlumbing).JoinOpenings != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesPlumbing).JoinOpenings
						                                                             .ShowNotificationCircle);

				var tabInterferenceWind = new InterferenceTab { Data = _sas.InsulationSettings.PipesInsulations };
				tabInterferenceWind.ShowNotificationCircle =
					_sas.InsulationSettings.PipesInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesPlumbing) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesPlumbing).Interference != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesPlumbing).Interference
						                                                             .ShowNotificationCircle);
				string caption =
					Localization.GetString("globalCaptionPipesPlumbing", "Pipes: Plumbing");

				var tabs = new ObservableCollectionEx<ITreeViewTabProvider> { tabOffsetsWind, tabJoinOpeningsWind, tabInterferenceWind };

				var node = new TreeViewNodeProvider(caption, tabs, "PipesPlumbing");
				node.Data = _sas.PipesPlumbingConfig;
				node.ShowNotificationCircle = _sas.PipesPlumbingConfig.ShowNotificationCircle;
				node.ImageResourceName =
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Tree\\Pipes.png";
				TreeNodes.Add(node);
			}

			{ // Pipes Sanitary
				// Sanitary uses shorter local names but builds the same three tabs, with
				// PipesSanitary as the category.
				var tabOffsets = new OffsetsTab(
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Side\\PipeOpening.png",
					Localization.GetString("globalCaptionCutOffsets", "Cut Offsets"),
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\ToolTips\\PipeOpeningToolTip.png");
				tabOffsets.Data = _sas.InsulationSettings.PipesInsulations;
				tabOffsets.ShowNotificationCircle =
					_sas.InsulationSettings.PipesInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesSanitary) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesSanitary).Offsets != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesSanitary).Offsets
						                                                             .ShowNotificationCircle);

				var tabJoinOpenings = new JoinOpeningsTab { Data = _sas.InsulationSettings.PipesInsulations };
				tabJoinOpenings.ShowNotificationCircle =
					_sas.InsulationSettings.PipesInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesSanitary) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesSanitary).JoinOpenings != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesSanitary).JoinOpenings
						                                                             .ShowNotificationCircle);

				var tabInterference = new InterferenceTab { Data = _sas.InsulationSettings.PipesInsulations };
				tabInterference.ShowNotificationCircle =
					_sas.InsulationSettings.PipesInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesSanitary) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesSanitary).Interference != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesSanitary).Interference
						                                                             .ShowNotificationCircle);
				string caption =
					Localization.GetString("globalCaptionPipesSanitary", "Pipes: Sanitary");

				var tabs = new ObservableCollectionEx<ITreeViewTabProvider> { tabOffsets, tabJoinOpenings, tabInterference };

				var node = new TreeViewNodeProvider(caption, tabs, "PipesSanitary");
				node.Data = _sas.PipesSanitaryConfig;
				node.ShowNotificationCircle = _sas.PipesSanitaryConfig.ShowNotificationCircle;
				node.ImageResourceName =
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Tree\\Pipes.png";
				TreeNodes.Add(node);
			}

			{ // Pipes Hydronic
				// Hydronic uses the PipesHydronic category and PipesHydronicConfig for the node.
				var tabOffsetsWind = new OffsetsTab(
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Side\\PipeOpening.png",
					Localization.GetString("globalCaptionCutOffsets", "Cut Offsets"),
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\ToolTips\\PipeOpeningToolTip.png");
				tabOffsetsWind.Data = _sas.InsulationSettings.PipesInsulations;
				tabOffsetsWind.ShowNotificationCircle =
					_sas.InsulationSettings.PipesInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesHydronic) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesHydronic).Offsets != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesHydronic).Offsets
						                                                             .ShowNotificationCircle);

				var tabJoinOpeningsWind = new JoinOpeningsTab { Data = _sas.InsulationSettings.PipesInsulations };
				tabJoinOpeningsWind.ShowNotificationCircle =
					_sas.InsulationSettings.PipesInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesHydronic) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesHydronic).JoinOpenings != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesHydronic).JoinOpenings
						                                                             .ShowNotificationCircle);

				var tabInterferenceWind = new InterferenceTab { Data = _sas.InsulationSettings.PipesInsulations };
				tabInterferenceWind.ShowNotificationCircle =
					_sas.InsulationSettings.PipesInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesHydronic) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesHydronic).Interference != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesHydronic).Interference
						                                                             .ShowNotificationCircle);
				string caption =
					Localization.GetString("globalCaptionPipesHydronic", "Pipes: Hydronic");

				var tabs = new ObservableCollectionEx<ITreeViewTabProvider> { tabOffsetsWind, tabJoinOpeningsWind, tabInterferenceWind };

				var node = new TreeViewNodeProvider(caption, tabs, "PipesHydronic");
				node.Data = _sas.PipesHydronicConfig;
				node.ShowNotificationCircle = _sas.PipesHydronicConfig.ShowNotificationCircle;
				node.ImageResourceName =
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Tree\\Pipes.png";
				TreeNodes.Add(node);
			}

			{ // Pipes Other
				// The last pipe node uses the PipesOther category and PipesOtherConfig.
				var tabOffsetsWind = new OffsetsTab(
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Side\\PipeOpening.png",
					Localization.GetString("globalCaptionCutOffsets", "Cut Offsets"),
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\ToolTips\\PipeOpeningToolTip.png");
				tabOffsetsWind.Data = _sas.InsulationSettings.PipesInsulations;
				tabOffsetsWind.ShowNotificationCircle =
					_sas.InsulationSettings.PipesInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesOther) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesOther).Offsets != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesOther).Offsets.ShowNotificationCircle);

				var tabJoinOpeningsWind = new JoinOpeningsTab { Data = _sas.InsulationSettings.PipesInsulations };
				tabJoinOpeningsWind.ShowNotificationCircle =
					_sas.InsulationSettings.PipesInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesOther) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesOther).JoinOpenings != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesOther).JoinOpenings
						                                                             .ShowNotificationCircle);

				var tabInterferenceWind = new InterferenceTab { Data = _sas.InsulationSettings.PipesInsulations };
				tabInterferenceWind.ShowNotificationCircle =
					_sas.InsulationSettings.PipesInsulations.Insulations.Any(x => x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesOther) != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesOther).Interference != null &&
					                                                             x.GetOffsetJoinInterferenceSettingsVM(ElementCategory.PipesOther).Interference.
						                                                             ShowNotificationCircle);
				string caption =
					Localization.GetString("globalCaptionPipesOther", "Pipes: Other");

				var tabs = new ObservableCollectionEx<ITreeViewTabProvider> { tabOffsetsWind, tabJoinOpeningsWind, tabInterferenceWind };

				var node = new TreeViewNodeProvider(caption, tabs, "PipesOther");
				node.Data = _sas.PipesOtherConfig;
				node.ShowNotificationCircle = _sas.PipesOtherConfig.ShowNotificationCircle;
				node.ImageResourceName =
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Tree\\Pipes.png";
				TreeNodes.Add(node);
			}

			{ // Cable Trays
				// Cable trays, conduits and beams differ from ducts and pipes in two ways. Each
				// has its own insulation collection. Each insulation entry exposes a single
				// OffsetJoinInterferenceSettings property instead of a lookup by category.
				var tabOffsetsWind = new OffsetsTab(
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Side\\CableTrayOffset.png",
					Localization.GetString("globalCaptionCutOffsets", "Cut Offsets"),
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\ToolTips\\CableTrayOffsetToolTip.png");
				// All three tabs of this node point at CableTraysInsulations.
				tabOffsetsWind.Data = _sas.InsulationSettings.CableTraysInsulations;
				// The rule is the same as before but without a category. The flag is true if any
				// entry's settings and its Offsets part are both non-null and Offsets is flagged.
				// An empty list gives false.
				tabOffsetsWind.ShowNotificationCircle = _sas.InsulationSettings.CableTraysInsulations.Insulations.Any(
					x => x.OffsetJoinInterferenceSettings != null &&
					     x.OffsetJoinInterferenceSettings.Offsets != null &&
					     x.OffsetJoinInterferenceSettings.Offsets.ShowNotificationCircle);

				var tabJoinOpeningsWind = new JoinOpeningsTab { Data = _sas.InsulationSettings.CableTraysInsulations };
				tabJoinOpeningsWind.ShowNotificationCircle = _sas.InsulationSettings.CableTraysInsulations.Insulations.Any(
					x => x.OffsetJoinInterferenceSettings != null &&
						x.OffsetJoinInterferenceSettings.JoinOpenings != null && x.OffsetJoinInterferenceSettings.JoinOpenings.ShowNotificationCircle);

				var tabInterferenceWind = new InterferenceTab { Data = _sas.InsulationSettings.CableTraysInsulations };
				tabInterferenceWind.ShowNotificationCircle =
					_sas.InsulationSettings.CableTraysInsulations.Insulations.Any(
						x => x.OffsetJoinInterferenceSettings != null &&
						x.OffsetJoinInterferenceSettings.Interference != null &&
						x.OffsetJoinInterferenceSettings.Interference.ShowNotificationCircle);
				string caption =
					Localization.GetString("globalCaptionCableTrays", "Cable Trays");

				var tabs = new ObservableCollectionEx<ITreeViewTabProvider> { tabOffsetsWind, tabJoinOpeningsWind, tabInterferenceWind };

				var node = new TreeViewNodeProvider(caption, tabs, "CableTrays");
				node.Data = _sas.CableTraysConfig;
				node.ShowNotificationCircle = _sas.CableTraysConfig.ShowNotificationCircle;
				node.ImageResourceName =
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Tree\\CableTrays.png";
				TreeNodes.Add(node);
			}

			{ // Conduits
				// Conduits repeat the cable tray pattern over ConduitsInsulations and
				// ConduitsConfig, with conduit images.
				var tabOffsetsWind = new OffsetsTab(
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Side\\ConduitOpening.png",
					Localization.GetString("globalCaptionCutOffsets", "Cut Offsets"),
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\ToolTips\\ConduitOpeningToolTip.png");
				tabOffsetsWind.Data = _sas.InsulationSettings.ConduitsInsulations;
				tabOffsetsWind.ShowNotificationCircle = _sas.InsulationSettings.ConduitsInsulations.Insulations.Any(
					x => x.OffsetJoinInterferenceSettings != null &&
					     x.OffsetJoinInterferenceSettings.Offsets != null &&
					     x.OffsetJoinInterferenceSettings.Offsets.ShowNotificationCircle);

				var tabJoinOpeningsWind = new JoinOpeningsTab { Data = _sas.InsulationSettings.ConduitsInsulations };
				tabJoinOpeningsWind.ShowNotificationCircle = _sas.InsulationSettings.ConduitsInsulations.Insulations.Any(
					x => x.OffsetJoinInterferenceSettings != null &&
						x.OffsetJoinInterferenceSettings.JoinOpenings != null && x.OffsetJoinInterferenceSettings.JoinOpenings.ShowNotificationCircle);

				var tabInterferenceWind = new InterferenceTab { Data = _sas.InsulationSettings.ConduitsInsulations };
				tabInterferenceWind.ShowNotificationCircle =
					_sas.InsulationSettings.ConduitsInsulations.Insulations.Any(
						x => x.OffsetJoinInterferenceSettings != null &&
						x.OffsetJoinInterferenceSettings.Interference != null &&
						x.OffsetJoinInterferenceSettings.Interference.ShowNotificationCircle);
				string caption =
					Localization.GetString("globalCaptionConduits", "Conduits");

				var tabs = new ObservableCollectionEx<ITreeViewTabProvider> { tabOffsetsWind, tabJoinOpeningsWind, tabInterferenceWind };

				var node = new TreeViewNodeProvider(caption, tabs, "Conduits");
				node.Data = _sas.ConduitsConfig;
				node.ShowNotificationCircle = _sas.ConduitsConfig.ShowNotificationCircle;
				node.ImageResourceName =
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Tree\\Conduits.png";
				TreeNodes.Add(node);
			}

			{ // Beams
				// Beams also follow the cable tray pattern, over BeamsInsulations and BeamsConfig,
				// and reuse the cable tray offset images for the offsets tab.
				var tabOffsetsWind = new OffsetsTab(
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Side\\CableTrayOffset.png",
					Localization.GetString("globalCaptionCutOffsets", "Cut Offsets"),
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\ToolTips\\CableTrayOffsetToolTip.png");
				tabOffsetsWind.Data = _sas.InsulationSettings.BeamsInsulations;
				tabOffsetsWind.ShowNotificationCircle = _sas.InsulationSettings.BeamsInsulations.Insulations.Any(
					x => x.OffsetJoinInterferenceSettings != null &&
					     x.OffsetJoinInterferenceSettings.Offsets != null &&
					     x.OffsetJoinInterferenceSettings.Offsets.ShowNotificationCircle);

				var tabJoinOpeningsWind = new JoinOpeningsTab { Data = _sas.InsulationSettings.BeamsInsulations };
				tabJoinOpeningsWind.ShowNotificationCircle = _sas.InsulationSettings.BeamsInsulations.Insulations.Any(
					x => x.OffsetJoinInterferenceSettings != null &&
						x.OffsetJoinInterferenceSettings.JoinOpenings != null && x.OffsetJoinInterferenceSettings.JoinOpenings.ShowNotificationCircle);

				var tabInterferenceWind = new InterferenceTab { Data = _sas.InsulationSettings.BeamsInsulations };
				tabInterferenceWind.ShowNotificationCircle =
					_sas.InsulationSettings.BeamsInsulations.Insulations.Any(
						x => x.OffsetJoinInterferenceSettings != null &&
						x.OffsetJoinInterferenceSettings.Interference != null &&
						x.OffsetJoinInterferenceSettings.Interference.ShowNotificationCircle);
				string caption =
					Localization.GetString("globalCaptionBeams", "Beams");

				var tabs = new ObservableCollectionEx<ITreeViewTabProvider> { tabOffsetsWind, tabJoinOpeningsWind, tabInterferenceWind };

				// Beams is the last node added, so it ends the tree.
				var node = new TreeViewNodeProvider(caption, tabs, "Beams");
				node.Data = _sas.BeamsConfig;
				node.ShowNotificationCircle = _sas.BeamsConfig.ShowNotificationCircle;
				node.ImageResourceName =
					"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Tree\\Beams64x64.png";
				TreeNodes.Add(node);
			}

			// With every node in place, this one direct call runs the image refresh over all tabs.
			// The handler reads neither argument, so null sender and args are accepted.
			SettingsChangeed(null, null);
		}

		/// <summary>
		/// Handles PropertyChanged and is also called directly at the end of InitTabs. It ignores
		/// the sender and which property changed: every call walks all nodes and all of their tabs
		/// and asks each tab to refresh its images from the current SAS. It does not recompute any
		/// ShowNotificationCircle value.
		/// </summary>
		public void SettingsChangeed(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			// The outer catch silently ends the whole pass if walking the collections throws. This
			// happens, for example, when TreeNodes holds an item that is not a
			// TreeViewNodeProvider, because the typed foreach casts each item.
			try {
				foreach (TreeViewNodeProvider node in TreeNodes) {
					foreach (ITreeViewTabProvider subTab in node.TabsProvider) {
						// Each tab has its own try, so one failing tab does not stop the remaining
						// tabs from being refreshed.
						try {
							// The method is found by name through reflection rather than through
							// ITreeViewTabProvider. GetMethod returns null for a tab type with no
							// public RefreshTabImages, and Invoke on that null throws. A parameter
							// mismatch, two overloads with that name, or an exception inside
							// RefreshTabImages (wrapped in TargetInvocationException) also throw.
							// The inner catch swallows all of these, so such a tab is skipped
							// without notice. The single argument is the current SAS, which may
							// differ from the object given to the constructor.
							subTab.GetType().GetMethod("RefreshTabImages").Invoke(subTab, new object[] { SAS });
						}
						catch {

						}
					}
				}
			}
			catch { }
		}
	}
}
