/*
 * Exports a MEF core-permutation service whose vendor name comes from a call routed through
 * ExecuteMethod. It also derives the permutation id from the type name and maps types from core
 * assemblies to a fixed service id. X2025_fensadex exposes one lazily created instance through a
 * nested holder class.
 */
using System;
using System.ComponentModel.Composition;
using Jalvavel.Agent.Internal.CoreServices;

[ExportMetadata("PermutationId", "fensadex-4.0.2025.2")]
[Export("ICorePermutationServices", typeof(object))]
public sealed class T2025_fensadex : ICorePermutationServices
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public string FetchVendorName()
	{
		// ExecuteMethod receives this instance, a fixed method key, the permutation name and an
		// empty argument list, and its result is cast to string.
		return (string)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "e308249fbd5348c88ddbd19ac012aa5b", "fensadex", new object[0], null, null);
	}

	public static String GetPermutationId()
	{
		// The id is the text after the last '_' in the type name: "T2025_fensadex" gives "fensadex".
		return typeof(T2025_fensadex).Name.AfterLast('_');
	}

	public static String GetCoreServiceId(Type type)
	{
		const string CORE = "Sp.Agent.Core";

		// The assembly name is matched as a prefix, so any assembly whose name begins with CORE
		// counts as core; any other type gives null.
		if (type.AssemblyNameStartsWith(CORE))
		{
			return "{8E668256-8330-4794-A6A3-BD5F9EC399A9}";
		}

		return null;
	}
}

static class G2025_fensadex
{
	internal static bool AssemblyNameStartsWith(this Type type, string assemblyName)
	{
		string name = type.AssemblyQualifiedName;
		// Skips the type name, its comma and the single space after it, then compares
		// assemblyName.Length characters ordinally; e.g. "Foo, Sp.Agent.Core.X, Version=..."
		// starts comparing at "Sp." and matches.
		return string.CompareOrdinal(name, name.IndexOf(',') + 1 + 1, assemblyName, 0, assemblyName.Length) == 0;
	}
}

public partial class X2025_fensadex
{
	public z2025_fensadex Context;

	public static X2025_fensadex Instance
	{
		get
		{
			return Holder.Value;
		}
	}

	private static class Holder
	{
		internal static readonly X2025_fensadex Value;

		/// <summary>
		/// The runtime runs a static constructor at most once, on first use of Holder, so nvt is
		/// called once and only when Instance is first read.
		/// </summary>
		static Holder()
		{
			Value = X2025_fensadex.nvt();
		}
	}
}
