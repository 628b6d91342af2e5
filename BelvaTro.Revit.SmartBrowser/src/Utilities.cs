using System.Linq;
using System.Windows.Forms;
using BelvaTro.Revit.SmartBrowser.Core;

/// <summary>
/// Helpers the add-in calls from outside its namespaces.
/// </summary>
public static class Utilities
{
    /// <summary>
    /// Closes the modeless family browser forms that are open (those Core was told of).
    /// </summary>
    public static void FamilyBrowserFormShutDown()
    {
        string[] names;
        lock (Core.OpenModelessForms) names = Core.OpenModelessForms.ToArray();
        foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => names.Contains(f.Name)).ToList())
        {
            try
            {
                form.Close();
            }
            catch { }
        }
    }
}
