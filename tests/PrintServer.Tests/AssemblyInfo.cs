using Xunit;

// The settings tests and the server fixture both use FileSettings, which is static: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
