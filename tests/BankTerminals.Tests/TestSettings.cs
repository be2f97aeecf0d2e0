using Xunit;

// The drivers share the till's singletons (the profile, the settings file, the domain service) as the program does: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
