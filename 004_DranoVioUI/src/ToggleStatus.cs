namespace DranoVio.UI
{
    public enum ToggleStatus
    {
        /// <summary>
        /// On is 0, the default, so an unset status reads as On.
        /// </summary>
        On = 0,
        Off = 1,
    }
}
