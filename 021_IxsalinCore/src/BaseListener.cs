using System;
using System.IO;
using System.Collections.Generic;

namespace Ixsalin.Core
{
	/// <summary>
	/// A BaseListener can listen to SimpleUpdatables and ClearableSmartHandlers
	/// Use the Add functions for all objects this BaseListener should listen to
	/// on Shutdown is called the following happens
	/// 1) If PreShutdown is not null, the PreShutdown Delegate is invoked
	/// 2) All listeners are Shut Down
	/// 3) DoShutdown is called, this is an empty method (virtual)
	///     can be overridden to do some special shut-down commands
	///     please make sure to call the base functions shutdown-method, eg.
	///     protected override void DoShutdown()
	///     {
	///     	base.DoShutdown();
	///     	//Your own special implementation
	///     }
	/// 
	/// Please DO NOT actively listen to external Events, this can cause memory leaks
	/// Use SmartHandlers to listen to external classes that are not derived from BaseListener
	/// A ListenerItem can be added to handle the functions that are invoked by the external class
	/// </summary>
	public class BaseListener : IShutdown
	{
		protected delegate void PreShutdownDelegate();
		protected PreShutdownDelegate PreShutdown;
		
		private SimpleArray<IListenerItem> items;
		protected SimpleArray<IClearableSmartHandler> clearableHandlers;
		
		protected BaseListener()
		{
			items = new SimpleArray<IListenerItem>();
			clearableHandlers = new SimpleArray<IClearableSmartHandler>();
			PreShutdown = new PreShutdownDelegate(() => { });
		}
		public void Shutdown()
		{
			PreShutdown();
			for(int i = items.Count-1; i >= 0; i--)
				items[i].Shutdown();
			DoShutdown();
		}
		
		protected virtual void DoShutdown()
		{
		}
		
        /// <summary>
        /// Saves the values of this object on shutdown
        /// </summary>
        /// <param name="appName">Name of the application as it was given to the Tools functions for Save Directories</param>
        /// <param name="fileName">Name of the file in the Save-directory</param>
        protected void AddSaveFile(string appName, string fileName, bool loadNow = true)
		{
			items.Add(new ListenerItemSaveOnShutdown(this, Path.Combine(Tools.GetDataDir(appName, true), fileName), loadNow));
		}
        
        protected void AddSaveFile(object host, string appName, string fileName, bool loadNow = true)
		{
			items.Add(new ListenerItemSaveOnShutdown(host, Path.Combine(Tools.GetDataDir(appName, true), fileName), loadNow));
		}
        protected void AddSaveFile(object host, string filePath, bool loadNow = true)
		{
			items.Add(new ListenerItemSaveOnShutdown(host, filePath, loadNow));
		}
        protected T AddSaveFile<T>(T host, string appName, string fileName, bool loadNow = true) 
		{
			items.Add(new ListenerItemSaveOnShutdown(host, Path.Combine(Tools.GetDataDir(appName, true), fileName), loadNow));
			return host;
		}
        protected T AddSaveFile<T>(T host, string filePath, bool loadNow = true, List<Type> ignoreTypes = null, List<string> ignoreProps = null) 
		{
			items.Add(new ListenerItemSaveOnShutdown(host, filePath, loadNow, ignoreTypes, ignoreProps));
			return host;
		}
        protected T AddSaveable<T>(T saveable, string appName, string fileName, bool loadNow = true) where T : ISaveable
		{
			items.Add(new ListenerItemSaveOnShutdown(saveable, Path.Combine(Tools.GetDataDir(appName, true), fileName), loadNow));
			return saveable;
		}
		protected void AddSaveFile<T>(object host, string appName, string fileName, bool loadNow = true)
		{
			items.Add(new ListenerItemSaveOnShutdown(host, Path.Combine(Tools.GetDataDir(appName, true), fileName), loadNow));
		}


        protected void AddSaveFile(string file, bool loadNow = true)
        {
            items.Add(new ListenerItemSaveOnShutdown(this, file, loadNow));
        }
		/// <summary>
		/// Listens to the Updated event of the ISimpleUpdatable
		/// Invokes the action given on every Updated event
		/// Does not Invoke on initial Listen, unless fireNow is set
		/// </summary>
		/// <param name="updatable">The ISimpleUpdatable to listen to</param>
		/// <param name="action">The action to invoke on Updated</param>
		/// <param name="fireNow">If the initial listen, should action be invoked immediatly?</param>
		protected void AddListen(ISimpleUpdatable updatable, Action action, bool fireNow = false)
		{
			items.Add(new ListenerItemUpdatable(updatable, action, fireNow));
		}
		/// <summary>
		/// Listens to the Updated event of the ISimpleUpdatable
		/// Invokes the action given on every Updated event
		/// </summary>
		/// <param name="updatable">The ISimpleUpdatable to listen to</param>
		/// <param name="action">The action to invoke on Updated</param>
		protected void AddListen<T>(ISimpleUpdatable<T> updatable, Action<T> action)
		{
			items.Add(new ListenerItemUpdatable<T>(updatable, action));
		}
		/// <summary>
		/// Listens to the Updated event of the ISmartHandler
		/// Invokes the action given on every Updated event
		/// Does not Invoke on initial Listen, unless fireNow is set
		/// </summary>
		/// <param name="handler">The ISmartHandler to listen to</param>
		/// <param name="action">The action to invoke on Updated</param>
		/// <param name="fireNow">If the initial listen, should action be invoked immediatly?</param>
		protected void AddListen<T>(ISmartHandler<T> handler, Action<T> action, bool fireNow = false)
		{
			items.Add(new ListenerItemHandler<T>(handler, action, fireNow));
		}
		/// <summary>
		/// Adds the specified item to the Listeners
		/// </summary>
		/// <param name="item">Item to add</param>
		protected void AddListen(IListenerItem item)
		{
			items.Add(item);
		}
		/// <summary>
		/// Adds the specified item to the Listeners
		/// </summary>
		/// <param name="item">Item to add</param>
		/// <returns>The added Item (if added)</returns>
		protected T AddListen<T>(T item) where T : IListenerItem
		{
			return items.Add(item);
		}
		protected void AddAction(ISmartAction action, Action onInvoked)
		{
			items.Add(new ListenerItemAction(action, onInvoked));
		}
		
		protected T AddChild<T>(T child) where T : IShutdown
		{
			items.Add(new ListenerItemShutdownOnly(child));
			return child;
		}
		
		/// <summary>
		/// Creates a standard SmartHandler
		/// </summary>
		/// <typeparam name="T">Should be either class or nullable type</typeparam>
		/// <param name="t">Starting value</param>
		/// <returns>The created SmartHandler</returns>
		public ISetableSmartHandler<T> CreateSmartHandler<T>(T t)
		{
			return clearableHandlers.Add(AddChild(new SmartHandler<T>(t)));
		}
		/// <summary>
		/// Creates a standard SmartHandler
		/// </summary>
		/// <typeparam name="T">Should be either class or nullable type</typeparam>
		/// <param name="t">Starting value</param>
		/// <returns>The created SmartHandler</returns>
		public ISetableSmartHandler<T> CreateSmartHandler<T>(T t, Action action)
		{
			SmartHandler<T> handler = clearableHandlers.Add(AddChild(new SmartHandler<T>(t)));
			AddListen(handler, action);
			return handler;
		}
		/// <summary>
		/// Creates a standard SmartHandler
		/// </summary>
		/// <typeparam name="T">Should be either class or nullable type</typeparam>
		/// <param name="t">Starting value</param>
		/// <returns>The created SmartHandler</returns>
		public ISetableSmartHandler<T> CreateSmartHandler<T>(T t, Action<T> action)
		{
			SmartHandler<T> handler = clearableHandlers.Add(AddChild(new SmartHandler<T>(t)));
			AddListen(handler, action, false);
			return handler;
		}
		
		
		/// <summary>
		/// Creates a TimedSmartHandler
		/// </summary>
		/// <typeparam name="T">Should be either class or nullable type</typeparam>
		/// <param name="t">Starting value</param>
		/// <returns>The created TimedSmartHandler</returns>
		public TimedSmartHandler<T> CreateTimedSmartHandler<T>(T t)
		{
			return clearableHandlers.Add(AddChild(new TimedSmartHandler<T>(t)));
		}
		/// <summary>
		/// Creates a Timed SmartHandler
		/// </summary>
		/// <typeparam name="T">Should be either class or nullable type</typeparam>
		/// <param name="t">Starting value</param>
		/// <returns>The created TimedSmartHandler</returns>
		public TimedSmartHandler<T> CreateTimedSmartHandler<T>(T t, Action action, bool fireNow = false)
		{
			TimedSmartHandler<T> handler = clearableHandlers.Add(AddChild(new TimedSmartHandler<T>(t)));
			AddListen(handler, action, fireNow);
			return handler;
		}
		/// <summary>
		/// Creates a TimedSmartHandler
		/// </summary>
		/// <typeparam name="T">Should be either class or nullable type</typeparam>
		/// <param name="t">Starting value</param>
		/// <returns>The created TimedSmartHandler</returns>
		public TimedSmartHandler<T> CreateTimedSmartHandler<T>(T t, Action<T> action, bool fireNow = false)
		{
			TimedSmartHandler<T> handler = clearableHandlers.Add(AddChild(new TimedSmartHandler<T>(t)));
			AddListen(handler, action, fireNow);
			return handler;
		}
		
		/// <summary>
		/// Clears all Values for listed ISmartHandlers
		/// </summary>
		protected void ClearClearableHandlers()
		{
			foreach(var handler in clearableHandlers)
				handler.ClearValue();
		}
		
		public ISmartHandler<bool> CreateSmartBoolHandler<T>(ISmartHandler<T> handler, Func<T, bool> boolFunction)
		{
			return AddChild(new SmartBoolHandler<T>(handler, boolFunction));
		}
		public ISmartHandler<bool> CreateSmartBoolHandler<T>(ISmartHandler<T> handler, params T[] allowedValues)
		{
			return AddChild(new SmartBoolHandler<T>(handler, allowedValues));
		}
		public ISmartHandler<bool> CreateSmartBoolHandler<T>(IArray<T> handler, Func<IArray<T>, bool> boolFunction)
		{
			return AddChild(new SmartBoolArrayHandler<T>(handler, boolFunction));
		}
		
		public ISmartAction CreateSmartAction(Action action, bool canPerform)
		{
			return AddChild(new SmartAction(canPerform, action));
		}
		public ISmartAction CreateSmartAction(Action action, ISmartHandler<bool> canPerform)
		{
			return AddChild(new SmartAction(action, canPerform));
		}
		public ISmartAction CreateSmartCancelAction(Func<bool> function, ISmartHandler<bool> canPerform)
		{
			return AddChild(new SmartCancelAction(function, canPerform));
		}
	}
}
