/*
 * Computes sort marks for family types from a configuration snapshot and returns them without
 * writing any parameter. RenumberElements gathers the types of the given families, narrows them
 * with FilterElements and orders them with SortElements. It then makes two passes: the first gives
 * each distinct number key a running number within its group key, and the second builds each
 * type's mark with GenerateMark. Types whose mark cannot be built are dropped, and the surviving
 * pairs of type, number and mark are wrapped in an ElementRenumbererResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.VisualBasic;

using BraveNo.Common.Filtering.Interfaces;
using BraveNo.CommonControls.Filtering.Implementations.Persistance;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.CommonControls.UI.Progress;

using BraveNo.ElementExtentions;

using BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration;
using BelvaTro.SmartBrowser.Models.ExtensionMethods;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.Models.Services.FilterByProviders;

using BelvaTro.SmartBrowser.Mui;

using BraveNo.Utilities;
using BraveNo.Utilities.Comparers;
using BraveNo.Revit.UnitUtilities;


namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering
{
	public class LibraryFamiliesRenumberer
	{
		/// <summary>
		/// Its document is used only by GenerateMark, to turn double parameter values into display
		/// strings.
		/// </summary>
		private DocumentContainer _docH;
		private IMessageDialogService _messageDialogService;
		private IProgressDialogService _progressDialogService;
		public LibraryFamiliesRenumberer(DocumentContainer docH, IMessageDialogService messageDialogService, IProgressDialogService progressDialogService)
		{
			this._docH = docH;
			this._messageDialogService = messageDialogService;
			this._progressDialogService = progressDialogService;
		}
		/// <summary>
		/// Returns null in several cases: the config or its mark parameter is null, there are no
		/// families, filtering removes every type (a dialog is shown first), no type gets a mark,
		/// or anything throws.
		/// </summary>
		public ElementRenumbererResult<ElementAndCalculatedNumber<oType>> RenumberElements(SBSortMarkConfiguration config,
																							List<oFamily> families,  
																							List<IFilterBy<oType, ParameterData, object>> availableFilters)
		{
			/* SortMark window can be triggered during renumbering action.
			 * Therefore for security reasons provide sortMarkConfiguration - to not care about changes during renumbering action begins.
			 */
			ElementRenumbererResult<ElementAndCalculatedNumber<oType>> _result = null;
			try
			{
				if (config != null 
					&& config.MarkParameter != null 
					&& !families.IsNullOrEmptyIList())
				{
					// The new list holds the same family objects, so AssignFamilyForTypes below
					// acts on the caller's families.
					var copiedFamilies = families.Select(x => x).ToList();
					/*
					 *  assuring Family instances inside types in family, so all extensions related will work properly //
					**/
					copiedFamilies.ForEach(x=>
					{
						x.AssignFamilyForTypes();
					});
					/* Take all Types from families family, it will be needed for more performant calculation in future //
					 */
					var types = copiedFamilies
								.Where(x => !x.Types.IsNullOrEmptyIList())
								.SelectMany(x => x.Types)
								.ToList();
					// Families with null or empty Types add nothing. Filtering comes before
					// sorting and numbering, so only the types that are kept receive numbers.
					types = FilterElements(config, types, availableFilters);
					if (!types.IsNullOrEmptyIList())
					{
						// Sorting must come before the first pass, because numbers are handed out
						// in the order keys first appear.
						types = SortElements(config, types);
						// group_num maps group key to number key to number, and group_counter
						// holds the last number used in each group.
						Dictionary<string, Dictionary<string, int>> group_num = new Dictionary<string, Dictionary<string, int>>();
						Dictionary<string, int> group_counter = new Dictionary<string, int>();

						foreach (oType item in types)
						{
							// Example: in group "A", number keys x, y, x get 1, 2, 1, and group
							// "B" starts again at 1. With no group or number parameters, every key
							// is empty, so all types share number 1.
							string groupKey = GenerateKey(config.ParamsGroupBy, item);
							string numKey = GenerateKey(config.ParamsNumberBy, item);
							if (!group_counter.ContainsKey(groupKey))
							{
								group_counter[groupKey] = 0;
							}
							if (!group_num.ContainsKey(groupKey))
							{
								group_num[groupKey] = new Dictionary<string, int>();
							}
							if (!group_num[groupKey].ContainsKey(numKey))
							{
								group_counter[groupKey] += 1;
								group_num[groupKey][numKey] = group_counter[groupKey];
							}
						}
						var markedItems = new List<ElementAndCalculatedNumber<oType>>();
						foreach (oType item in types)
						{
							// The keys are rebuilt exactly as in the first pass, so the lookup
							// always finds an entry.
							string groupKey = GenerateKey(config.ParamsGroupBy, item);
							string numKey = GenerateKey(config.ParamsNumberBy, item);
							int number = group_num[groupKey][numKey];
							string calculatedMark = GenerateMark(config, number, item);
							// A null mark means GenerateMark threw. The type is skipped, but its
							// number stays taken in its group.
							if (calculatedMark == null) continue;
							var elementAndCalculatedNumber = new ElementAndCalculatedNumber<oType>(number,calculatedMark, item);
							markedItems.Add(elementAndCalculatedNumber);
						}
						
						// If every mark failed, _result stays null.
						if (!markedItems.IsNullOrEmptyIList())
						{
							_result = new ElementRenumbererResult<ElementAndCalculatedNumber<oType>>(markedItems);
						}
					}
					else
					{
						_messageDialogService.ShowOkDialog(SmartBrowserMui.GetString("labelNumberingElements","Numbering Elements"), SmartBrowserMui.GetString("messageAllElementsWereFilteredOut", "All elements were filtered out"), MessageDialogResult.Cancel);
					}
				}

			}
			catch
			{
			}
			return _result;
		}

		/// <summary>
		/// Returns a new list of the types the built filter accepts. The input list comes back
		/// unchanged when there are no rules, when the filter cannot be built, or when building or
		/// applying it throws.
		/// </summary>
		private List<oType> FilterElements(SBSortMarkConfiguration config, List<oType> elements, List<IFilterBy<oType, ParameterData, object>> availableFilters)
		{
			try
			{
				if (config.FilterRules?.HasFilters() == true)
				{
					var filter = FilteringRulesConverterToFilter<oType, ParameterData>.ConstructFilter(config.FilterRules, availableFilters);
					if (filter != null)
					{
						return elements.FindAll(x => filter.Belongs(x));
					}
				}
			}
			catch { }

			return elements;
		}

		/// <summary>
		/// Compares values as strings with AlphanumComparatorFast. The first parameter sets the
		/// main order and later ones break ties, all in the same direction.
		/// </summary>
		private List<oType> SortElements(SBSortMarkConfiguration config, List<oType> elements)
		{
			if (!config.ParamsSortBy.IsNullOrEmptyIList())
			{
				IOrderedEnumerable<oType> sorted = null;

				if (config.SortDirection == System.ComponentModel.ListSortDirection.Ascending)
				{
					sorted = elements.OrderBy(x => config.ParamsSortBy[0][x].ToString(), new AlphanumComparatorFast<string>(false));
				}
				else
				{
					sorted = elements.OrderByDescending(x => config.ParamsSortBy[0][x].ToString(), new AlphanumComparatorFast<string>(false));
				}
				for (var i=1; i<config.ParamsSortBy.Count; i++)
				{
					// The parameter is copied into a local because the lambdas run later, at
					// ToList. A captured loop index i would by then equal Count.
					var sortParam = config.ParamsSortBy[i];
					if (config.SortDirection == System.ComponentModel.ListSortDirection.Ascending)
					{
						sorted = sorted.ThenBy(x => sortParam[x].ToString(), new AlphanumComparatorFast<string>(false));
					}
					else
					{
						sorted = sorted.ThenByDescending(x => sortParam[x].ToString(), new AlphanumComparatorFast<string>(false));
					}
				}	
				// The deferred ordering is evaluated only here.
				elements = sorted.ToList();

			}
			return elements;
		}

		/// <summary>
		/// Values are concatenated with no separator. No parameters give an empty key, which puts
		/// all types in one group or gives them one shared number key.
		/// </summary>
		private string GenerateKey(List<ParameterData> groupParams, oType item)
		{
			if (!groupParams.IsNullOrEmptyIList())
			{
				StringBuilder key = new StringBuilder();
				foreach (ParameterData gp in groupParams)
				{
					key.Append(gp[item].ToString());
				}
				return key.ToString();
			}

			return "";
		}
		/// <summary>
		/// Each part adds Prefix + text + Suffix. A part with empty text adds nothing, not even its
		/// prefix or suffix. The calculated sort-mark part takes the group number, doubles with a
		/// valid unit type are formatted with the document's units, and other values use ToString.
		/// </summary>
		private string GenerateMark(SBSortMarkConfiguration config, int sortNumber,  oType item)
		{
			string mark = "";
			try
			{
				if (!config.SortMarkParts.IsNullOrEmptyIList())
				{
					foreach (NumberingPart<ParameterData> part in config.SortMarkParts)
					{
						string partText = "";
						if (part.Parameter.Source == BraveNo.BimCore.Enums.ParameterSource.Calculated
							&& part.Parameter.Guid == AdditionalCalculatedParameterDataUtils.CalculatedSortMarkParamGuid)
						{
							partText = sortNumber.ToString();
						}

						else if (part.Parameter.BuiltInStorageType == Autodesk.Revit.DB.StorageType.Double
							&& MyUnit.IsValidUnitType(part.Parameter.UnitTypeByDisplayUnitType))
						{
							bool invalidConvertedOut = false;
							partText = MyUnit.ConvertFromApiToVisibleStringValue((double)part.Parameter[item], 
																				this._docH.Doc, 
																				part.Parameter.UnitTypeByDisplayUnitType, 
																				out invalidConvertedOut, 
																				part.AppendUnits);								
						}
						else
						{							
							partText = part.Parameter[item].ToString();
						}

						if (!string.IsNullOrEmpty(partText))
						{
							string SortGroupOnlyNumberPart = partText;
							// For integer parts, the Spaces branch below rebuilds the text from
							// the original value, so zero padding takes precedence over Letters.
							if (part.Parameter.BuiltInStorageType == Autodesk.Revit.DB.StorageType.Integer & part.Letters == true)
							{
								partText = NumberToLetter(Convert.ToInt32(partText));
							}
							if (part.Parameter.BuiltInStorageType == Autodesk.Revit.DB.StorageType.Integer & part.Spaces > 0)
							{
								// Example: value 3 with StartNr 10 gives 12, and Spaces 4 pads it
								// to "0012". A value that Convert.ToInt32 rejects throws and is
								// caught below.
								partText = Convert.ToString(DBValueToInteger(SortGroupOnlyNumberPart) - 1 + part.StartNr);
								partText = partText.PadLeft(part.Spaces, '0');
							}
							else if (part.Parameter.BuiltInStorageType == Autodesk.Revit.DB.StorageType.Integer & part.Letters == false)
							{
								partText = Convert.ToString(DBValueToInteger(SortGroupOnlyNumberPart) - 1 + part.StartNr);
							}
							mark += part.Prefix + partText + part.Suffix;
						}

					}
				}
			}
			catch { return null; }
			// Any exception gives no mark, so the type is left out rather than given a partial mark.
			return mark;
		}
		/// <summary>
		/// Converts to letters in base 26 with no zero digit: 1 is "A", 26 is "Z", 27 is "AA".
		/// Tracing 28: (27)/26 = 1 gives "A", and 27 % 26 = 1 gives "B", so the result is "AB".
		/// Zero gives "".
		/// </summary>
		private static string NumberToLetter(int number)
		{
			if (number == 0)
			{
				return "";
			}
			else
			{
				return NumberToLetter((number - 1) / 26) + Strings.Chr(65 + (number - 1) % 26);
			}
		}
		public static int DBValueToInteger(object value)
		{
			// A DBNull value counts as 0. Any other value goes through Convert.ToInt32.
			if (Information.IsDBNull(value))
			{
				return 0;
			}
			return Convert.ToInt32(value);
		}

	}
}
