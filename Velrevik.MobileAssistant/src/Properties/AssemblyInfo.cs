using System.Reflection;

[assembly: AssemblyTitle("Combox")]
[assembly: AssemblyVersion("1.0.0.0")]
