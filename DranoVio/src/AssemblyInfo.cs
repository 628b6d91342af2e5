using System.Reflection;
using System.Resources;

// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("TOOLS 4 BIM - Settings and Enhanced Dock")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("PELRELIA Software")]
[assembly: AssemblyProduct("TOOLS 4 BIM - Settings and Enhanced Dock")]
[assembly: AssemblyCopyright("Copyright © Example Author 2017")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

[assembly: NeutralResourcesLanguage("en")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version
//      Build Number
//      Revision
//
[assembly: AssemblyVersion("1.0.1.13")]
[assembly: AssemblyFileVersion("3.11.0.0")]
