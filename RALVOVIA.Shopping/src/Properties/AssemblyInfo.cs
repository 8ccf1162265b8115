using System.Reflection;

[assembly: AssemblyTitle("RALVOVIA Shopping")]
[assembly: AssemblyProduct("RALVOVIA Shopping")]
[assembly: AssemblyVersion("1.0.0.0")]
