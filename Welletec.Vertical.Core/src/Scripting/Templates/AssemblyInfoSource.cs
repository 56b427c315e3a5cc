using System.Reflection;

[assembly: AssemblyTitle("Vertical scripts")]
[assembly: AssemblyVersion("1.0.0.0")]
