/*
 * A look-less control that exposes three untyped content slots and a background image as
 * dependency properties, so that a style can bind them into header, left and right areas. The
 * static constructor registers every property before any instance exists. It also repoints the
 * default style key, so that WPF looks for a style keyed to this type. No metadata is passed to
 * Register, so each value defaults to null and changes raise no callbacks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ixsalin.Controls
{
    public class CameraAppView : Control
    {
        public static readonly DependencyProperty LeftContentProperty;
        public static readonly DependencyProperty RightContentProperty;
        public static readonly DependencyProperty HeaderContentProperty;
        public static readonly DependencyProperty BackgroundImageProperty;

        public object LeftContent
        {
            get { return GetValue(LeftContentProperty); }
            set { SetValue(LeftContentProperty, value); }
        }

        public object RightContent
        {
            get { return GetValue(RightContentProperty); }
            set { SetValue(RightContentProperty, value); }
        }
        
        public object HeaderContent
        {
            get { return GetValue(HeaderContentProperty); }
            set { SetValue(HeaderContentProperty, value); }
        }

        public ImageSource BackgroundImage
        {
            // The property is registered with type ImageSource, so SetValue refuses other types
            // and this cast only ever sees an ImageSource or null.
            get { return (ImageSource)GetValue(BackgroundImageProperty); }
            set { SetValue(BackgroundImageProperty, value); }
        }

        static CameraAppView()
        {
            LeftContentProperty =
                DependencyProperty.Register("LeftContent", typeof(object), typeof(CameraAppView), null);

            RightContentProperty =
                DependencyProperty.Register("RightContent", typeof(object), typeof(CameraAppView), null);

            HeaderContentProperty =
                DependencyProperty.Register("HeaderContent", typeof(object), typeof(CameraAppView), null);

            BackgroundImageProperty =
                DependencyProperty.Register("BackgroundImage", typeof(ImageSource), typeof(CameraAppView), null);
            
            // Without this override the control would keep Control's style key and never pick up a
            // style keyed to CameraAppView.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CameraAppView), new FrameworkPropertyMetadata(typeof(CameraAppView)));
        }
    }
}
