// Test-only look-alikes of the WPF types (PresentationFramework) that fields of 008's lesson
// upload window (PPTUploadWindow) are typed with, so Mono can load that window's fields; not the
// real library, they have no members and nothing of them runs.
namespace System.Windows.Controls { public class TreeViewItem { } }
