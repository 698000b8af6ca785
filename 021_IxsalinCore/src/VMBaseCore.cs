/*
 * Base view model that raises PropertyChanged only when a backing field really changes, and that
 * can turn Updated events from ISimpleUpdatable sources into change notifications for named
 * properties. The Update helpers compare, assign, then call FireChange. AddFireChange and the
 * CreateSmartHandler factories register a private listener item through the inherited AddListen,
 * so each source's Updated event fans out to FireChange for every listed property. Names come
 * either as strings or from lambdas via Tools.GetPropertyName, and subscriber exceptions are
 * written to CrashReporter instead of reaching the caller.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Ixsalin.Core
{
  public class VMBaseCore : BaseTimeListener, INotifyPropertyChanged
  {
    #region Members
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

    protected VMBaseCore(ITimingHelper timing = null)
      : base(timing)
    {

    }

    #region commands
    protected System.Windows.Input.ICommand CreateCommand(Action action)
    {
      return new SimpleCommand(action);
    }

    /// <summary>
    /// The command can run exactly while the action can be performed.
    /// </summary>
    protected System.Windows.Input.ICommand CreateCommand(ISmartAction action)
    {
      var command = new SimpleCommand(action, action.CanPerform.Value);
      AddListen(action.CanPerform, command.SetCanExecute);
      return command;
    }
    #endregion

    #region property change
    /// <summary>
    /// Returns true and notifies only when Equals reports a difference; the field is written before
    /// the event so handlers read the new value.
    /// </summary>
    protected bool UpdateStruct<T>(ref T current, T value, string propertyName) where T : struct, IConvertible
    {
      if (current.Equals(value))
      {
        return false;
      }

      current = value;
      FireChange(propertyName);
      return true;
    }

    /// <summary>
    /// Two empty nullables count as equal, while one empty and one set always count as a change,
    /// e.g. null to 0 fires.
    /// </summary>
    protected bool UpdateNullable<T>(ref Nullable<T> current, Nullable<T> value, string propertyName) where T : struct
    {
      if (!current.HasValue && !value.HasValue)  // neither holds a value
      {
        return false;
      }

      if (current.HasValue && value.HasValue)  // both have a value
      {
        if (current.Value.Equals(value.Value))
        {
          return false;
        }
      }

      current = value;
      FireChange(propertyName);
      return true;
    }

    /// <summary>
    /// While the field is null or empty, null and empty are treated alike, so null to empty fires
    /// nothing; once it holds text, any different value, null or empty included, is stored and
    /// fires.
    /// </summary>
    protected void UpdateString(ref string current, string value, string propertyName)
    {
      if (string.IsNullOrEmpty(current))
      {
        if (!string.IsNullOrEmpty(value))
        {
          current = value;
          FireChange(propertyName);
        }
        return;
      }

      if (current.Equals(value))
      {
        return;
      }

      current = value;
      FireChange(propertyName);
    }
    #endregion

    #region handlers

    protected void AddFireChange(ISimpleUpdatable updatable, params string[] properties)
    {
      AddListen(new ListenerItemFireProperty(updatable, this, properties));
    }

    /// <summary>
    /// Each lambda is resolved to its property name once, up front, so the listener stores plain
    /// strings.
    /// </summary>
    protected void AddFireChange<T>(ISimpleUpdatable updatable, params Expression<Func<T>>[] expressions)
    {
      int size = expressions.Length;
      string[] properties = new string[size];

      for (int i = 0; i < size; i++)
      {
        properties[i] = Tools.GetPropertyName(expressions[i]);
      }

      AddListen(new ListenerItemFireProperty(updatable, this, properties));
    }

    /// <summary>
    /// The returned handler is already wired, so its Updated event raises a change for
    /// fireProperty.
    /// </summary>
    protected SmartHandler<T> CreateSmartHandler<T>(T initValue, string fireProperty)
    {
      SmartHandler<T> result = new SmartHandler<T>(initValue);
      AddFireChange(result, fireProperty);

      return result;
    }

    protected SmartHandler<T> CreateSmartHandler<T>(T initValue, Expression<Func<T>> expression)
    {
      SmartHandler<T> result = new SmartHandler<T>(initValue);
      AddFireChange(result, Tools.GetPropertyName(expression));

      return result;
    }

    protected SmartHandlerHolder<T> CreateSmartHandlerHolder<T>(T initValue, string fireProperty)
    {
      SmartHandlerHolder<T> result = new SmartHandlerHolder<T>(initValue);
      AddFireChange(result, fireProperty);

      return result;
    }

    protected SmartHandlerHolder<T> CreateSmartHandlerHolder<T>(T initValue, Expression<Func<T>> expression)
    {
      SmartHandlerHolder<T> result = new SmartHandlerHolder<T>(initValue);
      AddFireChange(result, Tools.GetPropertyName(expression));

      return result;
    }

    /// <summary>
    /// Subscribes to the source's Updated in its constructor and unsubscribes in Shutdown; until
    /// Shutdown runs, the source holds this item and, through it, the view model.
    /// </summary>
    class ListenerItemFireProperty : IListenerItem
    {
      ISimpleUpdatable updatable;
      VMBaseCore vmBase;
      string[] properties;

      public ListenerItemFireProperty(ISimpleUpdatable updatable, VMBaseCore vmBase, params string[] properties)
      {
        this.updatable = updatable;
        this.vmBase = vmBase;
        this.properties = properties;

        updatable.Updated += FireChange;
      }

      public void Shutdown()
      {
        updatable.Updated -= FireChange;
      }

      void FireChange()
      {
        foreach (string property in properties)
        {
          vmBase.FireChange(property);
        }
      }

    }
    #endregion

    #region fireChanged
    /// <summary>
    /// With no subscribers it returns at once, which also skips additionalHandler; copying the
    /// delegate to a local means an unsubscribe between check and call cannot null it.
    /// </summary>
    protected void FireChange(string property, EventHandler additionalHandler = null)
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler==null)
      {
        return;
      }

      try
      {
        handler(this, new PropertyChangedEventArgs( property));
      }
      catch (Exception ex)
      {
        CrashReporter.WriteException("VMBase-FireChange", ex);
      }

      Tools.FireHandler(additionalHandler, this);
    }

    /// <summary>
    /// Unlike the string overload, this one takes no additional handler.
    /// </summary>
    protected void FireChange<T>(Expression<Func<T>> expression)
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler == null)
      {
        return;
      }

      try
      {
          handler(this, new PropertyChangedEventArgs(Tools.GetPropertyName(expression)));
      }
      catch (Exception ex)
      {
        CrashReporter.WriteException("VMBase-FireChange", ex);
      }
    }
    #endregion
  }
}
