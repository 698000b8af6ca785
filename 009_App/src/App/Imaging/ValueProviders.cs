/*
 * Holds two ITimeConverter implementations, each storing one value fixed at construction (a
 * TimeSpan or an int). DefaultAction's static constructor creates one shared NoOp delegate bound
 * to DoNothing.
 */
using System;

namespace App.Imaging
{
	public partial class DurationProvider
		: ITimeConverter
	{
		private TimeSpan duration;

		public DurationProvider(TimeSpan duration)
		{
			this.duration = duration;
		}
	}

	public partial class IntegerProvider
		: ITimeConverter
	{
		private int value;

		public IntegerProvider(int value)
		{
			this.value = value;
		}
	}

	public partial class DefaultAction
	{
		static Action noOp;

		public DefaultAction()
		{
		}

		static DefaultAction() {
			// Created once, so every read of NoOp returns the same delegate, and ChangeNotifier2
			// can use it in place of a null action.
			noOp = new Action(DoNothing);
		}

		public static Action NoOp {
			get {
				return noOp;
			}
		}
	}
}
