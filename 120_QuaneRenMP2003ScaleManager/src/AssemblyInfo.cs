using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ScaleManager.Tests")]
