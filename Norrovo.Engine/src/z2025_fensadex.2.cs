/*
 * Holds an untyped value and exposes the assembly in which this type is defined.
 */
using System.Reflection;

public class z2025_fensadex
{
	public object Value;

	public static Assembly ContainingAssembly
	{
		get
		{
			return typeof(z2025_fensadex).Assembly;
		}
	}
}
