// Compiled into every project (Directory.Build.props): the tests reach internal classes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
