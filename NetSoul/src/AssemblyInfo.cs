using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle(".netSoul")]
[assembly: AssemblyVersion("0.99.30.33488")]
