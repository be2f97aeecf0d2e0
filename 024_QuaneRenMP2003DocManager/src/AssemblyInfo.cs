using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DocManager.Tests")]
