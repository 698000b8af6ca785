using System;
using System.Collections.Generic;

namespace Ixsalin.Core
{
    public enum SettingsMode
    {
        Finder = 0,
        Camera = 1,
        Video = 2,
        Replay = 3,
        Guide,
        Planetary,
        Normal,
        Live,
    }
    public enum SettingsStringType
    {
        Normal = 0,
        File = 1,
        Directory = 2,
    }

    public interface ISettings : ISimpleUpdatable
    {
    }

    /// <summary>
    /// Pin interface  for plugging in a generic settings object
    /// This includes CameraSettingsDetails, ExposureSettingsDetails,etc
    /// This is essentially useful for replay settings of any kind
    /// </summary>
    public interface ISettingEditor
    {
        /// <summary>
        /// Sets the folder/camera/exp/stack from the given file, just how it would be set on Revert - useful
        /// for replaying
        /// </summary>
        /// <param name="file">The file (that is supported)</param>
        /// <param name="setExposure">if true, ExposureSettings will be changed to the file</param>
        /// <param name="setStacking">if true, StackingSettings will be changed to the file</param>
        void SetFromFile(string file,bool setExposure,bool setStacking);
        /// <summary>
        /// Gets the exposure time from the current exposure settings
        /// </summary>
        /// <value>The exposure time.</value>
        TimeSpan ExposureTime { get; }
    }

	public interface ISettingsManagerDetails
	{
		SettingsMode Mode { get; set; }
	}

	public interface ISettingsManager<T> : ISettingsManagerDetails
	{
		T Current { get; }
		void SetCurrent(T value);
	}

	public interface ISettingsFactory<T>
	{
		T CreateDefault();
		T CreatePreset(SettingsMode mode);
	}

	public interface IStandardApp : IShutdown
	{
		string GetAppVersionDescription();
	}

	public interface ILiveChat
	{
		event EventHandler MessagesUpdated;
		event EventHandler IsRunningChanged;
		IArray<IChatMessage> Messages { get; }
		bool IsRunning { get; }
		void SendMessage(string message);
	}

	public interface IError
	{
		string Title { get; }
		string Description { get; }
	}

	public interface IChatMessage
	{
		string ID { get; }
		string Name { get; }
		string Message { get; }
		bool IsUser { get; }
	}

	public interface ILocationInfo
	{
		string IP { get; }
		string CountryName { get; }
		string Region { get; }
		string City { get; }
		string Latitude { get; }
		string Longitude { get; }
	}

	public interface IProcessHelper
	{
		string Run(string file);
		string Results { get; }
		bool UseShellExecute { get; set; }
		bool CreateNoWindow { get; set; }
	}

	public interface IEmailRecipient
	{
		Guid ID { get; }
		string Email { get; }
	}

	public interface ICSVItem
	{
		int TitleID { get; }
		string Value { get; }
	}

	public interface IZoomLevelControl
	{
		ISetableSmartHandler<double> Level { get; }
	}

	/// <summary>
	/// A calendar date without its time of day.
	/// </summary>
	public struct Date
	{
		public static readonly Date Zero = new Date(DateTime.MinValue);

		public Date(DateTime dateTime)
			: this()
		{
			Value = dateTime.Date;
		}

		public DateTime Value { get; private set; }

		public override string ToString()
		{
			return Value.ToString("yyyy-MM-dd");
		}
	}

	public enum JSONItemType
	{
		Single,
		Multi,
		Array
	}

	public interface IJSONItem
	{
		JSONItemType Type { get; }
		string Title { get; }
	}

	public interface IJSONItemSingle : IJSONItem
	{
		string Value { get; }
		bool TryGetBool(out bool value);
		bool TryGetInt(out int value);
		bool TryGetDouble(out double value);
		bool TryGetDateTime(out DateTime dt);
	}

	public interface IJSONAddable : IJSONItem
	{
		bool IsArray { get; }
		IJSONItemSingle AddSingle(IJSONItemSingle item);
		IJSONItemMulti AddMulti(IJSONItemMulti item);
		IJSONItemArray AddArray(IJSONItemArray item);
	}

	public interface IJSONItemMulti : IJSONAddable
	{
		bool TryGetString(string title, out string value);
		bool TryGetBool(string title, out bool value);
		bool TryGetInt(string title, out int value);
		bool TryGetDouble(string title, out double value);
		bool TryGetDateTime(string title, out DateTime value);
		IJSONItemSingle TryGetSingle(string title);
		IJSONItemMulti TryGetMulti(string title);
		IJSONItemArray TryGetArray(string title);
	}

	public interface IJSONItemArray : IJSONAddable
	{
		IArray<IJSONItemMulti> Items { get; }
	}

	public interface IJSONFile
	{
		void AddLine(string line);
		IJSONItemMulti TopItem { get; }
	}
}

namespace Ixsalin.Core.Drawing
{
	public interface IDrawingParams
	{
		event EventHandler Updated;
		double Width { get; }
		double Height { get; }
	}

	public interface IDrawingFeatureParams
	{
		bool Fill { get; }
		IxsalinColour FillBrush { get; }
		bool Stroke { get; }
		IxsalinColour StrokeBrush { get; }
		double StrokeThickness { get; }
	}
}
