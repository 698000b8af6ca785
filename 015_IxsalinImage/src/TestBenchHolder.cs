/*
 * Stands in for a test bench that can be swapped at run time while consumers keep the same object.
 * The connection flag and four toggles are holders created once and re-pointed by Set, so
 * references taken from the properties stay valid across swaps. Method calls are forwarded to the
 * current bench, and when none is set they do nothing or return -1.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
   /// <summary>
   /// A test beach that can be swapped out and defaulted even if not set during running
   /// such that consumers don't have to deal with null testbeach and swapping in real test bench
   /// later.
   /// </summary>
   public class TestBenchHolder: ITestBench
   {
      #region Fields
      /// <summary>
      /// Null when no bench is set; each forwarding method checks it before calling.
      /// </summary>
      private ITestBench testBench;

      SmartHandlerHolder<bool> isConnected;
      SmartToggleHolder cameraPower;
      SmartToggleHolder downlightPower;
      SmartToggleHolder trigger;
      SmartToggleHolder flashPower;
      #endregion

      #region Constructor
      /// <summary>
      /// Constructor
      /// </summary>
      public TestBenchHolder(ITestBench testBench = null)
      {
         // The holders must exist before Set runs, because Set re-points or clears them.
         isConnected = new SmartHandlerHolder<bool>(false);
         cameraPower = new SmartToggleHolder();
         downlightPower = new SmartToggleHolder();
         trigger = new SmartToggleHolder();
         flashPower = new SmartToggleHolder();
         Set(testBench);
      }
      #endregion

      #region Public Methods
      /// <summary>
      /// Clears the test bench
      /// </summary>
      public void Clear()
      {
         Set(null);
      }

      /// <summary>
      /// Set the test bench to swap
      /// </summary>
      /// <param name="testBench"></param>
      public void Set(ITestBench testBench)
      {
         this.testBench = testBench;
         if (testBench == null)
         {
            // With no bench the holders are cleared rather than replaced, so consumers keep their
            // references.
            isConnected.Clear();
            cameraPower.Clear();
            downlightPower.Clear();
            trigger.Clear();
            flashPower.Clear();
         }
         else
         {
            // Re-points the existing holders at the new bench's handler and toggles, instead of
            // exposing the bench's own objects.
            isConnected.SetHandler(testBench.IsConnected);
            cameraPower.Set(testBench.CameraPower);
            downlightPower.Set(testBench.DownlightPower);
            trigger.Set(testBench.Trigger);
            flashPower.Set(testBench.FlashPower);
         }
      }
      #endregion

      #region ITestBench Members

      public void Flash(int bulbID, TimeSpan time)
      {
         if (testBench == null)
         {
            return;
         }
         testBench.Flash(bulbID, time);
      }

      public void FlashMulti(int nmrFlash)
      {
         if (testBench == null)
         {
            return;
         }
         testBench.FlashMulti(nmrFlash);
      }

      public int GetGuideInfo()
      {
         if (testBench == null)
         {
            // Matches what TestBenchEmpty returns.
            return -1;
         }
         return testBench.GetGuideInfo();
      }

      public ISmartHandler<bool> IsConnected
      {
         get
         {
            // Returns the holder, not the bench's handler, so the same object is returned before
            // and after any Set or Clear.
            return isConnected;
         }
      }

      public void SetVIDPID(int vid, int pid)
      {
         if (testBench == null)
         {
            return;
         }
         testBench.SetVIDPID(vid, pid);
      }

      public ISmartToggle CameraPower
      {
         get
         {
            // Returns the holder, not the bench's toggle, so the same object is returned before
            // and after any Set or Clear.
            return cameraPower;
         }
      }

      public ISmartToggle DownlightPower
      {
         get
         {
            return downlightPower;
         }
      }

      public ISmartToggle Trigger
      {
         get
         {
            return trigger;
         }
      }

      public ISmartToggle FlashPower
      {
         get
         {
            return flashPower;
         }
      }

      #endregion
   }
}
