// Test-only look-alike of the WPF type (WindowsBase) that fields of 008's show items are typed with,
// so Mono can load them; not the real library.
namespace System.Windows { public struct Size { } }
