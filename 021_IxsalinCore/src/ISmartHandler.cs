using System;

namespace Ixsalin.Core
{
	public delegate void SimpleHandler();
	public delegate void SimpleHandler<T>(T t);
	public delegate void SimpleHandler<T1, T2>(T1 t1, T2 t2);

	public interface IShutdown
	{
		void Shutdown();
	}

	public interface IListenerItem
	{
		void Shutdown();
	}

	public interface ISimpleUpdatable
	{
		event SimpleHandler Updated;
	}

	public interface ISimpleUpdatable<T>
	{
		event SimpleHandler<T> Updated;
	}

	public interface ISimpleUpdatable<T1, T2>
	{
		event SimpleHandler<T1, T2> Updated;
	}

	public interface IUpdatable
	{
		event EventHandler Updated;
	}

	public interface ISaveable
	{
		void Save(string file);
		bool Load(string file);
	}

	public interface ISmartHandler : ISimpleUpdatable
	{
	}

	/// <summary>
	/// A value that reports each change through Updated.
	/// </summary>
	public interface ISmartHandler<T> : ISmartHandler
	{
		T Value { get; }
	}

	public interface IClearableSmartHandler
	{
		void ClearValue();
	}

	public interface ISetableSmartHandler : ISmartHandler, IClearableSmartHandler
	{
	}

	public interface ISetableSmartHandler<T> : ISmartHandler<T>, ISetableSmartHandler
	{
		new T Value { get; set; }
	}

	public interface ITimedSmartHandler<T> : ISmartHandler<T>
	{
		ISmartHandler<DateTime> ChangeTime { get; }
	}

	public interface ITimedSetableSmartHandler<T> : ISetableSmartHandler<T>, ITimedSmartHandler<T>
	{
		T Prev { get; }
	}

	public interface ISmartHandlerOptions<T> : ISetableSmartHandler<T>
	{
		IArray<string> Options { get; set; }
	}

	public interface ISmartFireAndForget<T> : ISimpleUpdatable<T>
	{
		void PerformOnLatest(Action<T> action);
		Ret PerformOnLatest<Ret>(Func<T, Ret> func);
		Ret PerformOnLatest<P1, Ret>(Func<T, P1, Ret> func, P1 p1);
		Ret PerformOnLatest<P1, P2, Ret>(Func<T, P1, P2, Ret> func, P1 p1, P2 p2);
	}

	public interface ISmartFunction<T> : ISimpleUpdatable<T>
	{
	}

	public interface ISmartFunction<T1, T2> : ISimpleUpdatable<T1, T2>
	{
	}

	/// <summary>
	/// A value that is only replaced when it differs; Set reports whether it changed.
	/// </summary>
	public interface IUpdateVal<T>
	{
		T Value { get; }
		bool Set(T value);
	}

	public class UpdateVal<T> : IUpdateVal<T>
	{
		public UpdateVal(T value)
		{
			Value = value;
		}

		public T Value { get; private set; }

		public bool Set(T value)
		{
			if (Tools.AreTheSame(Value, value))
			{
				return false;
			}
			Value = value;
			return true;
		}

		public static implicit operator T(UpdateVal<T> value)
		{
			return value.Value;
		}
	}
}
