/*
 * What an image view offers the program without depending on its toolkit: the mouse modes, point
 * conversion between display and image, custom click and drag actions, the drag box, and the
 * full-screen and pop-out switches the view's buttons drive.
 */
using System;
using System.Windows.Media;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public enum ImageControlMouseMode
    {
        None, Nothing, Drag, ZoomBox, ZoomInOut, CustomClick, CustomDrag, CustomBox, DefaultInteraction,
        DragImage, SubFrameCreate, SubFrameMove, SubframeDrag
    }

    public enum ImageControlRelativeMouseMode
    {
        Image, Background, ControlViewport
    }

    public interface IImageCoordConverter
    {
        Point2D ConvertToDisplayPoint(Point2D imagePt);
        Point2D ConvertToImagePoint(Point2D displayPt);
    }

    public interface IMouseClickAction
    {
        void OnMouseClick(Point2D point, IImageCoordConverter converter);
    }

    public interface IMouseDragAction
    {
        void OnMouseDrag(Point2D start, Point2D end, IImageCoordConverter converter);
    }

    public interface IDragBoxControl
    {
        ISmartHandler<bool> IsVisible { get; }
        Point2D TopLeft { get; }
        Point2D BottomRight { get; }
        Brush Colour { get; }
        event SimpleHandler RectChanged;
    }

    public interface IFullScreenControl
    {
        bool IsFullScreen { get; }
        event EventHandler IsFullScreenUpdated;
        void MakeFullScreen();
        void BackFromFullScreen();
    }

    public interface IPopOutControl
    {
        bool CanPopOut { get; }
        event EventHandler CanPopOutUpdated;
        void PopOut();
    }

    /// <summary>
    /// Runs the window's own full-screen and restore steps and keeps the state the view shows.
    /// </summary>
    public class FullScreenControl : IFullScreenControl
    {
        private readonly Action makeFullScreen;
        private readonly Action backFromFullScreen;

        public FullScreenControl(Action makeFullScreen, Action backFromFullScreen)
        {
            this.makeFullScreen = makeFullScreen;
            this.backFromFullScreen = backFromFullScreen;
        }

        public bool IsFullScreen { get; private set; }

        public event EventHandler IsFullScreenUpdated;

        public void MakeFullScreen()
        {
            makeFullScreen();
            IsFullScreen = true;
            Tools.FireHandler(IsFullScreenUpdated, this);
        }

        public void BackFromFullScreen()
        {
            backFromFullScreen();
            IsFullScreen = false;
            Tools.FireHandler(IsFullScreenUpdated, this);
        }
    }

    public class PopOutControl : IPopOutControl
    {
        private readonly Action popOut;
        private bool canPopOut;

        public PopOutControl(Action popOut)
        {
            this.popOut = popOut;
        }

        public bool CanPopOut
        {
            get { return canPopOut; }
            set
            {
                canPopOut = value;
                Tools.FireHandler(CanPopOutUpdated, this);
            }
        }

        public event EventHandler CanPopOutUpdated;

        public void PopOut()
        {
            popOut();
        }
    }
}
