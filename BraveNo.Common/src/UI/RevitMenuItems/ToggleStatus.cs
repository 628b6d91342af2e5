namespace BraveNo.Common.UI.RevitMenuItems
{
    public enum ToggleStatus
    {
        /// <summary>
        /// VISIBLE is 0, the default, so an unset status reads as VISIBLE.
        /// </summary>
        VISIBLE = 0,
        HIDDEN = 1,
    }
}
