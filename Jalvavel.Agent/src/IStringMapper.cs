/// <summary>
/// Maps one string to another.
/// </summary>
internal interface IStringMapper
{
    /// <summary>
    /// This contract maps one string value to another.
    /// </summary>
    string MapString(string value);
}
