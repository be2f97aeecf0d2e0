using Xunit;

// The tests share the till's singletons (the profile, the data holder, the domain service) as the program does: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
