using System;

namespace Ixsalin.Core.Control
{
	/// <summary>
	/// Setting Editor item type.
	/// </summary>
	public enum SettingsEditorItemType
	{
	    /// <summary>
	    /// Bool
	    /// </summary>
	    Bool,
	    /// <summary>
	    /// Text
	    /// </summary>
	    Text,
	    /// <summary>
	    /// Number
	    /// </summary>
	    Number,
	    /// <summary>
	    /// RangeValue
	    /// </summary>
        RangeValue,
	    /// <summary>
	    /// SmartRangeInt
	    /// </summary>
        SmartRangeInt,
	    /// <summary>
	    /// Enum
	    /// </summary>
	    Enum,
	    /// <summary>
	    /// Choice
	    /// </summary>
	    Choice,
	    /// <summary>
	    /// Directory
	    /// </summary>
	    Directory,
	    /// <summary>
	    /// File
	    /// </summary>
	    File,
	    SmartRangeUInt,
	    SmartRangeDouble,
	    SmartRangeTimeSpan
	}
}
