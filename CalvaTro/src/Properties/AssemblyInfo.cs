using System.Runtime.CompilerServices;

// The tests drive the internal Controller and FrmMain as FormApplication does.
[assembly: InternalsVisibleTo("CalvaTro.Tests")]
