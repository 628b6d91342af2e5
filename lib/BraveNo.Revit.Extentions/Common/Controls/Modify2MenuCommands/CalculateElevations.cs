using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using BraveNo.MepUtils;
using BraveNo.Revit.Extentions.Utilities;

namespace BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    /// <summary>
    /// Elevations of elements written into one of their parameters.
    /// </summary>
    public static class CalculateElevations
    {
        /// <summary>
        /// The elevation of each element's bottom, centre or top (the code's last letter B, C or T)
        /// measured by the code's system: S from the shared coordinates' origin, P from the project
        /// origin, L or LA from the level given (from the project origin when it is null). transform
        /// (null: none) maps the elements' boxes to the model, e.g. for linked elements. Unless
        /// calculateOnly, the value is set on the element's parameter named parameterName, in a
        /// transaction of its own when startTransaction, and showMessage tells how many were set.
        /// Returns the elevation of the last element (0 when none has a box).
        /// </summary>
        public static double CalculateElevationss(string code, List<Element> elements, string parameterName, UIApplication uiApp,
            bool startTransaction, Level level, bool showMessage, bool calculateOnly, Transform transform)
        {
            double elevation = 0;
            if (string.IsNullOrEmpty(code) || elements == null)
            {
                return elevation;
            }
            string system = code.Substring(0, code.Length - 1);
            char position = code[code.Length - 1];
            var values = new List<KeyValuePair<Element, double>>();
            foreach (Element element in elements)
            {
                BoundingBoxXYZ box = element?.get_BoundingBox(null);
                if (box == null)
                {
                    continue;
                }
                Transform t = transform ?? Transform.Identity;
                XYZ min = t.OfPoint(box.Min), max = t.OfPoint(box.Max);
                double z = position == 'T' ? System.Math.Max(min.Z, max.Z)
                    : position == 'C' ? (min.Z + max.Z) / 2
                    : System.Math.Min(min.Z, max.Z);
                if (system == "S")
                {
                    z = TransformUtils.TransformPointByProjectLocation(new XYZ(0, 0, z), element.Document, false).Z;
                }
                else if ((system == "L" || system == "LA") && level != null)
                {
                    z -= level.ProjectElevation;
                }
                elevation = z;
                values.Add(new KeyValuePair<Element, double>(element, z));
            }
            if (calculateOnly || string.IsNullOrEmpty(parameterName) || values.Count == 0)
            {
                return elevation;
            }

            Document doc = values[0].Key.Document;
            Transaction transaction = startTransaction ? new Transaction(doc, "Calculate elevations") : null;
            transaction?.Start();
            int set = 0;
            foreach (var value in values)
            {
                Parameter parameter = value.Key.LookupParameter(parameterName);
                if (parameter != null && !parameter.IsReadOnly && parameter.StorageType == StorageType.Double && parameter.Set(value.Value))
                {
                    set++;
                }
            }
            transaction?.Commit();
            if (showMessage)
            {
                MessageBoxUtilities.ShowText(set + " / " + values.Count);
            }
            return elevation;
        }
    }
}
