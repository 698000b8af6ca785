/*
 * Content control that also carries a Title string and a TitleStyle, both stored as dependency
 * properties so templates and bindings can use them. The static constructor registers both
 * properties and overrides the default style key. As a result, the control takes its template from
 * a theme style keyed by its own type rather than from ContentControl's style.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dusk.WPF.Views
{
    public class TitleContentPresenter : ContentControl
        {
        public static readonly DependencyProperty TitleProperty;
        public static readonly DependencyProperty TitleStyleProperty;

        public string Title
            {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
            }

        public System.Windows.Style TitleStyle
            {
            get { return (System.Windows.Style)GetValue(TitleStyleProperty); }
            set { SetValue(TitleStyleProperty, value); }
            }

        static TitleContentPresenter()
            {
            // Registered without metadata, so Title and TitleStyle default to null until set or
            // bound.
            TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(TitleContentPresenter));
            TitleStyleProperty = DependencyProperty.Register("TitleStyle", typeof(System.Windows.Style), typeof(TitleContentPresenter));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(TitleContentPresenter), new FrameworkPropertyMetadata(typeof(TitleContentPresenter)));
            }
        }
    }
