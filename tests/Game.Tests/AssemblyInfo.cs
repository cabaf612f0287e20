using Xunit;

// The client keeps its state in statics (Client, the controls, the engine stand-in), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
