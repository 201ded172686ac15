/*
 * Stand-in for the VSTO runtime's add-in types (Microsoft.Office.Tools.*): the Factory that an
 * add-in's Globals keep, the ribbon factory and the ribbon and form-region collection bases, and
 * OutlookAddInBase, the base of an Outlook add-in with its Startup and Shutdown events. A host
 * does the runtime's part: it constructs the add-in with a Factory and a service provider that
 * gives the Outlook Application, then calls RunStartup, QueryService (for the ribbon) and
 * RunShutdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonFactory
    {
        internal RibbonFactory()
        {
        }
    }

    public abstract class RibbonCollectionBase
    {
        protected RibbonCollectionBase(RibbonFactory factory)
        {
            Factory = factory;
        }

        public RibbonFactory Factory { get; private set; }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    public class Factory
    {
        private readonly RibbonFactory _ribbonFactory = new RibbonFactory();

        public RibbonFactory GetRibbonFactory()
        {
            return _ribbonFactory;
        }
    }

    public interface IFormRegion
    {
    }

    public abstract class FormRegionCollectionBase : IEnumerable<IFormRegion>
    {
        private readonly IList<IFormRegion> _formRegions;

        protected FormRegionCollectionBase(IList<IFormRegion> list)
        {
            _formRegions = list ?? new List<IFormRegion>();
        }

        public int Count { get { return _formRegions.Count; } }
        public IFormRegion this[int index] { get { return _formRegions[index]; } }
        public IEnumerator<IFormRegion> GetEnumerator() { return _formRegions.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class OutlookAddInBase
    {
        private readonly IServiceProvider _serviceProvider;
        private bool _started;

        protected OutlookAddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            _serviceProvider = serviceProvider;
            PrimaryCookie = primaryCookie;
            Identifier = identifier;
        }

        public string PrimaryCookie { get; private set; }
        public string Identifier { get; private set; }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        /// <summary>The host's object of that type (e.g. the Outlook Application), from the service provider.</summary>
        protected T GetHostItem<T>(Type type, string cookie)
        {
            var item = _serviceProvider == null ? null : _serviceProvider.GetService(type);
            if (item == null)
                throw new InvalidOperationException("The host gives no " + type.Name + " (" + cookie + ").");
            return (T)item;
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void FinishInitialization()
        {
        }

        protected virtual void OnStartup()
        {
            var handler = Startup;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected virtual void OnShutdown()
        {
            var handler = Shutdown;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>What the add-in gives the host for a service: its ribbon for IRibbonExtensibility.</summary>
        protected virtual object RequestService(Guid serviceGuid)
        {
            if (serviceGuid == typeof(IRibbonExtensibility).GUID)
                return CreateRibbonExtensibilityObject();
            return null;
        }

        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return null;
        }

        /// <summary>The runtime's start of the add-in: Initialize, FinishInitialization, then Startup.</summary>
        public void RunStartup()
        {
            if (_started)
                throw new InvalidOperationException("The add-in has already started.");
            _started = true;
            Initialize();
            FinishInitialization();
            OnStartup();
        }

        /// <summary>Office asking the add-in for a service, e.g. typeof(IRibbonExtensibility).GUID.</summary>
        public object QueryService(Guid serviceGuid)
        {
            return RequestService(serviceGuid);
        }

        /// <summary>The runtime's end of the add-in: Shutdown.</summary>
        public void RunShutdown()
        {
            if (!_started)
                return;
            _started = false;
            OnShutdown();
        }
    }
}
