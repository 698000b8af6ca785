/*
 * Gives derived settings change-checked setters. Each one compares the old and new value and
 * returns false when they are equal. Otherwise it assigns the value, runs the optional action,
 * calls sj and returns true.
 */
using System;
using App.Imaging;

namespace Ixsalin.Core;

public class SettingsBase<IDetails> : ObservableBase<IDetails>, ISettings
{
	public SettingsBase()
	{
	}

	protected bool UpdateStruct<T>(ref T currentValue, T newValue, Action action = null) where T : struct, IConvertible
	{
		if (currentValue.Equals(newValue))
		{
			return false;
		}
		currentValue = newValue;
		action?.Invoke();
		sj();
		return true;
	}

	protected bool UpdateString(ref string currentValue, string newValue, Action action = null)
	{
		if (currentValue == newValue)
		{
			return false;
		}
		currentValue = newValue;
		action?.Invoke();
		sj();
		return true;
	}
}
