using Ixsalin.Core;
using System.ComponentModel;

namespace Ixsalin.Core.Control
{
	/// <summary>
	/// Setting Editor item.
	/// </summary>
	public interface ISettingsEditorTextItem : ISettingsEditorItemManager
	{
	    /// <summary>
	    /// Gets or sets the value.
	    /// </summary>
	    /// <value>The value.</value>
	    string Value { get; set; }
	}
}
