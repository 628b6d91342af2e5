/*
 * Holds the sizes used for an opening as XML-serializable fields. GetDimmensions derives them from
 * a CuttingElement by branching on its kind. Structural framing gives beam height and width. Round
 * MEP curves give outer and inner diameter, with a derived wall or insulation thickness.
 * Rectangular curves read four built-in parameters, with a cable-tray fallback. IFC elements take
 * their sizes from InsertElementData. ActualDim1 picks the size used for Dim1 according to SizeBy,
 * and AreEqualBySizes compares two instances within a tolerance.
 */
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.CuttingElements;
using BraveNo.Revit.CutOpeningPro.Models.HostElements;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using System;
using BraveNo.ElementUtils;
using BraveNo.MepUtils;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using BraveNo.Revit.Extentions.Common.StorageClasses;
using BraveNo.Utilities;

namespace BraveNo.Revit.CutOpeningPro.Models.Dimensions
{
    public class DimensionsInfo
    {
        /// <summary>
        /// For all
        /// if ARCH -> Height or OuterDiameter
        /// </summary>
        [System.Xml.Serialization.XmlElement("HeightOrOuterDiameter")]
        public double Dim1 = 0;

        [System.Xml.Serialization.XmlIgnore]
        public double ActualDim1
        {
            get
            {
                // DimOD is returned only when it is non-zero and either Dim1 is zero or SizeBy is
                // Outer. For example, Dim1 0.5 and DimOD 0.6 with SizeBy Outer gives 0.6. With any
                // other SizeBy it gives 0.5, and when both are zero it gives 0.
                if (Utilities.DoubleUtilities.IsDoublesEqual(Dim1, 0) || SizeBy == Enums.OpeningSizeBy.Outer)
                {
                    if (!Utilities.DoubleUtilities.IsDoublesEqual(DimOD, 0))
                    {
                        return DimOD;
                    }
                }

                return Dim1;
            }
        }

        /// <summary>
        /// For ductes width
        /// For other elements -> Width or inner diameter
        /// </summary>
        [System.Xml.Serialization.XmlElement("WidthOrInnerDiameter")]
        public double Dim2 = 0;

        /// <summary>
        /// Duct insulathion thickness or other element wall thickness (for 3D modeling)
        /// </summary>
        public double Thickness = 0;

        /// <summary>
        /// For other elements -> outer diameter
        /// </summary>
        [System.Xml.Serialization.XmlElement("OuterDiameter")]
        public double DimOD = 0;


        [System.Xml.Serialization.XmlElement("OpeningSizeBy")]
        public Enums.OpeningSizeBy SizeBy = Enums.OpeningSizeBy.Outer;

        public DimensionsInfo()
        {

        }

        /// <summary>
        /// A null argument leaves its field at 0.
        /// </summary>
        public DimensionsInfo(double? dim1, double? dim2, double? thickness)
        {
            if (dim1.HasValue)
            {
                Dim1 = dim1.Value;
            }

            if (dim2.HasValue)
            {
                Dim2 = dim2.Value;
            }

            if (thickness.HasValue)
            {
                Thickness = thickness.Value;
            }
        }

        public static DimensionsInfo InitDimentions(BraveNo.Revit.Extentions.Common.StorageClasses.InsertElementData insertElementData)
        {
            try
            {
                // Round shapes put Dimention0 into Dim1 and Dimention1 into Dim2; other shapes
                // swap them. Thickness is always 0. A null argument throws, and the catch turns
                // that into a null result.
                if (insertElementData.Shape == Shape.round)
                {
                    return new DimensionsInfo(insertElementData.Dimention0, insertElementData.Dimention1, 0);
                }
                else
                {
                    return new DimensionsInfo(insertElementData.Dimention1, insertElementData.Dimention0, 0);
                }
            }
            catch
            {

            }

            return null;
        }

        public static DimensionsInfo GetDimmensions(CuttingElement cuttingElement)
        {
            // The result stays null when the element is missing, no branch gathers enough sizes,
            // or any step throws.
            DimensionsInfo dimensionsInfo = null;

            try
            {
                if (cuttingElement is not null && cuttingElement.oElement is not null)
                {
                    if (!cuttingElement.IsIFCElement)
                    {
                        double? diam = null;

                        double? width = null;
                        double? outerDiam = null;
                        double? insThk = null;

                        // An element without a category throws here and ends in the catch, so it
                        // yields null.
                        if (cuttingElement.oElement.Category.Id.IntegerValue == (int)Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming)
                        {
                            // The beam's height goes to Dim1 and its width to Dim2, with zero
                            // thickness.
                            diam = BeamUtils.GetH(cuttingElement.oElement);
                            width = BeamUtils.GetB(cuttingElement.oElement);

                            dimensionsInfo = new DimensionsInfo(diam, width, 0);
                        }
                        else
                        {
                            // Pipe curves read Dim1 and the outer diameter from two built-in
                            // parameters by numeric id. Other elements ask MepCurveUtils for an
                            // outer diameter, and only pipes ever set DimOD.
                            if (cuttingElement.oElement.Category.Id.IntegerValue == (int)Autodesk.Revit.DB.BuiltInCategory.OST_PipeCurves)
                            {
                                diam = ParameterUtils.GetParameterValue(cuttingElement.oElement, (Autodesk.Revit.DB.BuiltInParameter)(-1140225)) as double?;

                                outerDiam = ParameterUtils.GetParameterValue(cuttingElement.oElement, (Autodesk.Revit.DB.BuiltInParameter)(-1140238)) as double?;
                            }
                            else
                            {
                                diam = MepCurveUtils.GetPipeOuterDiameter(cuttingElement.oElement, false);
                            }
                            width = MepCurveUtils.GetPipeInnerDiameter(cuttingElement.oElement);

                            // With no diameter the element is treated as rectangular, and both
                            // diam and width are replaced by two other built-in parameters. Cable
                            // trays missing both fall back to a further pair.
                            if (!diam.HasValue)
                            {
                                diam = ParameterUtils.GetParameterValue(cuttingElement.oElement, (Autodesk.Revit.DB.BuiltInParameter)(-1114102)) as double?;
                                width = ParameterUtils.GetParameterValue(cuttingElement.oElement, (Autodesk.Revit.DB.BuiltInParameter)(-1114101)) as double?;


                                if (!diam.HasValue && !width.HasValue && cuttingElement.oElement is Autodesk.Revit.DB.Electrical.CableTray)
                                {
                                    diam = ParameterUtils.GetParameterValue(cuttingElement.oElement, (Autodesk.Revit.DB.BuiltInParameter)(-1140121)) as double?;
                                    width = ParameterUtils.GetParameterValue(cuttingElement.oElement, (Autodesk.Revit.DB.BuiltInParameter)(-1140122)) as double?;
                                }


                                insThk = ParameterUtils.GetParameterValue(cuttingElement.oElement, (Autodesk.Revit.DB.BuiltInParameter)(-1114118)) as double?;

                                // A rectangular result needs both sizes plus the insulation
                                // thickness, except for cable trays, which get zero thickness.
                                // Otherwise the result stays null.
                                if (
                                    diam.HasValue && width.HasValue && insThk.HasValue
                                    )
                                {
                                    dimensionsInfo = new DimensionsInfo(diam, width, insThk);
                                }
                                else if (
                                    diam.HasValue && width.HasValue &&
                                    cuttingElement.oElement is Autodesk.Revit.DB.Electrical.CableTray
                                    )
                                {
                                    dimensionsInfo = new DimensionsInfo(diam, width, 0);
                                }
                            }
                            else
                            {
                                double insThkVal = 0;

                                if (width.HasValue)
                                {
                                    // The thickness is half the difference of the outer and inner
                                    // diameters. For example, 0.5 and 0.4 give 0.05. Math.Abs
                                    // keeps it positive if the inner value is larger, and a
                                    // missing inner diameter gives width 0 and thickness 0.
                                    insThkVal = (diam.Value - width.Value) / 2;
                                }
                                else
                                {
                                    width = 0;
                                }

                                dimensionsInfo = new DimensionsInfo(diam, width, Math.Abs(insThkVal));

                                if (outerDiam.HasValue)
                                {
                                    dimensionsInfo.DimOD = outerDiam.Value;
                                }
                            }
                        }
                    }
                    else
                    {
                        // IFC elements are sized from their insert data rather than from Revit
                        // parameters.
                        dimensionsInfo = InitDimentions(cuttingElement.IFCElementData);
                    }
                }
            }
            catch
            {

            }

            return dimensionsInfo;
        }

        /// <summary>
        /// Compares Dim1, Dim2 and DimOD with the DoubleUtilities tolerance; Thickness and SizeBy
        /// are ignored, and a null other gives false.
        /// </summary>
        public bool AreEqualBySizes(DimensionsInfo other)
        {
            if (
                other is not null &&
                Utilities.DoubleUtilities.IsDoublesEqual(Dim1, other.Dim1) &&
                Utilities.DoubleUtilities.IsDoublesEqual(Dim2, other.Dim2) &&
                Utilities.DoubleUtilities.IsDoublesEqual(DimOD, other.DimOD)
                )
            {
                return true;
            }

            return false;
        }
    }
}
