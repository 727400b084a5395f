using Xunit;

// The engine stand-in is one player: tests take turns on it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
