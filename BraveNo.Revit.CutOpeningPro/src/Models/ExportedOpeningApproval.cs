/*
 * Holds an opening's approval and decline state: flags, the names of who approved or declined,
 * comments and visibility switches. ApprovalParameterNames collects the matching parameter names
 * from GlobalParametersOpenings in one list. AssignApprovalParameters writes a list of
 * ParameterInfo values onto a Revit element. It finds each parameter by name, retries without a
 * leading prefix, and converts the value by parameter type.
 */
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.Models
{
    public class ExportedOpeningApproval
    {
        public bool Approved { get; set; }
        public string Approved_by { get; set; }
        public string Approval_Comment { get; set; }
        public bool Approval_Comment_Visible { get; set; }

        public bool Comments_Visible { get; set; }
        public bool Declined { get; set; }
        public string Declined_by { get; set; }

        public string Decline_Reason { get; set; }
        public bool Decline_Reason_Visible { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public static List<string> ApprovalParameterNames = new List<string>()
        {
            GlobalParametersOpenings.ParameterName_Approved,
            GlobalParametersOpenings.ParameterName_Approved_by,
            GlobalParametersOpenings.ParameterName_Approval_Comment,
            GlobalParametersOpenings.ParameterName_Approval_Comment_Visible,
            GlobalParametersOpenings.ParameterName_Comments_Visible,
            GlobalParametersOpenings.ParameterName_Declined,
            GlobalParametersOpenings.ParameterName_Declined_by,
            GlobalParametersOpenings.ParameterName_Decline_Reason,
            GlobalParametersOpenings.ParameterName_Decline_Reason_Visible,
        };

        /// <summary>
        /// Set calls modify the element, so Revit requires an open transaction while this runs.
        /// </summary>
        internal static void AssignApprovalParameters(Element oElement, List<ParameterInfo> approvalParams, string startsWithSymbol = "##")
        {
            foreach (var parameter in approvalParams)
            {
                var initName = parameter.Name;

                try
                {
                    var p = ParameterInfo.GetParameter(oElement, parameter);

                    // If the lookup fails and the name has the prefix, the first two characters
                    // are cut and the rest trimmed before a retry. For example, "## Approved"
                    // becomes "Approved".
                    if (p is null && parameter.Name.StartsWith(startsWithSymbol))
                    {
                        parameter.Name = parameter.Name.Substring(2).Trim();

                        p = ParameterInfo.GetParameter(oElement, parameter);
                    }

                    if (p is not null)
                    {
                        if (p.Definition.ParameterType == ParameterType.YesNo)
                        {
                            var bValue = false;

                            // Only text that bool.TryParse accepts, such as "True" or "false", is
                            // written, as 1 or 0; other text leaves the parameter unchanged.
                            if (bool.TryParse(parameter.Value, out bValue))
                            {
                                p.Set(bValue ? 1 : 0);
                            }
                        }
                        else if (p.Definition.ParameterType == ParameterType.Text)
                        {
                            p.Set(parameter.Value);
                        }
                        else if (
                            parameter.ParameterId == -1001365
                            )
                        {
                            try
                            {
                                Element el = null;

                                var idValue = -1;
                                if (int.TryParse(parameter.ApiValue, out idValue))
                                {
                                    el = CollectorUtils.GetElement(oElement.Document, idValue);
                                }

                                if (el is null)
                                {
                                    el = LevelUtils.GetLevelByName(oElement.Document, parameter.Value, null);
                                }

                                if (el is not null)
                                {
                                    p.Set(el.Id);
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                }
                catch
                {

                }

                // Restoring the name keeps the caller's list intact even when a step above threw
                // and was swallowed.
                parameter.Name = initName;
            }
        }
    }
}
