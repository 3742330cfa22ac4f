using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("Talsatec BookReader")]
[assembly: AssemblyProduct("Talsatec BookReader")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("Tests")]
