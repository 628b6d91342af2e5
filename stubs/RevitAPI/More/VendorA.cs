// Stand-in for the host's API (RevitAPIUI): the parts the vendor libraries name (see stubs/RevitAPI).
namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
    }
}
