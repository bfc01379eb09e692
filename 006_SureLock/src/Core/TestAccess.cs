// The tests reach the settings file helpers (AppHelpers is internal).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SureLock.Tests")]
