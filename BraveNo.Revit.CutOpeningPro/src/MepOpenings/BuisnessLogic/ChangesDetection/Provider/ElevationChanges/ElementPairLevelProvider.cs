/*
 * Resolves the Revit level an MEP opening's elevation is measured from, according to the pair's
 * ElevationSystem setting. The instance method Provide caches each document's levels and reuses
 * them. The static GetOpeningLevelByElevationConfig follows the same branches without a cache.
 * Both use GetLevelByElementInfoCS to look a level up by name. Any exception inside the branches
 * is swallowed, so callers receive either a level or null.
 */
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.MepUtils;
using BraveNo.ElementUtils.Comparers;
using BraveNo.Geometry;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.ElevationChanges
{
    public class ElementPairLevelProvider
    {
        /// <summary>
        /// Supplies the document whose origin elevation is read in the Shared branch and whose
        /// levels are searched in the Shared and fallback branches of Provide.
        /// </summary>
        private DocumentContainer _docH;
        /// <summary>
        /// Levels per document, loaded on the first pair from that document and reused for every
        /// later pair from it. The DocumentComparision comparer decides which Document instances
        /// count as the same key.
        /// </summary>
        private Dictionary<Document, List<Level>> _allLevels;

        public ElementPairLevelProvider(DocumentContainer docH)
        {
            _docH = docH;
            _allLevels = new Dictionary<Document, List<Level>>(new DocumentComparision());
        }

        public Level Provide(ElementPair pair)
        {
            Level level = null;

            try
            {
                // Filling the cache before branching lets every branch below index it without a
                // missing-key exception.
                if (!_allLevels.ContainsKey(pair.oElement.Document))
                {
                    _allLevels[pair.oElement.Document] = LevelUtils.GetAllLevels(pair.oElement.Document);
                }

                if (pair.ElevationSystem == CalculationSystem.Level)
                {
                    level = GetLevelByElementInfoCS(pair, _allLevels[pair.oElement.Document]);
                    if (level == null)
                    {
                        // Fallback when no level could be named: the lowest corner of the
                        // element's bounding box is moved into project coordinates, and the level
                        // matching its Z is taken.
                        var pPoint = TransformUtils.TransformPointByProjectLocation
                            (pair.oElement.get_BoundingBox(null).Min, pair.oElement.Document, false);
                        var levels = _allLevels[pair.oElement.Document];
                        level = LevelUtils.GetLevelByElevation(pPoint.Z, true, true, ref levels);
                    }
                }
                else if (pair.ElevationSystem == CalculationSystem.LevelAbove)
                {
                    // The host's built-in level-above parameter is tried first. Only if it gives
                    // null is the level above the element itself searched in the cached levels,
                    // and after that the element's named level.
                    level = (LevelUtils.GetLevelAboveByBuiltInParameter(pair.HostElement.oElement) ??
                             LevelUtils.GetLevelAbove(pair.oElement, _allLevels[pair.oElement.Document]));
                    if (level == null)
                    {
                        level = GetLevelByElementInfoCS(pair, _allLevels[pair.oElement.Document]);
                    }
                }
                else if (pair.ElevationSystem == CalculationSystem.Shared)
                {

                    // The elevation that _docH.Doc reports for the project origin (0,0,0) is
                    // matched to an equal or nearest level, searching the cached levels of the
                    // pair's document.
                    level = LevelUtils.GetLevelByElevationOrNearest
                        (LocationUtils.GetProjectPositionForPoint
                        (_docH.Doc, new XYZ(0, 0, 0)).Elevation, true, _docH.Doc, _allLevels[pair.oElement.Document]);

                }
                else
                {
                    // Any other elevation system matches elevation zero to an equal or nearest
                    // level.
                    level = LevelUtils.GetLevelByElevationOrNearest
                        (0, true, _docH.Doc, _allLevels[pair.oElement.Document]);
                }
            }
            catch (Exception ex)
            {

            }

            // An exception above is swallowed, so this returns the level found so far, which may
            // be null.
            return level;
        }

        /// <summary>
        /// Same branch order as Provide, but static and uncached. The caller passes the document
        /// used for the Shared and fallback lookups, and null is passed wherever Provide passes the
        /// cached level list.
        /// </summary>
        public static Level GetOpeningLevelByElevationConfig(ElementPair pair, Document doc)
        {
            Level level = null;

            try
            {
                if (pair.ElevationSystem == CalculationSystem.Level)
                {
                    level = GetLevelByElementInfoCS(pair, null);
                    if (level == null)
                    {
                        var pPoint = TransformUtils.TransformPointByProjectLocation
                            (pair.oElement.get_BoundingBox(null).Min, pair.oElement.Document, false);
                        // Levels are read fresh on every call here, since there is no cache to
                        // draw from.
                        var levels = LevelUtils.GetAllLevels(pair.oElement.Document);
                        level = LevelUtils.GetLevelByElevation(pPoint.Z, true, true, ref levels);
                    }
                }
                else if (pair.ElevationSystem == CalculationSystem.LevelAbove)
                {
                    level = (LevelUtils.GetLevelAboveByBuiltInParameter(pair.HostElement.oElement) ??
                        LevelUtils.GetLevelAbove(pair.oElement, null));
                    if (level == null)
                    {
                        level = GetLevelByElementInfoCS(pair, null);
                    }
                }
                else if (pair.ElevationSystem == CalculationSystem.Shared)
                {
                    level = LevelUtils.GetLevelByElevationOrNearest
                        (LocationUtils.GetProjectPositionForPoint
                        (doc, new XYZ(0, 0, 0)).Elevation, true, doc, null);
                }
                else
                {
                    level = LevelUtils.GetLevelByElevationOrNearest
                        (0, true, doc, null);
                }
            }
            catch (Exception ex)
            {

            }

            return level;
        }

        /// <summary>
        /// GetLevelName may hand back the element's level directly through the ref argument. If it
        /// does not and a host element exists, the host's level name replaces the element's. That
        /// name is then looked up in the element's document, and null is returned when no usable
        /// name results.
        /// </summary>
        public static Level GetLevelByElementInfoCS(ElementPair pair, List<Level> allLevels)
        {
            Level level = null;
            string levelName = LevelUtils.GetLevelName(pair.oElement, ref level, false, true);
            if (level == null && pair.HostElement.oElement != null)
            {
                levelName = LevelUtils.GetLevelName(pair.HostElement.oElement, false);
            }

            if (level == null && !string.IsNullOrEmpty(levelName))
            {
                level = LevelUtils.GetLevelByName(pair.oElement.Document, levelName, allLevels);
            }

            return level;
        }

    }
}
