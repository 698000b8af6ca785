using System;
using Ixsalin.Core;
using System.ComponentModel;

namespace Ixsalin.Core.Control
{
	/// <summary>
	/// Setting Editor choice item.
	/// </summary>
	public interface ISettingsEditorSimpleEnumItem : ISettingsEditorItemManager
	{
	    /// <summary>
	    /// Gets or sets the value.
	    /// </summary>
	    /// <value>The value.</value>
		Enum Value { get; set; }

        /// <summary>
        /// Gets the options.
        /// </summary>
        /// <value>The options.</value>
		IArray<Enum> Options { get; }
	}
}
