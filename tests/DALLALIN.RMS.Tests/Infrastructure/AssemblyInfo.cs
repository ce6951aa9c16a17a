using Xunit;

// log4net (LogUtil and Logger) is configured once per process, so tests that log must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
