/*
 * Maps each ElementChangeType value to what the UI shows for it: a localized caption, a text
 * colour, a tree-node style or a grid grouping colour. It also answers yes/no questions, such as
 * whether a state counts as a change or can be undone. Captions come from Localization.GetString
 * with fixed resource keys. The damper variants override a few states before falling back to the
 * general caption method, and the list overload folds several changes into one comma-separated
 * caption. The two static caption sets hold strings equal to some of these captions, so a caption
 * produced here can be tested by string membership.
 */
using Ac.Mui;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.Extentions;
using BraveNo.Revit.Extentions.Common.Controls.Modify3;
using System.Collections.Generic;
using System.Drawing;


namespace BraveNo.Revit.CutOpeningPro.Utils
{
    /// <summary>
    /// Every method is a switch over the enum with no shared state apart from the two caption sets
    /// at the end. A new enum member needs a decision in each switch, otherwise it lands in that
    /// switch's default.
    /// </summary>
    public static class ElementChangeTypeUtils
    {

        /// <summary>
        /// States with no case here, such as INVALID or ChangedType, fall to the default and come
        /// back as the enum member's identifier. For example, INVALID gives the text "INVALID",
        /// which is why NodesWithChanges holds that literal.
        /// </summary>
        public static string GetName(ElementChangeType changeType)
        {
            switch (changeType)
            {
                // None is the unchanged state, so it gets the plain created caption rather than a
                // change caption.
                case ElementChangeType.None:
                    return Localization.GetString("globalCaptionCreated");

                case ElementChangeType.Delete:
                    return Localization.GetString("globalCaptionDelete");

                case ElementChangeType.Add:
                    return Localization.GetString("globalCaptionCreateNew");

                case ElementChangeType.ChangePosition:
                    return Localization.GetString("globalCaptionChangePosition");

                case ElementChangeType.ChangeDimension:
                    return Localization.GetString("globalCaptionChangeDimension");

                case ElementChangeType.ChangeDepth:
                    return Localization.GetString("globalCaptionChangeDepth");

                case ElementChangeType.ChangeElevation:
                    return Localization.GetString("globalCaptionChangeElevation");

                // Both not-found states share one caption, so the text alone cannot tell them
                // apart.
                case ElementChangeType.NotFound:
                case ElementChangeType.NotFoundInReadFile:
                    return Localization.GetString("globalCaptionNotFoundInXml");

                case ElementChangeType.ChangeForm:
                    return Localization.GetString("globalCaptionChangeShape");

                case ElementChangeType.ChangeHost:
                    return Localization.GetString("globalCaptionChangeHost");

                case ElementChangeType.ChangeCutOffset:
                    return Localization.GetString("globalCaptionChangeCutOffset");

                case ElementChangeType.ChangeInsulationThickness:
                    return Localization.GetString("globalCaptionChangeInsulThick");

                case ElementChangeType.Unjoin:
                    return Localization.GetString("globalCaptionUnjoin");

                case ElementChangeType.DeletedLinkedWindow:
                    return Localization.GetString("globalCaptionLinkedWindowDeleted");

                case ElementChangeType.DeletedLinkedFileInstance:
                    return Localization.GetString("globalCaptionLinkedFileInstanceNotFound");

                case ElementChangeType.ChangePositionSize:
                    return Localization.GetString("globalCaptionChangePositionAndSize");

                case ElementChangeType.ChangePositionType:
                    return Localization.GetString("globalCaptionChangePositionAndType");

                case ElementChangeType.CuttingElementChangedPosition:
                    return Localization.GetString("globalCaptionCuttingElementChangedPosition");

                case ElementChangeType.CuttingElementChangedDimensions:
                    return Localization.GetString("globalCaptionCuttingElementChangedDimensions");

                case ElementChangeType.ChangedOpeningType:
                    return Localization.GetString("globalCaptionChangedOpeningSymbol");

                case ElementChangeType.ChangedSystemType:
                    return Localization.GetString("globalCaptionChangedSystemType");

                case ElementChangeType.ChangedSystemName:
                    return Localization.GetString("globalCaptionChangedSystemName");

                case ElementChangeType.ChangedSystemClassification:
                    return Localization.GetString("globalCaptionChangedSystemClassification");

                case ElementChangeType.CuttingElementNotFound:
                    return Localization.GetString("globalCaptionCuttingElementNotFound");

                default:
                    return changeType.ToString();
            }
        }

        /// <summary>
        /// Add and None get damper-specific captions, and several damper-only states get their own
        /// captions. Every other state is passed on to GetName, so ChangePosition still gives the
        /// general change-position caption.
        /// </summary>
        public static string GetNameForDamper(ElementChangeType changeType)
        {
            switch (changeType)
            {
                case ElementChangeType.Add:
                    return Localization.GetString("globalCaptionCreateNewDamper");

                case ElementChangeType.None:
                    return Localization.GetString("globalCaptionCreatedDamper");

                case ElementChangeType.ChangedConnectedElements:
                    return Localization.GetString("globalCaptionChangedConnectedMEPCurves", "Changed MEP curves");

                case ElementChangeType.NotFoundStructuralHost:
                    return Localization.GetString("globalCaptionNotFoundHost");

                case ElementChangeType.INVALID:
                    return Localization.GetString("globalCaptionInvalid");

                case ElementChangeType.ChangedType:
                    return Localization.GetString("globalCaptionChangedType");

                case ElementChangeType.Deleted:
                    return Localization.GetString("globalCaptionDeleted");

                case ElementChangeType.NotConnected:
                    return Localization.GetString("globalCaptionNotConnected");

                case ElementChangeType.InvalidChangeType:
                    return Localization.GetString("globalCaptionInvalidChangeType");

                default:
                    return GetName(changeType);
            }
        }

        /// <summary>
        /// Folds a damper's whole list of changes into the change caption followed by
        /// comma-separated aspects. Example: [ChangeDimension, ChangePosition, ChangedType] builds
        /// "&lt;Change&gt; &lt;Position&gt;, &lt;Size&gt;, &lt;Type&gt;," and the trailing comma is
        /// then cut. A null list throws on Count.
        /// </summary>
        internal static string GetNameForDamper(List<ElementChangeType> changes)
        {
            string ret = $"{Localization.GetString("globalCaptionChange")}";
            // An empty list means nothing changed, so the else branch returns the created-damper
            // caption instead of a bare change caption.
            if (changes.Count > 0)
            {
                // Position is handled before the loop so it is always the first aspect, whatever
                // its place in the list; the loop then skips it so it is not added twice.
                if (changes.Contains(ElementChangeType.ChangePosition))
                {
                    ret += $" {Localization.GetString("globalCaptionPosition")},";
                }

                // Duplicates are not collapsed: ChangedType listed twice appends the type caption
                // twice. Members with no case in the inner switch add nothing.
                foreach (ElementChangeType changeType in changes)
                {
                    if (changeType != ElementChangeType.ChangePosition)
                    {
                        switch (changeType)
                        {
                            // These combined or deleted states add no aspect text, so a list
                            // holding only them yields the bare change caption with no comma.
                            case ElementChangeType.ChangePositionType:
                            case ElementChangeType.ChangePositionSize:
                            case ElementChangeType.Deleted:
                                break;

                            case ElementChangeType.ChangedType:
                                ret += $" {Localization.GetString("globalCaptionType")},";
                                break;

                            case ElementChangeType.ChangeDimension:
                                ret += $" {Localization.GetString("globalCaptionSize")},";
                                break;

                            // These states return at once with their own caption and discard any
                            // aspects already appended. The first of them in list order wins, e.g.
                            // [ChangedType, NotConnected] gives only the not-connected caption.
                            case ElementChangeType.INVALID:
                                return Localization.GetString("globalCaptionInvalid");

                            case ElementChangeType.NotConnected:
                                return Localization.GetString("globalCaptionNotConnected");

                            case ElementChangeType.InvalidChangeType:
                                return Localization.GetString("globalCaptionInvalidChangeType");

                            case ElementChangeType.NotFoundStructuralHost:
                                return Localization.GetString("globalCaptionNotFoundHost");
                        }
                    }
                }
            }
            else
            {
                return Localization.GetString("globalCaptionCreatedDamper");
            }

            // Each aspect is appended with its own trailing comma, so once any aspect was added
            // exactly one comma dangles at the end and a single cut removes it.
            if (ret.EndsWith(","))
            {
                ret = ret.Substring(0, ret.Length - 1);
            }

            return ret;
        }

        /// <summary>
        /// True for every state except INVALID, None and NotFound, so any new enum member counts as
        /// a change by default.
        /// </summary>
        public static bool IsChangedChangeType(ElementChangeType changeType)
        {
            try
            {
                switch (changeType)
                {
                    case ElementChangeType.INVALID:
                    case ElementChangeType.None:
                    case ElementChangeType.NotFound:
                        break;

                    default:
                        return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Works like IsChangedChangeType, except that Add also counts as unchanged, so a newly
        /// created element is not reported as changed here.
        /// </summary>
        public static bool IsChangedChangeTypeJoined(ElementChangeType changeType)
        {
            try
            {
                switch (changeType)
                {
                    case ElementChangeType.INVALID:
                    case ElementChangeType.None:
                    case ElementChangeType.NotFound:
                    case ElementChangeType.Add:
                        break;

                    default:
                        return true;
                }
            }
            catch
            {
            }
            return false;
        }


        /// <summary>
        /// The groups here differ from GetTreeViewNodeStyle. INVALID, NotConnected,
        /// InvalidChangeType and NotFoundStructuralHost are black here but red there, and the two
        /// deleted-link states are red here but left at the default there.
        /// </summary>
        public static Color GetColor(ElementChangeType changeType)
        {
            switch (changeType)
            {
                case ElementChangeType.None:
                    return Color.Black;

                case ElementChangeType.Delete:
                case ElementChangeType.Deleted:
                case ElementChangeType.DeletedLinkedWindow:
                case ElementChangeType.DeletedLinkedFileInstance:
                case ElementChangeType.CuttingElementNotFound:
                    return Color.Red;

                case ElementChangeType.Add:
                    return Color.Green;

                case ElementChangeType.ChangePosition:
                case ElementChangeType.Unjoin:
                case ElementChangeType.ChangePositionSize:
                case ElementChangeType.ChangeElevation:
                    return Color.Orange;

                case ElementChangeType.ChangeDimension:
                case ElementChangeType.ChangedType:
                    return Color.Blue;

                case ElementChangeType.ChangeDepth:
                    return Color.Gray;

                // Unlisted states, including the cutting-element position and dimension changes
                // and the system and opening-type changes, come out black, the same as None.
                default:
                    return Color.Black;
            }
        }

        /// <summary>
        /// A new style object is built per call, so a caller can modify the result without touching
        /// another node's style. Only None is set bold; every other case sets just the text colour.
        /// </summary>
        public static TreeViewNodeStyle GetTreeViewNodeStyle(ElementChangeType changeType)
        {
            TreeViewNodeStyle treeViewNodeStyle = new TreeViewNodeStyle();

            switch (changeType)
            {
                case ElementChangeType.None:
                    treeViewNodeStyle.Bold = true;
                    treeViewNodeStyle.TextColor = Color.Black;
                    break;

                case ElementChangeType.INVALID:
                case ElementChangeType.Delete:
                case ElementChangeType.Deleted:
                case ElementChangeType.NotConnected:
                case ElementChangeType.InvalidChangeType:
                case ElementChangeType.NotFoundStructuralHost:
                case ElementChangeType.CuttingElementNotFound:
                    treeViewNodeStyle.TextColor = Color.Red;
                    break;

                case ElementChangeType.Add:
                    treeViewNodeStyle.TextColor = Color.Green;
                    break;

                case ElementChangeType.ChangePosition:
                case ElementChangeType.Unjoin:
                case ElementChangeType.ChangePositionSize:
                case ElementChangeType.ChangeElevation:
                    treeViewNodeStyle.TextColor = Color.Orange;
                    break;

                case ElementChangeType.ChangeDimension:
                case ElementChangeType.ChangedType:
                case ElementChangeType.CuttingElementChangedPosition:
                case ElementChangeType.CuttingElementChangedDimensions:
                    treeViewNodeStyle.TextColor = Color.Blue;
                    break;

                case ElementChangeType.ChangedOpeningType:
                    treeViewNodeStyle.TextColor = Color.Brown;
                    break;

                case ElementChangeType.ChangedSystemType:
                case ElementChangeType.ChangedSystemName:
                case ElementChangeType.ChangedSystemClassification:
                    treeViewNodeStyle.TextColor = Color.MediumPurple;
                    break;

                case ElementChangeType.ChangeDepth:
                    treeViewNodeStyle.TextColor = Color.Gray;
                    break;

                // States with no case, e.g. ChangeForm or the deleted-link states, return the
                // style with whatever TextColor and Bold the TreeViewNodeStyle constructor leaves.
                default:
                    break;
            }

            return treeViewNodeStyle;
        }

        /// <summary>
        /// Compared with the other colour methods, ChangeDepth joins the position group here
        /// instead of being gray, and ChangeCutOffset joins the blue group.
        /// </summary>
        public static Color GetDataGridViewGroupingColor(ElementChangeType changeType)
        {
            switch (changeType)
            {
                case ElementChangeType.None:
                    return GlobalColorValues.ResultColor;

                case ElementChangeType.INVALID:
                case ElementChangeType.Delete:
                case ElementChangeType.Deleted:
                case ElementChangeType.NotConnected:
                case ElementChangeType.InvalidChangeType:
                case ElementChangeType.NotFoundStructuralHost:
                case ElementChangeType.DeletedLinkedWindow:
                case ElementChangeType.DeletedLinkedFileInstance:
                case ElementChangeType.CuttingElementNotFound:
                    return GlobalColorValues.Red;

                case ElementChangeType.Add:
                    return GlobalColorValues.VirtualRowColor;

                case ElementChangeType.ChangePosition:
                case ElementChangeType.ChangeDepth:
                case ElementChangeType.ChangePositionSize:
                case ElementChangeType.ChangeElevation:
                    return GlobalColorValues.Changed;

                case ElementChangeType.ChangeDimension:
                case ElementChangeType.ChangeCutOffset:
                case ElementChangeType.ChangedType:
                case ElementChangeType.CuttingElementChangedPosition:
                case ElementChangeType.CuttingElementChangedDimensions:
                    return GlobalColorValues.SoftBlue;

                case ElementChangeType.ChangedOpeningType:
                    return Color.Brown;

                case ElementChangeType.ChangedSystemType:
                case ElementChangeType.ChangedSystemName:
                case ElementChangeType.ChangedSystemClassification:
                    return Color.MediumPurple;

                // Add and every unlisted state share VirtualRowColor, so a grid cannot tell a new
                // row from, say, a ChangeForm or Unjoin row by colour alone.
                default:
                    return GlobalColorValues.VirtualRowColor;
            }
        }

        /// <summary>
        /// Only these five states report an available undo; everything else, including Delete and
        /// Add, returns false.
        /// </summary>
        public static bool IsUndoAvailable(ElementChangeType changeType)
        {
            switch (changeType)
            {
                case ElementChangeType.ChangePosition:
                case ElementChangeType.ChangeDimension:
                case ElementChangeType.ChangeForm:
                case ElementChangeType.ChangeCutOffset:
                case ElementChangeType.ChangedOpeningType:

                    return true;
            }
            return false;
        }

        /// <summary>
        /// The static initializer fetches these captions once during type initialization, so they
        /// stay in the language active at that moment. They equal GetName's output for Delete, Add,
        /// ChangePosition, ChangeDimension, ChangeForm, ChangeHost, ChangeCutOffset,
        /// ChangeInsulationThickness and Unjoin, plus the literal INVALID that GetName's default
        /// yields. The None and not-found captions are absent, so a membership test on them is
        /// false.
        /// </summary>
        public static HashSet<string> NodesWithChanges = new HashSet<string>()
        {
            Localization.GetString("globalCaptionDelete"), Localization.GetString("globalCaptionCreateNew"),
            Localization.GetString("globalCaptionChangePosition"), Localization.GetString("globalCaptionChangeDimension"),
            Localization.GetString("globalCaptionChangeShape"), Localization.GetString("globalCaptionChangeHost"),
            Localization.GetString("globalCaptionChangeCutOffset"), Localization.GetString("globalCaptionChangeInsulThick"),
            Localization.GetString("globalCaptionUnjoin"), "INVALID"
        };

        /// <summary>
        /// These are also fixed at type initialization and match GetNameForDamper's single-state
        /// output for Add, ChangePosition, ChangeDimension and ChangedType. The middle two are
        /// reached through the fallback to GetName.
        /// </summary>
        public static HashSet<string> NodesWithChangesForDampers = new HashSet<string>()
        {
            Localization.GetString("globalCaptionCreateNewDamper"),
            Localization.GetString("globalCaptionChangePosition"),
            Localization.GetString("globalCaptionChangeDimension"),
            Localization.GetString("globalCaptionChangedType")
        };
    }
}
