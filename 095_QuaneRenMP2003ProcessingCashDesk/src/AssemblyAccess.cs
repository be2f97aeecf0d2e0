using System.Runtime.CompilerServices;

// The tests drive the till's internal controllers (CommonOpenLoopController) as the window controllers do.
[assembly: InternalsVisibleTo("ProcessingCashDesk.Tests")]
