using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("Model Review")]
[assembly: AssemblyDescription("Checks building models against a check file of standards checks.")]
[assembly: AssemblyProduct("BIM Standards Manager")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("ResultsBrowser")]
[assembly: InternalsVisibleTo("ModelReview.Tests")]
