using Xunit;

// The engine stand-in's world is one static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
