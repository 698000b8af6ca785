/*
 * Describes a stacking session, exposing its running flag, current and reference images, progress
 * levels, options, stars, alignment status and a Completed event. IStackSessionFull adds the
 * combined channel-level result.
 */
using System;

namespace App.Imaging
{
    public interface IStackSession
    {
        bool IsRunning { get; }

        IImage Current { get; }

        IImage Reference { get; }

        IChannelLevels Progress { get; }

        IStackingSettings Options { get; }

        IItemList<IFrameStatistics> Stars { get; }

        IAlignmentStatus Status { get; }

        event EventHandler Completed;
    }
}

namespace App.Imaging
{
	public interface IStackSessionFull
		: IStackSession
	{
		IChannelLevelsPair Result { get; }
	}
}
