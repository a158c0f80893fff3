using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace RalvaRia.Tests
{
    /// <summary>
    /// Mono keeps a WindowsBase of its own in its GAC, which it picks before the look-alike copied
    /// beside the tests (tests/MonoLayout/WindowsBase) and which lacks members 008 names (e.g.
    /// Dispatcher.Invoke(Action)). Loading the look-alike by path before any test runs makes 008's
    /// references to WindowsBase bind to it. Of WindowsBase only the look-alike's code runs (its Dispatcher
    /// runs a delegate at once).
    /// </summary>
    static class MonoLayoutBinding
    {
        [ModuleInitializer]
        internal static void LoadLookAlikes()
        {
            string dir = Path.GetDirectoryName(typeof(MonoLayoutBinding).Assembly.Location);
            string windowsBase = Path.Combine(dir, "WindowsBase.dll");
            if (File.Exists(windowsBase))
                Assembly.LoadFrom(windowsBase);
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    sealed class ModuleInitializerAttribute : Attribute { }
}
