using Xunit;

// One display and WinForms: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
