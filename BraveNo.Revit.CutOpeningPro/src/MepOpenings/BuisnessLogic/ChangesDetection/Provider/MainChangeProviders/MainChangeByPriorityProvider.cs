/*
 * Reduces the change kinds found for one element to the single most significant one. Kinds are
 * tested in a fixed priority order, from deletion and missing hosts down to elevation. The first
 * kind present wins, and every later test is skipped once one is chosen. A null list, an empty
 * list, or a list holding no recognised kind yields None.
 */
using System.Collections.Generic;
using System.Linq;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Utilities;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.MainChangeProviders
{
    public class MainChangeByPriorityProvider : IValueProvider<List<ElementChangeType>, ElementChangeType>
  {
        /// <summary>
        /// Each nested block runs only while changeType is still None, so nesting depth is the
        /// priority. For [ChangeElevation, Delete, ChangeHost], the first test sets Delete and
        /// nothing below changes it.
        /// </summary>
        public ElementChangeType Provide(List<ElementChangeType> changes)
        {
            ElementChangeType changeType = ElementChangeType.None;
            if (!CollectionUtils.IsNullOrEmptyIList(changes))
            {
                if (changes.Any(x => x == ElementChangeType.Delete))
                    changeType = ElementChangeType.Delete;

                if (changeType == ElementChangeType.None)
                {
                    // A missing structural host, then a missing cutting element, rank above a host
                    // change, and all three precede the join, opening type and depth checks.
                    if (changes.Any(x => x == ElementChangeType.NotFoundStructuralHost))
                        changeType = ElementChangeType.NotFoundStructuralHost;

                    if (changeType == ElementChangeType.None)
                    {
                        if (changes.Any(x => x == ElementChangeType.CuttingElementNotFound))
                            changeType = ElementChangeType.CuttingElementNotFound;
                        if (changeType == ElementChangeType.None)
                        {
                            if (changes.Any(x => x == ElementChangeType.ChangeHost))
                                changeType = ElementChangeType.ChangeHost;
                            if (changeType == ElementChangeType.None && !CollectionUtils.IsNullOrEmptyIList(changes))
                            {
                                // Unjoin, ChangedOpeningType and ChangeDepth follow in that order,
                                // so [ChangeDepth, Unjoin] yields Unjoin.
                                if (changes.Any(x => x == ElementChangeType.Unjoin))
                                    changeType = ElementChangeType.Unjoin;
                                if (changeType == ElementChangeType.None)
                                {
                                    if (changes.Any(x => x == ElementChangeType.ChangedOpeningType))
                                        changeType = ElementChangeType.ChangedOpeningType;
                                    if (changeType == ElementChangeType.None)
                                    {
                                        if (changes.Any(x => x == ElementChangeType.ChangeDepth))
                                            changeType = ElementChangeType.ChangeDepth;
                                        if (changeType == ElementChangeType.None)
                                        {
                                            // Operator precedence makes this (dimension or
                                            // cutting-element dimension, together with position)
                                            // or ChangePositionSize. So [ChangeDimension,
                                            // ChangePosition] or [CuttingElementChangedDimensions,
                                            // ChangePosition] become ChangePositionSize, while
                                            // [ChangeDimension, ChangeElevation] skips it and ends
                                            // as ChangeDimension further down.
                                            if (changes.Any(x => x == ElementChangeType.ChangeDimension || x == ElementChangeType.CuttingElementChangedDimensions) && changes.Any(x => x == ElementChangeType.ChangePosition) || changes.Any(x => x == ElementChangeType.ChangePositionSize))
                                                changeType = ElementChangeType.ChangePositionSize;
                                            if (changeType == ElementChangeType.None)
                                            {
                                                // Reached only when no dimension kind accompanies
                                                // the position change, so [ChangePosition,
                                                // ChangeForm] returns ChangePosition.
                                                if (changes.Any(x => x == ElementChangeType.ChangePosition))
                                                    changeType = ElementChangeType.ChangePosition;
                                                if (changeType == ElementChangeType.None)
                                                {
                                                    // Changes of the cutting element rank below the
                                                    // opening's own position change but above its own
                                                    // dimension change. [CuttingElementChangedPosition,
                                                    // CuttingElementChangedDimensions] therefore gives
                                                    // CuttingElementChangedPosition.
                                                    if (changes.Any(x => x == ElementChangeType.CuttingElementChangedPosition))
                                                        changeType = ElementChangeType.CuttingElementChangedPosition;

                                                    if (changeType == ElementChangeType.None)
                                                    {
                                                        if (changes.Any(x => x == ElementChangeType.CuttingElementChangedDimensions))
                                                            changeType = ElementChangeType.CuttingElementChangedDimensions;

                                                        if (changeType == ElementChangeType.None)
                                                        {
                                                            if (changes.Any(x => x == ElementChangeType.ChangeDimension))
                                                                changeType = ElementChangeType.ChangeDimension;
                                                            if (changeType == ElementChangeType.None)
                                                            {
                                                                // Form, cut offset and the three system properties
                                                                // follow in that order, so [ChangedSystemName,
                                                                // ChangeCutOffset] gives ChangeCutOffset.
                                                                if (changes.Any(x => x == ElementChangeType.ChangeForm))
                                                                    changeType = ElementChangeType.ChangeForm;

                                                                if (changeType == ElementChangeType.None)
                                                                {
                                                                    if (changes.Any(x => x == ElementChangeType.ChangeCutOffset))
                                                                        changeType = ElementChangeType.ChangeCutOffset;
                                                                    if (changeType == ElementChangeType.None)
                                                                    {
                                                                        // System type outranks system name, which outranks
                                                                        // classification; [ChangedSystemClassification,
                                                                        // ChangedSystemType] yields ChangedSystemType.
                                                                        if (changes.Any(x => x == ElementChangeType.ChangedSystemType))
                                                                            changeType = ElementChangeType.ChangedSystemType;
                                                                        if (changeType == ElementChangeType.None)
                                                                        {
                                                                            if (changes.Any(x => x == ElementChangeType.ChangedSystemName))
                                                                                changeType = ElementChangeType.ChangedSystemName;
                                                                            if (changeType == ElementChangeType.None)
                                                                            {
                                                                                if (changes.Any(x => x == ElementChangeType.ChangedSystemClassification))
                                                                                    changeType = ElementChangeType.ChangedSystemClassification;
                                                                                if (changeType == ElementChangeType.None)
                                                                                {
                                                                                    // Elevation has the lowest priority. A list holding
                                                                                    // only kinds that none of these tests name, such as
                                                                                    // [None], passes through here and stays None.
                                                                                    if (changes.Any(x => x == ElementChangeType.ChangeElevation))
                                                                                        changeType = ElementChangeType.ChangeElevation;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Returned for every non-empty list, carrying whichever kind was chosen or None.
                return changeType;
            }
            // Reached only for a null or empty list, giving None.
            return changeType;
        }
    }
}
