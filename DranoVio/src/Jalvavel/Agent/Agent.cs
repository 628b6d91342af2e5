/*
 * Holds compile-time constants for a vendor, a product name and a version, plus a short code in a
 * separate namespace.
 */
using System;
using Jalvavel.Agent.Local;

namespace Jalvavel.Agent
{
internal static class SpProduct
{
public const string Vendor = "PELRELIA";
public const string Name = "TOOLS 4 BIM";
public const string Version = "2021";
}
}

namespace Jalvavel.Agent.Permutation205Cf
{
internal static class Identifiers
{
public const string ShortCode = "<PERMUTATION_SHORT_CODE>";
}
}
