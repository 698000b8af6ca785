/*
 * Declares key-based settings access. Strings are read directly, while typed reads follow the Try
 * pattern, returning success as a bool and the value through an out parameter. Nested sections and
 * three kinds of parameter enumeration are also available.
 */
using System;
using System.Collections.Generic;
using Ixsalin.Core;

namespace App.Imaging
{
	public interface IValueStore
	{
		string GetString(string key);

		bool TryGetBool(string key, out bool value);

		bool TryGetInt(string key, out int value);

		bool TryGetDouble(string key, out double value);

		bool TryGetDateTime(string key, out System.DateTime value);

		bool TryGetItem(string key, out CalendarDate value);

		IValueStore GetSection(string key);

		/// <summary>
		/// Returns a list for a key that may hold several sections, while GetSection returns a
		/// single one.
		/// </summary>
		IItemList<IValueStore> GetSections(string key);

		System.Collections.Generic.IEnumerable<IParameter> Parameters {
			get;
		}

		System.Collections.Generic.IEnumerable<IObjectParameter> ObjectParameters {
			get;
		}

		System.Collections.Generic.IEnumerable<IDelegateParameter> DelegateParameters {
			get;
		} 
	}
}
