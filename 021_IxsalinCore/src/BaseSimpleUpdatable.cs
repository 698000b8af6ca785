/*
 * Extends BaseListener with an argument-free Updated event and helpers that raise it. Struct
 * fields can change and fire either one at a time or in a batch. Smart handler changes can be
 * re-raised as Updated. Objects and lists can be saved to XML after each of their updates. Each
 * save item subscribes in its constructor, may load saved values first, and unsubscribes when the
 * owning listener shuts down. Generic variants carry values with the event, and
 * MultiTriggerUpdatable merges several sources into one.
 */
using System;

namespace Ixsalin.Core
{
	public class BaseSimpleUpdatable : BaseListener, ISimpleUpdatable
	{
		#region ---- STRUCT FUNCTIONS ----
        /// <summary>
        /// Batching variant: it sets changed but never resets it, so several fields can be checked
        /// before one FireUpdated. For example, current 3 and newValue 3 returns false and leaves
        /// changed alone, while newValue 5 stores 5 and sets changed to true.
        /// </summary>
        protected bool CheckUpdateStruct<T>(ref bool changed, ref T current, T newValue) where T : struct, IConvertible
        {
            if (current.Equals(newValue))
                return false;
            current = newValue;
            changed = true;
            return true;
        }
        /// <summary>
        /// Fires once for each actual change; passing an equal value returns false and raises
        /// nothing.
        /// </summary>
        protected bool UpdateStruct<T>(ref T current, T newValue) where T : struct, IConvertible
        {
            if (current.Equals(newValue))
                return false;
            current = newValue;
            FireUpdated();
            return true;
        }
		#endregion
        
        /// <summary>
        /// Saves the values of the host when host gets updated
        /// </summary>
        /// <param name="host">The Object to save, must be XML serializable</param>
        /// <param name="file">Path of the file to save to</param>
        /// <param name="loadNow">Load previously saved values now?</param>
		protected void SaveOnUpdate<T>(T host, string file, bool loadNow = true) where T : ISimpleUpdatable
		{
			// Added through AddListen, so the item's Shutdown runs with this object's and removes
			// the save subscription.
			AddListen(new ListenerItemSaveOnUpdate<T>(host, file, loadNow));
		}
		protected void SaveListOnUpdate<T>(string name, SimpleArray<T> list, string file, bool loadNow = true)
		{
			AddListen(new ListenerItemSaveListOnUpdate<T>(name, list, file, loadNow));
		}
		protected void SaveListOnUpdate<IT, T>(string name, PublicArray<IT, T> list, string file, bool loadNow = true) where T : IT
		{
			AddListen(new ListenerItemSaveListOnUpdate<IT, T>(name, list, file, loadNow));
		}
		protected ISmartHandler<T> AddSmartHandler<T>(ISmartHandler<T> handler)
		{
			// Re-raises every change of the handler as this object's Updated, dropping the value.
			AddListen(handler, FireUpdated);
			return handler;
		}
		protected ISetableSmartHandler<T> AddSmartHandler<T>(ISetableSmartHandler<T> handler)
		{
			AddListen(handler, FireUpdated);
			return handler;
		}
		/// <summary>
		/// Unlike BaseListener.CreateSmartHandler, the handler is neither added as a child nor put
		/// in clearableHandlers, so ClearClearableHandlers does not reset it; only its listen item
		/// is shut down.
		/// </summary>
		protected ISetableSmartHandler<T> CreateSetableSmartHandler<T>(T initValue)
		{
			SmartHandler<T> handler = new SmartHandler<T>(initValue);
			AddListen(handler, FireUpdated);
			return handler;
		}
		
		
		public event SimpleHandler Updated;
		public void FireUpdated() { Tools.FireHandler(Updated); }
        
        public class ListenerItemSaveOnUpdate<T> : IListenerItem where T : ISimpleUpdatable
        {
            private T host;
            private string saveFile;
            
            public ListenerItemSaveOnUpdate(T host, string saveFile, bool loadNow = true)
            {
                this.host = host;
                this.saveFile = saveFile;
                
                // Loading into the existing host happens before subscribing, so any Updated raised
                // while reading is not written straight back to the file.
                if(loadNow)
                    XMLHelper.ReadFromXML(host.GetType(), saveFile, host.GetType().Name, host);
                host.Updated += OnHostUpdated;
            }
            public void Shutdown()
            {
                host.Updated -= OnHostUpdated;
            }
            
            private void OnHostUpdated()
            {
                // The root element is named after the host's runtime type, so reading and saving
                // stay paired only while that type is unchanged.
                XMLHelper.SaveToXML(host.GetType(), saveFile, host.GetType().Name, host);
            }
        }
        public class ListenerItemSaveListOnUpdate<T> : IListenerItem
        {
            private string name;
            private SimpleArray<T> list;
            private string saveFile;
            
            public ListenerItemSaveListOnUpdate(string name, SimpleArray<T> list, string saveFile, bool loadNow = true)
            {
                this.name = name;
                this.list = list;
                this.saveFile = saveFile;
                
                // Same order as above: fill the list from the file first, then listen for changes.
                if(loadNow)
                    XMLHelper.ReadListFromXML(list, saveFile, name);
                list.Updated += OnHostUpdated;
            }
            public void Shutdown()
            {
                list.Updated -= OnHostUpdated;
            }
            
            private void OnHostUpdated()
            {
                XMLHelper.SaveListToXML(list, saveFile, name);
            }
        }
		public class ListenerItemSaveListOnUpdate<IT, T> : IListenerItem where T : IT
        {
            private string name;
            private PublicArray<IT, T> list;
            private string saveFile;
            
            public ListenerItemSaveListOnUpdate(string name, PublicArray<IT, T> list, string saveFile, bool loadNow = true)
            {
                this.name = name;
                this.list = list;
                this.saveFile = saveFile;
                
                // Reads and writes go through the underlying SimpleArray, while change events come
                // from the PublicArray wrapper.
                if(loadNow)
                    XMLHelper.ReadListFromXML(list.SimpleArray, saveFile, name);
                list.Updated += OnHostUpdated;
            }
            public void Shutdown()
            {
                list.Updated -= OnHostUpdated;
            }
            
            private void OnHostUpdated()
            {
                XMLHelper.SaveListToXML(list.SimpleArray, saveFile, name);
            }
        }
	}
	/// <summary>
	/// Unlike the non-generic class, these are not listeners and have no shutdown; they only pass
	/// their values along with the event.
	/// </summary>
	public class BaseSimpleUpdatable<T> : ISimpleUpdatable<T>
	{
		public event SimpleHandler<T> Updated;
		public void FireUpdated(T t) { Tools.FireHandler(Updated, t); }
	}
	public class BaseSimpleUpdatable<T1, T2> : ISimpleUpdatable<T1, T2>
	{
		public event SimpleHandler<T1, T2> Updated;
		public void FireUpdated(T1 t1, T2 t2) { Tools.FireHandler(Updated, t1, t2); }
	}
	
	
	public class MultiTriggerUpdatable : BaseSimpleUpdatable
	{
		/// <summary>
		/// Each source's Updated is forwarded without firing on construction, and all forwards are
		/// removed on Shutdown; with no sources it fires only when FireUpdated is called directly.
		/// </summary>
		public MultiTriggerUpdatable(params ISimpleUpdatable[] updatables)
		{
			foreach(var updatable in updatables)
				AddListen(updatable, FireUpdated);
		}
	}
}
