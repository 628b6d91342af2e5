namespace BraveNo.TreeListViewControl
{
    /// <summary>
    /// Creating one loads this library, so that its styles are found by the windows that name them.
    /// </summary>
    public class TreeListViewControlHack
    {
    }
}
