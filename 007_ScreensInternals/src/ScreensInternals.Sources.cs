using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Screens")]
