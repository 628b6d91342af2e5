namespace BraveNo.CommonControls
{
    /// <summary>
    /// Creating one loads this library, so that its controls and styles are found by the windows
    /// that name them.
    /// </summary>
    public class CommonControlsHack
    {
    }
}
