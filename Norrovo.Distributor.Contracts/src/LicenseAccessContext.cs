/*
 * LicenseAccessContext carries license data in public fields: features, a start and end time,
 * named byte attachments and a number. Its read-only properties have getters that call
 * PermutedExecutionServices.ExecuteMethod with no arguments. Each getter casts the returned object
 * to the property type, so a result of another type throws InvalidCastException. For Start, End
 * and Number, a null result throws NullReferenceException on unboxing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Jalvavel.Agent.Core.Execution;

public class LicenseAccessContext
{
    public LicensedFeature[] FeatureEntries;

    public DateTime StartValue;

    public DateTime EndValue;

    public Dictionary<string, byte[]> AttachmentEntries;

    public int NumberValue;

    /// <summary>
    /// NoInlining on each getter keeps it a separate call instead of being folded into the caller.
    /// </summary>
    public LicensedFeature[] Features
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (LicensedFeature[])PermutedExecutionServices.ExecuteMethod(
                this, "bc089484639e487295b763e73efb215d", "D16378FAC19807C740D2B3A03F5AEDBA", new object[0], null, null);
        }
    }

    public DateTime Start
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (DateTime)PermutedExecutionServices.ExecuteMethod(
                this, "3f202402452b44aab27292d284493cba", "D16378FAC19807C740D2B3A03F5AEDBA", new object[0], null, null);
        }
    }

    public DateTime End
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (DateTime)PermutedExecutionServices.ExecuteMethod(
                this, "469888a15cdd471d8b5fbeac52a56af2", "D16378FAC19807C740D2B3A03F5AEDBA", new object[0], null, null);
        }
    }

    public Dictionary<string, byte[]> Attachments
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (Dictionary<string, byte[]>)PermutedExecutionServices.ExecuteMethod(
                this, "dd89d25d284a4a3cad2d1647b2458c76", "D16378FAC19807C740D2B3A03F5AEDBA", new object[0], null, null);
        }
    }

    public int Number
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (int)PermutedExecutionServices.ExecuteMethod(
                this, "793bdf8f3832433893c128f16c4816d8", "D16378FAC19807C740D2B3A03F5AEDBA", new object[0], null, null);
        }
    }
}
