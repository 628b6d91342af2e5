/*
 * MEF part that receives the export named "nu" through its importing constructor and keeps it in
 * ysc.
 */
using System.ComponentModel.Composition;

[Export]
public sealed class Sh2025_fensadex
{
    public readonly object ysc;

    [ImportingConstructor]
    public Sh2025_fensadex(
        [Import("nu")]
        object storeCatalog)
    {
        ysc = storeCatalog;
    }
}
