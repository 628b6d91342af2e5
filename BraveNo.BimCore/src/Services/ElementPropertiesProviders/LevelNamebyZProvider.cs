using BraveNo.BimCore.Models.BimElement;
using BraveNo.BimCore.Resources.BraveNo.BimCore;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Geometry;
using BraveNo.Revit.UnitUtilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using AcL = BraveNo.ElementUtils.LevelUtils;

namespace BraveNo.BimCore.Services.ElementPropertiesProviders
{
    /// <summary>
    /// Returns the name of the level that matches an element's height. Levels are read from the
    /// host document of the first element and cached for the lifetime of this instance.
    /// </summary>
    public class LevelNamebyZProvider : IValueProvider<IBimElement, Object>
    {
        private List<Level> _levels;

        public object Provide(IBimElement item)
        {
            _levels = _levels ?? AcL.GetAllLevels(item?.DocInst?.Document ?? item?.E?.Document) ?? new List<Level>();

            XYZ location = item?.E.GetLocationPointPoint();

            // Points in a linked model are moved into host coordinates through the link transform
            // before the height is compared.
            if(item?.DocInst != null)
            {
                location = item.DocInst.GetTransform().OfPoint(location);
            }

            // Returns an empty string when no level matches.
            return AcL.GetLevelByElevation(location.Z, true, true, ref _levels)?.Name ?? "";
        }
    }
}
