// Ignore Spelling: UI xaml


namespace BelvaTro.SmartBrowser.UI
{
    /// <summary>
    /// The class holds no members beyond an empty constructor, so nothing here carries state or
    /// behaviour.
    /// </summary>
    public class SmartBrowserUIHack
    {
        public SmartBrowserUIHack() { }
    }
}
