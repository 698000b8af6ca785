namespace Ixsalin.Core
{
    /// <summary>
    /// This class extends the InfoDisplayItem class to display any value as a string.
    /// </summary>
    public class InfoDisplayItemSmartHandler : InfoDisplayItemVM
    {
        /// <summary>
        /// Creates a new InfoDisplayItemSmartHandler.
        /// </summary>
        /// <param name="title">This is the title.</param>
        /// <param name="handler">This is the smart handler to monitor.</param>
        public InfoDisplayItemSmartHandler(string title, ISmartHandler handler)
            : base(title)
        {
            AddListen(handler, () =>
            {
                SetValue(handler.ToString());
            }, true);
        }
    }
}
