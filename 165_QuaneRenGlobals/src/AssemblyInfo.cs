using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("QuaneRen.Globals.Tests")]
