// Types of the core's interpreter, declared from their callers. The interpreter stays incomplete:
// every member that would run or resolve protected code goes through the protected entry.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Jalvavel.Agent.Core.Execution;
using Jalvavel.Agent.Licensing.Persistence;
using Norrovo.Engine;
using Norrovo.Engine.Execution.Internal;

/// <summary>
/// Execution context of one interpreted call.
/// </summary>
internal class do2025_fensadex
{
    public IExecutionEngineGenericArguments qiw;
    public pY2025_fensadex qiv;
    public dt2025_fensadex qis;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void qob() { PermutedExecutionServices.ExecuteMethod(this, "dba586d3e469403fbe633a27c9e83b03", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Type qok() { return (Type)PermutedExecutionServices.ExecuteMethod(this, "3e49c3c551504eaca35f300c235aa19e", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void qnz(StackEntry result) { PermutedExecutionServices.ExecuteMethod(this, "751490b4669a419293b82153dbcb728a", "fensadex", new object[] { result }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void qoc() { PermutedExecutionServices.ExecuteMethod(this, "f6e479ed97864def8fb942d5e15000f1", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void qor(bool ended) { PermutedExecutionServices.ExecuteMethod(this, "ee3c7fff0cac4500be049434acd7d480", "fensadex", new object[] { ended }, null, null); }
}

/// <summary>
/// Loaded module of protected code: resolves type tokens and holds the evaluation stack.
/// </summary>
internal class dt2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Type arn(int token) { return (Type)PermutedExecutionServices.ExecuteMethod(this, "1f033d54ca1b48738e7fbc12ee2efbbd", "fensadex", new object[] { token }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public StackEntry sdr() { return (StackEntry)PermutedExecutionServices.ExecuteMethod(this, "59c689e835c84f02b3c657f688012a79", "fensadex", new object[0], null, null); }
}

/// <summary>
/// Reference to a storage location.
/// </summary>
internal abstract class pW2025_fensadex
{
    public abstract VmValue php();
    public abstract void pst(VmValue value);
}

/// <summary>
/// Method being prepared or run.
/// </summary>
internal class pY2025_fensadex
{
    public Guid lrj;
}

/// <summary>
/// Persisted instruction value.
/// </summary>
internal abstract class py2025_fensadex : cR2025_fensadex
{
}

/// <summary>
/// Persisted member reference of an instruction.
/// </summary>
internal class pC2025_fensadex
{
    public int qlc;
    public string qld;
    public BindingFlags qle;
    public Type[] aya;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static pC2025_fensadex iqv(cn2025_fensadex reader) { return (pC2025_fensadex)PermutedExecutionServices.ExecuteMethod(null, "b714b21acb1c43f59eab922afe1b0f70", "fensadex", new object[] { reader }, null, null); }
}

/// <summary>
/// Resolves type tokens of persisted instructions.
/// </summary>
internal static class Sp2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Type ofl(int token) { return (Type)PermutedExecutionServices.ExecuteMethod(null, "40ca32c8dccf4b80a51e0c36d90de701", "fensadex", new object[] { token }, null, null); }
}

/// <summary>
/// Persisted method-like instruction.
/// </summary>
internal abstract class vi2025_fensadex : DispatchedInstruction
{
    protected bool vcx;
    protected pC2025_fensadex vcv { get { return _Instruction; } }

    protected abstract MemberTypes wji { get; }
    internal abstract MethodBase xkr();

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected bool trw(MethodBase method) { return (bool)PermutedExecutionServices.ExecuteMethod(this, "275d95214f9c4c28a16b67f137ad3d6c", "fensadex", new object[] { method }, null, null); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static T trx<T>(T original, T[] candidates) where T : MethodBase
    {
        return (T)PermutedExecutionServices.ExecuteMethod(null, "7d813e19d2ce4fc8be5c408c04720714", "fensadex", new object[] { original, candidates }, null, new[] { typeof(T) });
    }
}

/// <summary>
/// Persisted value instruction.
/// </summary>
internal class vh2025_fensadex : DispatchedInstruction
{
}

/// <summary>
/// Persisted method call instruction.
/// </summary>
internal class va2025_fensadex : DispatchedInstruction
{
}
