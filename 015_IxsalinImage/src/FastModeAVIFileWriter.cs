/*
 * Streams camera frames into an AVI file on a background worker thread. StartStreaming opens the
 * AVI, sizes the frame buffer and wakes the worker. AddImage copies each incoming frame into a
 * shared buffer under a lock. The worker takes a snapshot of that buffer, converts it with
 * BitmapCreator and writes it, until maxFrames frames are written or StopStreaming clears
 * isWriting; then it closes the AVI. Frames that arrive faster than the worker writes overwrite
 * one another, so only the latest one is written.
 */
using System;
using System.Threading;
using Ixsalin.Core;

namespace Ixsalin.Image
{
  public class FastModeAVIFileWriter : BaseListener, IFastModeFileWriter
  {
    Thread thread;
    AutoResetEvent are;
    object padlock;
    bool isShutdown;
    bool isWriting;
    IAVICreator creator;
    BitmapCreator bmc;
    /// <summary>
    /// Filled by AddImage under padlock, while intermediate is the worker's own snapshot and is
    /// null when no new frame is waiting.
    /// </summary>
    ushort[] tempResult;
    ushort[] intermediate = null;
    int maxFrames;
    int numWritten;
    /// <summary>
    /// Frames added since the last snapshot; any value above zero makes the worker copy tempResult.
    /// </summary>
    int numAdded;
    int width;
    int height;

    SmartHandler<FastModeTempFileWriterState> state;
    public ISmartHandler<FastModeTempFileWriterState> State
    {
      get
      {
        return state;
      }
    }

    ThreadSafeProgress progress;
    public IProgress Progress
    {
      get
      {
        return progress;
      }
    }

    ICamera2 camera;

    public FastModeAVIFileWriter(ITimingHelper timing, IAVICreator creator)
    {
      this.creator = creator;

      isShutdown = false;
      are = new AutoResetEvent(false);
      padlock = new object();
      
      isWriting = false;
      bmc = new BitmapCreator();

      state = new SmartHandler<FastModeTempFileWriterState>(FastModeTempFileWriterState.Idle);
      progress = new ThreadSafeProgress(timing);

      thread = new Thread(Thread_Main);
      thread.Start();
    }

    protected override void DoShutdown()
    {
      isShutdown = true;
      are.Set();
    }

    void Thread_Main()
    {
      while (!isShutdown)
      {
        // Sleeps until StartStreaming or DoShutdown signals; the AutoResetEvent resets itself, so
        // each session needs a fresh Set.
        are.WaitOne();

        if (isShutdown)
          return;

        bool finished = false;

        // Loops without waiting while a session runs, polling for a new frame on every pass.
        while (!finished)
        {
          lock (padlock)
          {
            if (numAdded > 0)
            {
              intermediate = new ushort[tempResult.Length];
              tempResult.CopyTo(intermediate, 0);
              numAdded = 0;
            }
          }

          if (isWriting)
          {
            // should we stop writing
            if (numWritten >= maxFrames)
            {
              // With maxFrames 100, this fires once numWritten reaches 100; the camera is stopped
              // and the AVI is closed below in the same pass.
              isWriting = false;

              camera.StartStopImage.Off.Perform();
            }
            else
            {
              // intermediate should have the next frame.
              if (intermediate != null)
              {
                bmc.SetFrom(intermediate, ImageType.Mono, camera.Subframe.Width.Value.Value, camera.Subframe.Height.Value.Value, camera.BayerOffsetX.Value, camera.BayerOffsetY.Value);

                creator.WriteFrame(bmc.Bytes);
                  
                // Has been read/written out so we need to set to null
                // to force the Thread to wait for new frame
                numWritten++;
                intermediate = null;
                progress.UpdatePercent(numWritten, maxFrames);
              }
            }
          }

          // see if we stopped, aka, finished
          if (!isWriting)
          {
            // reset the frames written
            numWritten = 0;
            // Runs once per session when isWriting turns false, whether from the frame limit or
            // from StopStreaming.
            creator.Close();

            finished = true;
          }
        }
      }
    }

    #region IFastModeFileWriter Members

    public void AddImage(IntPtr pointer)
    {
      // Frames outside a session are dropped before taking the lock.
      if (!isWriting)
        return;

      // copy the data out or if we open the file in another thread
      // this copy will actually slow incoming frames.
      // thus instead copy it.
      lock (padlock)
      {
        using (SafeUShortPointerIntPtr from = new SafeUShortPointerIntPtr(pointer, 0))
        {
          using (IUShortPointer to = new SafeUShortPointer(tempResult, 0))
          {
            // Copies width*height values, so nPixel must be at least that.
            MemoryHelper.Copy(from, to, width * height);
          }
        }
        numAdded++;
      }
    }

    public void StartStreaming(int nMaxImage, int nPixel, ICamera2 camera, string filepath, string filename)
    {
      isWriting = true;
      this.maxFrames = nMaxImage;
      this.camera = camera;
      this.width = camera.Subframe.Width.Value.Value;
      this.height = camera.Subframe.Height.Value.Value;

      string path = String.Format("{0}\\{1}.avi", filepath, filename);
      creator.Open(path, width, height, 1);
      tempResult = new ushort[nPixel];

      state.Value = FastModeTempFileWriterState.Streaming;

      // Wakes the worker only after the AVI is open and tempResult exists.
      are.Set();
    }

    public void StopStreaming()
    {
      // The file is not closed here; the worker sees isWriting false and closes it.
      isWriting = false;
      state.Value = FastModeTempFileWriterState.Idle;
    }

    #endregion
  }
}
