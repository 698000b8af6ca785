using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// This class extends the InfoDisplayItem class to display a TimeSpan value.
    /// </summary>
    public class InfoDisplayItemTimeSpan : InfoDisplayItemVM
    {
        /// <summary>
        /// Creates a new InfoDisplayItemTimeSpan.
        /// </summary>
        /// <param name="title">This is the title to display to the user.</param>
        /// <param name="value">This is the start value.</param>
        public InfoDisplayItemTimeSpan(string title, TimeSpan value)
            : base(title)
        {
            SetValue(string.Format("{0:00}:{1:00}", (int)value.TotalMinutes, value.Seconds));
        }

        /// <summary>
        /// Creates a new InfoDisplayItemTimeSpan.
        /// </summary>
        /// <param name="title">This is the title to display to the user.</param>
        /// <param name="value">This is the smart handler to listen to for changes.</param>
        public InfoDisplayItemTimeSpan(string title, ISmartHandler<TimeSpan> value)
            : base(title)
        {
            AddListen(value, () =>
            {
                SetValue(string.Format("{0:00}:{1:00}", (int)value.Value.TotalMinutes, value.Value.Seconds));
            }, true);
        }
    }
}
