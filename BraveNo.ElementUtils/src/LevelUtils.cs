using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    /// <summary>
    /// Finds the levels of elements and elevations. Elevations are compared in internal units with
    /// a small tolerance.
    /// </summary>
    public static class LevelUtils
    {
        private const double Tolerance = 1e-6;

        /// <summary>
        /// The document's levels from the lowest up; null for a null document.
        /// </summary>
        public static List<Level> GetAllLevels(Document doc)
        {
            if (doc == null)
            {
                return null;
            }
            return new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().OrderBy(x => x.Elevation).ToList();
        }

        /// <summary>
        /// The level an element is placed on (its LevelId).
        /// </summary>
        public static Level GetLevel(Element element)
        {
            if (element == null)
            {
                return null;
            }
            if (element.LevelId == null || element.LevelId == ElementId.InvalidElementId)
            {
                return null;
            }
            return element.Document.GetElement(element.LevelId) as Level;
        }

        /// <summary>
        /// Same as GetLevel.
        /// </summary>
        public static Level Level(Element element) => GetLevel(element);

        /// <summary>
        /// The name of the element's level; with fromHost, an element without a level takes its
        /// host's.
        /// </summary>
        public static string GetLevelName(Element element, bool fromHost)
        {
            Level level = null;
            return GetLevelName(element, ref level, fromHost, false);
        }

        /// <summary>
        /// As GetLevelName(element, fromHost), also giving the level; with fromParameter a level
        /// named only in a text parameter "Level" counts.
        /// </summary>
        public static string GetLevelName(Element element, ref Level level, bool fromHost, bool fromParameter)
        {
            level = GetLevel(element);
            if (level == null && fromHost && element is FamilyInstance instance && instance.Host != null)
            {
                level = GetLevel(instance.Host);
            }
            if (level != null)
            {
                return level.Name;
            }
            if (fromParameter)
            {
                var parameter = element?.LookupParameter("Level");
                if (parameter != null && parameter.StorageType == StorageType.String)
                {
                    return parameter.AsString();
                }
            }
            return null;
        }

        /// <summary>
        /// The level of the given name (levels, or the document's when null).
        /// </summary>
        public static Level GetLevelByName(Document doc, string name, List<Level> levels)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return null;
            }
            return (levels ?? GetAllLevels(doc))?.FirstOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// The level an elevation stands on: the highest level below it (or at it, when
        /// inclusive); when none is below and orNearest, the nearest level. Null without levels.
        /// </summary>
        public static Level GetLevelByElevation(double elevation, bool orNearest, bool inclusive, ref List<Level> levels)
        {
            if (levels == null || levels.Count == 0)
            {
                return null;
            }
            var below = levels
                .Where(x => inclusive ? x.Elevation <= elevation + Tolerance : x.Elevation < elevation - Tolerance)
                .OrderByDescending(x => x.Elevation)
                .FirstOrDefault();
            if (below != null || !orNearest)
            {
                return below;
            }
            return levels.OrderBy(x => Math.Abs(x.Elevation - elevation)).First();
        }

        public static Level GetLevelByElevation(double elevation, bool orNearest, Document doc, bool inclusive)
        {
            var levels = GetAllLevels(doc);
            return GetLevelByElevation(elevation, orNearest, inclusive, ref levels);
        }

        /// <summary>
        /// The level the elevation stands on, else the nearest (levels, or the document's when
        /// null).
        /// </summary>
        public static Level GetLevelByElevationOrNearest(double elevation, bool inclusive, Document doc, List<Level> levels)
        {
            var all = levels ?? GetAllLevels(doc);
            return GetLevelByElevation(elevation, true, inclusive, ref all);
        }

        /// <summary>
        /// The next level above the element's level (levels, or the document's when null).
        /// </summary>
        public static Level GetLevelAbove(Element element, List<Level> levels)
        {
            var level = GetLevel(element);
            if (level == null)
            {
                return null;
            }
            return (levels ?? GetAllLevels(element.Document))
                .Where(x => x.Elevation > level.Elevation + Tolerance)
                .OrderBy(x => x.Elevation)
                .FirstOrDefault();
        }

        /// <summary>
        /// The level a host's top is attached to (a wall's top constraint, -1001107); null when
        /// unset.
        /// </summary>
        public static Level GetLevelAboveByBuiltInParameter(Element host)
        {
            var id = host?.get_Parameter((BuiltInParameter)(-1001107))?.AsElementId();
            if (id == null || id == ElementId.InvalidElementId)
            {
                return null;
            }
            return host.Document.GetElement(id) as Level;
        }
    }
}
