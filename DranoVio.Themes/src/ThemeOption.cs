namespace DranoVio.Themes
{
    /// <summary>
    /// Keys of theme values that are read by name.
    /// </summary>
    public enum ThemeOption
    {
        LanguagesCommaSeparated
    }
}
