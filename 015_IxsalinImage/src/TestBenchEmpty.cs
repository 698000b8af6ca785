/*
 * Test bench that does nothing: its actions are no-ops, GetGuideInfo returns -1, IsConnected is
 * always false, and each toggle is labelled "Not Available".
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
   public class TestBenchEmpty: ITestBench
   {
      #region Constructor
      public TestBenchEmpty()
      {
         CameraPower = new SmartToggle("Not Available");
         DownlightPower = new SmartToggle("Not Available");
         Trigger = new SmartToggle("Not Available");
         FlashPower = new SmartToggle("Not Available");
      }
      #endregion

      #region ITestBench Members

      public void Flash(int bulbID, TimeSpan time)
      {
      }

      public void FlashMulti(int nmrFlash)
      {
      }

      public int GetGuideInfo()
      {
         // Same value TestBenchHolder returns when it has no bench.
         return -1;
      }

      public ISmartHandler<bool> IsConnected
      {
         get { return SmartHandler.AlwaysFalse; }
      }

      public void SetVIDPID(int vid, int pid)
      {
      }

      public ISmartToggle CameraPower { get; private set; }

      public ISmartToggle DownlightPower { get; private set; }

      public ISmartToggle Trigger { get; private set; }

      public ISmartToggle FlashPower { get; private set; }

      #endregion
   }
}
