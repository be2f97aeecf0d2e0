using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("MobileDataServer.Tests")]
