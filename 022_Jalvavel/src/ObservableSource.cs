using System;

#pragma warning disable 1591

/// <summary>
/// Observable source that takes no arguments and has no members of its own.
/// </summary>
public class ObservableSource : System.IObservable<object>
{

    public ObservableSource()
    {
    }
}
