// The forms' text measuring (libgdiplus with pango) is not safe to run from two threads at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
