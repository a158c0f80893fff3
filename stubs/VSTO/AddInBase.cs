// Stand-in for the VSTO add-in runtime (Microsoft.Office.Tools.AddInBase and what the generated
// ThisAddIn code calls). Not the real library: a plain host-side stand-in written from 007's callers.
using System;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>Marks the add-in class the host starts (generated code).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index) { Index = index; }
        public int Index { get; }
    }

    /// <summary>The calls a host makes on an add-in, in this order: Initialize,
    /// InitializeDataBindings, FinishInitialization; OnShutdown when the host closes.</summary>
    public interface IEntryPoint
    {
        void Initialize(IServiceProvider hostContext);
        void InitializeDataBindings();
        void FinishInitialization();
        void OnShutdown();
    }
}

namespace Microsoft.Office.Tools
{
    /// <summary>Cached-data host of a document customisation; add-ins have none (null).</summary>
    public interface ICachedDataProvider
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostObject);
        void StartCaching(object hostObject, string memberName);
        void StopCaching(object hostObject, string memberName);
        bool IsCached(object hostObject, string memberName);
        bool NeedsFill(object hostObject, string memberName);
    }

    public class CustomTaskPaneCollection : IDisposable
    {
        public void BeginInit() { }
        public void EndInit() { }
        public void Dispose() { }
    }

    /// <summary>What the host hands the add-in to create its task panes and ribbon controls.</summary>
    public class Factory
    {
        private readonly Ribbon.RibbonFactory ribbonFactory = new Ribbon.RibbonFactory();

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(object host, object container, string primaryCookie, string identifier, object containerComponent)
        {
            return new CustomTaskPaneCollection();
        }

        public Ribbon.RibbonFactory GetRibbonFactory() { return ribbonFactory; }
    }

    public abstract class AddInBase : Microsoft.VisualStudio.Tools.Applications.Runtime.IEntryPoint
    {
        private IServiceProvider hostContext;

        protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            hostContext = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        public CustomTaskPaneCollection CustomTaskPanes { get; set; }

        protected ICachedDataProvider DataHost { get { return null; } }

        /// <summary>Gets the host object the service provider hands out for that type.</summary>
        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            return (T)hostContext.GetService(type);
        }

        protected virtual void Initialize() { }
        protected virtual void InitializeDataBindings() { }
        protected virtual void FinishInitialization() { }
        protected virtual object RequestComAddInAutomationService() { return null; }

        protected virtual void OnStartup()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnShutdown()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }

        protected void BeginInit() { }
        protected void EndInit() { }

        void Microsoft.VisualStudio.Tools.Applications.Runtime.IEntryPoint.Initialize(IServiceProvider context)
        {
            if (context != null) hostContext = context;
            Initialize();
        }
        void Microsoft.VisualStudio.Tools.Applications.Runtime.IEntryPoint.InitializeDataBindings() { InitializeDataBindings(); }
        void Microsoft.VisualStudio.Tools.Applications.Runtime.IEntryPoint.FinishInitialization() { FinishInitialization(); }
        void Microsoft.VisualStudio.Tools.Applications.Runtime.IEntryPoint.OnShutdown() { OnShutdown(); }
    }
}
