// The engine stand-in, the data tables and the servers' ports are process-wide: test classes run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
