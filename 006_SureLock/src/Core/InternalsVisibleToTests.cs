// the tests call the checks of the settings dialogs, which are internal
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SureLock.Tests")]
