using System;
using System.IO;
using System.Threading;
using Ixsalin.Core;

namespace Ixsalin.Image
{
  class FastModeTempAVIFileWriter : BaseListener, IFastModeTempFileWriter
  {
    BinaryWriter writer;
    string tempFile;
    byte[] tempBytes;
    ushort[] tempResult;
    int nTempByte;

    IAVICreator aviCreator;
    
    byte[] imageHeader;
    object padlock;

    ThreadSafeSmartHandler<FastModeTempFileWriterState> state;
    public ISmartHandler<FastModeTempFileWriterState> State
    {
      get
      {
        return state;
      }
    }

    int nTempImages;
    int nTempImagesMax;

    ThreadSafeProgress streamProgress;
    public IProgress StreamProgress
    {
      get
      {
        return streamProgress;
      }
    }

    ThreadSafeProgress decodeProgress;
    public IProgress DecodeProgress
    {
      get
      {
        return decodeProgress;
      }
    }

    public ISmartAction CancelDecode
    {
      get;
      private set;
    }    
    
    bool cancelDecode;

    Thread decodeThread;
    AutoResetEvent decodeARE;
    bool isDecodeThreadFinished;

    ICamera2 camera;
    string aviFilename;

    SmartHandler<ushort[]> decodedImage;

    public FastModeTempAVIFileWriter(ITimingHelper timing, string dataDir, IAVICreator aviCreator)
    {
      this.aviCreator = aviCreator;

      padlock = new object();

      // set up the image header - which is the same as the processed
      // header in the camera driver (the ASCII code for 'ImageStart')
      string tmp_imageHeader = "ImageStart";
      int len = tmp_imageHeader.Length;
      imageHeader = new byte[len];
            
      for (int i = 0; i < len; i++)
        imageHeader[i] = (byte)tmp_imageHeader[i];

      tempFile = Tools.CreateDirectoryForFile(Path.Combine(dataDir, "FastMode", "TempFile.bin"));

      state = new ThreadSafeSmartHandler<FastModeTempFileWriterState>(timing, FastModeTempFileWriterState.Idle);
      CancelDecode = new SmartAction(() => cancelDecode = true);

      nTempImages = 0;
      nTempImagesMax = 0;

      streamProgress = new ThreadSafeProgress(timing);
      decodeProgress = new ThreadSafeProgress(timing);
      decodedImage = new SmartHandler<ushort[]>();

      isDecodeThreadFinished = false;
      decodeARE = new AutoResetEvent(false);

      decodeThread = new Thread(Thread_DecodeMain);
      decodeThread.Start();
    }

    protected override void DoShutdown()
    {
      // always do this
      base.DoShutdown();

      // clean up the temp file
      StopStreaming(false);
      Tools.DeleteFile(tempFile);

      isDecodeThreadFinished = true;
      decodeARE.Set();
    }

    #region " TempFileWriter Methods "

    public void StartStreaming(int maxImages, int nPixel, ICamera2 camera, string filepath, string filename)
    {
      //// can only be started from idle
      if (state.Value != FastModeTempFileWriterState.Idle)
        return;

      this.camera = camera;
      aviFilename = String.Format("{0}\\{1}.avi", filepath, filename);

      StopStreaming(false);

      lock (padlock)
      {
        SetupArrays(nPixel);

        nTempImages = 0;
        nTempImagesMax = maxImages;
        streamProgress.Start(0);
        Tools.DeleteFile(tempFile);

        // create the file
        writer = new BinaryWriter(new FileStream(tempFile, FileMode.OpenOrCreate));

        state.Value = FastModeTempFileWriterState.Streaming;
      }
    }

    public void StopStreaming(bool decode)
    {
      lock (padlock)
      {
        if (writer == null)
          return;

        // close file
        writer.Close();
        writer = null;
      }

      // start the conversion from the temp file to the
      // shared memory
      if (decode)
        Decode();
      else
        state.Value = FastModeTempFileWriterState.Idle;
    }

    public void AddImage(IntPtr imagePointer)
    {
      if (writer == null || state.Value != FastModeTempFileWriterState.Streaming)
        return;

      lock (padlock)
      {
        if (writer == null)
          return;

        // store the intermediate data in an array
        // which we can save to the file
        unsafe
        {
          using (SafeBytePointerIntPtr from = new SafeBytePointerIntPtr(imagePointer, 0))
          {
            using (SafeBytePointer to = new SafeBytePointer(tempBytes, 0))
            {
              MemoryHelper.Copy(from, to, nTempByte);
            }
          }
        }

        writer.Write(imageHeader);
        writer.Write(tempBytes);

        if (++nTempImages >= nTempImagesMax)
        {
          streamProgress.Complete();
          camera.StartStopImage.Off.Perform();
          Decode();
        }
        else
          streamProgress.UpdatePercent(nTempImages, nTempImagesMax);
      }
    }

    #endregion

    // decodes the images
    void Decode()
    {
      if (!File.Exists(tempFile))
        return;

      decodeProgress.Start(0);

      cancelDecode = false;

      state.Value = FastModeTempFileWriterState.Decoding;

      // set the event to allow the thread to carry on
      decodeARE.Set();
    }

    // thread main
    void Thread_DecodeMain()
    {
      while (!isDecodeThreadFinished)
      {
        decodeARE.WaitOne();

        // check we are shutting down
        if (isDecodeThreadFinished)
          return;

        lock (padlock)
        {
          if (!File.Exists(tempFile) || state.Value != FastModeTempFileWriterState.Decoding)
            continue;

          // If for some reason the temp file writer is not closed then close
          // it and then open it again
          if (writer != null)
          {
            writer.Close();
            writer = null;
          }

          using (FileStream infile = new FileStream(tempFile, FileMode.Open))
          {
            using (BinaryReader reader = new BinaryReader(infile))
            {
              try
              {
                BitmapCreator bmc = new BitmapCreator();
                aviCreator.Open(aviFilename, camera.Subframe.Width.Value.Value, camera.Subframe.Height.Value.Value, (uint)camera.FastModeFPS.Value);

                // Search for ImageStart in the temp file
                while (FindStartOfImage(reader, infile))
                {
                  // cancel the render if required
                  // any open streams are handled by the finally block
                  if (cancelDecode)
                    break;

                  // If we are near the end of the file, skip this image - there is not enough data left
                  if (infile.Position > infile.Length - nTempByte)
                    continue;
                  
                  decodeProgress.UpdatePercent(infile.Position, infile.Length);

                  // Read in the data
                  byte[] header = reader.ReadBytes(nTempByte);

                  unsafe
                  {
                    using (SafeBytePointer from = new SafeBytePointer(header, 0))
                    {
                      using (SafeBytePointer to = new SafeBytePointer(tempResult, 0))
                      {
                        MemoryHelper.Copy(from, to, nTempByte);
                      }
                    }
                  }

                  // copy the temp data into the shared image
                  bmc.SetFrom(tempResult, ImageType.Mono, camera.Subframe.Width.Value.Value, camera.Subframe.Height.Value.Value, camera.BayerOffsetX.Value, camera.BayerOffsetY.Value);

                  // now write the file
                  aviCreator.WriteFrame(bmc.Bytes);
                }
              }
              catch (Exception e)
              {
                System.Diagnostics.Trace.WriteLine(e);
              }
              finally
              {
                // never forget - an open stream is not good.
                aviCreator.Close();
              }
            }
          }

          decodeProgress.Complete();
          state.Value = FastModeTempFileWriterState.Idle;
        }
      }
    }

    void SetupArrays(int nPixel)
    {
      int len = 2 * nPixel;

      if(tempBytes != null)
        if(nTempByte == len)
          return;

      nTempByte = len;

      tempBytes = new byte[len];
      tempResult = new ushort[nPixel];
    }

    /// <summary>
    /// Finds the start of an image.
    /// 
    /// At present, this is the first occurence of the string 'ImageStart'. 
    /// </summary>
    bool FindStartOfImage(BinaryReader reader, FileStream stream)
    {
      int i = 0;
      int count = 0;

      // Step along the file until we run out of data or imageStart is found
      while (stream.Position != stream.Length)
      {
        // cancel the render if required
        if (cancelDecode)
          return false;
        
        if (imageHeader[i] == reader.ReadByte())
          i++;
        else if (++count > 4 * nTempByte)
          return false;
        else
          i = 0;

        // we have found imageStart
        if (imageHeader.Length == i)
          return true;
      }

      return false;
    }
  }
}
