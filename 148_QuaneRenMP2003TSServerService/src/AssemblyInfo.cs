using System.Runtime.CompilerServices;

// The engine's devices and request manager are tested directly (tests/TSServer.Tests).
[assembly: InternalsVisibleTo("TSServer.Tests")]
