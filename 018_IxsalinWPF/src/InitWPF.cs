/*
 * The WPF side of the program's services: Init installs the WPF message box, file dialogs, image
 * saver and TIFF reader in the core's service holders; the timing helper runs its cycles on the dispatcher;
 * the image helper makes WriteableBitmap editors; the rest copy memory, images to the clipboard
 * and count screens.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.WPF
{
    public static class InitWPF
    {
        public static void Init()
        {
            IxsalinMessageBox.SetHandlerImpl(new IxsalinMessageBoxWPF());
            IxsalinFileSelector.Set(IxsalinFileSelectorWPF.App);
            BitmapSaver.SetPerformer(BitmapSaverWPF.App);
            TiffToIImageConverter.Set(new TiffToIImageConverterWPF());
        }
    }

    public static class TimingHelperFactoryWPF
    {
        public static ITimingHelperManager CreateWPF(int intervalMS)
        {
            return new TimingHelper(() => IxsalinTimerFactory.Create(TimeSpan.FromMilliseconds(intervalMS)));
        }
    }

    public class OSHelperImageWPF : IOSHelperImage
    {
        private static IOSHelperImage app = new OSHelperImageWPF();
        public static IOSHelperImage App { get { return app; } }

        public IIxsalinBitmapEditor CreateBitmapEditor(IIxsalinMemoryMappedFileFactory memoryMappedFileFactory)
        {
            return new IxsalinBitmapWritableBitmap(memoryMappedFileFactory);
        }
    }

    public unsafe class MemoryHelperPerformerWPF : IMemoryHelperPerformer
    {
        private static IMemoryHelperPerformer app = new MemoryHelperPerformerWPF();
        public static IMemoryHelperPerformer App { get { return app; } }

        public void Copy(IBytePointer source, IBytePointer destination, Int32 nByte)
        {
            Buffer.MemoryCopy(source.Pointer, destination.Pointer, nByte, nByte);
        }

        public void Copy(IUShortPointer source, IUShortPointer destination, Int32 nUShort)
        {
            Buffer.MemoryCopy(source.Pointer, destination.Pointer, nUShort * 2L, nUShort * 2L);
        }
    }

    public static class ClipboardHelper
    {
        /// <summary>
        /// Copies the image element as shown (flips included) at the given size in pixels.
        /// </summary>
        public static void CopyToClipboard(System.Windows.Controls.Image image, int width, int height)
        {
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                dc.DrawRectangle(new VisualBrush(image), null, new Rect(0, 0, width, height));
            }
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            Clipboard.SetImage(bitmap);
        }
    }

    public static class ScreenCount
    {
        public static int NmrScreen()
        {
            return System.Windows.Forms.Screen.AllScreens.Length;
        }
    }
}
