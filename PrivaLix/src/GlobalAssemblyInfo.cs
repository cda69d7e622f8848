using System.Reflection;

[assembly: AssemblyVersion("1.2.4.278")]
