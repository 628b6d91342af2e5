/*
 * Runs a function and wraps any exception it throws in a new Exception carrying the given message,
 * keeping the original as the inner exception.
 */
using System;

public static class N2025_fensadex
{
	public static T ExecuteOr<T>(string message, Func<T> action_needed_to_resolve_result)
	{
		try
		{
			return action_needed_to_resolve_result();
		}
		catch (Exception e)
		{
			throw new Exception(message, e);
		}
	}
}
