/*
 * Holds the fixed list of translated issue types offered in the support form's issue selector.
 */
using Ac21.T4RDock.Mui;
using System.Collections.Generic;

namespace DranoVio.UI.ViewModels
{
    public class HelpSupportProblemDescription
    {
        public HelpSupportProblemDescription()
        { }
        /// <summary>
        /// Translated once, when the type is first used. Later language changes do not update this
        /// shared list.
        /// </summary>
        public static List<string> ProblemDesriptions = new List<string>
        {
            MuiHelper.TranslateText("problemDescriptionDownloading", "Downloading"),
            MuiHelper.TranslateText("problemDescriptionInstallation", "Installation"),
            MuiHelper.TranslateText("problemDescriptionLicenseActivation", "License activation"),
            MuiHelper.TranslateText("problemDescriptionLibraryPreparation", "Library preparation"),
            MuiHelper.TranslateText("problemDescriptionUsability", "Usability"),
            MuiHelper.TranslateText("problemDescriptionOther", "Other")
        };
    }
}
