using Xunit;

// The engine stand-in, the node tree and the facades are process-wide, as in the engine: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
