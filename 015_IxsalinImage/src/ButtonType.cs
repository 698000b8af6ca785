/*
 * Names the press and release events of the camera control buttons, with one enum value for each
 * event.
 */
namespace Ixsalin.Image
{
    /// <summary>
    /// The button events.
    /// </summary>
    public enum ButtonType
    {
        ExposureStart = 0,
        ExposureStop = 1,
        /// <summary>
        /// Up and Down pairs do not share one order, as LoopDown comes before LoopUp but AutoSaveUp
        /// before AutoSaveDown, so press or release cannot be told from an even or odd value.
        /// </summary>
        LoopDown = 2,
        LoopUp = 3,
        AutoSaveUp = 4,
        AutoSaveDown = 5,
        SaveUp = 6,
        SaveDown = 7,
        UpArrowDown = 8,
        UpArrowUp = 9,
        DownArrowDown = 10,
        DownArrowUp = 11,
        BinUp = 12,
        BinDown = 13,
        AddUp = 14,
        AddDown = 15,
        CrossDown = 16,
        CrossUp = 17,
        PlainUp = 18,
        PlainDown = 19,
        LeftArrowUp = 20,
        LeftArrowDown = 21,
        RightArrowUp = 22,
        RightArrowDown = 23,
    }
}
