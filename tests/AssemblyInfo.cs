using Xunit;

// The app keeps its state in statics (settings, DI, the device), so tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]
