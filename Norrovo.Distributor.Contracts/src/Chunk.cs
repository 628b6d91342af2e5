/// <summary>
/// Plain holder for two untyped values, First and Second, with no behavior.
/// </summary>
public sealed class Chunk
{
    public object First;

    public object Second;
}
