/*
 * Fixes the type parameter once, then forwards sim to qg2025_fensadex.aoo and sin to aon, passing
 * the caller's delegate through.
 */
using System;
using System.Collections.Concurrent;

public class Mk2025_fensadex<a> where a : class
{
    private readonly qg2025_fensadex imr;

    public Mk2025_fensadex(qg2025_fensadex cp)
    {
        imr = cp;
    }

    public b sim<b>(Func<a, b> cq)
    {
        return imr.aoo<a, b>(cq);
    }

    public void sin(Action<a> cr)
    {
        imr.aon<a>(cr);
    }
}
