using System;
using System.Collections.Generic;

namespace Ixsalin.Core
{
    /// <summary>
    /// Reads the host's values from its file (now, or not at all) and writes them back when its
    /// listener shuts down.
    /// </summary>
    public class ListenerItemSaveOnShutdown : IListenerItem
    {
        private const string RootName = "Settings";
        private object host;
        private string file;
        private List<Type> ignoreTypes;
        private List<string> ignoreProps;

        public ListenerItemSaveOnShutdown(object host, string file, bool loadNow, List<Type> ignoreTypes = null, List<string> ignoreProps = null)
        {
            this.host = host;
            this.file = file;
            this.ignoreTypes = ignoreTypes;
            this.ignoreProps = ignoreProps;

            if (loadNow)
                Load();
        }

        private void Load()
        {
            var saveable = host as ISaveable;
            if (saveable != null)
            {
                saveable.Load(file);
                return;
            }
            XMLHelper.ReadFromXML(host.GetType(), file, RootName, host);
        }

        public void Shutdown()
        {
            try
            {
                var saveable = host as ISaveable;
                if (saveable != null)
                {
                    saveable.Save(file);
                    return;
                }
                XMLHelper.SaveToXML(host.GetType(), file, RootName, host, true, ignoreTypes, ignoreProps);
            }
            catch (Exception e)
            {
                CrashReporter.WriteException("ListenerItemSaveOnShutdown", e);
            }
        }
    }

    public class ListenerItemUpdatable<T> : IListenerItem
    {
        private ISimpleUpdatable<T> updatable;
        private Action<T> action;

        public ListenerItemUpdatable(ISimpleUpdatable<T> updatable, Action<T> action)
        {
            this.updatable = updatable;
            this.action = action;
            updatable.Updated += DoAction;
        }

        public void Shutdown()
        {
            updatable.Updated -= DoAction;
        }

        private void DoAction(T t)
        {
            Tools.PerformAction(action, t);
        }
    }
}
