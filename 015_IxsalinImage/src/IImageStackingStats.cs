/*
 * Stacking counts: images stacked, total stack time, images rejected and images not stacked.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageStackingStats : ISimpleUpdatable
	{
		int NmrImages { get; }
		TimeSpan TotalStackTime { get; }
		int NmrRejected { get; }
		int NmrNotStacked { get; }
	}
}
