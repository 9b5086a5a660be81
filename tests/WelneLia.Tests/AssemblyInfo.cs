// Tests share process-wide state (the UI language, XDG_DATA_HOME), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
