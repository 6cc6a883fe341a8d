using Xunit;

// Xamarin.Forms keeps one Application per process: the phone runs one app at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
