/*
 * Defines the main window's layout control: header, left, right and centre content slots plus a
 * background image, all as dependency properties so they can be bound or styled. Two double
 * properties, XMin and XMax, start at the pixel stretcher's default black and white levels. The
 * static constructor points the default style key at this type, so the control's look comes from a
 * style keyed on DemoAppView.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ixsalin.Core;

namespace BrivaRel
{
    public class DemoAppView : Control
    {
        /// <summary>
        /// The content slots are typed object, so any element or data object can be assigned to
        /// them.
        /// </summary>
        public static readonly DependencyProperty LeftContentProperty = DependencyProperty.Register("LeftContent", typeof(object), typeof(DemoAppView));
        public object LeftContent
        {
            get { return this.GetValue(LeftContentProperty); }
            set { this.SetValue(LeftContentProperty, value); }
        }

        public static readonly DependencyProperty RightContentProperty = DependencyProperty.Register("RightContent", typeof(object), typeof(DemoAppView));
        public object RightContent
        {
            get { return this.GetValue(RightContentProperty); }
            set { this.SetValue(RightContentProperty, value); }
        }

        public static readonly DependencyProperty HeaderContentProperty = DependencyProperty.Register("HeaderContent", typeof(object), typeof(DemoAppView));
        public object HeaderContent
        {
            get { return this.GetValue(HeaderContentProperty); }
            set { this.SetValue(HeaderContentProperty, value); }
        }

        public static readonly DependencyProperty CentreContentProperty = DependencyProperty.Register("CentreContent", typeof(object), typeof(DemoAppView));
        public object CentreContent
        {
            get { return this.GetValue(CentreContentProperty); }
            set { this.SetValue(CentreContentProperty, value); }
        }

        public static readonly DependencyProperty BackgroundImageProperty = DependencyProperty.Register("BackgroundImage", typeof(ImageSource), typeof(DemoAppView));
        public ImageSource BackgroundImage
        {
            get { return (ImageSource)GetValue(BackgroundImageProperty); }
            set { SetValue(BackgroundImageProperty, value); }
        }

        #region Histogram

        /// <summary>
        /// Registered with RegisterAttached but read and written through the instance wrapper
        /// below. The default is the stretcher's black level as a double, the same level the Full
        /// Frame action restores.
        /// </summary>
        public static readonly DependencyProperty XMinProperty =
            DependencyProperty.RegisterAttached("XMin", typeof(double), typeof(DemoAppView), new FrameworkPropertyMetadata((double)Ixsalin.Image.PixelStretcher.BlackLevelDefault));
        public double XMin
        {
            get { return (double)GetValue(XMinProperty); }
            set { SetValue(XMinProperty, value); }
        }

        /// <summary>
        /// Defaults to the stretcher's white level, so a new view spans from the default black
        /// level to the default white level.
        /// </summary>
        public static readonly DependencyProperty XMaxProperty =
            DependencyProperty.RegisterAttached("XMax", typeof(double), typeof(DemoAppView), new FrameworkPropertyMetadata((double)Ixsalin.Image.PixelStretcher.WhiteLevelDefault));
        public double XMax
        {
            get { return (double)GetValue(XMaxProperty); }
            set { SetValue(XMaxProperty, value); }
        }

        #endregion

        static DemoAppView()
        {
            // Without this override, WPF would look up the style for the base Control type instead
            // of one keyed on DemoAppView.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DemoAppView), new FrameworkPropertyMetadata(typeof(DemoAppView)));
        }
    }
}
