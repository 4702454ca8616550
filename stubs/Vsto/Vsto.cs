// Stand-in for the Visual Studio Tools for Office (VSTO) runtime, which is part of the Office host
// and cannot be had here: the base class of an Outlook add-in and the factories and collections
// its generated code calls. The host (stubs/OutlookStandIn) constructs the add-in, calls Start
// (Initialize, the data bindings, FinishInitialization, so Startup runs), asks it for its ribbon
// with GetRibbon and calls Stop on close (Shutdown).
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index)
        {
        }
    }
}

namespace Microsoft.Office.Tools
{
    public interface Factory
    {
        Ribbon.RibbonFactory GetRibbonFactory();

        CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object hostItemProvider, string primaryCookie, string identifier, object containerComponent);
    }

    /// <summary>
    /// The add-in's task panes; this add-in has none.
    /// </summary>
    public class CustomTaskPaneCollection : IDisposable, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Caches data of a document-level customisation; an Outlook add-in has no cached data.
    /// </summary>
    public class CachedDataHost
    {
        public bool IsCacheInitialized => false;

        public void FillCachedData(object hostItem)
        {
        }

        public void StartCaching(object hostItem, string memberName)
        {
        }

        public void StopCaching(object hostItem, string memberName)
        {
        }

        public bool IsCached(object hostItem, string memberName) => false;

        public bool NeedsFill(object hostItem, string memberName) => false;
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonFactory
    {
    }

    public class RibbonControlEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The add-in's designer ribbons; this add-in builds its ribbon from XML and has none.
    /// </summary>
    public abstract class RibbonCollectionBase
    {
        protected RibbonCollectionBase(RibbonFactory factory)
        {
        }

        protected T GetRibbonContextCollection<T>(object context) where T : RibbonCollectionBase
        {
            return (T)this;
        }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    public interface Factory : Microsoft.Office.Tools.Factory
    {
    }

    /// <summary>
    /// The factory the runtime hands to the add-in.
    /// </summary>
    public class OutlookFactory : Factory
    {
        public Ribbon.RibbonFactory GetRibbonFactory() => new Ribbon.RibbonFactory();

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object hostItemProvider, string primaryCookie, string identifier, object containerComponent)
            => new CustomTaskPaneCollection();
    }

    public interface IFormRegion
    {
    }

    public abstract class FormRegionCollectionBase : List<IFormRegion>
    {
        protected FormRegionCollectionBase(IList<IFormRegion> list) : base(list)
        {
        }
    }

    public abstract class OutlookAddInBase : Component
    {
        private readonly IServiceProvider serviceProvider;

        protected OutlookAddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            this.serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;

        public event EventHandler Shutdown;

        protected CachedDataHost DataHost { get; } = new CachedDataHost();

        /// <summary>
        /// Loads the add-in: Initialize, the data bindings, then FinishInitialization, which
        /// raises Startup.
        /// </summary>
        public void Start()
        {
            Initialize();
            InitializeDataBindings();
            FinishInitialization();
        }

        /// <summary>
        /// Unloads the add-in: raises Shutdown.
        /// </summary>
        public void Stop()
        {
            OnShutdown();
        }

        /// <summary>
        /// The object that answers the ribbon's callbacks, as Office asks for it.
        /// </summary>
        public Microsoft.Office.Core.IRibbonExtensibility GetRibbon()
        {
            return CreateRibbonExtensibilityObject();
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void FinishInitialization()
        {
        }

        protected virtual void InitializeDataBindings()
        {
        }

        protected virtual void OnStartup()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnShutdown()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }

        protected virtual Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return null;
        }

        /// <summary>
        /// The host's object of the given type and name, from the service provider.
        /// </summary>
        protected T GetHostItem<T>(Type type, string name)
        {
            return (T)serviceProvider.GetService(type);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
