using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using BraveNo.ElementUtils;

namespace BraveNo.ElementExtentions
{
    /// <summary>
    /// Which parameter a setting names: its name and, for a built-in one, its id. Serialisable.
    /// </summary>
    [Serializable]
    public class ParameterInfoBase
    {
        public string Name { get; set; }

        public BuiltInParameter BuiltinParam { get; set; } = BuiltInParameter.INVALID;

        /// <summary>
        /// The element's parameter the info describes: by built-in id, else by name.
        /// </summary>
        public static Parameter GetParameter(Element element, ParameterInfoBase info)
        {
            if (element == null || info == null)
            {
                return null;
            }
            return (info.BuiltinParam != BuiltInParameter.INVALID ? element.GetParameter(info.BuiltinParam) : null)
                ?? element.GetParameter(info.Name);
        }
    
        /// <summary>
        /// The definition named Name in the application's shared parameter file; when there is
        /// none and create is set, a text parameter made in the file's first group (or in a new
        /// group "Parameters"). Null when the file is missing or nothing was found or made.
        /// </summary>
        public Definition CreateSharedParameterDefinition(UIApplication uiApp, bool create)
        {
            DefinitionFile file = uiApp.Application.OpenSharedParameterFile();
            if (file == null || string.IsNullOrEmpty(Name))
            {
                return null;
            }
            foreach (DefinitionGroup group in file.Groups)
            {
                Definition definition = group.Definitions.get_Item(Name);
                if (definition != null)
                {
                    return definition;
                }
            }
            if (!create)
            {
                return null;
            }
            DefinitionGroup target = null;
            foreach (DefinitionGroup group in file.Groups)
            {
                target = group;
                break;
            }
            target = target ?? file.Groups.Create("Parameters");
            return target.Definitions.Create(new ExternalDefinitionCreationOptions(Name, ParameterType.Text));
        }
    }
}
