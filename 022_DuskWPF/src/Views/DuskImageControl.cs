/*
 * Shows a camera image produced by an image filter, lets the user zoom and pan it through a render
 * transform on the image holder, and draws a subframe rectangle that is sent to the camera as a
 * subframe region. Each dependency property callback passes the bound object to a private Set or
 * Assert method, which moves event subscriptions from the old object to the new one.
 * OnApplyTemplate must run before most methods do useful work: it finds the named template parts,
 * builds the buttons, rectangles and context menu, and hooks the mouse and size events. Mouse
 * input goes to two ImageControlMouseControl instances, one per button, which call back into
 * ZoomIn, ZoomOut, AssertNeedResize and DrawRect. New bitmaps arrive through OnBitmapUpdated and
 * are drawn either as the main image or, while a subframe rectangle exists, as a smaller image
 * placed over that rectangle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;

namespace Dusk.WPF.Views
{
    /// <summary>
    /// Templated image viewer. It also converts between image pixel coordinates and display
    /// coordinates through ConvertToDisplayPoint and ConvertToImagePoint, using the latest image
    /// size cached by PreFilterImage_Updated.
    /// </summary>
    public class DuskImageControl : UserControl, IImageCoordConverter
    {
        #region Private Variables
        /// <summary>
        /// Adorner layer of the button bar; buttonBorderAdorner is added to it when the mouse
        /// enters the bar and removed when it leaves.
        /// </summary>
        private AdornerLayer buttonAdorner;
        private BorderAdorner buttonBorderAdorner;
        /// <summary>
        /// Separate rectangle with the same size and position as the drawn subframe, made in
        /// DrawRect; its size sets the width and height of WritableBitmap subframe images.
        /// </summary>
        private Rectangle currentRect;
        /// <summary>
        /// Rectangle currently shown on subFrameRectCanvas; a non-null value means a subframe is
        /// active, which makes left presses inside it move the subframe and makes new camera images
        /// draw as subframe images.
        /// </summary>
        private Rectangle oldRect;
        /// <summary>
        /// Top-left of oldRect after DrawRect has clamped it to the image, in display units of
        /// wpfImage; ScaleSubframe rescales it when the image is resized.
        /// </summary>
        private Point oldPoint;
        /// <summary>
        /// Copy of oldPoint taken when the camera reports a new image, so a WritableBitmap subframe
        /// image is placed where the rectangle was at capture time.
        /// </summary>
        private Point subframeDrawPoint;
        private BorderAdorner imageBorderAdorner;
        private AdornerLayer imageAdorner;
        /// <summary>
        /// Set by ImageGenerated_Updated and read by OnBitmapUpdated to choose between the main
        /// image and the subframe overlay image.
        /// </summary>
        private bool isSubFrameImage;
        /// <summary>
        /// Overlay image for subframe captures; it is removed from subFrameCanvas and replaced on
        /// every bitmap update.
        /// </summary>
        private Image subImage;
        /// <summary>
        /// previous and now hold the last two sizes of wpfImage from its SizeChanged event; diff
        /// holds their width and height ratios for ScaleSubframe.
        /// </summary>
        private Size previous,now,diff;
        /// <summary>
        /// One ScaleTransform shared by wpfImage and the three overlay canvases, so flipping the
        /// image flips every overlay with it.
        /// </summary>
        private ScaleTransform wpfImageFlipTransform;
        private Brush backgroundGridBrush;
        private Image wpfImage;
        private Grid backgroundGrid;
        private Grid imageHolder;
        private TextBlock pixelText;
        private Canvas drawingCanvas;
        private IArray<Ixsalin.Image.IImage> subFrames;
        private SimpleArray<SubFrameInfo> subFrameInfo;
        private Canvas subFrameCanvas;
        private Canvas subFrameRectCanvas;
        private Canvas selectionCanvas;
        private StackPanel stackButtons;
        private ICommand zoomInCmd, zoomOutCmd;
        private IImageFilter imageFilter;
        private IImageControlSettings settings;
        private IImageControlActions actions;
        private IImageControlInfoEditor imageControlInfo;
        private ICamera2 camera;
        /// <summary>
        /// needsResize records that the holder transform is no longer the identity; isOver records
        /// that the mouse is over the button bar.
        /// </summary>
        private bool mouseIsDown, needsResize, isOver;
        /// <summary>
        /// Last image pixel reported by OnMouseMove; a move that lands on the same pixel skips the
        /// lookup and text update.
        /// </summary>
        private int xPixel,yPixel;
        /// <summary>
        /// Product of all zoom factors applied since the last reset, where 1 is unzoomed; OnResize
        /// sets it back to 1 and OnZoomLevelChanged can set it from outside.
        /// </summary>
        private double currentZoomLevel;
        private Rectangle zoomBoxRectangle, selectRectangle;
        private Button resizeButton, fullScreenButton, unFullScreenButton;
        private SimpleArray<Button> buttons;
        private IFullScreenControl fullScreenControl;
        private IPopOutControl popOutControl;
        private IZoomLevelControl zoomLevelControl;
        private IRange zoomRange;
        private DateTime lastLeftClick;
        private DateTime lastRightClick;
        private ContextMenu contextMenu;
        private CrossHairsControl crossHairs;
        private IDragBoxControl dragBoxControl;
        private bool canDragImage;
        private ImageControlMouseControl leftMouseControl, rightMouseControl;
        private ResultArrayManagerSingle<byte> bitmapByteManager;
        /// <summary>
        /// hasImage, imageWidth and imageHeight describe the latest pre-filtered image; every pixel
        /// conversion returns early or returns zero while hasImage is false.
        /// </summary>
        private bool hasImage;
        private int imageWidth;
        private int imageHeight;
        #endregion
        public ICommand ZoomInCmd
        {
            get
            {
                // The command is created on first read and the same instance is returned
                // afterwards, so bindings share one command.
                if (this.zoomInCmd == null)
                    this.zoomInCmd = new SimpleCommand(new SmartAction(delegate
                    {
                        // Zoom factor used when no settings object has been pushed into the
                        // settings field.
                        double scale = 1.3;
                        if (settings != null)
                        {
                            scale = settings.ZoomValue.Value;
                        }
                        // An empty Point is the origin of imageHolder, so the command zooms about
                        // the holder's top-left corner rather than about the cursor.
                        ZoomIn(new Point(), scale);
                    }));
                return this.zoomInCmd;
            }
        }

        public ICommand ZoomOutCmd
        {
            get
            {
                // Built the same way as ZoomInCmd, with the same factor source.
                if (this.zoomOutCmd == null)
                    this.zoomOutCmd = new SimpleCommand(new SmartAction(delegate
                    {
                        double scale = 1.3;
                        if (settings != null)
                        {
                            scale = settings.ZoomValue.Value;
                        }
                        // ZoomOut divides by the factor that ZoomIn multiplies by, so one command
                        // of each about the same point returns to the previous zoom unless the
                        // zoom range clamped one of the steps.
                        ZoomOut(new Point(), scale);
                    }));
                return this.zoomOutCmd;
            }
        }

        #region DependencyProperty
        /// <summary>
        /// These CLR wrappers only get and set dependency values; the work happens in the static
        /// change callbacks below, which WPF also calls when a binding or style sets the value
        /// without passing through these setters.
        /// </summary>
        public Brush BackgroundBrush
        {
            get { return (Brush)GetValue(BackgroundBrushProperty); }
            set { SetValue(BackgroundBrushProperty, value); }
        }
        public IImageFilter ImageFilter
        {
            get { return (IImageFilter)GetValue(ImageFilterProperty); }
            set { SetValue(ImageFilterProperty, value); }
        }
        public IImageControlSettings Settings
        {
            get { return (IImageControlSettings)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }
        public IImageControlActions Actions
        {
            get { return (IImageControlActions)GetValue(ActionsProperty); }
            set { SetValue(ActionsProperty, value); }
        }
        public IImageControlInfoEditor ImageControlInfo
        {
            get { return (IImageControlInfoEditor)GetValue(ImageControlInfoProperty); }
            set { SetValue(ImageControlInfoProperty, value); }
        }
        public ICamera2 Camera
        {
            get { return (ICamera2)GetValue(CameraProperty); }
            set { SetValue(CameraProperty, value); }
        }
        /// <summary>
        /// The array of images is forwarded to SetSubFrames, which builds one SubFrameInfo per
        /// image on subFrameCanvas.
        /// </summary>
        public IArray<Ixsalin.Image.IImage> SubFrames
        {
            get { return (IArray<Ixsalin.Image.IImage>)GetValue(SubFramesProperty); }
            set { SetValue(SubFramesProperty, value); }
        }
        public Style ButtonStyle
        {
            get { return (Style)GetValue(ButtonStyleProperty); }
            set { SetValue(ButtonStyleProperty, value); }
        }
        public object ResizeButtonContent
        {
            get { return GetValue(ResizeButtonContentProperty); }
            set { SetValue(ResizeButtonContentProperty, value); }
        }
        public object FullScreenButtonContent
        {
            get { return GetValue(FullScreenButtonContentProperty); }
            set { SetValue(FullScreenButtonContentProperty, value); }
        }
        public object UnFullScreenButtonContent
        {
            get { return GetValue(UnFullScreenButtonContentProperty); }
            set { SetValue(UnFullScreenButtonContentProperty, value); }
        }
        public IFullScreenControl FullScreenControl
        {
            get { return (IFullScreenControl)GetValue(FullScreenControlProperty); }
            set { SetValue(FullScreenControlProperty, value); }
        }
        public object PopOutButtonContent
        {
            get { return GetValue(PopOutButtonContentProperty); }
            set { SetValue(PopOutButtonContentProperty, value); }
        }
        public IPopOutControl PopOutControl
        {
            get { return (IPopOutControl)GetValue(PopOutControlProperty); }
            set { SetValue(PopOutControlProperty, value); }
        }
        public bool ShowPixelValue
        {
            get { return (bool)GetValue(ShowPixelValueProperty); }
            set { SetValue(ShowPixelValueProperty, value); }
        }
        public bool EnableContextMenu
        {
            get { return (bool)GetValue(EnableContextMenuProperty); }
            set { SetValue(EnableContextMenuProperty, value); }
        }
        public IZoomLevelControl ZoomLevelControl
        {
            get { return (IZoomLevelControl)GetValue(ZoomLevelControlProperty); }
            set { SetValue(ZoomLevelControlProperty, value); }
        }
        public IRange ZoomRange
        {
            get { return (IRange)GetValue(ZoomRangeProperty); }
            set { SetValue(ZoomRangeProperty, value); }
        }
        public IDragBoxControl DragBoxControl
        {
            get { return (IDragBoxControl)GetValue(DragBoxControlProperty); }
            set { SetValue(DragBoxControlProperty, value); }
        }
        public bool CanDragImage
        {
            get { return (bool)GetValue(CanDragImageProperty); }
            set { SetValue(CanDragImageProperty, value); }
        }

        public ImageControlMouseMode LeftButtonMode
        {
            get
            {
                return (ImageControlMouseMode)GetValue(LeftButtonModeProperty);
            }
            set
            {
                SetValue(LeftButtonModeProperty, value);
            }
        }

        public ImageControlMouseMode RightButtonMode
        {
            get
            {
                return (ImageControlMouseMode)GetValue(RightButtonModeProperty);
            }
            set
            {
                SetValue(RightButtonModeProperty, value);
            }
        }

        public IMouseClickAction LeftCustomClick
        {
            get
            {
                return (IMouseClickAction)GetValue(LeftCustomClickProperty);
            }
            set
            {
                SetValue(LeftCustomClickProperty, value);
            }
        }

        public IMouseClickAction RightCustomClick
        {
            get
            {
                return (IMouseClickAction)GetValue(RightCustomClickProperty);
            }
            set
            {
                SetValue(RightCustomClickProperty, value);
            }
        }
        public IMouseDragAction LeftCustomDrag
        {
            get
            {
                return (IMouseDragAction)GetValue(LeftCustomDragProperty);
            }
            set
            {
                SetValue(LeftCustomDragProperty, value);
            }
        }
        public IMouseDragAction RightCustomDrag
        {
            get
            {
                return (IMouseDragAction)GetValue(RightCustomDragProperty);
            }
            set
            {
                SetValue(RightCustomDragProperty, value);
            }
        }
        public Cursor CursorReplacement
        {
            get
            {
                return (Cursor)GetValue(CursorReplacementProperty);
            }
            set
            {
                SetValue(CursorReplacementProperty, value);
            }
        }
        /// <summary>
        /// Pixel under the cursor in image coordinates, written by OnMouseMove; only the class and
        /// subclasses can set it through the read-only key.
        /// </summary>
        public Point CurrentCursorLocationPx
        {
            get { return (Point)this.GetValue(CurrentCursorLocationPxProperty); }
            protected set { this.SetValue(CurrentCursorLocationPxPropertyKey, value); }
        }

        /// <summary>
        /// Numeric value of the pixel under the cursor; it keeps its last value when the pixel
        /// description does not parse as a double.
        /// </summary>
        public double CurrentCursorValue
        {
            get { return (double)this.GetValue(CurrentCursorValueProperty); }
            protected set { this.SetValue(CurrentCursorValuePropertyKey, value); }
        }
        /// <summary>
        /// Each property is registered with RegisterAttached but read back on the control itself;
        /// every callback casts the target to DuskImageControl and does nothing for other objects.
        /// </summary>
        public static readonly DependencyProperty ImageFilterProperty =
            DependencyProperty.RegisterAttached("ImageFilter", typeof(IImageFilter),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(null, OnImageFilterChanged));
        /// <summary>
        /// The default settings object is created once at registration and shared by every control;
        /// WPF does not call OnSettingsChanged for a default value, so the settings field stays
        /// null until Settings is set, and the code falls back to fixed values such as the 1.3 zoom
        /// factor.
        /// </summary>
        public static readonly DependencyProperty SettingsProperty =
            DependencyProperty.RegisterAttached("Settings", typeof(IImageControlSettings),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(new ImageControlSettings(), OnSettingsChanged));
        /// <summary>
        /// As with Settings, the shared default is never passed to SetImageActions, so its Resize
        /// action is only wired to OnResize once Actions is set explicitly.
        /// </summary>
        public static readonly DependencyProperty ActionsProperty =
            DependencyProperty.RegisterAttached("Actions", typeof(IImageControlActions),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(new ImageControlActions(), OnActionsChanged));
        public static readonly DependencyProperty ImageControlInfoProperty =
            DependencyProperty.RegisterAttached("ImageControlInfo", typeof(IImageControlInfoEditor),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(null, OnImageControlInfoChanged));
        /// <summary>
        /// Changes of Camera run OnExposureParamsChanged, which both rewires the camera handlers
        /// and hooks ImageGenerated.
        /// </summary>
        public static readonly DependencyProperty CameraProperty =
            DependencyProperty.RegisterAttached("Camera", typeof(ICamera2),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(null, OnExposureParamsChanged));
        public static readonly DependencyProperty SubFramesProperty =
            DependencyProperty.RegisterAttached("SubFrames", typeof(IArray<IImage>),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(null, OnSubFramesChanged));
        public static readonly DependencyProperty ButtonStyleProperty =
            DependencyProperty.RegisterAttached("ButtonStyle", typeof(Style),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(null, OnButtonStyleChanged));
        public static readonly DependencyProperty ResizeButtonContentProperty =
            DependencyProperty.RegisterAttached("ResizeButtonContent", typeof(object),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata("Resize", OnResizeButtonContentChanged));
        public static readonly DependencyProperty FullScreenButtonContentProperty =
            DependencyProperty.RegisterAttached("FullScreenContent", typeof(object),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata("Full", OnFullScreenButtonContentChanged));
        public static readonly DependencyProperty UnFullScreenButtonContentProperty =
            DependencyProperty.RegisterAttached("UnFullScreenContent", typeof(object),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata("Small", OnUnFullScreenButtonContentChanged));
        public static readonly DependencyProperty FullScreenControlProperty =
            DependencyProperty.RegisterAttached("FullScreenControl", typeof(IFullScreenControl),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(null, OnFullScreenControlChanged));
        public static readonly DependencyProperty PopOutButtonContentProperty =
            DependencyProperty.RegisterAttached("PopOutButtonContent", typeof(object),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata("Pop Out", OnPopOutButtonContentChanged));
        public static readonly DependencyProperty PopOutControlProperty =
            DependencyProperty.RegisterAttached("PopOutControl", typeof(IPopOutControl),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(null, OnPopOutControlChanged));
        /// <summary>
        /// Defaults to true, but the menu only exists after OnApplyTemplate, which calls
        /// AssertContextMenu again to attach it.
        /// </summary>
        public static readonly DependencyProperty EnableContextMenuProperty =
            DependencyProperty.RegisterAttached("EnableContextMenu", typeof(bool),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(true, OnEnableContextMenuChanged));
        public static readonly DependencyProperty ShowPixelValueProperty =
            DependencyProperty.RegisterAttached("ShowPixelValue", typeof(bool),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(false, OnShowPixelValueChanged));
        public static readonly DependencyProperty ZoomLevelControlProperty =
            DependencyProperty.RegisterAttached("ZoomLevelControl", typeof(IZoomLevelControl),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(null, OnZoomLevelControlChanged));
        public static readonly DependencyProperty ZoomRangeProperty =
            DependencyProperty.RegisterAttached("ZoomRange", typeof(IRange),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(null, OnZoomRangeChanged));
        public static readonly DependencyProperty DragBoxControlProperty =
            DependencyProperty.RegisterAttached("DragBoxControl", typeof(IDragBoxControl),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(null, OnDragBoxControlChanged));
        public static readonly DependencyProperty CanDragImageProperty =
            DependencyProperty.RegisterAttached("CanDragImage", typeof(bool),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(true, OnCanDragImageChanged));

        /// <summary>
        /// The default None is never pushed to the mouse controllers because no change occurs, so
        /// they keep the ZoomBox and DragImage modes set in the constructor until a mode is set.
        /// </summary>
        public static readonly DependencyProperty LeftButtonModeProperty =
            DependencyProperty.RegisterAttached("LeftButtonMode", typeof(ImageControlMouseMode),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(ImageControlMouseMode.None, OnLeftButtonModeChanged));

        public static readonly DependencyProperty RightButtonModeProperty =
            DependencyProperty.RegisterAttached("RightButtonMode", typeof(ImageControlMouseMode),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(ImageControlMouseMode.None, OnRightButtonModeChanged));

        public static readonly DependencyProperty LeftCustomClickProperty =
            DependencyProperty.RegisterAttached("LeftCustomClick", typeof(IMouseClickAction),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(null, OnLeftCustomClickChanged));
        public static readonly DependencyProperty RightCustomClickProperty =
            DependencyProperty.RegisterAttached("RightCustomClick", typeof(IMouseClickAction),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(null, OnRightCustomClickChanged));
        public static readonly DependencyProperty LeftCustomDragProperty =
            DependencyProperty.RegisterAttached("LeftCustomDrag", typeof(IMouseDragAction),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(null, OnLeftCustomDragChanged));

        public static readonly DependencyProperty RightCustomDragProperty =
            DependencyProperty.RegisterAttached("RightCustomDrag", typeof(IMouseDragAction),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(null, OnRightCustomDragChanged));
        public static readonly DependencyProperty BackgroundBrushProperty =
            DependencyProperty.RegisterAttached("BackgroundBrush", typeof(Brush),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(null, OnBackgroundBrushChanged));
        /// <summary>
        /// No change callback: the cursor is copied onto the control in OnMouseEnter and
        /// OnMouseLeave, so a new value shows at the next enter or leave.
        /// </summary>
        public static readonly DependencyProperty CursorReplacementProperty =
            DependencyProperty.RegisterAttached("CursorReplacement", typeof(Cursor),
            typeof(DuskImageControl),
            new FrameworkPropertyMetadata(Cursors.Hand));
        /// <summary>
        /// The key stays private so only this class can write the value; the public
        /// DependencyProperty below exposes it for reading and binding.
        /// </summary>
        private static readonly DependencyPropertyKey CurrentCursorLocationPxPropertyKey =
            DependencyProperty.RegisterReadOnly("CurrentCursorLocationPx", typeof(Point),
                typeof(DuskImageControl),
                new PropertyMetadata(new Point()));
        public static readonly DependencyProperty CurrentCursorLocationPxProperty =
            CurrentCursorLocationPxPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CurrentCursorValuePropertyKey =
            DependencyProperty.RegisterReadOnly("CurrentCursorValue", typeof(double),
                typeof(DuskImageControl),
                new PropertyMetadata(0.0));
        public static readonly DependencyProperty CurrentCursorValueProperty =
            CurrentCursorValuePropertyKey.DependencyProperty;
        #endregion

        #region OnAttachedPropertyChanged
        /// <summary>
        /// Every callback in this region follows one pattern: cast the target, then call an
        /// instance method that reads the new value from the wrapper property rather than from
        /// args.
        /// </summary>
        private static void OnBackgroundBrushChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.SetBackgroundBrush(self.BackgroundBrush);
        }
        private static void OnImageFilterChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.SetImageFilter(self.ImageFilter);
        }
        private static void OnSettingsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.SetImageSettings(self.Settings);
        }
        private static void OnActionsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.SetImageActions(self.Actions);
        }
        private static void OnImageControlInfoChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.SetImageControlInfo(self.ImageControlInfo);
        }
        /// <summary>
        /// SetCamera removes the ImageGenerated handler from the old camera and stores the new one;
        /// the handler is then added here, so each camera change both unhooks and rehooks it.
        /// </summary>
        private static void OnExposureParamsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
            {
                self.SetCamera(self.Camera);
                if (self.Camera != null)
                    self.Camera.ImageGenerated.Updated += self.ImageGenerated_Updated;
            }
        }
        private static void OnSubFramesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null) 
                self.SetSubFrames(self.SubFrames);
        }
        private static void OnDrawingLayerChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertDrawingLayer();
        }
        private static void OnButtonStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertButtonStyles();
        }
        private static void OnZoomLevelControlChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertZoomLevelControl();
        }
        private static void OnZoomRangeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertZoomRange();
        }
        private static void OnResizeButtonContentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertResizeButtonContent();
        }
        private static void OnFullScreenButtonContentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertFullScreenButtonContent();
        }
        private static void OnUnFullScreenButtonContentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertUnFullScreenButtonContent();
        }
        private static void OnFullScreenControlChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertFullScreenControl();
        }
        private static void OnPopOutButtonContentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertPopOutButtonContent();
        }
        private static void OnPopOutControlChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertPopOutControl();
        }
        private static void OnEnableContextMenuChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertContextMenu();
        }
        private static void OnShowPixelValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertShowPixelValue();
        }
        private static void OnCanDragImageChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertCanDragImage();
        }
        private static void OnDragBoxControlChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertDragBoxControl();
        }
        private static void OnLeftButtonModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertButtonMode();
        }
        /// <summary>
        /// Both button mode callbacks run the same method, which pushes both modes at once.
        /// </summary>
        private static void OnRightButtonModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null)
                self.AssertButtonMode();
        }
        private static void OnLeftCustomClickChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null) 
                self.AssertLeftCustomClick();
        }
        private static void OnRightCustomClickChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null) 
                self.AssertRightCustomClick();
        }
        private static void OnLeftCustomDragChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null) 
                self.AssertLeftCustomDrag();
        }
        private static void OnRightCustomDragChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as DuskImageControl;
            if (self != null) 
                self.AssertRightCustomDrag();
        }
        #endregion

        /// <summary>
        /// Points the default style key at this type so the theme style supplies the template whose
        /// named parts OnApplyTemplate looks up.
        /// </summary>
        static DuskImageControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DuskImageControl),
                new FrameworkPropertyMetadata(typeof(DuskImageControl)));
        }

        /// <summary>
        /// The mouse controllers are built before any template exists, so dependency property
        /// callbacks that reach them work even before OnApplyTemplate.
        /// </summary>
        public DuskImageControl()
        {
            this.bitmapByteManager = new ResultArrayManagerSingle<byte>();
            // Both controllers get the same four callbacks; they differ only in mode and in which
            // mouse button feeds them.
            this.leftMouseControl = new ImageControlMouseControl(AssertNeedResize,
                ZoomIn, ZoomOut, DrawRect);
            this.leftMouseControl.Mode = ImageControlMouseMode.ZoomBox;
            this.rightMouseControl = new ImageControlMouseControl(AssertNeedResize,
                ZoomIn, ZoomOut, DrawRect);
            this.rightMouseControl.Mode = ImageControlMouseMode.DragImage;
        }

        /// <summary>
        /// Runs each time the template is applied; it looks up the parts, builds the overlays and
        /// buttons, and replays property values whose callbacks ran before the parts existed.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A new template starts unzoomed with no resize pending and the pointer not over the
            // buttons.
            this.currentZoomLevel = 1;
            this.buttons = new SimpleArray<Button>();
            this.needsResize = false;
            this.isOver = false;
            this.lastLeftClick = DateTime.Now;
            this.lastRightClick = DateTime.Now;
            // FindName with as yields null for a missing or mistyped part; stackButtons, wpfImage,
            // imageHolder and the canvases are used below without checks, so the template must
            // provide them.
            backgroundGrid = this.Template.FindName("BackgroundGrid", this) as Grid;
            wpfImage = this.Template.FindName("MainImage", this) as Image;
            imageHolder = this.Template.FindName("ImageHolder", this) as Grid;
            drawingCanvas = this.Template.FindName("MainCanvas", this) as Canvas;
            pixelText = this.Template.FindName("PixelText", this) as TextBlock;
            stackButtons = this.Template.FindName("Buttons", this) as StackPanel;

            //button fader rect
            buttonAdorner = AdornerLayer.GetAdornerLayer(stackButtons);
            // Built once and added to or removed from the button adorner layer as the mouse enters
            // and leaves the button bar.
            buttonBorderAdorner = new BorderAdorner(stackButtons, Colors.DarkRed, 1.5);

            //button show
            stackButtons.MouseEnter += StackShow;
            // Hovering the bar sets isOver, which AssertButtonVisibility uses to show or hide
            // every button.
            stackButtons.MouseLeave += StackHide;

            //button ignore click
            stackButtons.MouseDown += StackButtonsMouseClick;
            // Marking presses and moves over the button bar as handled stops them bubbling to the
            // control's own mouse handlers, so clicking a button does not start a zoom box or
            // drag.
            stackButtons.MouseUp += StackButtonsMouseClick;
            stackButtons.MouseMove += StackButtonsMouseMove;

            // Crosshairs draw on the main canvas relative to wpfImage and later receive the same
            // zoom transform as the image holder.
            crossHairs = new CrossHairsControl(drawingCanvas, wpfImage);
            // settings can still be null here because the default Settings value is never pushed
            // by a change callback.
            if (settings != null)
            {
                crossHairs.CrosshairMode = settings.CrosshairMode.Value;
            }
            // Holder size changes move the image within its parent, so the left controller's
            // offsets are recomputed.
            imageHolder.SizeChanged += OnImageHolderSizeChanged;

            // The image and each overlay canvas share one flip transform, so XFlip and YFlip
            // mirror rectangles and subframe images together with the image.
            wpfImageFlipTransform = new ScaleTransform();
            wpfImage.RenderTransform = wpfImageFlipTransform;
            wpfImage.SizeChanged += OnWPFImageSizeChanged;

            this.subFrameCanvas = this.Template.FindName("SubFrameCanvas", this) as Canvas;
            subFrameCanvas.RenderTransform = wpfImageFlipTransform;
            // SubFrames may have been set before the template, when subFrameCanvas was null and
            // SetSubFrames only stored the array; calling it again now creates the SubFrameInfo
            // items.
            SetSubFrames(this.subFrames);
            this.subFrameRectCanvas = this.Template.FindName("SubFrameRectCanvas", this) as Canvas;
            subFrameRectCanvas.RenderTransform = wpfImageFlipTransform;
            this.selectionCanvas = this.Template.FindName("SelectionCanvas", this) as Canvas;
            selectionCanvas.RenderTransform = wpfImageFlipTransform;
            // Both controllers receive the holder to transform, this control twice as owner and
            // coordinate converter, the subframe canvas and the crosshairs.
            leftMouseControl.Set(imageHolder, this, this, subFrameCanvas, crossHairs);
            rightMouseControl.Set(imageHolder, this, this, subFrameCanvas, crossHairs);

            // Add returns the added button; the buttons list is what AssertButtonVisibility and
            // AssertButtonStyles walk.
            this.resizeButton = buttons.Add(this.Template.FindName("ResizeButton", this) as Button, true);
            resizeButton.Click += OnResizeButtonClick;
            // The icon set here stays until ResizeButtonContent changes, because
            // AssertResizeButtonContent only runs from that property's change callback.
            resizeButton.Content = new Image()
            {
                Source = new BitmapImage(new Uri("pack://application:,,,/Resources/centre_up.png", UriKind.RelativeOrAbsolute))
            };
            resizeButton.Background = new SolidColorBrush(Colors.Transparent);
            this.fullScreenButton = buttons.Add(this.Template.FindName("FullScreenButton", this) as Button, true);
            // The full-screen buttons act through commands that call into fullScreenControl and do
            // nothing while it is null.
            fullScreenButton.Command = new SimpleCommand(OnFullScreenButtonPressed, true);
            fullScreenButton.Content = new Image()
            {
                Source = new BitmapImage(new Uri("pack://application:,,,/Resources/max_up.png", UriKind.RelativeOrAbsolute))
            };
            fullScreenButton.Background = new SolidColorBrush(Colors.Transparent);
            this.unFullScreenButton = buttons.Add(this.Template.FindName("UnFullScreenButton", this) as Button, true);
            unFullScreenButton.Command = new SimpleCommand(OnUnFullScreenButtonPressed, true);
            unFullScreenButton.Content = new Image()
            {
                Source = new BitmapImage(new Uri("pack://application:,,,/Resources/unmax_up.png", UriKind.RelativeOrAbsolute))
            };
            unFullScreenButton.Background = new SolidColorBrush(Colors.Transparent);
            // High quality scaling keeps the small icons smooth when the buttons are smaller or
            // larger than the bitmaps.
            RenderOptions.SetBitmapScalingMode(fullScreenButton, BitmapScalingMode.HighQuality);
            RenderOptions.SetBitmapScalingMode(unFullScreenButton, BitmapScalingMode.HighQuality);
            RenderOptions.SetBitmapScalingMode(resizeButton, BitmapScalingMode.HighQuality);
            // These calls replay property values that arrived before the buttons existed and set
            // the first button visibility from isOver, which is false here.
            this.AssertButtonStyles();
            this.AssertPopOutButtonContent();
            this.AssertFullScreenButtons();
            this.AssertPopOutButton();
            this.AssertButtonVisibility();
            this.AssertImageFilterDisplayInfo();

            //zoom rects
            this.zoomBoxRectangle = new Rectangle();
            // One dashed zoom box is shared by both mouse controllers; it starts hidden and the
            // controllers show, size and hide it during a drag.
            this.zoomBoxRectangle.Stroke = Brushes.OrangeRed;
            this.zoomBoxRectangle.StrokeThickness = 2;
            this.zoomBoxRectangle.StrokeDashArray = new DoubleCollection(new double[] { 2, 2 });
            this.zoomBoxRectangle.Visibility = Visibility.Hidden;
            if (drawingCanvas != null)
            {
                drawingCanvas.Children.Add(zoomBoxRectangle);
            }
            leftMouseControl.SetZoomBoxRect(zoomBoxRectangle);
            rightMouseControl.SetZoomBoxRect(zoomBoxRectangle);

            // Rectangle that mirrors the external drag box; it lives on selectionCanvas, whose
            // size AssertWPFSize keeps equal to the image.
            this.selectRectangle = new Rectangle();
            this.selectRectangle.Stroke = Brushes.Blue;
            this.selectRectangle.StrokeThickness = 1.5;
            this.selectRectangle.StrokeDashArray = new DoubleCollection(new double[] { 1, 1 });
            this.selectRectangle.Visibility = Visibility.Hidden;
            if (selectionCanvas != null)
            {
                selectionCanvas.Children.Add(selectRectangle);
            }
            // Called again now that selectRectangle exists, because an earlier call from the
            // property callback returned before subscribing.
            AssertDragBoxControl();
            // Initial pass of the size, quality, flip and offset assertions; each returns early
            // while its inputs are missing.
            AssertSize();
            AssertQuality();
            AssertImageDirection();
            AssertOffsets();

            // Removing each handler before adding it keeps one subscription per event when the
            // template is applied more than once.
            this.MouseLeftButtonDown -= OnMouseLeftButtonDown;
            this.MouseLeftButtonDown += OnMouseLeftButtonDown;
            this.MouseLeftButtonUp -= OnMouseLeftButtonUp;
            this.MouseLeftButtonUp += OnMouseLeftButtonUp;
            this.MouseRightButtonDown -= OnMouseRightButtonDown;
            this.MouseRightButtonDown += OnMouseRightButtonDown;
            this.MouseRightButtonUp -= OnMouseRightButtonUp;
            this.MouseRightButtonUp += OnMouseRightButtonUp;
            this.MouseEnter -= OnMouseEnter;
            this.MouseEnter += OnMouseEnter;
            this.MouseLeave -= OnMouseLeave;
            this.MouseLeave += OnMouseLeave;
            this.MouseMove -= OnMouseMove;
            this.MouseMove += OnMouseMove;
            this.MouseWheel -= OnMouseWheel;
            this.MouseWheel += OnMouseWheel;

            this.SizeChanged -= OnSizeChanged;
            this.SizeChanged += OnSizeChanged;

            // The menu holds a single Copy item that runs CopyImage; AssertContextMenu attaches it
            // only while EnableContextMenu is true.
            contextMenu = new System.Windows.Controls.ContextMenu();
            contextMenu.Items.Add(new System.Windows.Controls.MenuItem()
            {
                Header = "Copy",
                Command = new SimpleCommand(CopyImage, true),
                InputGestureText = "Ctrl+C",
            });
            AssertContextMenu();

            // SetCamera hooks IsConnected only after wpfImage exists, so a camera set before the
            // template is hooked here instead.
            if (this.camera != null)
                this.camera.Connection.IsConnected.Updated += IsConnected_Updated;
        }

        /// <summary>
        /// When the camera connects and nothing is shown yet, it fills wpfImage with a placeholder
        /// bitmap sized to the camera subframe so the border and layout appear before the first
        /// image.
        /// </summary>
        private void IsConnected_Updated()
        {
            if (camera.Connection.IsConnected.Value && wpfImage.Source == null)
            {
                //create a palette with 1 colour (dark grey)
                Int32 subframeWidth = this.camera.Subframe.Width.Value.Value;
                Int32 subframeHeight = this.camera.Subframe.Height.Value.Value;
                Int32 stride = subframeWidth * 3;
                // The buffer is left all zero, so every pixel takes palette entry 0, the single
                // dark grey colour.
                Byte[] pixels = new Byte[subframeHeight * stride];
                BitmapPalette myPalette = new BitmapPalette(new List<Color>() { Color.FromRgb(0x20, 0x20, 0x20) });
                //create a bitmapsource (unlocked)
                wpfImage.Source = BitmapSource.Create(
                    subframeWidth,
                    subframeHeight,
                    96,
                    96,
                    PixelFormats.Indexed1,myPalette,
                    pixels,
                    stride);
                // Any previous border adorner is removed before a new one is added so borders do
                // not pile up on the image.
                this.imageAdorner = AdornerLayer.GetAdornerLayer(wpfImage);
                //remove border image adorners and replace with new one
                if (this.imageBorderAdorner != null)
                {
                    imageAdorner.Remove(imageBorderAdorner);
                }
                imageBorderAdorner = new BorderAdorner(wpfImage, 
                    Colors.Red, 1.5);
                imageAdorner.Add(imageBorderAdorner);
            }
        }

        /// <summary>
        /// Showing the bar adds the red border adorner; the buttons then follow isOver in
        /// AssertButtonVisibility.
        /// </summary>
        private void StackShow(object sender, MouseEventArgs e)
        {
            this.isOver = true;
            this.buttonAdorner.Add(buttonBorderAdorner);
            this.AssertButtonVisibility();
        }

        private void StackHide(object sender, MouseEventArgs e)
        {
            this.isOver = false;
            this.buttonAdorner.Remove(buttonBorderAdorner);
            this.AssertButtonVisibility();
        }

        /// <summary>
        /// Applies the scaling mode to the main image and to any subframe overlay image; without
        /// settings neither changes.
        /// </summary>
        private void AssertQuality()
        {
            if (settings == null) return;
            this.AssertQuality(wpfImage);
            this.AssertQuality(subImage);
        }

        private void AssertQuality(Image image)
        {
            if (image == null) return;
            // RawPixels shows hard pixel edges, BlendPixels smooths them; any other value leaves
            // the current scaling mode as it is.
            switch (settings.Quality.Value)
            {
                case ImageQualityType.RawPixels:
                    RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.NearestNeighbor);
                    break;
                case ImageQualityType.BlendPixels:
                    RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.LowQuality);
                    break;
            }
        }

        private void AssertDrawingLayer()
        {

        }

        /// <summary>
        /// A scale of -1 mirrors the image and overlays about the centre that AssertWPFSize sets on
        /// the same transform.
        /// </summary>
        private void AssertImageDirection()
        {
            if (wpfImage == null) return;
            if (settings == null) return;
            wpfImageFlipTransform.ScaleX = settings.XFlip.Value ? -1 : 1;
            wpfImageFlipTransform.ScaleY = settings.YFlip.Value ? -1 : 1;
        }

        /// <summary>
        /// Runs when the camera reports a new image: if a subframe rectangle exists it marks the
        /// next bitmap as a subframe image and snapshots the rectangle's position for drawing it;
        /// otherwise it clears the mark.
        /// </summary>
        private void ImageGenerated_Updated(IRawImage t)
        {
            if (oldRect != null)
            {
                this.isSubFrameImage = true;
                this.subframeDrawPoint = new Point(oldPoint.X, oldPoint.Y);
                return;
            }
            this.isSubFrameImage = false;
        }


        #region Mouse Control
        /// <summary>
        /// Pushes both button modes to the controllers; any left mode other than DragImage also
        /// clears the drawn subframe rectangle and tells the camera to use the full frame.
        /// </summary>
        void AssertButtonMode()
        {
            leftMouseControl.Mode = this.LeftButtonMode;
            rightMouseControl.Mode = this.RightButtonMode;
            if(leftMouseControl.Mode != ImageControlMouseMode.DragImage)
            {
                if (this.subFrameRectCanvas != null && oldRect != null)
                {
                    this.subFrameRectCanvas.Children.Clear();
                }
                if (this.camera != null)
                    this.camera.SetFullFrame();
            }
        }
        /// <summary>
        /// The four custom click and drag actions are handed straight to the matching controller,
        /// which decides when to call them.
        /// </summary>
        void AssertLeftCustomClick()
        {
            leftMouseControl.CustomClick = this.LeftCustomClick;
        }
        void AssertRightCustomClick()
        {
            rightMouseControl.CustomClick = this.RightCustomClick;
        }
        void AssertLeftCustomDrag()
        {
            leftMouseControl.CustomDrag = this.LeftCustomDrag;
        }
        void AssertRightCustomDrag()
        {
            rightMouseControl.CustomDrag = this.RightCustomDrag;
        }

        /// <summary>
        /// Before each left press the left controller's mode is chosen from the press position:
        /// inside the active subframe rectangle it moves the subframe, elsewhere it draws a zoom
        /// box.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The press is measured in subFrameCanvas coordinates, which pass through the same
            // flip transform as the overlay holding the rectangle.
            var leftPt = e.GetPosition(subFrameCanvas);
            if (oldRect != null)
            {
                // Rectangle of the active subframe from its clamped top-left and size; for example
                // oldPoint (100, 50) with a 40 by 30 rectangle covers 100–140 across and 50–80
                // down.
                Rect rect = new Rect(oldPoint.X, oldPoint.Y, oldRect.Width, oldRect.Height);
                if (rect.Contains(leftPt))
                {
                    // The controller receives the rectangle and its position so the drag starts
                    // from where the subframe currently sits.
                    leftMouseControl.SetSubframeDrag(oldPoint, oldRect);
                    leftMouseControl.Mode = ImageControlMouseMode.SubFrameMove;
                }
                else
                {
                    leftMouseControl.Mode = ImageControlMouseMode.ZoomBox;
                }
            }
            else
            {
                leftMouseControl.Mode = ImageControlMouseMode.ZoomBox;
            }
            
            leftMouseControl.OnMouseDown(e);
        }
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            leftMouseControl.OnMouseUp(e);
        }
        /// <summary>
        /// Shared by the button bar's MouseDown and MouseUp handlers.
        /// </summary>
        private void StackButtonsMouseClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        private void StackButtonsMouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// A right press directly on the background grid, outside the image, drops the subframe and
        /// returns the camera to full frame; presses elsewhere go to the right controller.
        /// </summary>
        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (mouseIsDown)
            {
                return;
            }
            if ((DependencyObject)System.Windows.Input.Mouse.DirectlyOver == backgroundGrid)
            {
                oldRect = null;
                this.subFrameRectCanvas.Children.Clear();
                camera.SetFullFrame();
                return;
            }
            rightMouseControl.OnMouseDown(e);
        }
        /// <summary>
        /// Right releases over the background grid are skipped, matching the press handler, which
        /// never forwarded those presses.
        /// </summary>
        private void OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if ((DependencyObject)System.Windows.Input.Mouse.DirectlyOver != backgroundGrid)
            {
                rightMouseControl.OnMouseUp(e);
            }
        }
        /// <summary>
        /// Forwards drags to the controller of the held button, then, when an image is present,
        /// maps the cursor to an image pixel and publishes its location and value.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // The left button is checked first, so with both buttons held only the left controller
            // sees the move.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                leftMouseControl.OnMouseMove(e);
            }
            else if (e.RightButton == MouseButtonState.Pressed 
                    && (DependencyObject)System.Windows.Input.Mouse.DirectlyOver != backgroundGrid)
            {
                rightMouseControl.OnMouseMove(e);
            }
            // Without an image the pixel size is unknown, so no location or value is published.
            if (!hasImage) return;
            var pt = e.GetPosition(wpfImage);

            //ignore pixels outside of the image
            if (pt.X < 0 || pt.X >= wpfImage.ActualWidth) return;
            if (pt.Y < 0 || pt.Y >= wpfImage.ActualHeight) return;
            // Display position scales to image pixels and truncates; for example with imageWidth
            // 1000 and ActualWidth 400, pt.X 123 gives 1000 × 0.3075 = 307.5, so pixel 307.
            int x = (int)(imageWidth * (pt.X / wpfImage.ActualWidth));
            int y = (int)(imageHeight * (pt.Y / wpfImage.ActualHeight));
            // Moves that stay inside the same image pixel leave the location, value and text
            // untouched.
            if (this.xPixel == x && this.yPixel == y) return;
            this.xPixel = x;
            this.yPixel = y;
            this.CurrentCursorLocationPx = new Point(this.xPixel, this.yPixel);
            // The description is read from the latest pre-filtered image, so the value is the
            // unfiltered pixel rather than the displayed colour.
            string value = imageFilter.PreFilterImage.PerformOnLatest(GetDescription, x, y);
            double dblValue;
            // Descriptions that are not a plain number leave CurrentCursorValue at its previous
            // value, while the text still shows the raw description.
            if (double.TryParse(value, out dblValue))
                this.CurrentCursorValue = dblValue;
            if (this.ShowPixelValue)
            {
                pixelText.Text = string.Format("({0},{1}) = {2}", x, y, value);
            }
        }
        /// <summary>
        /// Adapter that lets PerformOnLatest call GetPixelDescription on the image it holds.
        /// </summary>
        private string GetDescription(IPreFilteredImage image, int x, int y)
        {
            return image.Image.GetPixelDescription(x, y);
        }
        /// <summary>
        /// Zooms about the cursor position measured in imageHolder coordinates, so the point under
        /// the cursor stays where it is.
        /// </summary>
        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            Point screenPoint = e.GetPosition(this.imageHolder);
            double scale = 1.3;
            if (settings != null)
            {
                scale = settings.ZoomValue.Value;
            }
            // A positive delta zooms in; zero or negative zooms out.
            if (e.Delta > 0)
                this.ZoomIn(screenPoint, scale);
            else
                this.ZoomOut(screenPoint, scale);
            // The filter is told the new display size so it can work at the zoomed resolution.
            AssertImageFilterDisplayInfo();
        }
        /// <summary>
        /// Multiplies the zoom level by dScale, clamps it to the zoom range and applies the
        /// effective factor to the holder's render transform about screenPoint.
        /// </summary>
        private void ZoomIn(Point screenPoint, double dScale)
        {
            double oldZoomLevel = currentZoomLevel;
            currentZoomLevel *= dScale;
            // When the range clamps, only the factor that reaches the clamped level is applied;
            // for example with level 1, factor 1.3 and a maximum of 1.2, the level becomes 1.2 and
            // the transform scales by 1.2 / 1 = 1.2.
            if(zoomRange != null && ValidateZoomLevel())
            {
                //zoom level was corrected: scale only to the corrected level
                dScale = currentZoomLevel / oldZoomLevel;
            }
            // The zoom control is updated after currentZoomLevel, so if that write calls back into
            // OnZoomLevelChanged the levels already match and it returns without scaling again.
            if(zoomLevelControl != null)
            {
                zoomLevelControl.Level.Value = currentZoomLevel;
            }
            // ScaleAtPrepend scales about screenPoint in the holder's own coordinates before the
            // existing transform, so earlier zooms and pans are kept.
            var matrix = this.imageHolder.RenderTransform.Value;
            matrix.ScaleAtPrepend(dScale, dScale, screenPoint.X, screenPoint.Y);
            var matrixTransform = new MatrixTransform(matrix);
            this.imageHolder.RenderTransform = matrixTransform;
            this.crossHairs.SetTransform(matrixTransform);
            // Any transform other than the identity makes the resize button appear.
            this.AssertNeedResize();
        }
        /// <summary>
        /// Divides the zoom level by dScale, clamps it to the zoom range, and scales the holder by
        /// the inverse factor about screenPoint.
        /// </summary>
        private void ZoomOut(Point screenPoint, double dScale)
        {
            double oldZoomLevel = currentZoomLevel;
            currentZoomLevel /= dScale;
            // For example with level 1, factor 1.3 and a minimum of 0.9, the level falls to 0.769,
            // is clamped to 0.9, dScale becomes 1 / 0.9 = 1.111, and the transform scales by 1 /
            // 1.111 = 0.9.
            if( zoomRange != null && ValidateZoomLevel() )
            {
                //zoom level was corrected: scale only to the corrected level
                dScale = oldZoomLevel / currentZoomLevel;
            }
            if(zoomLevelControl != null)
            {
                zoomLevelControl.Level.Value = currentZoomLevel;
            }
            var matrix = this.imageHolder.RenderTransform.Value;
            matrix.ScaleAtPrepend(1.0 / dScale, 1.0 / dScale, screenPoint.X, screenPoint.Y);
            var matrixTransform = new MatrixTransform(matrix);
            this.imageHolder.RenderTransform = matrixTransform;
            this.crossHairs.SetTransform(matrixTransform);

            this.AssertNeedResize();
        }

        /// <summary>
        /// Clamps currentZoomLevel into zoomRange and returns true only when the value had to
        /// change, which tells the zoom methods to recompute their factor.
        /// </summary>
        private bool ValidateZoomLevel()
        {
            if(zoomRange == null)
            {
                return false;
            }
            double oldZoom = currentZoomLevel;
            if(currentZoomLevel < zoomRange.Min)
            {
                currentZoomLevel = zoomRange.Min;
            }
            else if (currentZoomLevel > zoomRange.Max)
            {
                currentZoomLevel = zoomRange.Max;
            }
            return oldZoom != currentZoomLevel;
        }

        /// <summary>
        /// Applies the replacement cursor; it is also the point at which a changed
        /// CursorReplacement becomes visible.
        /// </summary>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = this.CursorReplacement;
        }
        /// <summary>
        /// Leaving the control clears the pixel readout so a stale value does not stay on screen.
        /// </summary>
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = this.CursorReplacement;
            this.mouseIsDown = false;
            this.pixelText.Text = "";
        }
        #endregion
        /// <summary>
        /// Sets needsResize once the holder transform differs from the identity in any offset or
        /// matrix entry, and then shows the resize button; the flag stays set until OnResize clears
        /// it.
        /// </summary>
        private void AssertNeedResize()
        {
            if (needsResize == true) 
                return;
            var matrix = this.imageHolder.RenderTransform.Value;
            // Each entry is compared with its identity value: offsets and the off-diagonal terms
            // must be 0 and the scale terms 1.
            if (matrix.OffsetX != 0) this.needsResize = true;
            else if (matrix.OffsetY != 0) this.needsResize = true;
            else if (matrix.M11 != 1) this.needsResize = true;
            else if (matrix.M12 != 0) this.needsResize = true;
            else if (matrix.M21 != 0) this.needsResize = true;
            else if (matrix.M22 != 1) this.needsResize = true;
            if (this.needsResize)
            {
                this.resizeButton.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Shows every button while the pointer is over the bar and hides them otherwise, then
        /// applies per-button rules on top.
        /// </summary>
        private void AssertButtonVisibility()
        {
            Visibility visibility = this.isOver ? Visibility.Visible : Visibility.Hidden;

            //assert buttons
            foreach (var button in this.buttons)
            {
                button.Visibility = visibility;
            }
            // The resize button stays hidden while nothing is zoomed or panned, even when the bar
            // is hovered.
            if (!this.needsResize)
            {
                this.resizeButton.Visibility = Visibility.Hidden;
            }
            // While hovered, the full-screen buttons are narrowed to the one that matches the
            // current full-screen state.
            if (this.isOver)
            {
                this.AssertFullScreenButtons();
                this.AssertPopOutButton();
            }
        }
        /// <summary>
        /// The brush is stored as well as applied, and applied only once the background grid
        /// exists.
        /// </summary>
        private void SetBackgroundBrush(Brush brush)
        {
            this.backgroundGridBrush = brush;
            if (backgroundGrid == null) return;
            this.backgroundGrid.Background = brush;
        }
        /// <summary>
        /// Moves the bitmap handler from the old filter to the new one, swaps the pre-filter
        /// handler, then redraws at once so the new filter's current bitmap shows without waiting
        /// for an update.
        /// </summary>
        private void SetImageFilter(IImageFilter value)
        {
            SmartHandler.Replace(imageFilter, value, OnBitmapUpdated,
                i => i.Bitmap);
            // imageFilter still holds the old filter here, so this removes the old subscription
            // before the field is replaced.
            if(imageFilter != null)
            {
                imageFilter.PreFilterImage.Updated -= PreFilterImage_Updated;
            }
            this.imageFilter = value;
            if (imageFilter != null)
            {
                imageFilter.PreFilterImage.Updated += PreFilterImage_Updated;
            }
            this.OnBitmapUpdated();
            this.AssertImageFilterDisplayInfo();
        }

        /// <summary>
        /// Gives both controllers the latest pre-filtered image and caches its size, which every
        /// display to image conversion divides by.
        /// </summary>
        private void PreFilterImage_Updated(IPreFilteredImage t)
        {
            leftMouseControl.SetImage(t.Image);
            rightMouseControl.SetImage(t.Image);
            if(t.Image == null)
            {
                hasImage = false;
            }
            else
            {
                hasImage = true;
                imageWidth = t.Image.Width();
                imageHeight = t.Image.Height();
            }
        }

        /// <summary>
        /// Tells the filter the on-screen size of the image, zoom included; for example a 400 by
        /// 300 image at zoom 1.69 is reported as 676 by 507.
        /// </summary>
        private void AssertImageFilterDisplayInfo()
        {
            if (imageFilter == null) return;
            if (wpfImage == null) return;
            imageFilter.Filters.DisplayInfo.DisplaySize.Value =
                new IxsalinSize(currentZoomLevel * wpfImage.ActualWidth,
                    currentZoomLevel * wpfImage.ActualHeight);
        }

        /// <summary>
        /// Each Replace moves one handler from the old settings value to the new one, so later
        /// changes of flip, quality or crosshair mode are applied as they happen.
        /// </summary>
        private void SetImageSettings(IImageControlSettings value)
        {
            SmartHandler.Replace(settings, value, AssertImageDirection,
                i => i.XFlip);
            SmartHandler.Replace(settings, value, AssertImageDirection,
                i => i.YFlip);
            SmartHandler.Replace(settings, value, AssertQuality,
                i => i.Quality);
            SmartHandler.Replace(settings, value, AssertShowCrossHairs,
                i => i.CrosshairMode);
            // The field is assigned only after the handlers have moved, then all three assertions
            // run once so the new settings take effect at once.
            this.settings = value;
            this.AssertImageDirection();
            this.AssertQuality();
            this.AssertShowCrossHairs();
        }
        /// <summary>
        /// The Resize action of the new actions object is wired to OnResize, which resets the zoom
        /// and pan.
        /// </summary>
        private void SetImageActions(IImageControlActions value)
        {
            SmartAction.Replace(actions, value, OnResize,
                i => i.Resize);
            this.actions = value;
        }
        private void SetImageControlInfo(IImageControlInfoEditor value)
        {
            this.imageControlInfo = value;
            this.AssertImageControlInfo();
        }
        /// <summary>
        /// Reports the current display size of the image; it does nothing until both an info editor
        /// and the image exist.
        /// </summary>
        private void AssertImageControlInfo()
        {
            if (this.imageControlInfo == null) return;
            if (this.wpfImage == null) return;
            this.imageControlInfo.SetSize(new IxsalinSize(wpfImage.ActualWidth, wpfImage.ActualHeight));
        }
        /// <summary>
        /// Removes the three handlers from the old camera, stores the new one, and hooks its
        /// full-frame action; the connection handler is added only once wpfImage exists, otherwise
        /// OnApplyTemplate adds it.
        /// </summary>
        private void SetCamera(ICamera2 value)
        {
            if (this.camera != null)
            {
                this.camera.Subframe.SetFullFrame.Invoked -= OnSubframeFullFrame;
                this.camera.ImageGenerated.Updated -= ImageGenerated_Updated;
                this.camera.Connection.IsConnected.Updated -= IsConnected_Updated;
            }
            this.camera = value;
            if (this.camera == null) return;
            this.camera.Subframe.SetFullFrame.Invoked += OnSubframeFullFrame;
            if (this.wpfImage != null)
                this.camera.Connection.IsConnected.Updated += IsConnected_Updated;
        }

        /// <summary>
        /// When the camera reports full frame, the stored subframe rectangle is dropped and its
        /// overlay cleared.
        /// </summary>
        private void OnSubframeFullFrame()
        {
            if (this.camera.Subframe.IsFullFrame.Value)
            {
                this.oldRect = null;
                this.subFrameRectCanvas.Children.Clear();
            }

        }

        /// <summary>
        /// Clamps the rectangle inside the displayed image, shows it as the only child of the
        /// subframe overlay, remembers it as the active subframe, and sends the matching region in
        /// camera pixels to the camera.
        /// </summary>
        private void DrawRect(Point pt, Rectangle rect)
        {
            // A rectangle under 5 display units on either side counts as a click rather than a
            // box, and resets the camera to full frame.
            if (rect.Width < 5 || rect.Height < 5)
            {
                //clear
                this.oldRect = null;
                this.subFrameRectCanvas.Children.Clear();
                this.camera.SetFullFrame();
                DebugReporter.WriteMessage("Subframe reset in draw rect");
                return;
            }
            // Camera pixels per display unit; for example 2000 camera pixels across an image 500
            // units wide gives deltaX 4.
            double deltaX = this.camera.NmrPixelsX.Value / this.wpfImage.ActualWidth;
            double deltaY = this.camera.NmrPixelsY.Value / this.wpfImage.ActualHeight;
            // The point is pulled inside the image so the whole rectangle fits: negative values
            // become 0 and values past the far edge become the image size minus the rectangle
            // size.
            if (pt.X < 0)
            {
                pt.X = 0;
            }
            if (pt.Y < 0)
            {
                pt.Y = 0;
            }
            if(pt.X >= wpfImage.ActualWidth - rect.Width)
            {
                pt.X = wpfImage.ActualWidth - rect.Width;
            }
            if (pt.Y > wpfImage.ActualHeight - rect.Height)
            {
                pt.Y = wpfImage.ActualHeight - rect.Height;
            }
            Canvas.SetLeft(rect, pt.X);
            Canvas.SetTop(rect, pt.Y);
            // The overlay is cleared before adding so only the current rectangle is drawn.
            if (this.oldRect != null)
            {
                this.subFrameRectCanvas.Children.Clear();
            }
            this.subFrameRectCanvas.Children.Add(rect);
            this.oldRect = rect;
            oldPoint = pt; 
            // A second rectangle with the same size and position is kept in currentRect for sizing
            // WritableBitmap subframe images.
            this.currentRect = new Rectangle() { Width = rect.Width, Height = rect.Height };
            Canvas.SetLeft(currentRect, pt.X); Canvas.SetTop(currentRect, pt.Y);
            // Display values become camera pixels by truncating products; with deltaX 4, a
            // rectangle at x 100 and 50 wide becomes a subframe at 400 that is 200 pixels wide.
            if (this.oldRect.Width != 0 || this.oldRect.Height != 0)
            {
                SetSubframe((int)(this.oldPoint.X * deltaX), (int)(this.oldPoint.Y * deltaY),
                    (int)(this.oldRect.Width * deltaX), (int)(this.oldRect.Height * deltaY));
            }
        }

        private void SetSubframe(int x, int y, int w, int h)
        {
            this.camera.SetSubFrame(x, y, w, h);
        }

        /// <summary>
        /// Turns the filter's current bitmap into a WPF image source and shows it either as the
        /// main image or, while a subframe capture is marked, as an overlay image over the subframe
        /// rectangle.
        /// </summary>
        private void OnBitmapUpdated()
        {
            // The whole conversion runs inside a timed section so its cost is recorded under the
            // named performance section.
            Ixsalin.Core.Performance.App.TimeAction(IxsalinImagePerformanceSections.DuskImageControlBitmapSourceConversion, () =>
            {
                if (wpfImage == null) return;
                // With no filter or no bitmap the image source is cleared and nothing else
                // changes.
                var bitmap = this.imageFilter == null ? null : this.imageFilter.Bitmap.Value;
                if (bitmap == null)
                {
                    wpfImage.Source = null;
                    return;
                }
                switch (bitmap.Type)
                {
                    case BitmapType.Standard:
                        {
                            // Standard bitmaps arrive as encoded bytes that BitmapImage decodes.
                            var bytes = bitmap.GetBitmapAs<BitmapCreator>();
                            BitmapImage image = new BitmapImage();
                            using (var stream = new MemoryStream(bytes.Bytes))
                            {
                                image.BeginInit();
                                // OnLoad decodes the whole stream during EndInit, so the image
                                // stays valid after the using block disposes the stream.
                                image.CacheOption = BitmapCacheOption.OnLoad;
                                image.StreamSource = stream;
                                image.EndInit();
                            }
                            // A subframe capture hides the main image and draws a new overlay
                            // image at the rectangle's position and size instead.
                            if (this.isSubFrameImage)
                            {
                                this.wpfImage.Visibility = Visibility.Hidden;
                                if(this.subImage != null)
                                {
                                    this.subFrameCanvas.Children.Remove(this.subImage);
                                }
                                this.subImage = new Image();
                                // Inserting at index 0 puts the overlay below the other children
                                // of the subframe canvas.
                                this.subFrameCanvas.Children.Insert(0, subImage);
                                Canvas.SetLeft(subImage, this.oldPoint.X);
                                Canvas.SetTop(subImage, this.oldPoint.Y);
                                this.subImage.Source = image;
                                this.subImage.Width = this.oldRect.Width;
                                this.subImage.Height = this.oldRect.Height;
                                // Reapplies the scaling mode so the new overlay image uses the
                                // selected quality.
                                this.AssertQuality();
                                return;
                            }
                            // A full-frame image removes any overlay left from an earlier subframe
                            // capture and shows the main image again.
                            if (this.subImage != null)
                            {
                                this.subFrameCanvas.Children.Remove(this.subImage);
                            }
                            if (this.wpfImage.IsVisible == false)
                            {
                                this.wpfImage.Visibility = Visibility.Visible;
                            }
                            this.wpfImage.Source = image;
                            // The border adorner is replaced on every update so the image carries
                            // exactly one border.
                            this.imageAdorner = AdornerLayer.GetAdornerLayer(wpfImage);
                            if (this.imageBorderAdorner != null)
                            {
                                imageAdorner.Remove(imageBorderAdorner);
                            }
                            this.imageBorderAdorner = new BorderAdorner(wpfImage, Colors.Red, 1.5);
                            imageAdorner.Add(imageBorderAdorner);
                            break;
                        }
                    case BitmapType.WritableBitmap:
                        {
                            // Writable bitmaps are used as the image source directly, without
                            // decoding.
                            var image = bitmap.GetBitmapAs<WriteableBitmap>();
                            if (this.isSubFrameImage)
                            {
                                this.wpfImage.Visibility = Visibility.Hidden;
                                if (this.subImage != null)
                                {
                                    this.subFrameCanvas.Children.Remove(this.subImage);
                                }
                                this.subImage = new Image();
                                this.subFrameCanvas.Children.Insert(0, subImage);
                                // This branch places the overlay at the position snapped when the
                                // image was generated and sizes it from currentRect.
                                Canvas.SetLeft(subImage, this.subframeDrawPoint.X);
                                Canvas.SetTop(subImage, this.subframeDrawPoint.Y);
                                this.subImage.Source = image;
                                this.subImage.Width = this.currentRect.Width;
                                this.subImage.Height = this.currentRect.Height;
                                this.AssertQuality();
                                return;
                            }
                            if (this.subImage != null)
                            {
                                this.subFrameCanvas.Children.Remove(this.subImage);
                            }
                            if (this.wpfImage.IsVisible == false)
                            {
                                this.wpfImage.Visibility = Visibility.Visible;
                            }
                            this.wpfImage.Source = image;
                            this.imageAdorner = AdornerLayer.GetAdornerLayer(wpfImage);
                            if (this.imageBorderAdorner != null)
                            {
                                imageAdorner.Remove(imageBorderAdorner);
                            }
                            this.imageBorderAdorner = new BorderAdorner(wpfImage, Colors.Red, 1.5);
                            imageAdorner.Add(imageBorderAdorner);
                            break;
                        }
                }
            });
        }

        private void OnResizeButtonClick(object sender, RoutedEventArgs e)
        {
            OnResize();
        }

        /// <summary>
        /// Puts the holder transform back to the identity, resets the zoom level to 1 and hides the
        /// resize button; the crosshairs receive the same reset transform.
        /// </summary>
        private void OnResize()
        {
            this.currentZoomLevel = 1;
            var matrix = this.imageHolder.RenderTransform.Value;
            matrix.OffsetX = 0;
            matrix.OffsetY = 0;
            matrix.M11 = 1;
            matrix.M12 = 0;
            matrix.M21 = 0;
            matrix.M22 = 1;
            var matrixTransform = new MatrixTransform(matrix);
            this.imageHolder.RenderTransform = matrixTransform;
            this.crossHairs.SetTransform(matrixTransform);
            this.needsResize = false;
            this.resizeButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Control size changes reset the flip centre and selection canvas size through AssertSize.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.AssertSize();
        }

        private void AssertSize()
        {
            if (wpfImage == null) return;
            AssertWPFSize();
        }

        private void OnImageHolderSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.AssertOffsets();
        }

        /// <summary>
        /// Gives the left controller the image's top-left within its parent and the display units
        /// per image pixel; for example a 400 unit wide display of a 1000 pixel image gives an x
        /// ratio of 0.4.
        /// </summary>
        private void AssertOffsets()
        {
            if (hasImage == false) return;
            var xImageRatio = wpfImage.ActualWidth / imageWidth;
            var yImageRatio = wpfImage.ActualHeight / imageHeight;
            var parentElement = VisualTreeHelper.GetParent(wpfImage) as UIElement;
            var imageTopLeft = wpfImage.TranslatePoint(new Point(), parentElement);
            // Only the left controller receives offsets.
            leftMouseControl.UpdateOffset(new Ixsalin.Core.Point2D(imageTopLeft.X, imageTopLeft.Y),
                new Ixsalin.Core.Point2D(xImageRatio, yImageRatio));

        }

        /// <summary>
        /// Records the old and new image sizes before the assertions run, because ScaleSubframe
        /// reads them to resize the subframe rectangle.
        /// </summary>
        private void OnWPFImageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.previous = e.PreviousSize;
            this.now = e.NewSize;
            this.AssertOffsets();
            this.AssertWPFSize();
            this.AssertImageControlInfo();
            this.ScaleSubframe();
        }

        /// <summary>
        /// Scales the active subframe rectangle and its position by the smaller of the width and
        /// height ratios, then redraws it, which also resends the region to the camera.
        /// </summary>
        private void ScaleSubframe()
        {
            if (this.oldRect != null)
            {
                // For example a change from 400 by 300 to 600 by 450 gives ratios 1.5 and 1.5, so
                // a rectangle at (100, 50) sized 40 by 30 becomes (150, 75) sized 60 by 45.
                this.diff = new Size(now.Width / previous.Width, now.Height / previous.Height);
                double scaling = Math.Min(diff.Width, diff.Height);
                this.oldPoint.X *= scaling;
                this.oldPoint.Y *= scaling;
                this.oldRect.Width *= scaling;
                this.oldRect.Height *= scaling;
                this.DrawRect(oldPoint, oldRect);
            }
        }

        /// <summary>
        /// When the image size changes, we need to modify the transformation so that the images
        /// are correctly flipped about their centre. 
        /// </summary>
        private void AssertWPFSize()
        {
            if (wpfImage == null) return;
            wpfImageFlipTransform.CenterX = 0.5 * wpfImage.ActualWidth;
            wpfImageFlipTransform.CenterY = 0.5 * wpfImage.ActualHeight;
            // The selection canvas matches the image size so drag box coordinates line up with
            // image display coordinates.
            selectionCanvas.Width = wpfImage.ActualWidth;
            selectionCanvas.Height = wpfImage.ActualHeight;
            // compute rough gcd
            double gcd = 4644 / wpfImage.ActualWidth;
            double diff = gcd - (int)gcd;
            Equation.KeepLowest(ref diff, 1 - diff);
            double dConst = 1.0 / diff;
            double roundVal = ((int)gcd) * dConst;
            DebugReporter.WriteMessage(string.Format("WPFImageSize: {0} {1} {2:f2} {3:f2} {4:f2} {5:f2}",
                wpfImage.ActualWidth, wpfImage.ActualHeight, gcd, diff, dConst, roundVal));
            // A new image size changes the display size reported to the filter.
            AssertImageFilterDisplayInfo();
        }
        #region Assert Properties

        /// <summary>
        /// Applies ButtonStyle to every button in the list; before the template the list is null
        /// and nothing happens.
        /// </summary>
        private void AssertButtonStyles()
        {
            if (this.buttons == null) return;
            foreach (Button button in this.buttons)
            {
                button.Style = this.ButtonStyle;
            }
        }

        private void AssertResizeButtonContent()
        {
            if (this.resizeButton != null)
            {
                this.resizeButton.Content = this.ResizeButtonContent;
            }
        }

        private void AssertFullScreenButtonContent()
        {
            if (this.fullScreenButton != null)
            {
                this.fullScreenButton.Content = this.FullScreenButtonContent;
            }
        }

        private void AssertUnFullScreenButtonContent()
        {
            if (this.unFullScreenButton != null)
            {
                this.unFullScreenButton.Content = this.UnFullScreenButtonContent;
            }
        }

        private void AssertPopOutButtonContent()
        {
        }

        /// <summary>
        /// Moves the level handler from the previous zoom control to the new one and gives the
        /// right controller the same control.
        /// </summary>
        private void AssertZoomLevelControl()
        {
            Tools.SwapSubHandlers(ref zoomLevelControl, this.ZoomLevelControl,
                z => z.Level, OnZoomLevelChanged, true);
            this.rightMouseControl.SetZoomCtrl(zoomLevelControl);
        }

        /// <summary>
        /// The range is only stored; ZoomIn and ZoomOut clamp to it the next time they run.
        /// </summary>
        private void AssertZoomRange()
        {
            zoomRange = ZoomRange;
        }

        /// <summary>
        /// Applies an external zoom level: scales by the ratio of new to current level about the
        /// centre of the holder's visible area.
        /// </summary>
        private void OnZoomLevelChanged()
        {
            if (zoomLevelControl == null) return;
            double newZoom = zoomLevelControl.Level.Value;
            // Equal levels return early, which covers writes made by ZoomIn and ZoomOut
            // themselves.
            if (currentZoomLevel == newZoom) return;

            // For example moving from level 2 to level 3 scales the transform by 1.5.
            double scale = newZoom / currentZoomLevel;
            this.currentZoomLevel = newZoom;
            // The centre of the parent's area is converted into holder coordinates, the space
            // ScaleAtPrepend works in.
            var parentElement = VisualTreeHelper.GetParent(imageHolder) as UIElement;
            var parentPoint = parentElement.TranslatePoint(
                new Point(0.5 * imageHolder.ActualWidth, 0.5 * imageHolder.ActualHeight), 
                imageHolder);
            var matrix = this.imageHolder.RenderTransform.Value;
            matrix.ScaleAtPrepend(scale, scale, parentPoint.X, parentPoint.Y);
            var matrixTransform = new MatrixTransform(matrix);
            this.imageHolder.RenderTransform = matrixTransform;
            this.AssertNeedResize();
        }

        /// <summary>
        /// Swaps the full-screen state handler from the old control to the new one, then refreshes
        /// the buttons.
        /// </summary>
        private void AssertFullScreenControl()
        {
            if (fullScreenControl != null)
            {
                fullScreenControl.IsFullScreenUpdated -= OnFullScreenControlUpdated;
            }
            fullScreenControl = FullScreenControl;
            if (fullScreenControl != null)
            {
                fullScreenControl.IsFullScreenUpdated += OnFullScreenControlUpdated;
            }
            this.AssertFullScreenButtons();
        }

        private void OnFullScreenControlUpdated(object sender, EventArgs e)
        {
            this.AssertFullScreenButtons();
        }

        /// <summary>
        /// Exactly one of the two full-screen buttons is shown while a control is present, chosen
        /// by its current state; with no control both are hidden.
        /// </summary>
        private void AssertFullScreenButtons()
        {
            if (fullScreenButton == null) return;
            if (fullScreenControl == null)
            {
                fullScreenButton.Visibility = Visibility.Hidden;
                unFullScreenButton.Visibility = Visibility.Hidden;
                return;
            }
            if (fullScreenControl.IsFullScreen)
            {
                fullScreenButton.Visibility = Visibility.Hidden;
                unFullScreenButton.Visibility = Visibility.Visible;
            }
            else
            {
                fullScreenButton.Visibility = Visibility.Visible;
                unFullScreenButton.Visibility = Visibility.Hidden;
            }
        }

        private void OnFullScreenButtonPressed()
        {
            if (fullScreenControl == null) return;
            fullScreenControl.MakeFullScreen();
        }

        private void OnUnFullScreenButtonPressed()
        {
            if (fullScreenControl == null) return;
            fullScreenControl.BackFromFullScreen();
        }

        /// <summary>
        /// Swaps the pop-out availability handler from the old control to the new one.
        /// </summary>
        private void AssertPopOutControl()
        {
            if (popOutControl != null)
            {
                popOutControl.CanPopOutUpdated -= OnPopOutControlUpdated;
            }
            popOutControl = PopOutControl;
            if (popOutControl != null)
            {
                popOutControl.CanPopOutUpdated += OnPopOutControlUpdated;
            }
            this.AssertPopOutButton();
        }

        private void OnPopOutControlUpdated(object sender, EventArgs e)
        {
            this.AssertPopOutButton();
        }

        private void AssertPopOutButton()
        {
        }

        private void OnPopOutButtonPressed()
        {
            if (popOutControl == null) return;
            popOutControl.PopOut();
        }

        /// <summary>
        /// Before the template contextMenu is still null, so the control gets no menu until
        /// OnApplyTemplate calls this again.
        /// </summary>
        private void AssertContextMenu()
        {
            this.ContextMenu = EnableContextMenu ? contextMenu : null;
        }

        /// <summary>
        /// Hiding the readout also clears its text so old values do not reappear when it is shown
        /// again.
        /// </summary>
        private void AssertShowPixelValue()
        {
            if (pixelText == null) return;
            if (this.ShowPixelValue)
            {
                pixelText.Visibility = Visibility.Visible;
            }
            else
            {
                pixelText.Visibility = Visibility.Hidden;
                pixelText.Text = string.Empty;
            }
        }

        /// <summary>
        /// Copies the crosshair mode from settings once both the crosshairs and settings exist.
        /// </summary>
        private void AssertShowCrossHairs()
        {
            if (crossHairs == null) return;
            if (settings == null) return;
            crossHairs.CrosshairMode = settings.CrosshairMode.Value;
        }

        private void AssertCanDragImage()
        {
            this.canDragImage = CanDragImage;
        }

        /// <summary>
        /// Resets the stroke to blue, swaps the rectangle and visibility handlers to the new drag
        /// box control, and takes its colour when it has one.
        /// </summary>
        private void AssertDragBoxControl()
        {
            if (this.selectRectangle == null) return;
            this.selectRectangle.Stroke = Brushes.Blue;
            if (dragBoxControl != null)
            {
                dragBoxControl.RectChanged -= DragBoxControl_RectChanged;
                dragBoxControl.IsVisible.Updated -= IsVisible_Updated;
            }
            dragBoxControl = DragBoxControl;
            if (dragBoxControl != null)
            {
                dragBoxControl.RectChanged += DragBoxControl_RectChanged;
                dragBoxControl.IsVisible.Updated += IsVisible_Updated;
                this.selectRectangle.Stroke = DragBoxControl.Colour ?? Brushes.Blue;
            }
        }

        /// <summary>
        /// Shows or hides the selection rectangle to match the drag box control's visibility flag.
        /// </summary>
        private void IsVisible_Updated()
        {
            this.selectRectangle.Visibility = dragBoxControl.IsVisible.Value ?
                Visibility.Visible : Visibility.Hidden;
        }

        private void DragBoxControl_RectChanged()
        {
            UpdateDragRect();
        }

        /// <summary>
        /// Positions the selection rectangle from the drag box corners, keeping its width and
        /// height positive when the box is dragged up or to the left.
        /// </summary>
        private void UpdateDragRect()
        {
            if (dragBoxControl == null) return;
            if (this.hasImage == false) return;
            var br = dragBoxControl.BottomRight;
            var tl = dragBoxControl.TopLeft;
            double width = br.X - tl.X;
            double height = br.Y - tl.Y;
            // GetAbs leaves width and height as magnitudes; when its result is false the left or
            // top edge becomes tl minus that magnitude, so the rectangle still spans from tl to
            // br.
            Boolean xComp = Equation.GetAbs(ref width);
            Boolean yComp = Equation.GetAbs(ref height);
            if (xComp)
            {
                Canvas.SetLeft(selectRectangle, tl.X);
            }
            else
            {
                Canvas.SetLeft(selectRectangle, tl.X - width);
            }
            if (yComp)
            {
                Canvas.SetTop(selectRectangle, tl.Y);
            }
            else
            {
                Canvas.SetTop(selectRectangle, tl.Y - height);
            }
            this.selectRectangle.Width = width;
            this.selectRectangle.Height = height;
        }

        /// <summary>
        /// Maps an image pixel to display units; for example pixel x 500 of a 1000 pixel image
        /// shown 400 units wide gives 200.
        /// </summary>
        public Point2D ConvertToDisplayPoint(Point2D imagePt)
        {
            if (hasImage == false) return Point2D.Zero;
            var x = (int)(imagePt.X / imageWidth * wpfImage.ActualWidth);
            var y = (int)(imagePt.Y / imageHeight * wpfImage.ActualHeight);
            return new Point2D(x, y);
        }

        /// <summary>
        /// Inverse of ConvertToDisplayPoint, truncated to whole pixels; both return zero while no
        /// image is present.
        /// </summary>
        public Point2D ConvertToImagePoint(Point2D displayPt)
        {
            if (hasImage == false) return Point2D.Zero;
            var x = (int)(imageWidth * (displayPt.X / wpfImage.ActualWidth));
            var y = (int)(imageHeight * (displayPt.Y / wpfImage.ActualHeight));
            return new Point2D(x, y);
        }

        /// <summary>
        /// Shuts down and drops every existing SubFrameInfo, then creates one per image on
        /// subFrameCanvas; before the template only the array is stored.
        /// </summary>
        private void SetSubFrames(IArray<Ixsalin.Image.IImage> subFrames)
        {
            this.subFrames = subFrames;
            if (this.subFrameInfo == null)
            {
                this.subFrameInfo = new SimpleArray<SubFrameInfo>();
            }
            foreach(var info in this.subFrameInfo)
            {
                info.Shutdown();
            }
            this.subFrameInfo.Clear();
            if (subFrames == null || subFrameCanvas == null) return;
            foreach (var pair in subFrames)
            {
                this.subFrameInfo.Add(new SubFrameInfo(pair, this.subFrameCanvas), true);
            }
        }

        /// <summary>
        /// Copies the shown image at its full pixel size to the clipboard; the Copy context menu
        /// item calls this.
        /// </summary>
        public void CopyImage()
        {
            if (!hasImage) return;
            ClipboardHelper.CopyToClipboard(wpfImage, imageWidth, imageHeight);
        }
        #endregion
    }
}
