using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ManagementConsole.Tests")]
