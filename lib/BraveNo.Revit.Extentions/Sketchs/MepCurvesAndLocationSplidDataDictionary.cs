using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace BraveNo.Revit.Extentions.Sketchs
{
    /// <summary>
    /// An MEP curve and its location line when it was collected.
    /// </summary>
    public class MepCurveAndLocation
    {
        public MepCurveAndLocation(MEPCurve mepCurve, Line location)
        {
            MepCurve = mepCurve;
            Location = location;
        }

        public MEPCurve MepCurve { get; set; }

        public Line Location { get; set; }
    }

    /// <summary>
    /// The parts of MEP curves being split, listed under the unique id of the curve they came from.
    /// </summary>
    public class MepCurvesAndLocationSplidDataDictionary
    {
        private const double Tolerance = 1e-6;

        public MepCurvesAndLocationSplidDataDictionary(List<MepCurveAndLocation> mepCurves)
        {
            foreach (MepCurveAndLocation item in mepCurves)
            {
                if (!SplitedMepCurvesInfo.ContainsKey(item.MepCurve.UniqueId))
                {
                    SplitedMepCurvesInfo[item.MepCurve.UniqueId] = new List<MepCurveAndLocation> { item };
                }
            }
        }

        public Dictionary<string, List<MepCurveAndLocation>> SplitedMepCurvesInfo { get; } = new Dictionary<string, List<MepCurveAndLocation>>();

        /// <summary>
        /// The part of the original curve that now holds the point; null when none does.
        /// </summary>
        public MepCurveAndLocation GetPipeForSplitByOriginalPipeGuidAndPoint(string originalGuid, XYZ point)
        {
            if (originalGuid == null || !SplitedMepCurvesInfo.TryGetValue(originalGuid, out List<MepCurveAndLocation> parts))
            {
                return null;
            }
            return parts.FirstOrDefault(x => (x.MepCurve.Location as LocationCurve)?.Curve is Curve curve && curve.Distance(point) < Tolerance);
        }

        /// <summary>
        /// Lists a new part of the original curve.
        /// </summary>
        public void AddNewSplitPartByOriginalGuid(string originalGuid, MEPCurve newPart)
        {
            if (originalGuid != null && SplitedMepCurvesInfo.TryGetValue(originalGuid, out List<MepCurveAndLocation> parts))
            {
                parts.Add(new MepCurveAndLocation(newPart, (newPart.Location as LocationCurve)?.Curve as Line));
            }
        }
    }
}
