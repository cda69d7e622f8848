// The tests restart the settings store (CoreRun.Clear_All_Cache) as a new app start would.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("EVTEREX.Tests")]
