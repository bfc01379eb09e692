using Xunit;

// Settings paths of SureFox and SureLock are static: the test classes run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
