using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BraveNo.Revit.Extentions.Utilities
{
    /// <summary>
    /// Errors met while an add-in initialises a command (Errors); a command stops before it
    /// changes the model while any is kept.
    /// </summary>
    public static class GlobalErrorHandler
    {
        public static readonly List<string> Errors = new List<string>();

        /// <summary>
        /// Tells the user of the kept errors, if any, and answers whether there were any.
        /// </summary>
        public static bool HaveGlobalErrors()
        {
            if (Errors.Count == 0)
            {
                return false;
            }
            MessageBox.Show(string.Join(Environment.NewLine, Errors), global::BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return true;
        }
    }
}
