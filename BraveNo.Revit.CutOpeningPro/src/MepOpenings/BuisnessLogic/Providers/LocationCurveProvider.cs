/*
 * Resolves the location curve of a pair's cutting element. IFC elements first take a positive-Z
 * line from their own location points and fall back to insert data from
 * IfcInsertElementDataCachedProvider. Other elements use the Revit location curve of the element.
 * Any exception yields null instead of propagating.
 */
using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Geometry;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System;
namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers
{
    public class LocationCurveProvider : IValueProvider<ElementPair, Curve>
    {
        IfcInsertElementDataCachedProvider _ifcInsertElementDataProvider;
        public LocationCurveProvider(CutDocumentManager docH)
        {
            _ifcInsertElementDataProvider = new IfcInsertElementDataCachedProvider(docH);
        }
        public Curve Provide(ElementPair item)
        {
            Curve curve = null;
            try
            {
                if (item.CuttingElement.IsIFCElement)
                {
                    // Only a null return here, not an exception, leads to the cached IFC
                    // insert-data lookup below.
                    curve = item.CuttingElement.IFCElementData.LocationPoints.ToLinePositiveZ();

                    if (curve == null)
                    {
                        var ifcData = _ifcInsertElementDataProvider.Provide(item);
                        if (ifcData != null)
                        {
                            // If the cached provider also gives no data, curve stays null.
                            curve = ifcData.LocationPoints.ToLinePositiveZ();
                        }
                    }

                }
                else
                {
                    curve = CutDocumentManager.GetLocationCurveCurve(item.CuttingElement.oElement);
                }
            }
            catch (Exception)
            {
            }
            return curve;
        }
  
    }
}
