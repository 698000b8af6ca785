/*
 * Displays the bitmap produced by an image filter inside a WPF control template and lets the user
 * zoom, pan, flip and inspect it. Dependency property changes go through static callbacks into
 * private Set or Assert methods, which copy the value into a private field and refresh whatever
 * template parts exist. OnApplyTemplate then looks up those parts and applies every stored value
 * again, because callbacks that fired earlier found no parts. Mouse input is routed to two
 * ImageControlMouseControl instances, one per button, and those call back into ZoomIn, ZoomOut and
 * AssertNeedResize. Zoom is kept both as the imageHolder render matrix and as the currentZoomLevel
 * number, and the two are synchronised with an optional zoom level control. Image dimensions
 * arrive through the pre-filter Updated event and drive pixel readout and coordinate conversion.
 */
using System;
using System.IO;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Matrix = System.Windows.Media.Matrix;
using System.Windows.Media.Imaging;
using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Stores the image to be edited
    /// </summary>
    public class ImageControl : Control, IImageCoordConverter
    {
        /// <summary>
        /// Changes the zoom level of this control by the amount
        /// specified in ImageControlSettings
        /// </summary>
        public ICommand ZoomInCmd
        {
            // The command is built lazily on first read and cached in zoomInCmd, so every binding
            // shares one instance. The zoom factor is read from the private settings field each
            // time the command runs, so a later settings change is honoured without rebuilding the
            // command.
            get
            {
                if (zoomInCmd == null)
                {
                    zoomInCmd = new SimpleCommand(new SmartAction(
                        delegate
                        {
                            // Used when no settings object is present; starting from a level of
                            // 1.0, one press gives 1.3.
                            double scaleOffset = 1.3;
                            if (settings != null)
                            {
                                scaleOffset = settings.ZoomValue.Value;
                            }

                            // The default Point is (0,0) in imageHolder's local space, so a
                            // command zoom scales about the holder's top-left corner instead of
                            // about the cursor as the mouse wheel does.
                            this.ZoomIn(new Point(), scaleOffset);
                        }));
                }

                return this.zoomInCmd;
            }
        }

        /// <summary>
        /// Changes the zoom level of this control by the amount
        /// specified in ImageControlSettings
        /// </summary>
        public ICommand ZoomOutCmd
        {
            // Lazily created and cached like ZoomInCmd, and it reads the same ZoomValue setting,
            // so one in-step and one out-step with the same factor return to the starting level.
            get
            {
                if (zoomOutCmd == null)
                {
                    zoomOutCmd = new SimpleCommand(new SmartAction(
                        delegate
                        {
                            double scaleOffset = 1.3;
                            if (settings != null)
                            {
                                scaleOffset = settings.ZoomValue.Value;
                            }

                            // Divides the level by the factor and scales about imageHolder's local
                            // origin; for example a level of 1.3 with factor 1.3 returns to 1.0.
                            ZoomOut(new Point(), scaleOffset);
                        }));
                }

                return zoomOutCmd;
            }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public Brush BackgroundBrush
        {
            get { return (Brush)GetValue(BackgroundBrushProperty); }
            set { SetValue(BackgroundBrushProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public Ixsalin.Image.IImageFilter ImageFilter
        {
            // Assigning a filter fires OnImageFilterChanged, which moves the bitmap and pre-filter
            // subscriptions to the new filter through SetImageFilter.
            get { return (Ixsalin.Image.IImageFilter)GetValue(ImageFilterProperty); }
            set { SetValue(ImageFilterProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public Ixsalin.Image.IImageControlSettings Settings
        {
            // The registered default is an ImageControlSettings instance created once in the
            // metadata, so every control that never sets this property shares that same object.
            get { return (Ixsalin.Image.IImageControlSettings)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public Ixsalin.Image.IImageControlActions Actions
        {
            // As with Settings, the default ImageControlActions instance lives in the metadata and
            // is shared by all controls that leave this property unset.
            get { return (Ixsalin.Image.IImageControlActions)GetValue(ActionsProperty); }
            set { SetValue(ActionsProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public Ixsalin.Image.IImageControlInfoEditor ImageControlInfo
        {
            // The editor receives the displayed image size whenever it is assigned and the image
            // part exists.
            get { return (Ixsalin.Image.IImageControlInfoEditor)GetValue(ImageControlInfoProperty); }
            set { SetValue(ImageControlInfoProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public Ixsalin.Core.IArray<Ixsalin.Image.IImage> SubFrames
        {
            // Replacing the collection rebuilds every sub-frame overlay; changes made inside an
            // existing collection do not fire the callback.
            get { return (Ixsalin.Core.IArray<Ixsalin.Image.IImage>)GetValue(SubFramesProperty); }
            set { SetValue(SubFramesProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public Style ButtonStyle
        {
            get { return (Style)GetValue(ButtonStyleProperty); }
            set { SetValue(ButtonStyleProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public object ResizeButtonContent
        {
            get { return GetValue(ResizeButtonContentProperty); }
            set { SetValue(ResizeButtonContentProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public object FullScreenButtonContent
        {
            get { return GetValue(FullScreenButtonContentProperty); }
            set { SetValue(FullScreenButtonContentProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public object UnFullScreenButtonContent
        {
            get { return GetValue(UnFullScreenButtonContentProperty); }
            set { SetValue(UnFullScreenButtonContentProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public IFullScreenControl FullScreenControl
        {
            get { return (IFullScreenControl)GetValue(FullScreenControlProperty); }
            set { SetValue(FullScreenControlProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public object PopOutButtonContent
        {
            get { return GetValue(PopOutButtonContentProperty); }
            set { SetValue(PopOutButtonContentProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public IPopOutControl PopOutControl
        {
            get { return (IPopOutControl)GetValue(PopOutControlProperty); }
            set { SetValue(PopOutControlProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public bool ShowPixelValue
        {
            get { return (bool)GetValue(ShowPixelValueProperty); }
            set { SetValue(ShowPixelValueProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public bool EnableContextMenu
        {
            get { return (bool)GetValue(EnableContextMenuProperty); }
            set { SetValue(EnableContextMenuProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public IZoomLevelControl ZoomLevelControl
        {
            get { return (IZoomLevelControl)GetValue(ZoomLevelControlProperty); }
            set { SetValue(ZoomLevelControlProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public Ixsalin.Core.IRange ZoomRange
        {
            get { return (Ixsalin.Core.IRange)GetValue(ZoomRangeProperty); }
            set { SetValue(ZoomRangeProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public IDragBoxControl DragBoxControl
        {
            get { return (IDragBoxControl)GetValue(DragBoxControlProperty); }
            set { SetValue(DragBoxControlProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public bool CanDragImage
        {
            get { return (bool)GetValue(CanDragImageProperty); }
            set { SetValue(CanDragImageProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public bool AlwaysShowResize
        {
            get { return (bool)GetValue(AlwaysShowResizeProperty); }
            set { SetValue(AlwaysShowResizeProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public ImageControlMouseMode LeftButtonMode
        {
            get { return (ImageControlMouseMode)GetValue(LeftButtonModeProperty); }
            set { SetValue(LeftButtonModeProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public ImageControlMouseMode RightButtonMode
        {
            get { return (ImageControlMouseMode)GetValue(RightButtonModeProperty); }
            set { SetValue(RightButtonModeProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public IMouseClickAction LeftCustomClick
        {
            get { return (IMouseClickAction)GetValue(LeftCustomClickProperty); }
            set { SetValue(LeftCustomClickProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public IMouseClickAction RightCustomClick
        {
            get { return (IMouseClickAction)GetValue(RightCustomClickProperty); }
            set { SetValue(RightCustomClickProperty, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public IMouseDragAction LeftCustomDrag
        {
            get { return (IMouseDragAction)GetValue(LeftCustomDragProperty); }
            set { SetValue(LeftCustomDragProperty, value); }
        }
        
        /// <summary>
        /// Doc
        /// </summary>
        public IMouseDragAction RightCustomDrag
        {
            get { return (IMouseDragAction)GetValue(RightCustomDragProperty); }
            set { SetValue(RightCustomDragProperty, value); }
        }

        /// <summary>
        /// DOc
        /// </summary>
        public Cursor CursorReplacement
        {
            get { return (Cursor)GetValue(CursorReplacementProperty); }
            set { SetValue(CursorReplacementProperty, value); }
        }    

        /// <summary>
        /// Gets the current point the mouse is hovering over, for example
        /// when MouseMode is set to HoverReadPixel
        /// </summary>
        public Point CurrentCursorLocationPx
        {
            get { return (Point)GetValue(CurrentCursorLocationPxProperty); }
            // The setter writes through the private key, so outside code can bind to or read the
            // location but only this class and subclasses can change it.
            protected set { SetValue(CurrentCursorLocationPxPropertyKey, value); }
        }

        /// <summary>
        /// Doc
        /// </summary>
        public double CurrentCursorValue
        {
            get { return (double)GetValue(CurrentCursorValueProperty); }
            // Set from the mouse-move readout only when the pixel description parses as a number.
            protected set { SetValue(CurrentCursorValuePropertyKey, value); }
        }

        #region on property changed handlers

        private static void OnBackgroundBrushChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Every callback in this region has the same shape: a cast with as, a null check, then
            // a forward to an instance method that reads the current property value, so the event
            // arguments themselves are never used.
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                element.SetBackgroundBrush(element.BackgroundBrush);
            }
        }

        private static void OnImageFilterChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                element.SetImageFilter(element.ImageFilter);
            }
        }

        private static void OnSettingsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Passes the new settings on so flip, scaling quality and crosshair state are
                // reapplied and their change handlers are moved from the old settings object.
                element.SetImageSettings(element.Settings);
            }
        }

        private static void OnActionsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Lets the new actions object trigger OnResize through its Resize action.
                element.SetImageActions(element.Actions);
            }
        }

        private static void OnImageControlInfoChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                element.SetImageControlInfo(element.ImageControlInfo);
            }
        }

        private static void OnSubFramesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Shuts down the overlays of the old sub frames and creates new ones for each
                // frame in the new collection.
                element.SetSubFrames(element.SubFrames);
            }
        }

        private static void OnDrawingLayerChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Forwards to AssertDrawingLayer, whose body is empty.
                element.AssertDrawingLayer();
            }
        }

        private static void OnButtonStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Restyles every button gathered from the template; before the template exists the
                // button list is null and nothing happens.
                element.AssertButtonStyles();
            }
        }

        private static void OnZoomLevelControlChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Moves the level-changed handler from the previous zoom level control to the new
                // one and hands the new one to the right mouse control.
                element.AssertZoomLevelControl();
            }
        }

        /// <summary>
        /// See <see cref="ZoomRange"/>
        /// </summary>
        private static void OnZoomRangeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Copies the new range into the field that ZoomIn and ZoomOut consult when
                // clamping.
                element.AssertZoomRange();
            }
        }

        private static void OnResizeButtonContentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Each button-content callback writes straight into its button when the button
                // exists; otherwise OnApplyTemplate applies the value later.
                element.AssertResizeButtonContent();
            }
        }

        private static void OnFullScreenButtonContentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                element.AssertFullScreenButtonContent();
            }
        }

        private static void OnUnFullScreenButtonContentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                element.AssertUnFullScreenButtonContent();
            }
        }

        private static void OnFullScreenControlChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Moves the IsFullScreenUpdated subscription to the new control and refreshes
                // which of the two full-screen buttons is shown.
                element.AssertFullScreenControl();
            }
        }

        private static void OnPopOutButtonContentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                element.AssertPopOutButtonContent();
            }
        }

        private static void OnPopOutControlChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Moves the CanPopOutUpdated subscription to the new control and refreshes the
                // pop-out button.
                element.AssertPopOutControl();
            }
        }

        private static void OnEnableContextMenuChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Attaches or detaches the Copy context menu built in OnApplyTemplate.
                element.AssertContextMenu();
            }
        }

        private static void OnShowPixelValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Shows or hides the pixel readout text; hiding also clears its text.
                element.AssertShowPixelValue();
            }
        }

        private static void OnCanDragImageChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Mirrors the new value into the canDragImage field.
                element.AssertCanDragImage();
            }
        }

        /// <summary>
        /// See <see cref="AlwaysShowResize"/>
        /// </summary>
        private static void OnAlwaysShowResizeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
        }

        private static void OnDragBoxControlChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Moves the rectangle-changed and visibility subscriptions to the new drag box
                // control and restyles the selection rectangle.
                element.AssertDragBoxControl();
            }
        }

        private static void OnLeftButtonModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Both mode callbacks call the same method, which copies both the left and the
                // right mode, so changing either property reapplies both.
                element.AssertButtonMode();
            } 
        }
        private static void OnRightButtonModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                element.AssertButtonMode();
            }
        }

        private static void OnLeftCustomClickChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Hands the click action to the left mouse control.
                element.AssertLeftCustomClick();
            }
        }

        private static void OnRightCustomClickChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Hands the click action to the right mouse control.
                element.AssertRightCustomClick();
            }
        }

        private static void OnLeftCustomDragChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Hands the drag action to the left mouse control.
                element.AssertLeftCustomDrag();
            }
        }
        private static void OnRightCustomDragChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageControl element = obj as ImageControl;
            if (element != null)
            {
                // Hands the drag action to the right mouse control.
                element.AssertRightCustomDrag();
            }
        }

        #endregion

        /// <summary>
        /// The WPF image in this control. WritableBitmaps are just fed into 
        /// this image's source
        /// </summary>
        private System.Windows.Controls.Image wpfImage;

        /// <summary>
        /// The transform applied to <see cref="wpfImage"/>, which flips the image
        /// if the user asks
        /// </summary>
        private ScaleTransform flipTransform;

        /// <summary>
        /// This is the main area of the control, which stores all the drawn pixels
        /// it should stay fixed at the size of the control, and does not transform
        /// with user interaction
        /// </summary>
        private Grid backgroundGrid;

        /// <summary>
        /// See <see cref="BackgroundBrush"/>
        /// </summary>
        private Brush backgroundGridBrush;

        /// <summary>
        /// This contains the <see cref="wpfImage"/>, and is transformed by user 
        /// interaction
        /// </summary>
        private Grid imageHolder;

        /// <summary>
        /// A block of text shown to the user providing different information,
        /// such as the coordinates of the image under the cursor
        /// </summary>
        private TextBlock pixelText;

        /// <summary>
        /// The collection of active sub frames
        /// </summary>
        private IArray<Ixsalin.Image.IImage> subFrames;

        /// <summary>
        /// The corresponding sub frame information for each sub frame, including
        /// UI controls
        /// </summary>
        private SimpleArray<SubFrameInfo> subFrameInfo;

        /// <summary>
        /// The canvas on top of the image control which hosts the WPF shapes
        /// representing sub frames. Add a child to this template to see
        /// those shapes
        /// </summary>
        private Canvas subFrameCanvas;

        /// <summary>
        /// The canvas on top of the image control providing a place for 
        /// shapes that denote selections
        /// </summary>
        private Canvas selectionCanvas;

        /// <summary>
        /// See <see cref="ZoomInCmd"/>
        /// </summary>
        private ICommand zoomInCmd;

        /// <summary>
        /// See <see cref="ZoomOutCmd"/>
        /// </summary>
        private ICommand zoomOutCmd;

        /// <summary>
        /// Doc
        /// </summary>
        private Ixsalin.Image.IImageFilter imageFilter;

        /// <summary>
        /// Doc
        /// </summary>
        private Ixsalin.Image.IImageControlSettings settings;

        /// <summary>
        /// Doc
        /// </summary>
        private Ixsalin.Image.IImageControlActions actions;

        /// <summary>
        /// Doc
        /// </summary>
        private Ixsalin.Image.IImageControlInfoEditor imageControlInfo;

        /// <summary>
        /// Doc
        /// </summary>
        private bool mouseIsDown;

        /// <summary>
        /// Doc
        /// </summary>
        private bool needsResize;

        /// <summary>
        /// Doc
        /// </summary>
        private bool isOver;

        /// <summary>
        /// Doc
        /// </summary>
        private int xPixel;

        /// <summary>
        /// Doc
        /// </summary>
        private int yPixel;

        /// <summary>
        /// Doc
        /// </summary>
        private double currentZoomLevel;

        /// <summary>
        /// The canvas that hosts the zoom box and the crosshairs
        /// </summary>
        private Canvas drawingCanvas;

        /// <summary>
        /// Doc
        /// </summary>
        private System.Windows.Shapes.Rectangle zoomBoxRectangle;

        /// <summary>
        /// Doc
        /// </summary>
        private System.Windows.Shapes.Rectangle selectRectangle;

        /// <summary>
        /// Doc
        /// </summary>
        private Button resizeButton;

        /// <summary>
        /// Doc
        /// </summary>
        private Button fullScreenButton;

        /// <summary>
        /// Doc
        /// </summary>
        private Button unFullScreenButton;

        /// <summary>
        /// Doc
        /// </summary>
        private Button popOutButton;

        /// <summary>
        /// Handles all buttons in the control
        /// </summary>
        private SimpleArray<Button> buttons;

        /// <summary>
        /// See <see cref="FullScreenControl"/>
        /// </summary>
        private IFullScreenControl fullScreenControl;

        /// <summary>
        /// See <see cref="PopOutControl"/>
        /// </summary>
        private IPopOutControl popOutControl;

        /// <summary>
        /// See <see cref="ZoomLevelControl"/>
        /// </summary>
        private IZoomLevelControl zoomLevelControl;

        /// <summary>
        /// See <see cref="ZoomRange"/>
        /// </summary>
        private IRange zoomRange;

        /// <summary>
        /// Doc
        /// </summary>
        private DateTime lastLeftClick;

        /// <summary>
        /// Doc
        /// </summary>
        private DateTime lastRightClick;

        /// <summary>
        /// Doc
        /// </summary>
        private System.Windows.Controls.ContextMenu contextMenu;

        /// <summary>
        /// Doc
        /// </summary>
        private CrossHairsControl crossHairs;

        /// <summary>
        /// See <see cref="CanDragImage"/>
        /// </summary>
        private bool canDragImage;

        #region dependency properties

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty ImageFilterProperty =
          DependencyProperty.RegisterAttached("ImageFilter",
          typeof(Ixsalin.Image.IImageFilter), typeof(ImageControl),
          new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ImageControl.OnImageFilterChanged)));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty SettingsProperty =
          DependencyProperty.RegisterAttached("Settings",
          typeof(Ixsalin.Image.IImageControlSettings), typeof(ImageControl),
          new FrameworkPropertyMetadata(new ImageControlSettings(), new PropertyChangedCallback(ImageControl.OnSettingsChanged)));
              
        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty ActionsProperty =
          DependencyProperty.RegisterAttached("Actions",
          typeof(Ixsalin.Image.IImageControlActions), typeof(ImageControl),
          new FrameworkPropertyMetadata(new ImageControlActions(), new PropertyChangedCallback(ImageControl.OnActionsChanged)));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty ImageControlInfoProperty =
          DependencyProperty.RegisterAttached("ImageControlInfo",
          typeof(Ixsalin.Image.IImageControlInfoEditor), typeof(ImageControl),
          new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ImageControl.OnImageControlInfoChanged)));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty SubFramesProperty =
          DependencyProperty.RegisterAttached("SubFrames",
          typeof(Ixsalin.Core.IArray<Ixsalin.Image.IImage>), typeof(ImageControl),
          new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ImageControl.OnSubFramesChanged)));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty ButtonStyleProperty =
            DependencyProperty.RegisterAttached("ButtonStyle",
            typeof(System.Windows.Style), typeof(ImageControl),
            new FrameworkPropertyMetadata(null, OnButtonStyleChanged));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty ResizeButtonContentProperty =
            DependencyProperty.RegisterAttached("ResizeButtonContent",
            typeof(object), typeof(ImageControl),
            new FrameworkPropertyMetadata("Resize", OnResizeButtonContentChanged));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty FullScreenButtonContentProperty =
            DependencyProperty.RegisterAttached("FullScreenContent",
            typeof(object), typeof(ImageControl),
            new FrameworkPropertyMetadata("Full", OnFullScreenButtonContentChanged));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty UnFullScreenButtonContentProperty =
            DependencyProperty.RegisterAttached("UnFullScreenContent",
            typeof(object), typeof(ImageControl),
            new FrameworkPropertyMetadata("Small", OnUnFullScreenButtonContentChanged));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty FullScreenControlProperty =
            DependencyProperty.RegisterAttached("FullScreenControl",
            typeof(IFullScreenControl), typeof(ImageControl),
            new FrameworkPropertyMetadata(null, OnFullScreenControlChanged));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty PopOutButtonContentProperty =
            DependencyProperty.RegisterAttached("PopOutButtonContent",
            typeof(object), typeof(ImageControl),
            new FrameworkPropertyMetadata("Pop Out", OnPopOutButtonContentChanged));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty PopOutControlProperty =
            DependencyProperty.RegisterAttached("PopOutControl",
            typeof(IPopOutControl), typeof(ImageControl),
            new FrameworkPropertyMetadata(null, OnPopOutControlChanged));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty EnableContextMenuProperty =
            DependencyProperty.RegisterAttached(
            "EnableContextMenu",
            typeof(bool), typeof(ImageControl),
            new FrameworkPropertyMetadata(true, OnEnableContextMenuChanged));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty ShowPixelValueProperty =
            DependencyProperty.RegisterAttached(
            "ShowPixelValue",
            typeof(bool), typeof(ImageControl),
            new FrameworkPropertyMetadata(false, OnShowPixelValueChanged));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty ZoomLevelControlProperty =
        DependencyProperty.RegisterAttached(
        "ZoomLevelControl",
        typeof(IZoomLevelControl), typeof(ImageControl),
        new FrameworkPropertyMetadata(null, OnZoomLevelControlChanged));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty ZoomRangeProperty =
        DependencyProperty.RegisterAttached(
        "ZoomRange",
        typeof(IRange), typeof(ImageControl),
        new FrameworkPropertyMetadata(null, OnZoomRangeChanged));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty DragBoxControlProperty =
            DependencyProperty.RegisterAttached("DragBoxControl",
            typeof(IDragBoxControl), typeof(ImageControl),
            new FrameworkPropertyMetadata(null, OnDragBoxControlChanged));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty CanDragImageProperty =
            DependencyProperty.RegisterAttached(
            "CanDragImage",
            typeof(bool), typeof(ImageControl),
            new FrameworkPropertyMetadata(true, OnCanDragImageChanged));

        /// <summary>
        /// See <see cref="AlwaysShowResize"/>
        /// </summary>
        public static readonly DependencyProperty AlwaysShowResizeProperty =
            DependencyProperty.RegisterAttached(
            "AlwaysShowResize",
            typeof(bool), typeof(ImageControl),
            new FrameworkPropertyMetadata(false, OnAlwaysShowResizeChanged));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty LeftButtonModeProperty =
            DependencyProperty.RegisterAttached(
            "LeftButtonMode",
            typeof(ImageControlMouseMode), typeof(ImageControl),
            new FrameworkPropertyMetadata(ImageControlMouseMode.Nothing, OnLeftButtonModeChanged));


        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty RightButtonModeProperty =
            DependencyProperty.RegisterAttached(
            "RightButtonMode",
            typeof(ImageControlMouseMode), typeof(ImageControl),
            new FrameworkPropertyMetadata(ImageControlMouseMode.Nothing, OnRightButtonModeChanged));

        /// <summary>
        /// See <see cref="LeftCustomClick"/>
        /// </summary>
        public static readonly DependencyProperty LeftCustomClickProperty =
            DependencyProperty.RegisterAttached(
            "LeftCustomClick",
            typeof(IMouseClickAction), typeof(ImageControl),
            new FrameworkPropertyMetadata(null, OnLeftCustomClickChanged));

        /// <summary>
        /// See <see cref="RightCustomClick"/>
        /// </summary>
        public static readonly DependencyProperty RightCustomClickProperty =
            DependencyProperty.RegisterAttached(
            "RightCustomClick",
            typeof(IMouseClickAction), typeof(ImageControl),
            new FrameworkPropertyMetadata(null, OnRightCustomClickChanged));

        /// <summary>
        /// See <see cref="LeftCustomDrag"/>
        /// </summary>
        public static readonly DependencyProperty LeftCustomDragProperty =
            DependencyProperty.RegisterAttached(
            "LeftCustomDrag",
            typeof(IMouseDragAction), typeof(ImageControl),
            new FrameworkPropertyMetadata(null, OnLeftCustomDragChanged));

        /// <summary>
        /// See <see cref="RightCustomDrag"/>
        /// </summary>
        public static readonly DependencyProperty RightCustomDragProperty =
            DependencyProperty.RegisterAttached(
            "RightCustomDrag",
            typeof(IMouseDragAction), typeof(ImageControl),
            new FrameworkPropertyMetadata(null, OnRightCustomDragChanged));

        /// <summary>
        /// Doc
        /// </summary>
        public static readonly DependencyProperty BackgroundBrushProperty =
        DependencyProperty.RegisterAttached(
        "BackgroundBrush",
        typeof(Brush), typeof(ImageControl),
        new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ImageControl.OnBackgroundBrushChanged)));

        /// <summary>
        /// See <see cref="CursorReplacement"/>
        /// </summary>
        public static readonly DependencyProperty CursorReplacementProperty =
        DependencyProperty.RegisterAttached(
        "CursorReplacement",
        typeof(Cursor), typeof(ImageControl),
        new FrameworkPropertyMetadata(Cursors.Hand));

        /// <summary>
        /// See <see cref="CurrentCursorLocationPx"/>
        /// </summary>
        private static readonly DependencyPropertyKey CurrentCursorLocationPxPropertyKey
        = DependencyProperty.RegisterReadOnly(
        "CurrentCursorLocationPx", typeof(Point), typeof(ImageControl),
        new PropertyMetadata(new Point()));

        /// <summary>
        /// See <see cref="CurrentCursorLocationPx"/>
        /// </summary>
        public static readonly DependencyProperty
        CurrentCursorLocationPxProperty = CurrentCursorLocationPxPropertyKey.DependencyProperty;

        /// <summary>
        /// See <see cref="CurrentCursorValue"/>
        /// </summary>
        private static readonly DependencyPropertyKey CurrentCursorValuePropertyKey
        = DependencyProperty.RegisterReadOnly(
        "CurrentCursorValue", typeof(double), typeof(ImageControl),
        new PropertyMetadata(0d));

        /// <summary>
        /// See <see cref="CurrentCursorValue"/>
        /// </summary>
        public static readonly DependencyProperty
        CurrentCursorValueProperty = CurrentCursorValuePropertyKey.DependencyProperty;

        #endregion

        /// <summary>
        /// Static ctor
        /// </summary>
        static ImageControl()
        {
            // Register this classes dependency properties with WPF
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
               typeof(ImageControl), new FrameworkPropertyMetadata(typeof(ImageControl)));
        }

        /// <summary>
        /// Default ctor for Image Control ctor
        /// </summary>
        public ImageControl()
        {
            // The byte-array manager is created once per control and is not rebuilt when the
            // template changes.
            bitmapByteManager = new Ixsalin.Image.ResultArrayManagerSingle<byte>();
            
            // Each button gets its own mouse controller wired back to this control's
            // AssertNeedResize, ZoomIn and ZoomOut, so drags and zoom boxes end up changing the
            // same imageHolder transform as the wheel does.
            leftMouseControl = new ImageControlMouseControl(
                new Action(this.AssertNeedResize),
                new Action<Point, double>(this.ZoomIn),
                new Action<Point, double>(this.ZoomOut));
            // This starting mode differs from the LeftButtonMode property default of Nothing;
            // because the change callback fires only when the property changes, DefaultInteraction
            // stays in effect until LeftButtonMode is set to some other value.
            this.leftMouseControl.Mode = ImageControlMouseMode.DefaultInteraction;

            rightMouseControl = new ImageControlMouseControl(
                new Action(this.AssertNeedResize),
                new Action<Point, double>(this.ZoomIn),
                new Action<Point, double>(this.ZoomOut));
            // Likewise ZoomBox stays the right-button mode until RightButtonMode changes from its
            // own default of Nothing.
            this.rightMouseControl.Mode = ImageControlMouseMode.ZoomBox;
        }

        /// <summary>
        /// get template parts
        /// </summary>
        /// <remarks>
        /// OnApplyTemplate can be triggered multiple time after standard 
        /// construction, so the following code does reinitiate control properties
        /// </remarks>
        public override void OnApplyTemplate()
        {
            // Every run of this method rebuilds the state tied to template parts, since a new
            // template brings new elements.
            base.OnApplyTemplate();

            // The zoom level starts again at 1.0 together with a new template, matching the
            // identity state that OnResize also uses.
            currentZoomLevel = 1.0;

            // A new, empty button list; the four template buttons are added below, and
            // SetSubFrames rebuilds the sub-frame list once the sub-frame canvas is found.
            buttons = new SimpleArray<Button>();

            // The resize flag and hover flag start cleared, so the resize button stays hidden
            // until a zoom or pan changes the holder matrix.
            needsResize = false;
            isOver = false;
            lastLeftClick = DateTime.Now;
            lastRightClick = DateTime.Now;
           

            // The template must provide a Grid named BackgroundGrid: FindName with as yields null
            // for a missing or differently typed part, and the next line would then throw.
            backgroundGrid = this.Template.FindName("BackgroundGrid", this) as Grid;
            // Applies the brush that SetBackgroundBrush stored while no grid existed yet.
            backgroundGrid.Background = backgroundGridBrush;

            // The image, its holder and the drawing canvas are looked up by name; the holder is
            // the element that zoom and pan transform, while the image carries only the flip.
            wpfImage = this.Template.FindName("MainImage", this) as System.Windows.Controls.Image;
            imageHolder = this.Template.FindName("ImageHolder", this) as Grid;
            drawingCanvas = this.Template.FindName("MainCanvas", this) as Canvas;

            pixelText = this.Template.FindName("PixelText", this) as TextBlock;

            // Crosshairs draw on the main canvas; their initial state is set here because
            // AssertShowCrossHairs returned early while crossHairs was still null.
            crossHairs = new CrossHairsControl(drawingCanvas);
            if (settings != null)
            {
                crossHairs.DrawCrosshairs = settings.CrosshairMode.Value == CrosshairMode.Screen;
            }

            // A change in the holder's size moves the image inside it, so the offsets given to the
            // left mouse control are recomputed.
            this.imageHolder.SizeChanged += this.OnImageHolderSizeChanged;
            
            // One ScaleTransform is shared by the image, the sub-frame canvas and the selection
            // canvas, so a flip mirrors the picture and both overlays together; its centre is set
            // in AssertWPFSize.
            flipTransform = new System.Windows.Media.ScaleTransform();
            this.wpfImage.RenderTransform = flipTransform;
            // When the image's rendered size changes, mouse offsets, flip centre, selection canvas
            // size and filter display size all depend on it and are refreshed.
            this.wpfImage.SizeChanged += new SizeChangedEventHandler(OnWPFImageSizeChanged);
            
            subFrameCanvas = this.Template.FindName("SubFrameCanvas", this) as Canvas;
            subFrameCanvas.RenderTransform = flipTransform;
            SetSubFrames(this.subFrames);

            selectionCanvas = this.Template.FindName("SelectionCanvas", this) as Canvas;
            selectionCanvas.RenderTransform = this.flipTransform;

            // Both controllers work on the same imageHolder and receive this control, which also
            // implements IImageCoordConverter for mapping between display and image points.
            this.leftMouseControl.Set(this.imageHolder, this, this);
            this.rightMouseControl.Set(this.imageHolder, this, this);

            // Add returns the button it stores, so each template button is both kept in its own
            // field and held in the list used for bulk styling and visibility.
            resizeButton = buttons.Add(this.Template.FindName("ResizeButton", this) as Button, true);
            // Resize uses a Click handler, while full screen, leave full screen and pop out are
            // driven by SimpleCommand objects assigned to Command.
            resizeButton.Click += new RoutedEventHandler(OnResizeButtonClick);
            fullScreenButton = buttons.Add(this.Template.FindName("FullScreenButton", this) as Button, true);
            fullScreenButton.Command = new SimpleCommand(new Action(this.OnFullScreenButtonPressed), true);
            unFullScreenButton = buttons.Add(this.Template.FindName("UnFullScreenButton", this) as Button, true);
            unFullScreenButton.Command = new SimpleCommand(new Action(this.OnUnFullScreenButtonPressed), true);
            popOutButton = buttons.Add(this.Template.FindName("PopOutButton", this) as Button, true);
            popOutButton.Command = new SimpleCommand(new Action(this.OnPopOutButtonPressed), true);

            // Each value below may have been set before the template existed, when its Assert
            // method found no button; running them now brings the new parts up to date.
            AssertButtonStyles();
            AssertResizeButtonContent();
            AssertFullScreenButtonContent();
            AssertUnFullScreenButtonContent();
            AssertPopOutButtonContent();
            AssertFullScreenButtons();
            AssertPopOutButton();
            // With isOver false this collapses all buttons and hides resize, then the full-screen
            // and pop-out buttons keep the visibility their own methods gave them just above.
            AssertButtonVisibility();
            // Reports the current display size to the filter; an ActualWidth of 0 before layout
            // produces a size of 0.
            AssertImageFilterDisplayInfo();

            // The zoom box is an orange-red 2-pixel dashed rectangle, hidden until a right-button
            // zoom box drag shows it.
            zoomBoxRectangle = new System.Windows.Shapes.Rectangle();
            zoomBoxRectangle.Stroke = Brushes.OrangeRed;
            zoomBoxRectangle.StrokeThickness = 2.0;
            zoomBoxRectangle.StrokeDashArray = new DoubleCollection(new double[] { 2.0, 2.0 });
            zoomBoxRectangle.Visibility = Visibility.Collapsed;

            if (drawingCanvas != null)
            {
                this.drawingCanvas.Children.Add(zoomBoxRectangle);
            }
            // The right controller receives the rectangle even if the drawing canvas is missing
            // and the rectangle was never added to a canvas.
            rightMouseControl.SetZoomBoxRect(zoomBoxRectangle);


            // The selection rectangle is blue, 1.5 pixels and finely dashed; DragBoxControl may
            // replace the colour and IsVisible_Updated shows or hides it.
            selectRectangle = new System.Windows.Shapes.Rectangle();
            selectRectangle.Stroke = Brushes.Blue;
            selectRectangle.StrokeThickness = 1.5;
            selectRectangle.StrokeDashArray = new DoubleCollection(new double[] { 1.0, 1.0 });
            selectRectangle.Visibility = Visibility.Collapsed;

            // It sits on the selection canvas, which shares flipTransform, so a selection drawn in
            // display coordinates flips along with the image.
            if (selectionCanvas != null)
            {
                this.selectionCanvas.Children.Add(selectRectangle);
            }

            this.AssertDragBoxControl();

            // Applies image size, scaling quality, flip direction and mouse offsets now that the
            // image and transform exist; each method returns early if its inputs are missing.
            this.AssertSize();
            this.AssertQuality();
            this.AssertImageDirection();
            this.AssertOffsets();


            // Left and right button events go to separate handlers so each can forward to its own
            // mouse controller.
            // Each handler is removed first so a reapplied template keeps a single subscription.
            this.MouseLeftButtonDown -= this.OnMouseLeftButtonDown;
            this.MouseLeftButtonDown += this.OnMouseLeftButtonDown;
            this.MouseLeftButtonUp -= this.OnMouseLeftButtonUp;
            this.MouseLeftButtonUp += this.OnMouseLeftButtonUp;
            this.MouseRightButtonDown -= this.OnMouseRightButtonDown;
            this.MouseRightButtonDown += this.OnMouseRightButtonDown;
            this.MouseRightButtonUp -= this.OnMouseRightButtonUp;
            this.MouseRightButtonUp += this.OnMouseRightButtonUp;
            this.MouseEnter -= this.OnMouseEnter;
            this.MouseEnter += this.OnMouseEnter;
            this.MouseLeave -= this.OnMouseLeave;
            this.MouseLeave += this.OnMouseLeave;
            this.MouseMove -= this.OnMouseMove;
            this.MouseMove += this.OnMouseMove;
            this.MouseWheel -= this.OnMouseWheel;
            this.MouseWheel += this.OnMouseWheel;
            // A control size change leads through AssertSize to AssertWPFSize.
            this.SizeChanged -= this.OnSizeChanged;
            this.SizeChanged += this.OnSizeChanged;
            this.TouchDown -= this.OnTouchDown;
            this.TouchDown += this.OnTouchDown;
            this.TouchUp -= this.OnTouchUp;
            this.TouchUp += this.OnTouchUp;


            // The menu has a single Copy entry bound to CopyImage; InputGestureText only shows the
            // Ctrl+C label next to the entry.
            contextMenu = new ContextMenu();
            contextMenu.Items.Add(
                new MenuItem()
                {
                    Header = "Copy",
                    Command = new SimpleCommand(new Action(this.CopyImage), true),
                    InputGestureText = "Ctrl+C"
                });

            // Attaches the menu only if EnableContextMenu is true; any earlier call had no menu to
            // attach.
            AssertContextMenu();
        }

        private void OnTouchUp(object sender, TouchEventArgs e)
        {
        }

        private void OnTouchDown(object sender, TouchEventArgs e)
        {
        }

        private void AssertButtonMode()
        {
            // Both controllers are refreshed from both properties, so this method serves either
            // property's change callback.
            this.leftMouseControl.Mode = this.LeftButtonMode;
            this.rightMouseControl.Mode = this.RightButtonMode;
        }

        private void AssertLeftCustomClick()
        {
            // The click action is kept by the left controller; the mouse-button handlers here only
            // forward events to it.
            this.leftMouseControl.CustomClick = LeftCustomClick;
        }

        private void AssertRightCustomClick()
        {
            this.rightMouseControl.CustomClick = RightCustomClick;
        }

        private void AssertLeftCustomDrag()
        {
            // The drag action is kept by the left controller in the same way.
            this.leftMouseControl.CustomDrag = this.LeftCustomDrag;
        }

        private void AssertRightCustomDrag()
        {
            this.rightMouseControl.CustomDrag = this.RightCustomDrag;
        }


        private void AssertQuality()
        {
            // Called from OnApplyTemplate and from the Quality change handler; either input can
            // still be missing, so both are checked.
            if (this.wpfImage == null)
            {
                return;
            }

            if (this.settings == null)
            {
                return;
            }

            // Quality values other than the two handled cases leave the current scaling mode on
            // the image unchanged.
            switch (this.settings.Quality.Value)
            {
                case ImageQualityType.RawPixels:
                    // Nearest-neighbour scaling shows each source pixel as a sharp block when
                    // zoomed in, so single pixel values stay distinct.
                    RenderOptions.SetBitmapScalingMode(this.wpfImage, System.Windows.Media.BitmapScalingMode.NearestNeighbor);
                    break;
                case ImageQualityType.BlendPixels:
                    // In WPF the LowQuality mode is bilinear filtering, which blends neighbouring
                    // pixels for a softer zoomed picture.
                    RenderOptions.SetBitmapScalingMode(this.wpfImage, System.Windows.Media.BitmapScalingMode.LowQuality);
                    break;
            }
        }

        private void AssertDrawingLayer()
        {
        }


        private void AssertImageDirection()
        {
            // Checking wpfImage also covers flipTransform, since both are created together in
            // OnApplyTemplate.
            if (this.wpfImage == null)
            {
                return;
            }

            if (this.settings == null)
            {
                return;
            }

            // A scale of -1 mirrors about the transform's centre, which is half the image width;
            // with an 800-wide image a point at x = 100 is drawn at x = 700.
            this.flipTransform.ScaleX = this.settings.XFlip.Value ? -1.0 : 1.0;
            this.flipTransform.ScaleY = this.settings.YFlip.Value ? -1.0 : 1.0;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // All left-button behaviour (pan, zoom box, custom click or drag) is decided by the
            // left controller according to its Mode.
            this.leftMouseControl.OnMouseDown(e);
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The up event lets the left controller finish whatever gesture the down event
            // started.
            this.leftMouseControl.OnMouseUp(e);
        }

        private void OnLeftDrag(MouseEventArgs e)
        {
        }

        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (mouseIsDown)
            {
                return;
            }

            // Forwards to the right controller, whose default mode is ZoomBox.
            this.rightMouseControl.OnMouseDown(e);
        }

        private void OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Completes the right-button gesture, for example applying a zoom box.
            this.rightMouseControl.OnMouseUp(e);
        }

        /// <summary>
        /// On mouse move
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Only one controller receives a move: when both buttons are held the left controller
            // wins.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.leftMouseControl.OnMouseMove(e);
            }
            else if (e.RightButton == MouseButtonState.Pressed)
            {
                this.rightMouseControl.OnMouseMove(e);
            }

            // get mouse location on the original image
            if (!hasImage)
            {
                // Pixel readout needs the source dimensions, which exist only after the pre-filter
                // has reported a non-null image.
                return;
            }

            // GetPosition maps through every render transform on the way to wpfImage, so the
            // result is already free of zoom, pan and flip and lies in the image's own layout
            // coordinates.
            Point iPt = e.GetPosition(wpfImage);
            // The upper bounds are exclusive, so the computed x and y always stay below imageWidth
            // and imageHeight.
            if (iPt.X < 0.0 || iPt.X >= wpfImage.ActualWidth)
            {
                return;
            }
            if (iPt.Y < 0.0 || iPt.Y >= wpfImage.ActualHeight)
            {
                return;
            }

            // Scales display units to source pixels and truncates; with an image 1600 pixels wide
            // shown 400 units wide, a cursor at 100.5 gives 1600 × 0.25125 = 402.
            int x = (int)(imageWidth * (iPt.X / wpfImage.ActualWidth));
            int y = (int)(imageHeight * (iPt.Y / wpfImage.ActualHeight));
            // Nothing is updated while the cursor stays within the same source pixel; since both
            // fields start at 0, a first position inside pixel (0,0) is also skipped.
            if (this.xPixel == x && this.yPixel == y)
            {
                return;
            }

            this.xPixel = x;
            this.yPixel = y;

            // Publishes the pixel location through the read-only dependency property so bindings
            // can follow it.
            this.CurrentCursorLocationPx = new Point(this.xPixel, this.yPixel);

            // The description is taken from the latest pre-filtered image through GetDescription,
            // which yields "0" when no image or description is available.
            string value = this.imageFilter.PreFilterImage.PerformOnLatest(GetDescription, x, y);

            double dValue;
            // Non-numeric descriptions leave CurrentCursorValue at its previous value instead of
            // resetting it.
            if (double.TryParse(value, out dValue))
            {
                this.CurrentCursorValue = dValue;
            }

            if (ShowPixelValue)
            {
                // For example the text reads "(402,37) = 1234" for a pixel whose description is
                // 1234.
                this.pixelText.Text = string.Format("({0},{1}) = {2}", x, y, value);
            }
        }

        private string GetDescription(IPreFilteredImage image, int x, int y)
        {
            // Both a missing image and a null description produce "0", so the readout never shows
            // an empty value.
            return image.Image == null ? "0" : (image.Image.GetPixelDescription(x, y) ?? "0");
        }

        /// <summary>
        /// On mouse wheel
        /// </summary>
        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The cursor position is taken in imageHolder's local coordinates, which is what
            // ScaleAtPrepend expects as its centre.
            Point p = e.GetPosition(imageHolder);

            // Same default step as the zoom commands when no settings object is present.
            double scaleOffset = 1.3;
            if (settings != null)
            {
                scaleOffset = settings.ZoomValue.Value;
            }

            // Only the sign of Delta counts, so one wheel notch and a fast multi-notch turn both
            // apply a single zoom step.
            if (e.Delta > 0)
            {
                this.ZoomIn(p, scaleOffset);
            }
            else
            {
                this.ZoomOut(p, scaleOffset);
            }

            // The zoom level changed, so the filter is told the new on-screen size of the image.
            AssertImageFilterDisplayInfo();
        }

        private void ZoomIn(Point screenPoint, double dScale)
        {
            // The numeric level is updated first; if the level is later pushed to a zoom level
            // control and that raises OnZoomLevelChanged, the handler sees an equal level and does
            // not scale again.
            double oldZoomLevel = currentZoomLevel;
            currentZoomLevel *= dScale;

            if (zoomRange != null)
            {
                // If the range clamps the level the step is reduced to reach the clamped level;
                // for example 1.3 × 1.3 = 1.69 with a maximum of 1.5 becomes 1.5 and the holder
                // is scaled by 1.5 / 1.3.
                if (ValidateZoomLevel())
                {
                    dScale = currentZoomLevel / oldZoomLevel;
                }
            }

            if (zoomLevelControl != null)
            {
                // Keeps an external zoom slider or display in step with zooms made by wheel,
                // command or mouse controller.
                zoomLevelControl.Level.Value = currentZoomLevel;
            }

            // Value is the current matrix of the holder's transform, identity until the first zoom
            // or pan.
            Matrix m1 = imageHolder.RenderTransform.Value;

            // Prepending scales in the holder's local space about the given point, so that point
            // stays at the same place on screen; under the cursor, a wheel zoom keeps the pixel
            // under the pointer fixed.
            m1.ScaleAtPrepend(dScale, dScale, screenPoint.X, screenPoint.Y);

            // A new MatrixTransform is assigned instead of editing the existing one, so each zoom
            // replaces the transform object.
            imageHolder.RenderTransform = new MatrixTransform(m1);
            // Any non-identity matrix shows the resize button.
            this.AssertNeedResize();
        }

        private void ZoomOut(Point screenPoint, double dScale)
        {
            // Divides instead of multiplying, so repeated out-steps shrink geometrically, e.g. 1.0
            // → 0.769 → 0.592 with a factor of 1.3.
            double oldZoomLevel = currentZoomLevel;
            currentZoomLevel /= dScale;

            if (zoomRange != null)
            {
                // Clamping to the minimum shrinks the step so the holder reaches the clamped
                // level, as it does for zooming in.
                if (ValidateZoomLevel())
                {
                    dScale = oldZoomLevel / currentZoomLevel;
                }
            }


            if (zoomLevelControl != null)
            {
                zoomLevelControl.Level.Value = currentZoomLevel;
            }

            Matrix m1 = imageHolder.RenderTransform.Value;

            // Scaling by the reciprocal makes one out-step exactly undo one in-step with the same
            // factor and centre.
            m1.ScaleAtPrepend(1.0 / dScale, 1.0 / dScale, screenPoint.X, screenPoint.Y);

            imageHolder.RenderTransform = new MatrixTransform(m1);

            this.AssertNeedResize();
        }

        private bool ValidateZoomLevel()
        {
            // ZoomIn and ZoomOut already check for a range, so this guard only matters to other
            // callers.
            if (zoomRange == null)
            {
                return false;
            }


            double oldCurrent = currentZoomLevel;
            // The range is inclusive; a level equal to Min or Max is left as it is.
            if (currentZoomLevel < zoomRange.Min)
            {
                // For example a minimum of 0.5 turns a level of 0.4 into 0.5 and the method
                // reports true.
                currentZoomLevel = zoomRange.Min;
            }
            else if (currentZoomLevel > zoomRange.Max)
            {
                currentZoomLevel = zoomRange.Max;
            }

            //return true if current zoom was clamped to the range
            return oldCurrent != currentZoomLevel;
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // The cursor defaults to the hand cursor from the CursorReplacement metadata.
            this.Cursor = CursorReplacement;

            isOver = true;
            // Hovering shows the overlay buttons; AssertButtonVisibility then refines resize,
            // full-screen and pop-out visibility.
            this.AssertButtonVisibility();
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = CursorReplacement;
            // Leaving the control clears the mouse-down flag and hover flag and empties the pixel
            // text, so no stale readout remains.
            mouseIsDown = false;

            isOver = false;
            this.AssertButtonVisibility();

            pixelText.Text = "";
        }


        private void AssertNeedResize()
        {
            // Once set, the flag stays true until OnResize clears it, so the matrix is not
            // rechecked on every zoom.
            if (needsResize)
            {
                return;
            }

            // The matrix counts as changed if it has any translation or any scale or skew term
            // differs from identity; a pan alone (non-zero offset) is enough.
            Matrix m1 = imageHolder.RenderTransform.Value;
            if (m1.OffsetX != 0)
            {
                needsResize = true;
            }
            else if (m1.OffsetY != 0)
            {
                needsResize = true;
            }
            else if (m1.M11 != 1.0)
            {
                needsResize = true;
            }
            else if (m1.M12 != 0.0)
            {
                needsResize = true;
            }
            else if (m1.M21 != 0.0)
            {
                needsResize = true;
            }
            else if (m1.M22 != 1.0)
            {
                needsResize = true;
            }

            if (needsResize)
            {
                // Shows the resize button as soon as the view changes, even when the mouse is not
                // over the control.
                this.resizeButton.Visibility = Visibility.Visible;
            }
        }

        private void AssertButtonVisibility()
        {
            // Hover shows every button and leaving collapses them; the following steps then
            // override individual buttons.
            Visibility v = isOver ? Visibility.Visible : Visibility.Collapsed;

            foreach (Button button in this.buttons)
            {
                button.Visibility = v;
            }

            // Without a changed view the resize button stays hidden even while hovering, since
            // there is nothing to reset.
            if (!needsResize)
            {
                resizeButton.Visibility = Visibility.Hidden;
            }
            else if (this.AlwaysShowResize)
            {
                // AlwaysShowResize keeps the resize button visible after the mouse leaves, once a
                // reset is possible.
                resizeButton.Visibility = Visibility.Visible;
            }

            // The blanket Visible above would show full-screen and pop-out buttons that have no
            // controller, so their own rules are applied again while hovering.
            if (isOver)
            {
                this.AssertFullScreenButtons();
                this.AssertPopOutButton();
            }
        }

        private void SetBackgroundBrush(Brush brush)
        {
            // The brush is stored first so OnApplyTemplate can apply it when the grid does not yet
            // exist.
            this.backgroundGridBrush = brush;

            if (this.backgroundGrid == null)
            {
                return;
            }

            this.backgroundGrid.Background = brush;
        }

        /// <summary>
        /// Doc
        /// </summary>
        private Ixsalin.Image.ResultArrayManagerSingle<byte> bitmapByteManager;

        /// <summary>
        /// Doc
        /// </summary>
        private bool hasImage;

        /// <summary>
        /// Doc
        /// </summary>
        private int imageWidth;

        /// <summary>
        /// Doc
        /// </summary>
        private int imageHeight;

        /// <summary>
        /// Handles left-button input; created in the constructor and bound to the template parts in
        /// OnApplyTemplate, and the only controller that receives image offsets and the custom drag
        /// box.
        /// </summary>
        private ImageControlMouseControl leftMouseControl;

        /// <summary>
        /// Handles right-button input; it receives the zoom box rectangle and the zoom level
        /// control.
        /// </summary>
        private ImageControlMouseControl rightMouseControl;

        
        private void SetImageFilter(Ixsalin.Image.IImageFilter value)
        {
            // Replace runs while imageFilter still names the old filter, so OnBitmapUpdated is
            // taken off the old filter's Bitmap and attached to the new one.
            SmartHandler.Replace(imageFilter, value, OnBitmapUpdated, f => f.Bitmap);
            if (imageFilter != null)
            {
                // The pre-filter Updated handler is removed from the old filter before the field
                // changes, so it no longer reports dimensions to this control.
                this.imageFilter.PreFilterImage.Updated -= PreFilterImage_Updated;
            }

            imageFilter = value;

            if (imageFilter != null)
            {
                // After subscribing, image dimensions arrive with the next pre-filter update.
                this.imageFilter.PreFilterImage.Updated += PreFilterImage_Updated;
            }

            // Shows the new filter's current bitmap right away instead of waiting for its next
            // change.
            OnBitmapUpdated();
            AssertImageFilterDisplayInfo();
        }

        void PreFilterImage_Updated(IPreFilteredImage t)
        {
            // A null image clears hasImage, which stops pixel readout, offsets, drag rectangles,
            // coordinate conversion and copying.
            if (t.Image == null)
            {
                hasImage = false;
            }
            else
            {
                hasImage = true;
                // Width and height are kept in source pixels and used for every display-to-image
                // conversion.
                imageWidth = t.Image.Width();
                imageHeight = t.Image.Height();
            }
        }

        private void AssertImageFilterDisplayInfo()
        {
            if (this.imageFilter == null)
            {
                return;
            }

            if (this.wpfImage == null)
            {
                return;
            }

            // The display size is the layout size times the zoom level; a 400 × 300 image at level
            // 1.69 is reported as 676 × 507.
            this.imageFilter.Filters.DisplayInfo.DisplaySize.Value = new IxsalinSize(
                this.currentZoomLevel * this.wpfImage.ActualWidth, 
                this.currentZoomLevel * this.wpfImage.ActualHeight);
        }


        private void SetImageSettings(Ixsalin.Image.IImageControlSettings value)
        {
            // Each Replace moves one handler from the old settings' value to the new one; both
            // flips share AssertImageDirection.
            SmartHandler.Replace(settings, value, AssertImageDirection, s => s.XFlip);
            SmartHandler.Replace(settings, value, AssertImageDirection, s => s.YFlip);
            SmartHandler.Replace(settings, value, AssertQuality, s => s.Quality);
            SmartHandler.Replace(settings, value, AssertShowCrossHairs, s => s.CrosshairMode);

            // The field is assigned only after the handler moves, because Replace needs the old
            // object to unsubscribe from it.
            settings = value;
            // Applies all three settings right away, since the new object's values may differ from
            // the old one's.
            this.AssertImageDirection();
            this.AssertQuality();
            this.AssertShowCrossHairs();
        }

        private void SetImageActions(Ixsalin.Image.IImageControlActions value)
        {
            // Resize requests from the actions object run OnResize, the same reset as the resize
            // button.
            SmartAction.Replace(actions, value, OnResize, a => a.Resize);
            actions = value;
        }

        private void SetImageControlInfo(Ixsalin.Image.IImageControlInfoEditor value)
        {
            this.imageControlInfo = value;
            // Reports the image size at once if the image part already exists.
            this.AssertImageControlInfo();
        }

        private void AssertImageControlInfo()
        {
            if (this.imageControlInfo == null)
            {
                return;
            }

            if (this.wpfImage == null)
            {
                return;
            }

            // The reported size is the layout size of the image, without zoom.
            this.imageControlInfo.SetSize(
                new IxsalinSize(this.wpfImage.ActualWidth, this.wpfImage.ActualHeight));
        }

        private void OnBitmapUpdated()
        {
            // The whole update is timed under a performance section so its cost can be measured.
            Performance.App.TimeAction(IxsalinImagePerformanceSections.SectionPreview_OnBitmapUpdated,
            delegate
            {
                if (wpfImage == null)
                {
                    return;
                }

                // Reads the filter's current bitmap; a null value clears the displayed image.
                IIxsalinBitmap ixsalinBitmap = imageFilter == null ? null : imageFilter.Bitmap.Value;
                if (ixsalinBitmap == null)
                {
                    wpfImage.Source = null;
                    return;
                }

                // Standard bitmaps carry encoded bytes and are decoded into a new BitmapImage
                // each time.
                if (ixsalinBitmap.Type == BitmapType.Standard)
                {
                    BitmapCreator creator = ixsalinBitmap.GetBitmapAs<BitmapCreator>();
                    var bitmap = new BitmapImage();
                    using (var stream = new MemoryStream(creator.Bytes))
                    {
                        bitmap.BeginInit();
                        // OnLoad makes EndInit read the whole stream, so disposing the
                        // MemoryStream right after the using block leaves the bitmap intact.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.StreamSource = stream;
                        bitmap.EndInit();
                    }

                    wpfImage.Source = bitmap;
                }
                else if (ixsalinBitmap.Type == BitmapType.WritableBitmap)
                {
                    // A WriteableBitmap is shown directly; later writes to it appear without
                    // another Source assignment.
                    wpfImage.Source = ixsalinBitmap.GetBitmapAs<WriteableBitmap>();
                }
                    
            });
        }

        /// <summary>
        /// Doc
        /// </summary>
        private void OnResizeButtonClick(object sender, RoutedEventArgs e)
        {
            // The button and the actions' Resize action share OnResize.
            this.OnResize();
        }

        /// <summary>
        /// Does Resize
        /// </summary>
        private void OnResize()
        {
            // Restores the zoom level that matches an identity matrix, so later zoom steps start
            // again from 1.0.
            currentZoomLevel = 1.0;

            Matrix m1 = imageHolder.RenderTransform.Value;

            // Every translation and scale term is written back to identity, removing pan, zoom and
            // any skew at once.
            m1.OffsetX = 0;
            m1.OffsetY = 0;

            m1.M11 = 1.0;
            m1.M12 = 0.0;
            m1.M21 = 0.0;
            m1.M22 = 1.0;

            imageHolder.RenderTransform = new MatrixTransform(m1);
            // Clearing the flag lets AssertNeedResize detect the next change again.
            needsResize = false;

            resizeButton.Visibility = Visibility.Hidden;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The control's size change is passed on to the image-dependent sizing.
            this.AssertSize();
        }

        private void AssertSize()
        {
            // Before the template is applied there is no image to size.
            if (this.wpfImage == null)
            {
                return;
            }

            this.AssertWPFSize();
        }

        private void OnImageHolderSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The holder's layout size changed, so the image's position inside it and the mouse
            // controller's offset may have moved.
            this.AssertOffsets();
        }

        private void AssertOffsets()
        {
            // Without image dimensions the scale below could not be computed.
            if (!hasImage)
            {
                return;
            }

            if (hasImage)
            {
                // Display units per source pixel; an image 1600 wide shown 400 wide gives 0.25.
                double xScale = wpfImage.ActualWidth / this.imageWidth;
                double yScale = wpfImage.ActualHeight / this.imageHeight;

                var parent = VisualTreeHelper.GetParent(this.wpfImage) as UIElement;
                // The image's top-left corner is mapped into its visual parent's coordinates to
                // give the mouse controller its offset.
                var imageTopLeft = this.wpfImage.TranslatePoint(new Point(), parent);

                // Only the left controller receives the offset and scale.
                this.leftMouseControl.UpdateOffset(new Point2D(imageTopLeft.X, imageTopLeft.Y), new Point2D(xScale, yScale));
            }
        }

        private void OnWPFImageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Offsets come first, then the flip centre, the selection canvas size, the filter
            // display size and the size given to the image control info editor.
            this.AssertOffsets();
            this.AssertWPFSize();
            this.AssertImageControlInfo();
        }

        private void AssertWPFSize()
        {
            if (this.wpfImage == null)
            {
                return;
            }

            // The flip pivots about the image centre so mirroring keeps the image in place; a
            // width of 800 gives CenterX = 400.
            this.flipTransform.CenterX = 0.5 * this.wpfImage.ActualWidth;
            this.flipTransform.CenterY = 0.5 * this.wpfImage.ActualHeight;

            // The selection canvas matches the image size, so drag-box display coordinates line up
            // with image display coordinates and share the same flip centre.
            this.selectionCanvas.Width = this.wpfImage.ActualWidth;
            this.selectionCanvas.Height = this.wpfImage.ActualHeight;

            const double GW = 4644;

            double gcd = GW / wpfImage.ActualWidth;
            double diff = gcd - (int)gcd;
            Equation.KeepLowest(ref diff, 1 - diff);

            double dConst = 1 / diff;

            // Resizing changes the on-screen image size, so the filter receives the new display
            // size.
            this.AssertImageFilterDisplayInfo();
        }

        /// <summary>
        /// Doc
        /// </summary>
        private void AssertButtonStyles()
        {
            // Null until OnApplyTemplate builds the list; the style is applied then.
            if (buttons == null)
            {
                return;
            }

            foreach (Button button in this.buttons)
            {
                // A null ButtonStyle clears any style on the buttons.
                button.Style = ButtonStyle;
            }
        }

        /// <summary>
        /// Doc
        /// </summary>
        private void AssertResizeButtonContent()
        {
            if (resizeButton != null)
            {
                // The default content is the text Resize from the property metadata.
                resizeButton.Content = ResizeButtonContent;
            }
        }

        /// <summary>
        /// Doc
        /// </summary>
        private void AssertFullScreenButtonContent()
        {
            if (fullScreenButton != null)
            {
                // Default content is Full.
                fullScreenButton.Content = FullScreenButtonContent;
            }
        }

        /// <summary>
        /// Doc
        /// </summary>
        private void AssertUnFullScreenButtonContent()
        {
            if (unFullScreenButton != null)
            {
                // Default content is Small.
                unFullScreenButton.Content = UnFullScreenButtonContent;
            }
        }

        /// <summary>
        /// Doc
        /// </summary>
        private void AssertPopOutButtonContent()
        {
            if (popOutButton != null)
            {
                // Default content is Pop Out.
                popOutButton.Content = PopOutButtonContent;
            }
        }

        private void AssertZoomLevelControl()
        {
            // Detaches OnZoomLevelChanged from the old control's Level, attaches it to the new one
            // and stores the new control in the field through ref.
            Tools.SwapSubHandlers(ref zoomLevelControl, ZoomLevelControl, z => z.Level, OnZoomLevelChanged, true);

            // The right controller gets the same control, so its zoom box can change the level
            // through it.
            rightMouseControl.SetZoomCtrl(zoomLevelControl);
        }

        /// <summary>
        /// See <see cref="ZoomRange"/>
        /// </summary>
        private void AssertZoomRange()
        {
            // A null range turns off clamping in ZoomIn and ZoomOut.
            this.zoomRange = ZoomRange;
        }

        private void OnZoomLevelChanged()
        {
            // The handler can still run after the control was replaced; it then does nothing.
            if (zoomLevelControl == null)
            {
                return;
            }

            double newZoomValue = zoomLevelControl.Level.Value;
            // Breaks the loop with ZoomIn and ZoomOut: when they push their own level, it already
            // equals currentZoomLevel.
            if (currentZoomLevel == newZoomValue)
            {
                return;
            }

            // The holder is scaled by the ratio of new to old level; going from 1.3 to 2.6 gives a
            // factor of 2.
            double dScale = newZoomValue / currentZoomLevel;

            currentZoomLevel = newZoomValue;

            var parent = VisualTreeHelper.GetParent(imageHolder) as UIElement;
            // The point at half the holder's layout size, given in its parent's coordinates, is
            // converted into holder coordinates, so the image content at the view centre stays
            // fixed while zooming.
            var centerPointOfImage = parent.TranslatePoint(new Point(0.5 * imageHolder.ActualWidth, 0.5 * imageHolder.ActualHeight), imageHolder);
            Matrix m1 = imageHolder.RenderTransform.Value;

            // Levels set through the zoom level control are not checked against ZoomRange.
            m1.ScaleAtPrepend(dScale, dScale, centerPointOfImage.X, centerPointOfImage.Y);

            imageHolder.RenderTransform = new MatrixTransform(m1);
            // Any level other than 1.0 changes the matrix and shows the resize button.
            this.AssertNeedResize();
        }

        /// <summary>
        /// Doc
        /// </summary>
        private void AssertFullScreenControl()
        {
            if (fullScreenControl != null)
            {
                // Unsubscribing first ensures a replaced controller no longer updates these
                // buttons.
                fullScreenControl.IsFullScreenUpdated -= OnFullScreenControlUpdated;
            }

            fullScreenControl = FullScreenControl;

            if (fullScreenControl != null)
            {
                fullScreenControl.IsFullScreenUpdated += OnFullScreenControlUpdated;
            }

            // Shows the correct button for the new controller's state, or hides both when it is
            // null.
            AssertFullScreenButtons();
        }

        /// <summary>
        /// Doc
        /// </summary>
        private void OnFullScreenControlUpdated(object sender, EventArgs e)
        {
            // Raised by the controller whenever its full-screen state changes.
            AssertFullScreenButtons();
        }

        /// <summary>
        /// Doc
        /// </summary>
        private void AssertFullScreenButtons()
        {
            if (fullScreenButton == null)
            {
                // Before the template exists there are no buttons to set.
                return;
            }

            if (fullScreenControl == null)
            {
                // Without a controller both buttons stay hidden, even while hovering.
                fullScreenButton.Visibility = Visibility.Hidden;
                unFullScreenButton.Visibility = Visibility.Hidden;
                return;
            }

            // Exactly one of the two buttons is visible at a time, matching the controller's
            // current state.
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

        /// <summary>
        /// Doc
        /// </summary>
        private void OnFullScreenButtonPressed()
        {
            if (fullScreenControl == null)
            {
                return;
            }

            // The controller does the actual resizing of the window or layout; this control only
            // reacts to IsFullScreenUpdated.
            fullScreenControl.MakeFullScreen();
        }

        /// <summary>
        /// Doc
        /// </summary>
        private void OnUnFullScreenButtonPressed()
        {
            if (fullScreenControl == null)
            {
                return;
            }

            // Leaving full screen goes through the same controller, and its update event swaps the
            // buttons back.
            fullScreenControl.BackFromFullScreen();
        }

        /// <summary>
        /// Doc
        /// </summary>
        private void AssertPopOutControl()
        {
            if (popOutControl != null)
            {
                // Unsubscribing first stops a replaced controller from changing the pop-out
                // button.
                popOutControl.CanPopOutUpdated -= OnPopOutControlUpdated;
            }

            popOutControl = PopOutControl;

            if (popOutControl != null)
            {
                popOutControl.CanPopOutUpdated += OnPopOutControlUpdated;
            }

            // Shows or hides the pop-out button for the new controller.
            this.AssertPopOutButton();
        }

        /// <summary>
        /// Doc
        /// </summary>
        private void OnPopOutControlUpdated(object sender, EventArgs e)
        {
            AssertPopOutButton();
        }


        /// <summary>
        /// Doc
        /// </summary>
        private void AssertPopOutButton()
        {
            if (popOutButton == null)
            {
                // Before the template exists there is no button.
                return;
            }

            if (popOutControl == null)
            {
                // With no controller the button is hidden.
                popOutButton.Visibility = Visibility.Hidden;
                return;
            }

            // When popping out is not allowed the button is collapsed instead of hidden, so it
            // takes up no layout space.
            popOutButton.Visibility = popOutControl.CanPopOut ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Doc
        /// </summary>
        private void OnPopOutButtonPressed()
        {
            if (popOutControl == null)
            {
                return;
            }

            // The controller performs the pop-out.
            popOutControl.PopOut();
        }

        private void AssertContextMenu()
        {
            // The Copy menu is attached only while EnableContextMenu is true, which is the
            // default.
            if (EnableContextMenu)
            {
                this.ContextMenu = contextMenu;
            }
            else
            {
                // Setting the control's ContextMenu to null stops any menu from opening on
                // right-click.
                this.ContextMenu = null;
            }
        }

        private void AssertShowPixelValue()
        {
            // Before the template exists there is no text block; OnApplyTemplate does not call
            // this method, so the template's own visibility holds until ShowPixelValue changes.
            if (pixelText == null)
            {
                return;
            }

            if (ShowPixelValue)
            {
                // The text stays as it was until the next mouse move to a different pixel fills
                // it.
                this.pixelText.Visibility = Visibility.Visible;
            }
            else
            {
                this.pixelText.Visibility = Visibility.Hidden;
                // Clearing the text too means no stale value is shown if the readout is turned on
                // again.
                pixelText.Text = string.Empty;                
            }
        }

        /// <summary>
        /// Applies the crosshair mode of the current settings
        /// </summary>
        private void AssertShowCrossHairs()
        {
            if (crossHairs == null)
            {
                // The crosshairs are created in OnApplyTemplate, which also sets their initial
                // state.
                return;
            }

            if (settings == null)
            {
                return;
            }

            // Only the Screen mode draws crosshairs; every other mode turns them off.
            crossHairs.DrawCrosshairs = settings.CrosshairMode.Value == CrosshairMode.Screen;
        }

        private void AssertCanDragImage()
        {
            // Mirrors the property into a field.
            canDragImage = CanDragImage;
        }


        /// <summary>
        /// The drag box control currently subscribed to; kept separately so the old one can be
        /// unsubscribed when the property changes.
        /// </summary>
        private IDragBoxControl dragBoxControl;

        /// <summary>
        /// See <see cref="DragBoxControl"/>
        /// </summary>
        private void AssertDragBoxControl()
        {
            // OnApplyTemplate calls this again once the selection rectangle exists.
            if (selectRectangle == null)
            {
                return;
            }

            // The stroke goes back to blue first, so clearing the property also clears any custom
            // colour.
            selectRectangle.Stroke = Brushes.Blue;

            if (dragBoxControl != null)
            {
                // The old control's rectangle and visibility handlers are removed before the field
                // changes.
                dragBoxControl.RectChanged -= this.DragBoxControl_RectChanged;
                dragBoxControl.IsVisible.Updated -= this.IsVisible_Updated;
            }


            dragBoxControl = this.DragBoxControl;

            if (dragBoxControl != null)
            {
                dragBoxControl.RectChanged += this.DragBoxControl_RectChanged;
                dragBoxControl.IsVisible.Updated += this.IsVisible_Updated;
                // A null Colour on the new control keeps the default blue stroke.
                selectRectangle.Stroke = this.DragBoxControl.Colour ?? Brushes.Blue;
            }
        }

        void IsVisible_Updated()
        {
            // The rectangle follows the drag box control's IsVisible flag, collapsing when it is
            // false.
            selectRectangle.Visibility = dragBoxControl.IsVisible.Value ?
                Visibility.Visible : Visibility.Collapsed;
        }


        void DragBoxControl_RectChanged()
        {
            // Any change to the box's corners redraws the selection rectangle and updates the left
            // controller's box.
            this.UpdateDragRect();
        }

        private void UpdateDragRect()
        {
            if (dragBoxControl == null)
            {
                return;
            }

            // Without image dimensions the corners cannot be converted into image pixels.
            if (!hasImage)
            {
                return;
            }

            // The corners are in display coordinates, matching the selection canvas, which has the
            // image's size.
            var br = this.dragBoxControl.BottomRight;
            var tl = this.dragBoxControl.TopLeft;

            // The left controller receives the box in source-image pixels, converted with the
            // truncating ConvertToImagePoint.
            leftMouseControl.SetCustomBoxFromImagePoints(
                ConvertToImagePoint(this.dragBoxControl.BottomRight),
                ConvertToImagePoint(this.dragBoxControl.TopLeft));

            // The signed width and height can be negative when the corners are reversed; for
            // corners (10,20) and (110,70) they are 100 and 50.
            double w = br.X - tl.X;
            double h = br.Y - tl.Y;

          

            // GetAbs replaces w and h with their magnitudes, and its result decides whether the
            // rectangle is placed at the top-left corner or shifted back from it by the width or
            // height.
            bool flipX = Equation.GetAbs(ref w);
            bool flipY = Equation.GetAbs(ref h);

            if (flipX)
            {
                Canvas.SetLeft(selectRectangle, tl.X);
            }
            else
            {
                Canvas.SetLeft(selectRectangle, tl.X - w);
            }

            if (flipY)
            {
                Canvas.SetTop(selectRectangle, tl.Y);
            }
            else
            {
                Canvas.SetTop(selectRectangle, tl.Y - h);
            }

            // Width and height are magnitudes by now, as WPF requires non-negative sizes.
            selectRectangle.Width = w;
            selectRectangle.Height = h;
        }

        public Point2D ConvertToDisplayPoint(Point2D imagePt)
        {
            // Without image dimensions no mapping exists, so the origin is returned.
            if (!this.hasImage)
            {
                return Point2D.Zero;
            }


            // Image pixels are scaled to display units and truncated; with an image 1600 wide
            // shown 400 wide, x = 802 gives 200.5 and then 200.
            int x = (int)(imagePt.X / imageWidth * this.wpfImage.ActualWidth);
            int y = (int)(imagePt.Y / imageHeight * this.wpfImage.ActualHeight);
            return new Point2D(x, y);
        }

        /// <summary>
        /// Doc
        /// </summary>
        public Point2D ConvertToImagePoint(Point2D displayPt)
        {
            if (!this.hasImage)
            {
                // Returns the origin when no image dimensions are known, as ConvertToDisplayPoint
                // does.
                return Point2D.Zero;
            }

            // The inverse mapping, also truncating; display x = 200 gives 1600 × 0.5 = 800.
            int x = (int)(imageWidth * (displayPt.X / this.wpfImage.ActualWidth));
            int y = (int)(imageHeight * (displayPt.Y / this.wpfImage.ActualHeight));

            return new Point2D(x, y);
        }

        private void SetSubFrames(IArray<Ixsalin.Image.IImage> subFrames)
        {
            // The new collection is kept even when null.
            this.subFrames = subFrames;

            // The list may not exist yet when SubFrames is set before the template is applied.
            if (subFrameInfo == null)
            {
                subFrameInfo = new SimpleArray<SubFrameInfo>();
            }

            foreach (SubFrameInfo sfInfo in this.subFrameInfo)
            {
                // Each old overlay is shut down before the list is cleared, so it can remove its
                // shapes.
                sfInfo.Shutdown();
            }
            subFrameInfo.Clear();

            if (subFrames == null || subFrameCanvas == null)
            {
                // A null collection, or no sub-frame canvas yet, leaves no overlays.
                return;
            }

            foreach (Ixsalin.Image.IImage frame in subFrames)
            {
                // Each frame gets one SubFrameInfo drawing on the sub-frame canvas, which shares
                // the image's flip transform.
                subFrameInfo.Add(new SubFrameInfo(frame, this.subFrameCanvas), true);
            }
        }

        public void CopyImage()
        {
            // Nothing is copied until the pre-filter has reported an image.
            if (!hasImage)
            {
                return;
            }

            // The clipboard helper receives the displayed image element together with the source
            // dimensions, not the zoomed on-screen size.
            ClipboardHelper.CopyToClipboard(wpfImage, imageWidth, imageHeight);
        }
    }
}
