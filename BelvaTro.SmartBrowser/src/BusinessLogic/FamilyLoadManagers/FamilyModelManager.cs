/*
 * Loads library families, or single types, from files into the current Revit document, and opens
 * family files for editing. Every public entry point first checks that the family file still
 * exists, showing a dialog if it does not. LoadFamily loads a whole family in a transaction and
 * hands the loaded Family to the constructor's callback. LoadFamilyType loads one symbol, falling
 * back to a matching symbol already in the document or to any loadable type of the family, then
 * may queue placement of that symbol. Failures are reported through the message dialog service or
 * silently ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Ac.AppApi;

using BraveNo.Common;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.ElementExtentions;
using BraveNo.ElementExtentions.FamilyLoaderOptions;

using BelvaTro.Revit.SmartBrowser;
using BelvaTro.Revit.SmartBrowser.Applications;
using BelvaTro.Revit.SmartBrowser.LoggerUtilities;
using BelvaTro.SmartBrowser.DAL.FamilyManagers;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities.AppDomainUtils;

using BelvaTro.SmartBrowser.Mui;

namespace BelvaTro.SmartBrowser.BusinessLogic.FamilyLoadManagers
{
	public class FamilyModelManager : IFamilyManager
	{
		private DocumentContainer _docH;
		/// <summary>
		/// The two-argument constructor supplies a no-op, so Invoke needs no null check.
		/// </summary>
		private Action<UIDocument,Family> _onFamilyLoaded;
		private IMessageDialogService _messenger;
		public FamilyModelManager(DocumentContainer docH, IMessageDialogService messenger)
		:this(docH,messenger, (d,f) => { })
		{
		}
		public FamilyModelManager(DocumentContainer docH, IMessageDialogService messenger, Action<UIDocument,Family> onFamilyLoaded)
		{
			this._docH = docH;
			this._messenger = messenger;
			this._onFamilyLoaded = onFamilyLoaded;
		}
		public void Load(oFamily family)
		{
			if (ValidateFamily(family))
			{
				LoadFamily(family);
			}
		}
		public void Load(IEnumerable<oFamily> items)
		{
			try
			{
				// Distinct skips repeated entries, as judged by oFamily equality. An exception
				// stops the whole loop and shows its message.
				foreach (oFamily family in items.Distinct())
				{
					if (ValidateFamily(family))
					{
						LoadFamily(family);
					}
				}
			}
			catch (System.Exception ex)
			{
				_messenger.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(), ex.Message, MessageDialogResult.Cancel);
				return;
			}
		}

		public void LoadTypes(List<LoadTypesArgs> typesArgs)
		{
			try
			{
				foreach (var args in typesArgs)
				{
					if (ValidateFamily(args.F))
					{
						foreach (var type in args.T)
						{
							// Only the last type of the last entry may be placed, so a batch ends
							// with at most one placement request.
							var shouldBePlaced = typesArgs.IndexOf(args) == typesArgs.Count - 1 && args.T.IndexOf(type) == args.T.Count - 1;
							LoadFamilyType(args.F, type, shouldBePlaced);
						}
					}
				}


			}
			catch
			{
			}
		}

		public void LoadType(oFamily family, oType familyType)
		{
			if (ValidateFamily(family)
			&& ValidateFamilyType(familyType))
			{
				LoadFamilyType(family, familyType);
			}
		}

		public void LoadTypes(oFamily family, List<oType> types)
		{
			if (ValidateFamily(family))
			{
				foreach (var type in types)
				{
					// As in the batch overload, only the last type in the list may be placed.
					LoadFamilyType(family, type, types.IndexOf(type) == types.Count - 1);
				}
			}
		}
		public void Open(oFamily family)
		{
			if (ValidateFamily(family))
			{
				var fullName = family.Path;
				_docH.UiApp.OpenAndActivateDocument(fullName);
			}
		}

		#region Helpers

		private void LoadFamily(oFamily family)
		{
			var fullName = family.Path;
			Family f;
			using (var t = new Transaction(_docH.Doc))
			{
				t.Start("main");
				try
				{
					_docH.Doc.LoadFamily(fullName, out f);
				}
				catch (System.Exception)
				{
					t.RollBack();
					_messenger.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(),"Failed to load family." , MessageDialogResult.Cancel);
					return;
				}
				t.Commit();
			}
			// A null family after the commit means nothing was loaded, even though the load did
			// not throw.
			if (f == null)
			{
				_messenger.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(), "Failed to load family.\nFamily might be already loaded.", MessageDialogResult.Cancel);
				return;
			}
			// Reached only after a committed, successful load.
			this._onFamilyLoaded.Invoke(this._docH.ActiveUiDocument, f);
			return ;
		}

		/// <summary>
		/// First tries to load the named type and commits on success. If that returns false, it
		/// looks for a matching symbol already in the document, without committing. If that also
		/// fails, it loads the first type of the family that succeeds, so fs may end up as a
		/// different type than the one requested. Any transaction still open afterwards is rolled
		/// back.
		/// </summary>
		private void LoadFamilyType(oFamily family, oType familyType, bool allowPlace = true)
		{
			FamilySymbol fs = null;
			Transaction t = new Transaction(_docH.Doc);
			t.Start(ConfigAppDomain.GetComponentDisplayName());
			try
			{
				bool result = false;
				if (_docH.Doc.LoadFamilySymbol(family.Path, familyType.Name, new SBFamilyLoadOptionsDoNotOvewrite(), out fs)
				&& (t != null && t.GetStatus() == TransactionStatus.Started))
				{
					t.Commit();
					result = true;
				}

				if (result == false)
				{
					try
					{
						var collector = new FilteredElementCollector(_docH.Doc);
						collector = collector.OfClass(typeof(FamilySymbol));
						// Matches trimmed type names, then trimmed family names, so an already
						// present symbol can still be placed.
						List<Element> symbols = collector.Where(element => element.Name.Trim().Equals(familyType.Name.Trim())).ToList();
						if (symbols != null)
						{
							foreach (var element in symbols)
							{
								var symbol = element as FamilySymbol;
								if (symbol != null)
								{
									if (symbol.Family.Name.Trim().Equals(family.FamilyName.Trim()))
									{
										fs = symbol;
										result = true;
										break;
									}
								}
							}
						}
						if (collector != null)
						{
							collector.Dispose();
						}

					}
					catch { }
				}
				if (result == false && family.Types.Count > 0)
				{
					foreach (oType type in family.Types)
					{
						var run = _docH.Doc.LoadFamilySymbol(family.Path, type.Name, new SBFamilyLoadOptionsDoNotOvewrite(), out fs);
						if (run)
						{
							if (t == null || t.GetStatus() != TransactionStatus.Started)
							{
								break;
							}
							else
							{
								t.Commit();
								break;
							}
						}
					}
				}
				// Covers the document-search path, which changed nothing and left the transaction
				// open.
				if (t != null && t.GetStatus() == TransactionStatus.Started)
				{
					t.RollBack();
				}
			}
			catch
			{
				if (t != null && t.GetStatus() == TransactionStatus.Started)
				{
					t.RollBack();
				}
			}
			if (StartUp.OnFamilyLoadWriteToLog)
			{
				// Logs only when something was committed, so a symbol found by searching the
				// document is not logged.
				if (t != null && t.GetStatus() == TransactionStatus.Committed)
				{
					LoggingUtilities.WriteEntryOfLoadedFamily(family.FamilyName + System.Environment.NewLine);
				}
			}
			try
			{
				if (t != null)
				{
					t.Dispose();
				}
			}
			catch { }
			// Queues placement of the symbol for the user. If posting fails, a dialog is shown
			// instead.
			if (allowPlace && fs != null)
			{
				if (_docH?.ActiveUiDocument != null)
				{
					try
					{
						_docH?.ActiveUiDocument.PostRequestForElementTypePlacement(fs);
					}
					catch
					{
						_messenger.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(), SmartBrowserMui.GetString("messageElementCannotBePlacedByMouse",""), MessageDialogResult.Cancel);
					}
				}
			}
			return ;
		}
		private bool ValidateFamily(oFamily model)
		{
			if (!BraveNo.Utilities.InputOutputUtilities.FileExists(model.Path))
			{
				_messenger.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(), SmartBrowserMui.GetString("messageFileDoesntExistAnymore","Family file doesn't exist anymore."), MessageDialogResult.Cancel);
				return false;
			}
			return true;
		}
		private bool ValidateFamilyType(oType model)
		{
			// A null type or a blank name fails.
			return !string.IsNullOrWhiteSpace(model?.Name);
		}
		#endregion
	}
}
