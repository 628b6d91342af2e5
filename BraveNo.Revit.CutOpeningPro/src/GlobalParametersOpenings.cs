/*
 * Holds the shared settings of the opening-cutting add-in: parameter names, grid column keys,
 * category id sets, form and XML file names, storage identifiers and menu command orders. It also
 * has small helpers that classify a cutting element and choose opening shapes. The public PRO flag
 * is the main shared state. PredefinedHostCategoriesToCut and the AdditionalHtmlOpeningColumns
 * family read it on each call, so it must be set before they are used. Most lists and sets
 * returned by methods are built fresh on each call. Classification runs from
 * GetElementCategoryEnumByPelreLiaCutElement, through GetElementCategoryEnumByPipingSystemType for
 * pipes, into GetAvailableShapesForElementCategory.
 */
using Ac.Mui;
using BraveNo.ElementExtentions;
using BraveNo.MepUtils;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions;
using BraveNo.Revit.Extentions.Common.Enums;
using BraveNo.Revit.Extentions.MEP.Common;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.Exceptions;
using System;
using System.Collections.Generic;
using System.Text;

namespace BraveNo.Revit.CutOpeningPro
{
    public static class GlobalParametersOpenings
    {

        #region Options for AppCut

        /// <summary>
        /// A mutable public flag with no guard. PredefinedHostCategoriesToCut and the three
        /// AdditionalHtmlOpeningColumns methods read it on every call, and so, through them, do
        /// AdditionalModelOpeningColumns and AdditionalRevisionOpeningColumns. Changing it at run
        /// time changes their next result. The default false selects the shorter lists.
        /// </summary>
        public static bool PRO = false; //Indicates that Product is AppCutPro

        public static bool AppCutLT = false;


        public static string File_T4R_Cut_Opening_SharedParameters = "T4R_Cut_Opening_SharedParameters.txt";

        /// <summary>
        /// Unlike single-name entries such as ParameterName_DepthOffset, this string packs several
        /// alternative names into one value, separated by semicolons.
        /// </summary>
        public static string ParameterName_CutOffset = "Cut Offset;Schnittversatz;Odsunięcie Wycięcia;Зазор;컷 옵셋\t";

        public static string ParameterName_DepthOffset = "Depth Offset";
        public static string ParameterName_Host = "Host";
        public static string ParameterName_SystemClassification = "System Classification";
        public static string ParameterName_SystemType = "System Type";
        public static string ParameterName_SystemName = "System Name";

        public static string ParameterName_Additional_Top_Cut_Offset = "Additional Top Cut Offset";
        public static string ParameterName_Additional_Bottom_Cut_Offset = "Additional Bottom Cut Offset";
        /// <summary>
        /// Depth, Height and Width use the same semicolon-separated form as
        /// ParameterName_CutOffset, with several alternative names in one string.
        /// </summary>
        public static string ParameterName_Depth = "Depth;Tiefe;Głębokość;Глубина;깊이";
        public static string ParameterName_Height = "Height;Höhe;Wysokość;Высота;높이";
        public static string ParameterName_Width = "Width;Breite;Szerokość;Ширина;폭";
        public static string ParameterName_FaceOffset = "Face Offset";

        /// <summary>
        /// These three names are resolved through Localization once, when the class initializes its
        /// static fields. A later change of the active language does not update the stored strings.
        /// </summary>
        public static string D_ParameterName = Localization.GetString("D_ParameterName");
        public static string b_ParameterName = Localization.GetString("b_ParameterName");
        public static string h_ParameterName = Localization.GetString("h_ParameterName");

        public static string ParameterName_DateCreated = "Insertion Date";
        public static string ParameterName_ConfigurationName = "Insertion Configuration";
        public static string ParameterName_InsertedBy = "Inserted By";
        public static string ParameterName_OpeningMark = "Opening Mark";
        public static string ParameterName_OpeningShape = "Opening Shape";
        public static string ParameterName_OpeningElevation = "Opening Elevation";
        public static string ParameterName_OpeningLevel = "Opening Level";
        public static string ParameterName_Approved = "Approved";
        public static string ParameterName_Approved_by = "Approved by";
        public static string ParameterName_Approval_Comment = "Approval Comment";
        public static string ParameterName_Approval_Comment_Visible = "Approval Comment_Visible";
        public static string ParameterName_Comments_Visible = "Comments Visible";
        public static string ParameterName_Declined = "Declined";
        public static string ParameterName_Declined_by = "Declined by";
        public static string ParameterName_Decline_Reason = "Decline Reason";
        public static string ParameterName_Decline_Reason_Visible = "Decline Reason_Visible";
        public static string ParameterName_Slope = "Slope";
        public static string ParameterName_Rotate = "Rotate";
        public static string ColumnName_DamperInfoWithChanges = "DamperInfoWithChanges";

        /// <summary>
        /// The ColumnName_* keys from here down to ColumnName_OpeningLevel are const, so C# copies
        /// their values into calling code at compile time. ColumnName_PairGuid and
        /// ColumnName_DamperInfoWithChanges are ordinary static strings and are read at run time.
        /// These const keys are the values the column-list methods below return and compare.
        /// </summary>
        public const string ColumnName_CutOffset = "globalCaptionCutOffset";
        public const string ColumnName_DepthOffset = "globalCaptionDepthOffset";
        public const string ColumnName_AdditionalTopCutOffset = "globalCaptionAdditionalTopCutOffset";
        public const string ColumnName_AdditionalBottomCutOffset = "globalCaptionAdditionalBottomCutOffset";

        public const string ColumnName_OpeningDimensionsType = "globalCaptionOpeningDimensionsType";
        public const string ColumnName_OpeningDiameter = "globalCaptionDiameterConstant";
        public const string ColumnName_OpeningWidth = "globalCaptionOpeningWidth";
        public const string ColumnName_OpeningHeight = "globalCaptionOpeningHeight";

        public const string ColumnName_Marking = "globalCaptionMarking";
        public const string ColumnName_ElevationCalculationSystem = "globalElevationCalculationType";
        public const string ColumnName_ElevationCalculationPosition = "globalElevationCalculationPosition";
        public const string ColumnName_CalculatedElevation = "globalCalculatedElevation";
        public const string ColumnName_OpeningShape = "globalCaptionOpeningShape";
        public const string ColumnName_OpeningLevel = "globalCaptionOpeningLevel";
        public static string ColumnName_PairGuid = "columnPairGuid";

        /// <summary>
        /// The tree-view captions are also fixed at static initialization from Localization, like
        /// the short parameter names above.
        /// </summary>
        public static string TreeViewElement_Opening = Localization.GetString("treeViewElementOpening");

        public static string TreeViewElement_New_Opening = Localization.GetString("treeViewElementNewOpening");
        public static string TreeViewElement_New_Window_Opening = Localization.GetString("treeViewElementNewWindowOpening");

        public static string TreeViewElement_Damper = Localization.GetString("treeViewElementDamper");
        public static string TreeViewElement_New_Damper = Localization.GetString("treeViewElementNewDamper");
        #endregion Options for AppCut

        /// <summary>
        /// Maps each handled ExcludeReason to a localized message by resource key. Localization
        /// looks up the key, not the enum name, and several keys differ from their enum names;
        /// CuttingElementNotFound, for example, uses messageElementNotFound. Any reason not listed,
        /// including values added to the enum later, returns string.Empty instead of throwing.
        /// </summary>
        public static string GetExcludeReasonMessage(ExcludeReason excludeReason)
        {
            switch (excludeReason)
            {
                case ExcludeReason.IntersectingCylindrical:
                    return Localization.GetString("messageIntersectingCylindrical");
                case ExcludeReason.IntersectionNotFoundForLocationLine:
                    return Localization.GetString("messageIntersectionNotFoundForLocationLine");
                case ExcludeReason.NotSupportedHost:
                    return Localization.GetString("messageNotSupportedHost");
                case ExcludeReason.ParallelToLocationLine:
                    return Localization.GetString("messageParallelToLocationLine");
                case ExcludeReason.HostIsFaceWall:
                    return Localization.GetString("messageHostIsFaceWall");
                case ExcludeReason.IntersectingRuledFace:
                    return Localization.GetString("messageIntersectingIntersectingRuledFace");
                case ExcludeReason.IntersectingHorizontalHostNotVertical:
                    return Localization.GetString("messageIntersectingHorizontalHostNotVertical");
                case ExcludeReason.OpeningIsToSmall:
                    return Localization.GetString("messageOpeingIsToSmallByConfiguration");
                case ExcludeReason.NotSupportedCuttingElement:
                    return Localization.GetString("messageNotSupportedCuttingElement");
                case ExcludeReason.CutElementOffsetConfigNotFound:
                    return Localization.GetString("messageCutElementOffsetConfigNotFound");
                case ExcludeReason.DoesNotMeetInterferenceRequirements:
                    return Localization.GetString("messageDoesNotMeetInterferenceRequirements");
                case ExcludeReason.OffsetInterferenceJoinOpeningsSettingsNotFound:
                    return Localization.GetString("messageOffsetInterferenceJoinOpeningsSettingsNotFound");
                case ExcludeReason.NoInterferenceSettings:
                    return Localization.GetString("messageNoInterferenceSettings");
                case ExcludeReason.CuttingElementNotFound:
                    return Localization.GetString("messageElementNotFound");
                case ExcludeReason.UnexpectedErrorOccured:
                    return Localization.GetString("messageUnexpectedErrorWithErrorMessage");
                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// Backing field for PredefinedCategoriesCutting. It stays null until the getter first
        /// runs.
        /// </summary>
        private static HashSet<int> _predefinedCategoriesCutting = null;
        //Cable Tray, Duct; PipeCurves; Conduit, StructuralFraming
        //-2008130, -2008000, -2008044, -2008132, -2001320
        public static HashSet<int> PredefinedCategoriesCutting
        {
            get
            {
                // The set is built on the first get, and that same instance is returned from then
                // on. A caller that adds to or removes from the returned set changes it for every
                // later caller.
                if (_predefinedCategoriesCutting == null)
                {
                    _predefinedCategoriesCutting = new HashSet<int>
                    {
                        (int)BuiltInCategory.OST_CableTray,
                        (int)BuiltInCategory.OST_DuctCurves,
                        (int)BuiltInCategory.OST_PipeCurves,
                        (int)BuiltInCategory.OST_Conduit,
                        (int)BuiltInCategory.OST_StructuralFraming
                    };
                }
                return _predefinedCategoriesCutting;
            }
        }

        /// <summary>
        /// Holds raw category ids instead of BuiltInCategory names. The first id equals the raw id
        /// that the Beams branches of GetElementCategoryEnumByPelreLiaCutElement test. The set is
        /// created once at type initialization and shared.
        /// </summary>
        public static HashSet<int> PredefinedAdditionalCategoriesCuttingforLIGHT = new HashSet<int>
        {
            -2001320, -2001330, -2000100
        };

        /// <summary>
        /// Lazily built like _predefinedCategoriesCutting. It holds the same five categories plus
        /// duct and pipe insulations, seven entries in all.
        /// </summary>
        private static HashSet<int> _predefinedCuttingCategoriesWithInsulations = null;
        /// <summary>
        /// Gets the predefined cutting categories with insulations.
        /// </summary>
        public static HashSet<int> PredefinedCuttingCategoriesWithInsulations
        {
            get
            {
                if (_predefinedCuttingCategoriesWithInsulations == null)
                {
                    // Built once on the first get. After that, every caller shares and can change
                    // the same instance.
                    _predefinedCuttingCategoriesWithInsulations = new HashSet<int>()
                    {
                        (int)Autodesk.Revit.DB.BuiltInCategory.OST_CableTray
                        ,(int)Autodesk.Revit.DB.BuiltInCategory.OST_DuctCurves
                        ,(int)Autodesk.Revit.DB.BuiltInCategory.OST_PipeCurves
                        ,(int)Autodesk.Revit.DB.BuiltInCategory.OST_Conduit
                        ,(int)Autodesk.Revit.DB.BuiltInCategory.OST_DuctInsulations
                        ,(int)Autodesk.Revit.DB.BuiltInCategory.OST_PipeInsulations
                        , (int)Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming
                    };
                }
                return _predefinedCuttingCategoriesWithInsulations;
            }
        }


        /// <summary>
        /// Shared eager set. Compared with PredefinedCategoriesCutting, it has the duct accessory
        /// category in place of structural framing.
        /// </summary>
        public static HashSet<int> PredefinedCategoriesCuttingWithDuckAccesories = new HashSet<int>
        {
            //-2008130, -2008000, -2008044, -2008132, -2008016  Cable Tray, Duct; PipeCurves; Conduit; Duct Accessory
            (int)BuiltInCategory.OST_CableTray,
            (int)BuiltInCategory.OST_DuctCurves,
            (int)BuiltInCategory.OST_PipeCurves,
            (int)BuiltInCategory.OST_Conduit,
            (int)BuiltInCategory.OST_DuctAccessory
        };


        /// <summary>
        /// A one-entry shared set holding only the duct category.
        /// </summary>
        public static HashSet<int> PredefinedCategoriesCuttingForDampers = new HashSet<int>
        {
            (int)BuiltInCategory.OST_DuctCurves
        };

        /// <summary>
        /// Gets the predefined host categories to cut.
        /// </summary>
        /// <returns></returns>
        public static HashSet<int> PredefinedHostCategoriesToCut()
        {
            // Built anew on every call, so callers may change the result without affecting anyone
            // else. The four base host categories are always present.
            var resultHashSet = new HashSet<int>
            {
                (int)BuiltInCategory.OST_Floors,
                (int)BuiltInCategory.OST_Roofs,
                (int)BuiltInCategory.OST_Ceilings,
                (int)BuiltInCategory.OST_Walls
            };

            // With PRO set, the two column categories and structural foundation are added: 4
            // entries become 7. The HashSet would absorb duplicates, but none of these overlap the
            // base four.
            if (PRO)
            {
                foreach (var categoryId in PredefinedColumnCategoriesToCut())
                {
                    resultHashSet.Add(categoryId);
                }

                resultHashSet.Add((int)Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFoundation);
            }

            return resultHashSet;
        }

        /// <summary>
        /// Holds the same four categories as the non-PRO result of PredefinedHostCategoriesToCut.
        /// This list is fixed, ignores PRO, and is one shared instance.
        /// </summary>
        public static List<int> PredefinedHostCategoriesToCutList = new List<int>
        {
            (int)BuiltInCategory.OST_Floors,
            (int)BuiltInCategory.OST_Roofs,
            (int)BuiltInCategory.OST_Ceilings,
            (int)BuiltInCategory.OST_Walls
        };

        /// <summary>
        /// Gets the predefined column categories to cut.
        /// </summary>
        /// <returns></returns>
        public static HashSet<int> PredefinedColumnCategoriesToCut()
        {
            // A new two-entry set on each call. PredefinedHostCategoriesToCut merges it in when
            // PRO is set.
            var resultHashSet = new HashSet<int>
            {
                (int)BuiltInCategory.OST_StructuralFraming,
                (int)BuiltInCategory.OST_StructuralColumns,
            };
            return resultHashSet;
        }



        /// <summary>
        /// Gets the main element commands order with element view control.
        /// </summary>
        /// <returns></returns>
        public static List<string> GetMainElementCommandsOrderWithElementViewControl()
        {
            // The base command order comes from the shared BIDGUI constants. A null result is
            // replaced by an empty list, so InsertRange always has a target.
            var resultList = Extentions.BIDGUI.GlobalConstants.GetMainElementCommandsOrderWithElementViewControl();
            if (resultList == null)
            {
                resultList = new List<string>();
            }
            // Inserting at index 0 puts the opening commands ahead of the base ones. For example,
            // a base list [A, B] becomes [AgreeWithChanges, UndoChanges, Separator, Join, Unjoin,
            // Separator, A, B].
            resultList.InsertRange(0, GetInsertModifyOpeningCommandOrder());

            return resultList;
        }

        /// <summary>
        /// Gets the main element commands order for structural openings with element view control.
        /// </summary>
        /// <returns></returns>
        public static List<string> GetMainElementCommandsOrderForStructuralOpeningsWithElementViewControl()
        {
            // Same steps as GetMainElementCommandsOrderWithElementViewControl, but the structural
            // command block is prepended instead of the opening block.
            var resultList = Extentions.BIDGUI.GlobalConstants.GetMainElementCommandsOrderWithElementViewControl();
            if (resultList == null)
            {
                resultList = new List<string>();
            }
            resultList.InsertRange(0, GetInsertModifyStructuralOpeningCommandOrder());

            return resultList;
        }

        /// <summary>
        /// Gets the insert modify structural opening command order.
        /// </summary>
        /// <returns></returns>
        public static List<string> GetInsertModifyStructuralOpeningCommandOrder()
        {
            // The structural block has seven entries: insert/update, separator, recheck,
            // separator, join, unjoin, separator. The command ids are the static menuItem strings
            // declared further down. Reading them inside a method, not in a field initializer,
            // means they are already set when this runs.
            return new List<string>()
            {
                menuItemInsertUpdate,
                Extentions.BIDGUI.GlobalConstants.menuItem_Separator,
                menuItemRecheckChanges,
                Extentions.BIDGUI.GlobalConstants.menuItem_Separator,
                menuItemJoinOpenings,
                menuItemUnjoinOpenings,
                Extentions.BIDGUI.GlobalConstants.menuItem_Separator
            };
        }
        public static List<string> GetInsertModifyOpeningCommandOrder()
        {
            // The opening block swaps the insert/update and recheck commands for the
            // agree-with-changes and undo-changes commands. It keeps the join and unjoin pair and
            // the trailing separator.
            return new List<string>()
            {
                Extentions.BIDGUI.GlobalConstants.menuItemAgreeWithChanges4TreeView,
                Extentions.BIDGUI.GlobalConstants.menuItemUndoChanges4TreeView,
                Extentions.BIDGUI.GlobalConstants.menuItem_Separator,
                menuItemJoinOpenings,
                menuItemUnjoinOpenings,
                Extentions.BIDGUI.GlobalConstants.menuItem_Separator
            };
        }





        public static List<string> AdditionalHtmlOpeningColumns()
        {
            // PRO returns 12 keys, adding depth offset and the four dimension keys (type,
            // diameter, width, height). Non-PRO returns 7. A new list is made on each call, so
            // AdditionalModelOpeningColumns can append to it without touching any other caller's
            // list.
            if (PRO)
            {
                return new List<string>
                {
                    ColumnName_CutOffset,
                    ColumnName_DepthOffset,
                    ColumnName_OpeningShape,
                    ColumnName_AdditionalTopCutOffset,
                    ColumnName_AdditionalBottomCutOffset,
                    ColumnName_Marking,
                    ColumnName_ElevationCalculationSystem,
                    ColumnName_ElevationCalculationPosition,
                    ColumnName_OpeningDimensionsType,
                    ColumnName_OpeningDiameter,
                    ColumnName_OpeningWidth,
                    ColumnName_OpeningHeight
                };
            }
            else
            {
                return new List<string>
                {
                    ColumnName_CutOffset,
                    ColumnName_OpeningShape,
                    ColumnName_AdditionalTopCutOffset,
                    ColumnName_AdditionalBottomCutOffset,
                    ColumnName_Marking,
                    ColumnName_ElevationCalculationSystem,
                    ColumnName_ElevationCalculationPosition
                };
            }
        }

        public static List<string> AdditionalHtmlOpeningColumnsByOffset()
        {
            // Same as AdditionalHtmlOpeningColumns, except that the PRO list stops at the
            // dimensions-type key, giving 9 keys. The non-PRO list is the same 7.
            if (PRO)
            {
                return new List<string>
                {
                    ColumnName_CutOffset,
                    ColumnName_DepthOffset,
                    ColumnName_OpeningShape,
                    ColumnName_AdditionalTopCutOffset,
                    ColumnName_AdditionalBottomCutOffset,
                    ColumnName_Marking,
                    ColumnName_ElevationCalculationSystem,
                    ColumnName_ElevationCalculationPosition,
                    ColumnName_OpeningDimensionsType
                };
            }
            else
            {
                return new List<string>
                {
                    ColumnName_CutOffset,
                    ColumnName_OpeningShape,
                    ColumnName_AdditionalTopCutOffset,
                    ColumnName_AdditionalBottomCutOffset,
                    ColumnName_Marking,
                    ColumnName_ElevationCalculationSystem,
                    ColumnName_ElevationCalculationPosition
                };
            }
        }

        public static List<string> AdditionalHtmlOpeningColumnsDefinedSize()
        {
            // This variant has no cut offset and no additional top or bottom offsets. PRO gives 9
            // keys, starting with depth offset and ending with the four dimension keys. Non-PRO
            // gives 5.
            if (PRO)
            {
                return new List<string>
                {
                    ColumnName_DepthOffset,
                    ColumnName_OpeningShape,
                    ColumnName_Marking,
                    ColumnName_ElevationCalculationSystem,
                    ColumnName_ElevationCalculationPosition,
                    ColumnName_OpeningDimensionsType,
                    ColumnName_OpeningDiameter,
                    ColumnName_OpeningWidth,
                    ColumnName_OpeningHeight
                };
            }
            else
            {
                return new List<string>
                {
                    ColumnName_DepthOffset,
                    ColumnName_OpeningShape,
                    ColumnName_Marking,
                    ColumnName_ElevationCalculationSystem,
                    ColumnName_ElevationCalculationPosition
                };
            }
        }

        public static List<string> AdditionalModelOpeningColumns()
        {
            // Takes the PRO-dependent HTML column list and appends calculated elevation and
            // opening level: 12 + 2 = 14 keys with PRO, 7 + 2 = 9 without.
            var list = AdditionalHtmlOpeningColumns();

            list.Add(ColumnName_CalculatedElevation);
            list.Add(ColumnName_OpeningLevel);

            return list;
        }

        public static List<string> AdditionalRevisionOpeningColumns()
        {
            // Starts from the model columns and strips the diameter, width and height keys. With
            // PRO, 14 − 3 = 11 keys. Without PRO, none of the three are present, so RemoveAll
            // changes nothing and 9 keys remain.
            var list = AdditionalModelOpeningColumns();

            list.RemoveAll(x => x == ColumnName_OpeningDiameter);
            list.RemoveAll(x => x == ColumnName_OpeningWidth);
            list.RemoveAll(x => x == ColumnName_OpeningHeight);

            return list;
        }

        public static List<string> ReadOnlyModelOpeningColumns()
        {
            // A fixed list of six that ignores PRO. It includes the dimensions-type key even
            // though the non-PRO model list lacks it, so a membership test against this list does
            // not imply the column is shown.
            return new List<string>
                {
                    ColumnName_OpeningShape,
                    ColumnName_OpeningDimensionsType,
                    ColumnName_ElevationCalculationSystem,
                    ColumnName_ElevationCalculationPosition,
                    ColumnName_CalculatedElevation,
                    ColumnName_OpeningLevel
                };
        }



        /// <summary>
        /// The schema name, field name, documentation text, GUID and code id form one set of
        /// identifiers for the stored element-type mapping data. The GUID is a System.Guid, while
        /// the code id is a plain string.
        /// </summary>
        public static string Mapping_SchemaName = "CutOpeningMappingDataSchema";

        public static string Mapping_FieldName = "CutOpeningMappingDataField";

        public static string Mapping_Documentation = "Schema for CutOpening element types mapping";

        public static Guid Mapping_Persistance_GUID = new Guid("A490E546-E9B4-4E22-98D1-7A069B7724C8");

        public static string Mapping_CodeID = "E2D22849-8F60-47E6-906F-A97E8921A74A";


        /// <summary>
        /// Each M/I pair holds the same value, and each offset addition is exactly ten times the
        /// insulation addition.
        /// </summary>
        public static double AdditionToInsulationM = 0.03280839895013123;
        public static double AdditionToInsulationI = 0.03280839895013123;
        public static double AdditionToOffsetM = 0.3280839895013123;
        public static double AdditionToOffsetI = 0.3280839895013123;

        public static string CutOpeningXMLVersion = "1.0";

        public static bool ShowOpeninghostByDefault = true;


        /// <summary>
        /// The RFA family names carry an "M_" prefix; the symbol names below are the same text
        /// without it.
        /// </summary>
        public static string Rectangular_Face_Opening_RFA = "M_Rectangular Face Opening";

        public static string Round_Face_Opening_RFA = "M_Round Face Opening";

        /// <summary>
        /// The rectangular face opening symbol name
        /// </summary>
        public static string Rectangular_Face_Opening_SymbolName = "Rectangular Face Opening";
        /// <summary>
        /// The round face opening symbol name
        /// </summary>
        public static string Round_Face_Opening_SymbolName = "Round Face Opening";



        /// <summary>
        /// Generic models are the only opening category. Windows and doors form the structural
        /// opening set, and the duct accessory category, also in
        /// PredefinedCategoriesCuttingWithDuckAccesories, is the only damper category.
        /// </summary>
        public static HashSet<int> OpeningCategories = new HashSet<int>
            {
                (int)Autodesk.Revit.DB.BuiltInCategory.OST_GenericModel
            };

        public static HashSet<int> StructuralOpeningCategories = new HashSet<int>
            {
                (int)Autodesk.Revit.DB.BuiltInCategory.OST_Windows,
                (int)Autodesk.Revit.DB.BuiltInCategory.OST_Doors
            };

        public static HashSet<int> DamperCategories = new HashSet<int>
        {
            (int) Autodesk.Revit.DB.BuiltInCategory.OST_DuctAccessory
        };

        /// <summary>
        /// The form names pair with the XML files below. Each form has an sp_ parameter file and a
        /// grouping_ file, except the HTML reader form, which has none here.
        /// </summary>
        public static string FormName_ReadElementsModless = "FormHtmlReader";

        public static string FormName_InsertModifyOpenings = "FormInsertModifyOpenings";

        public static string FormName_InsertModifyStructuralOpenings = "FormInsertModifyStructuralOpenings";

        public static string FormName_DampersConfiguration = "FormDampersConfiguration";

        public static string FormName_InsertModifyDampers = "FormInsertModifyDampers";

        public static string File_sp_ParameterInsertModifyOpenings = "sp_InsertModifyOpenings.xml";

        public static string File_grouping_InsertModifyOpenings = "grouping_InsertModifyOpenings.xml";

        public static string File_sp_StructuralOpenings = "sp_StructuralOpenings.xml";

        public static string File_grouping_StructuralOpenings = "grouping_StructuralOpenings.xml";

        public static string File_sp_ParameterDampersConfiguration = "sp_DampersConfiguration.xml";

        public static string File_grouping_DampersConfiguration = "grouping_DampersConfiguration.xml";

        public static string File_sp_ParameterInsertModifyDampers = "sp_InsertModifyDampers.xml";

        public static string File_grouping_InsertModifyDampers = "grouping_InsertModifyDampers.xml";

        #region Bottom - Custom Commands in the Binary Menu

        /// <summary>
        /// The command ids are mutable static strings. The command-order methods above read them on
        /// each call, so reassigning one changes what those methods return next time.
        /// </summary>
        public static string menuItemJoinOpenings = "commandJoinOpenings";

        public static string menuItemUnjoinOpenings = "commandUnjoinOpenings";

        public static string menuItemInsertUpdate = "menuItemInsertUpdate";

        public static string menuItemRecheckChanges = "menuItemRecheckChanges";


        #endregion //Bottom - Custom Commands in the Binary Menu



        /// <summary>
        /// Holds the same ten built-in parameters, in the same order, as
        /// ReadElementsPredefinedParameters below.
        /// </summary>
        public static List<BuiltInParameter> BuiltinForReadElements = new List<BuiltInParameter>
        {
            BuiltInParameter.WALL_BASE_OFFSET,
            BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM,
            BuiltInParameter.RBS_DUCT_BOTTOM_ELEVATION,
            BuiltInParameter.RBS_DUCT_TOP_ELEVATION,
            BuiltInParameter.RBS_DUCT_CENTERLINE_ELEVATION,
            BuiltInParameter.RBS_OFFSET_PARAM,
            BuiltInParameter.RBS_CURVE_SLOPE_PARAM,
            BuiltInParameter.RBS_START_OFFSET_PARAM,
            BuiltInParameter.RBS_OPENING_SLOT_SYSTEM_CABLETRAY_CONDUIT_PARAM,
            BuiltInParameter.DATUM_ELEVATION_PARAM
        };

        /// <summary>
        /// The host categories from PredefinedHostCategoriesToCut, minus walls.
        /// </summary>
        public static HashSet<int> PredefinedHorizontalHostCategotries = new HashSet<int>
            {
                (int)Autodesk.Revit.DB.BuiltInCategory.OST_Floors,
                (int)Autodesk.Revit.DB.BuiltInCategory.OST_Roofs,
                (int)Autodesk.Revit.DB.BuiltInCategory.OST_Ceilings
            };

        /// <summary>
        /// Identical in content and order to BuiltinForReadElements. The trailing comments give
        /// each parameter's raw id.
        /// </summary>
        public static List<BuiltInParameter> ReadElementsPredefinedParameters = new List<BuiltInParameter>()
        {
            BuiltInParameter.WALL_BASE_OFFSET,              //-1001203, 
            BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, //-1114240,
            BuiltInParameter.RBS_DUCT_BOTTOM_ELEVATION,         //-1140325,
            BuiltInParameter.RBS_DUCT_TOP_ELEVATION,            //-1140324,
            BuiltInParameter.RBS_DUCT_CENTERLINE_ELEVATION,     //-1140333,
            BuiltInParameter.RBS_OFFSET_PARAM,                  //-1001405,
            BuiltInParameter.RBS_CURVE_SLOPE_PARAM,             //-1002107,
            BuiltInParameter.RBS_START_OFFSET_PARAM,            //-1150431,
            BuiltInParameter.RBS_OPENING_SLOT_SYSTEM_CABLETRAY_CONDUIT_PARAM,           //-1150430,           
            BuiltInParameter.DATUM_ELEVATION_PARAM           //-1012100,
        };

        /// <summary>
        /// Builds the two default parameter descriptors for the openings form. Each is named by the
        /// Revit label of its built-in parameter and has its integer id, built-in enum and
        /// construction group set.
        /// </summary>
        public static List<BraveNo.ElementExtentions.ParameterInfo> DefaultInitialOpeningsParameters()
        {
            List<BraveNo.ElementExtentions.ParameterInfo> resultList = new List<BraveNo.ElementExtentions.ParameterInfo>();

            var _RBS_CONDUIT_OFFSET_PARAM = new BraveNo.ElementExtentions.ParameterInfo(LabelUtils.GetLabelFor(BuiltInParameter.RBS_START_OFFSET_PARAM), StorageType.Double);
            _RBS_CONDUIT_OFFSET_PARAM.ParameterId = (int)BuiltInParameter.RBS_START_OFFSET_PARAM;
            _RBS_CONDUIT_OFFSET_PARAM.BuiltinParam = BuiltInParameter.RBS_START_OFFSET_PARAM;
            _RBS_CONDUIT_OFFSET_PARAM.ParameterGroup = BuiltInParameterGroup.PG_CONSTRUCTION;
            // Only the group-label lookup is wrapped. If it throws, Group stays unset but the
            // descriptor is still added, so the list always has two entries.
            try { _RBS_CONDUIT_OFFSET_PARAM.Group = LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_CONSTRUCTION); } catch { }
            resultList.Add(_RBS_CONDUIT_OFFSET_PARAM);

            var _RBS_OPENING_SLOT_SYSTEM_CABLETRAY_CONDUIT_PARAM = new BraveNo.ElementExtentions.ParameterInfo(LabelUtils.GetLabelFor(BuiltInParameter.RBS_OPENING_SLOT_SYSTEM_CABLETRAY_CONDUIT_PARAM), StorageType.String);
            _RBS_OPENING_SLOT_SYSTEM_CABLETRAY_CONDUIT_PARAM.ParameterId = (int)BuiltInParameter.RBS_OPENING_SLOT_SYSTEM_CABLETRAY_CONDUIT_PARAM;
            _RBS_OPENING_SLOT_SYSTEM_CABLETRAY_CONDUIT_PARAM.BuiltinParam = BuiltInParameter.RBS_OPENING_SLOT_SYSTEM_CABLETRAY_CONDUIT_PARAM;
            _RBS_OPENING_SLOT_SYSTEM_CABLETRAY_CONDUIT_PARAM.ParameterGroup = BuiltInParameterGroup.PG_CONSTRUCTION;
            try { _RBS_OPENING_SLOT_SYSTEM_CABLETRAY_CONDUIT_PARAM.Group = LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_CONSTRUCTION); } catch { }
            resultList.Add(_RBS_OPENING_SLOT_SYSTEM_CABLETRAY_CONDUIT_PARAM);

            return resultList;
        }
        public static List<BraveNo.ElementExtentions.ParameterInfo> DefaultInitialStructuralOpeningsParameters()
        {
            List<BraveNo.ElementExtentions.ParameterInfo> resultList = new List<BraveNo.ElementExtentions.ParameterInfo>();
            // The only default for structural openings is the Mark parameter descriptor built by
            // ParameterInfo.
            resultList.Add(BraveNo.ElementExtentions.ParameterInfo.GetMarkParameterInfo());
            return resultList;
        }

        /// <summary>
        /// Unlike the openings defaults, this descriptor gets no ParameterGroup. Its group-label
        /// lookup is not wrapped in try/catch, so a failing lookup throws out of the method.
        /// </summary>
        public static List<BraveNo.ElementExtentions.ParameterInfo> DefaultInitialDampersParameters()
        {
            List <BraveNo.ElementExtentions.ParameterInfo > resultList = new  List<BraveNo.ElementExtentions.ParameterInfo >();

            var _RBS_DUCT_OFFSET_PARAM = new BraveNo.ElementExtentions.ParameterInfo(LabelUtils.GetLabelFor(BuiltInParameter.RBS_DUCT_OFFSET_PARAM), StorageType.String);
            _RBS_DUCT_OFFSET_PARAM.ParameterId = (int)BuiltInParameter.RBS_DUCT_OFFSET_PARAM;
            _RBS_DUCT_OFFSET_PARAM.BuiltinParam = BuiltInParameter.RBS_DUCT_OFFSET_PARAM;
            _RBS_DUCT_OFFSET_PARAM.Group = LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_CONSTRUCTION);
            resultList.Add(_RBS_DUCT_OFFSET_PARAM);

            return resultList;
        }

        /// <summary>
        /// Grouping defaults are a single "Common" key whose list order sets the grouping order:
        /// Category, Level, Family, Type.
        /// </summary>
        public static Dictionary<string, List<string>> DefaultInitialGrouping()
        {
            var result = new Dictionary<string, List<string>>();
            result.Add("Common", new List<string>());
            result["Common"].Add("Category");
            result["Common"].Add("Level");
            result["Common"].Add("Family");
            result["Common"].Add("Type");

            return result;
        }

        public static Dictionary<string, List<string>> DefaultInitialStructuralGrouping()
        {
            // Same four keys as DefaultInitialGrouping, but Level comes before Category.
            var result = new Dictionary<string, List<string>>();
            result.Add("Common", new List<string>());
            result["Common"].Add("Level");
            result["Common"].Add("Category");
            result["Common"].Add("Family");
            result["Common"].Add("Type");

            return result;
        }

        public static Dictionary<string, List<string>> DefaultInitialDampersConfigurationGrouping()
        {
            // Damper configuration grouping leaves out Level: Category, Family, Type.
            var result = new Dictionary<string, List<string>>();
            result.Add("Common", new List<string>());
            result["Common"].Add("Category");
            result["Common"].Add("Family");
            result["Common"].Add("Type");

            return result;
        }

        /// <summary>
        /// The single default descriptor is the element length parameter, in the geometry group. As
        /// in the damper defaults, the group lookup is not wrapped.
        /// </summary>
        public static List<BraveNo.ElementExtentions.ParameterInfo> DefaultInitialDampersConfigurationParameters()
        {
            List<BraveNo.ElementExtentions.ParameterInfo> resultList = new List<BraveNo.ElementExtentions.ParameterInfo>();

            var rbs_conduit_offset_param = new BraveNo.ElementExtentions.ParameterInfo(LabelUtils.GetLabelFor(BuiltInParameter.RBS_ELEM_LENGTH_PARAM), StorageType.String);
            rbs_conduit_offset_param.BuiltinParam = BuiltInParameter.RBS_ELEM_LENGTH_PARAM;
            rbs_conduit_offset_param.ParameterId = (int)BuiltInParameter.RBS_ELEM_LENGTH_PARAM;
            rbs_conduit_offset_param.Group = LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_GEOMETRY);
            resultList.Add(rbs_conduit_offset_param);

            return resultList;
        }

        public static ElementCategory GetElementCategoryEnumByPipingSystemType(PipeSystemType pipeSystemType)
        {
            // Several pipe system types fold into each category; for example, Vent maps to
            // PipesSanitary and FireProtectDry maps to PipesFireProtection. Any value not listed
            // falls to ElementCategory.None.
            switch (pipeSystemType)
            {
                case PipeSystemType.FireProtectWet:
                case PipeSystemType.FireProtectDry:
                case PipeSystemType.FireProtectPreaction:
                case PipeSystemType.FireProtectOther:
                    return ElementCategory.PipesFireProtection;

                case PipeSystemType.DomesticHotWater:
                case PipeSystemType.DomesticColdWater:
                    return ElementCategory.PipesPlumbing;

                case PipeSystemType.Sanitary:
                case PipeSystemType.Vent:
                    return ElementCategory.PipesSanitary;

                case PipeSystemType.SupplyHydronic:
                case PipeSystemType.ReturnHydronic:
                    return ElementCategory.PipesHydronic;

                case PipeSystemType.UndefinedSystemType:
                case PipeSystemType.OtherPipe:
                case PipeSystemType.Fitting:
                case PipeSystemType.Global:
                    return ElementCategory.PipesOther;
                default:
                    return ElementCategory.None;
            }
        }

        public static ElementCategory GetElementCategoryEnumByPelreLiaCutElement(ElementPair element)
        {
            // A null cutting element returns None straight away. The branches below run in order,
            // so the first match wins.
            if (element.CuttingElement.oElement != null)
            {
                int categoryId = -1;
                // If the element has no category, or reading it throws, categoryId stays -1. That
                // matches none of the raw ids, so only the type tests can decide.
                try
                {
                    categoryId = element.CuttingElement.oElement.Category.Id.IntegerValue;
                }
                catch
                {
                }
                // Pipes, ducts, cable trays and conduits match on either the runtime type or the
                // raw category id, so an element of another type in that category still qualifies.
                // Pipes then go through the pipe system type mapping.
                if (element.CuttingElement.oElement is Pipe || categoryId == -2008044)
                {
                    return GetElementCategoryEnumByPipingSystemType(MepSystemUtils.GetPipeSystemType(element.CuttingElement.oElement));
                }
                else if (element.CuttingElement.oElement is Duct || categoryId == -2008000)
                {
                    try
                    {
                        // The profile shape is cast to ConnectorProfileType. Round, rectangular
                        // and oval map directly, and unknown values become RectangularDuct.
                        // Invalid breaks out of the switch instead of returning.
                        var shape = (ConnectorProfileType)element.CuttingElement.ProfileShape;
                        switch (shape)
                        {
                            case ConnectorProfileType.Invalid:
                                break;
                            case ConnectorProfileType.Round:
                                return ElementCategory.RoundDuct;
                            case ConnectorProfileType.Rectangular:
                                return ElementCategory.RectangularDuct;
                            case ConnectorProfileType.Oval:
                                return ElementCategory.OvalDuct;
                            default:
                                return ElementCategory.RectangularDuct;
                        }
                    }
                    catch
                    {
                    }
                    // Reached when the shape is Invalid or reading it threw. The opening form
                    // decides: Rectangle gives RectangularDuct, anything else gives RoundDuct. For
                    // example, an Invalid profile with a Round form gives RoundDuct.
                    if (element.ElementForm == OpeningShape.Rectangle)
                    {
                        return ElementCategory.RectangularDuct;
                    }
                    else
                    {
                        return ElementCategory.RoundDuct;
                    }
                }
                else if (element.CuttingElement.oElement is CableTray || categoryId == -2008130)
                {
                    return ElementCategory.CableTrays;
                }
                else if (element.CuttingElement.oElement is Conduit || categoryId == -2008132)
                {
                    return ElementCategory.Conduits;
                }
                else if (element.CuttingElement.oElement is FamilyInstance && categoryId == -2001320)
                {
                    return ElementCategory.Beams;
                }
                else if (element.CuttingElement.oElement is DirectShape && categoryId == -2001320)
                {
                    return ElementCategory.Beams;
                }
            }
            return ElementCategory.None;
        }

        public static List<OpeningShape> GetAvailableShapesForElementCategory(ElementCategory category)
        {
            try
            {
                // Round-section categories offer Round first, then Rectangle. Every other
                // category, including None, offers only Rectangle.
                switch (category)
                {
                    case ElementCategory.RoundDuct:
                    case ElementCategory.PipesFireProtection:
                    case ElementCategory.PipesPlumbing:
                    case ElementCategory.PipesSanitary:
                    case ElementCategory.PipesHydronic:
                    case ElementCategory.Conduits:
                    case ElementCategory.PipesOther:
                        return new List<OpeningShape> { OpeningShape.Round, OpeningShape.Rectangle };
                    case ElementCategory.RectangularDuct:
                    case ElementCategory.OvalDuct:
                    case ElementCategory.CableTrays:
                    case ElementCategory.Beams:
                        return new List<OpeningShape> { OpeningShape.Rectangle };
                    default:
                        return new List<OpeningShape> { OpeningShape.Rectangle };
                }
            }
            catch
            {
            }
            // Fallback if the switch ever throws. It gives the same single-Rectangle answer as the
            // default case.
            return new List<OpeningShape> { OpeningShape.Rectangle };
        }

        public static List<Extentions.Common.Controls.ColorValue> LegendColorValues()
        {
            // Four legend entries, each pairing a row colour with a localized caption: added,
            // deleted, changed position and changed dimension. The third argument is always an
            // empty string.
            return new List<Extentions.Common.Controls.ColorValue>
            {
                new Extentions.Common.Controls.ColorValue(Extentions.GlobalColorValues.VirtualRowColor, Localization.GetString("buttonAdd"), ""),
                new Extentions.Common.Controls.ColorValue(Extentions.GlobalColorValues.Red, Localization.GetString("globalCaptionDelete"), ""),
                new Extentions.Common.Controls.ColorValue(Extentions.GlobalColorValues.Changed, Localization.GetString("globalCaptionChangePosition"), ""),
                new Extentions.Common.Controls.ColorValue(Extentions.GlobalColorValues.SoftBlue, Localization.GetString("globalCaptionChangeDimension"), ""),
            };
        }
        public static OpeningShape GetMepCurveOpeningShape(Element element)
        {
            var shape = element.GetShape(false);
            // Only a Round profile gives a round opening. Rectangular, oval and any other profile
            // value all map to Rectangle.
            if (shape != ConnectorProfileType.Round)
            {
                return OpeningShape.Rectangle;
            }
            return OpeningShape.Round;
        }

        public static bool EnumTryParse<T>(string input, out T theEnum)
        {
            // theEnum is set to default(T) first, so it has that value whenever the method returns
            // false.
            theEnum = default(T);
            // Enum.GetValues runs outside the try. If T is not an enum type it throws instead of
            // returning false. Values are tried in GetValues order, and the first match wins.
            foreach (Enum en in Enum.GetValues(typeof(T)))
            {
                try
                {
                    // Matches the exact enum name, or the text EnumHelper.GetDescription returns
                    // for the value, using case-sensitive string equality. For example, "Round"
                    // parsed as OpeningShape matches OpeningShape.Round by name.
                    if (en.ToString() == input || EnumHelper.GetDescription(en) == input)
                    {
                        // Convert.ChangeType returns the boxed value when it already has type T.
                        // An exception from the comparison or the conversion is swallowed, and the
                        // loop moves on to the next value.
                        theEnum = (T)Convert.ChangeType(en, typeof(T));
                        return true;
                    }
                }
                catch
                {
                }
            }
            return false;
        }
    }
}
