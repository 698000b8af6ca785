/*
 * Helpers that drive a cooling control's toggle actions and format its temperature and set point
 * as °C text.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	
	public static class ICoolingControlExtender
	{
		public static void StartCooling(this ICoolingControl control, int temp)
		{
			// The set point is written before the On action, which in CoolingControl reads it.
			control.SetPoint.Value.Value = temp;
			control.OnOffSwitch.On.Perform();

		}

	    public static void WarmUp(this ICoolingControl control)
        {
            control.OnOffSwitch.Off.Perform();
        }

        public static string GetTempString(this ICoolingControl control)
        {
            return string.Format("{0}°C", control.Temperature.Value);
        }

		public static string GetSetPointString(this ICoolingControl control)
		{
            return string.Format("{0}°C", control.SetPoint.Value.Value);
		}

	}
}
