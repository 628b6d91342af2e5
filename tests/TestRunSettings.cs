// The tests share process-wide state (the host stand-in's static queues and ribbon, Mono's registry,
// the application data folder, one WinForms display), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
