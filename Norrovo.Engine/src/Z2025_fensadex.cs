/*
 * Holds four untyped slots plus a nested pair of byte masks that can be XORed over whole arrays.
 * Each Apply method maps every byte through its converter, creating and caching that converter on
 * first use.
 */
using System;

public class Z2025_fensadex
{
    public object First;
    public object Second;
    public object Third;
    public object Fourth;

    public sealed class p2025_fensadex
    {
        public byte FirstMask;
        public byte SecondMask;
        public Converter<byte, byte> FirstMaskConverter;
        public Converter<byte, byte> SecondMaskConverter;

        public byte[] ApplyFirstMask(byte[] data)
        {
            // A converter assigned from outside is used instead of the XOR. The cached converter
            // is bound to XorFirstMask, which reads FirstMask on every byte, so a later change to
            // the mask still takes effect.
            return Array.ConvertAll<byte, byte>(data, FirstMaskConverter ?? (FirstMaskConverter = new Converter<byte, byte>(XorFirstMask)));
        }

        internal byte XorFirstMask(byte value)
        {
            // XOR with the same mask undoes itself: 0x5A ^ 0x0F = 0x55, and 0x55 ^ 0x0F = 0x5A.
            return (byte)(value ^ FirstMask);
        }

        public byte[] ApplySecondMask(byte[] data)
        {
            return Array.ConvertAll<byte, byte>(data, SecondMaskConverter ?? (SecondMaskConverter = new Converter<byte, byte>(XorSecondMask)));
        }

        internal byte XorSecondMask(byte value)
        {
            return (byte)(value ^ SecondMask);
        }
    }
}
