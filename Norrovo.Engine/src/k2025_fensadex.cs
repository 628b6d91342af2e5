/*
 * Routes four static operations through ExecuteMethod with no target instance: posting a
 * challenge, posting a response, removing a blob by id and clearing. They share a dictionary of
 * byte blobs keyed by string.
 */
using System;

public static class k2025_fensadex
{
	/// <summary>
	/// ThreadStatic gives each thread its own GroupBlobs, and the field is null on each thread
	/// until something assigns it there.
	/// </summary>
	[System.ThreadStatic]
	public static System.Collections.Generic.Dictionary<string, byte[]> GroupBlobs;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void PostChallengeForGroupId(byte[] puzzle, string id)
	{
		object[] a = new object[2] { puzzle, id };
		// The target is null because these methods are static; puzzle and id travel in the
		// argument array in that order.
		Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(null, "6257c358d39342d28a309085510c9977", "fensadex", a);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void RemoveBlobForGroupId(string id)
	{
		object[] a = new object[1] { id };
		Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(null, "78a133fd9d7243889fcb225d99ca2da4", "fensadex", a);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void PostResponseForGroupId(byte[] puzzle, string id)
	{
		object[] a = new object[2] { puzzle, id };
		Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(null, "1c555898d3a34da7bcf20be7dab3d350", "fensadex", a);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void Clear()
	{
		object[] a = new object[0];
		Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(null, "d7e0ef5f85ce44e3ae85ffd4e6d86cf0", "fensadex", a);
	}
}
