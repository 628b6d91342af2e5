/*
 * shm returns the Uri given at construction for every string argument.
 */
using System;

public class Mm2025_fensadex : na2025_fensadex
{
    private readonly Uri ouy;

    public Mm2025_fensadex(Uri cs)
    {
        ouy = cs;
    }

    public override Uri shm(string of)
    {
        return ouy;
    }
}
