/*
 * Attaches a hover drop-down of buttons to any FrameworkElement through an attached property.
 * Setting the property to an OptionsListVM creates or updates an OptionsListInfo for that element;
 * clearing it shuts that info down and forgets it. Each info keeps a hidden StackPanel on the main
 * window's canvas named COMPOSITION_CANVAS, with one button per item. Entering the element hides
 * every panel, places this one under the element and shows it. A one-second timer hides it again
 * once the pointer is over neither the element nor the panel, and clicking a button runs the
 * item's command and hides the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ixsalin.Core;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using Ixsalin.Image;

namespace Ixsalin.WPF.Controls
{
    public class OptionsList : DependencyObject
    {
        /// <summary>
        /// Each change of the value goes through OnHasOptionsListChanged; the default of null means
        /// no list is attached.
        /// </summary>
        public static readonly DependencyProperty OptionsListProperty = DependencyProperty.RegisterAttached(
            "OptionsList", typeof(OptionsListVM), typeof(OptionsList),
            new FrameworkPropertyMetadata(null, OnHasOptionsListChanged));

        /// <summary>
        /// Keyed by host element, so assigning a new list to the same element reuses its panel
        /// instead of building a second one.
        /// </summary>
        private static Dictionary<FrameworkElement, OptionsListInfo> instances
            = new Dictionary<FrameworkElement, OptionsListInfo>();
        /// <summary>
        /// Every live info, walked on mouse enter so that only the entered element's panel is left
        /// visible.
        /// </summary>
        private static SimpleArray<OptionsListInfo> infos = new SimpleArray<OptionsListInfo>();

        public static void SetOptionsList(UIElement element, OptionsListVM value)
        {
            element.SetValue(OptionsListProperty, value);
        }

        public static OptionsListVM GetOptionsList(UIElement element)
        {
            return (OptionsListVM)element.GetValue(OptionsListProperty);
        }

        /// <summary>
        /// Targets that are not FrameworkElements are ignored. A null value, or one that is not an
        /// OptionsListVM, tears down the element's info if there is one and does nothing otherwise.
        /// </summary>
        private static void OnHasOptionsListChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var parent = obj as FrameworkElement;
            if(parent == null)
                return;
            var optionsList = args.NewValue as OptionsListVM;
            if(optionsList != null)
            {
                OptionsListInfo info;
                if(instances.TryGetValue(parent, out info))
                    info.SetOptionsList(optionsList);
                else instances.Add(parent, new OptionsListInfo(parent, optionsList));
            } else
            {
                OptionsListInfo info;
                if(!instances.TryGetValue(parent, out info))
                    return;
                info.Shutdown();
                instances.Remove(parent);
            }
        }

        private class OptionsListInfo
        {
            private Canvas canvas;
            private FrameworkElement parent;
            private OptionsListVM optionsList;
            private StackPanel stackPanel;
            private SimpleArray<TextBlockHolder> tbHolders;
            private DispatcherTimer timer;

            public OptionsListInfo(FrameworkElement parent, OptionsListVM optionsList)
            {
                this.parent = parent;
                this.optionsList = optionsList;
                this.tbHolders = new SimpleArray<TextBlockHolder>();
                // The main window must already contain the named canvas when the property is first
                // set, because the panel is added to it on the next lines.
                this.canvas = Application.Current.MainWindow.FindName("COMPOSITION_CANVAS") as Canvas;
                this.stackPanel = new StackPanel();
                // Starts hidden; only a mouse enter on the host element shows it.
                this.stackPanel.Visibility = Visibility.Hidden;
                canvas.Children.Add(this.stackPanel);


                this.parent.SizeChanged += OnSizeChanged;
                this.parent.MouseEnter += OnFrameworkElementMouseEnter;
                this.optionsList.ItemsUpdated += OnOptionsListItemsUpdated;
                // Main window resizes can move the element in window coordinates, so they re-place
                // the panel too.
                Application.Current.MainWindow.SizeChanged += OnSizeChanged;

                // Buttons are built before sizing, because AssertSize measures them.
                this.AssertContextMenu();
                this.AssertSize();
                this.timer = new DispatcherTimer();
                this.timer.Tick += this.OnCycle;
                this.timer.Interval = TimeSpan.FromSeconds(1.0);
                this.timer.Start();
                infos.Add(this, true);
            }

            /// <summary>
            /// Leaves the shared list first so no later mouse enter calls Hide on it.
            /// SetOptionsList(null) drops the ItemsUpdated handler and clears the buttons before
            /// the remaining handlers and the panel are removed.
            /// </summary>
            public void Shutdown()
            {
                infos.Remove(this);
                this.SetOptionsList(null);
                this.timer.Stop();
                this.parent.SizeChanged -= OnSizeChanged;
                this.parent.MouseEnter -= OnFrameworkElementMouseEnter;
                Application.Current.MainWindow.SizeChanged -= OnSizeChanged;
                this.canvas.Children.Remove(this.stackPanel);
            }

            /// <summary>
            /// The flag is set when the pointer is over the element or the panel, and only a false
            /// flag hides the panel, so the panel stays open while either is hovered.
            /// </summary>
            void OnCycle(object sender, EventArgs e)
            {
                if(this.stackPanel.Visibility != System.Windows.Visibility.Visible)
                    return;
                bool hideMenu = false;
                if (this.parent.IsMouseOver == true)
                    hideMenu = true;
                else
                {      
                    if (this.stackPanel.IsMouseOver == true)
                        hideMenu = true;
                } 
                if(hideMenu == false)
                    this.stackPanel.Visibility = Visibility.Hidden;
            }

            /// <summary>
            /// Moves the ItemsUpdated handler to the new list, so only the current list rebuilds
            /// the buttons; null leaves an empty panel.
            /// </summary>
            public void SetOptionsList(OptionsListVM value)
            {
                if(this.optionsList != null)
                    this.optionsList.ItemsUpdated -= OnOptionsListItemsUpdated;
                this.optionsList = value;
                if(this.optionsList != null)
                    this.optionsList.ItemsUpdated += OnOptionsListItemsUpdated;
                this.AssertContextMenu();
            }

            void OnOptionsListItemsUpdated(object sender, EventArgs e)
            {
                this.AssertContextMenu();
            }

            /// <summary>
            /// Rebuilds from scratch: old holders are shut down and the panel emptied, then one
            /// button is added per item in the list's order.
            /// </summary>
            private void AssertContextMenu()
            {
                foreach (var th in this.tbHolders)
                    th.Shutdown();
                this.tbHolders.Clear();
                this.stackPanel.Children.Clear();
                if (this.optionsList == null) 
                    return;
                foreach(var item in this.optionsList.Items)
                {
                    var hold = this.tbHolders.Add(new TextBlockHolder(this.stackPanel, item), true);
                }
            }

            void OnFrameworkElementMouseEnter(object sender, MouseEventArgs e)
            {
                // This includes this info, which is shown again just below after being re-placed.
                foreach (var info in infos)
                    info.Hide();
                this.AssertSize();
                this.stackPanel.Visibility = Visibility.Visible;
            }

            void OnSizeChanged(object sender, SizeChangedEventArgs e)
            {
                this.AssertSize();
            }

            /// <summary>
            /// Until the window has laid out the element, there is nothing to measure from, and the
            /// element's first SizeChanged places the list then.
            /// </summary>
            private void AssertSize()
            {
                // Until the window has laid out the element, it has no place to measure from; its
                // first SizeChanged places the list.
                if (!this.parent.IsDescendantOf(Application.Current.MainWindow))
                    return;
                // Keeps the panel at least as wide as the element.
                this.stackPanel.MinWidth = this.parent.ActualWidth;
                var pt = this.parent
                    .TransformToAncestor(Application.Current.MainWindow)
                    .Transform(new Point(0, 0));
                var mainWidth = Application.Current.MainWindow.ActualWidth;
                // The width used is the larger of the panel's current width and each button's
                // unconstrained desired width.
                this.stackPanel.Measure(new Size(double.MaxValue, double.MaxValue));
                var width = this.stackPanel.ActualWidth;
                foreach(var th in this.tbHolders)
                {
                    th.Button.Measure(new Size(double.MaxValue, double.MaxValue));
                    width = Equation.Max(width, th.Button.DesiredSize.Width);
                } 

                // If the panel would come within 10 of the window's right edge, it is
                // right-aligned with the element. For example, with pt.X 900, width 200, element
                // width 80 and window width 1000, 1110 exceeds 1000, so x becomes 780 and the
                // panel ends at 980, like the element.
                double x = pt.X;
                if(pt.X + width + 10 > mainWidth)
                    x = pt.X - width + parent.ActualWidth;

                Canvas.SetLeft(this.stackPanel, x);
                // The panel always sits directly below the element.
                Canvas.SetTop(this.stackPanel, pt.Y + this.parent.ActualHeight);
            }

            public void Hide()
            {
                this.stackPanel.Visibility = Visibility.Hidden;
            }

            /// <summary>
            /// Wraps one item as a fixed-height button in the shared panel.
            /// </summary>
            public class TextBlockHolder
            {
                private StackPanel stackPanel;
                private OptionsListItemVM item;
                private Button button;
                private SimpleCommand click;

                public TextBlockHolder(StackPanel stackPanel, OptionsListItemVM item)
                {
                    this.stackPanel = stackPanel;
                    this.item = item;
                    this.click = new SimpleCommand(OnClick, true);
                    this.button = new Button();
                    this.button.Height = 40.0;
                    this.button.Content = item.Title;
                    this.button.Command = this.click;
                    var x = this.stackPanel.Children.Add(this.button);
                }

                public void Shutdown()
                {
                }

                private void OnClick()
                {
                    // The item's command gets a null parameter, then the whole panel is hidden,
                    // not only this button.
                    this.item.Command.Execute(null);
                    this.stackPanel.Visibility = Visibility.Hidden;
                }

                /// <summary>
                /// Exposed so AssertSize can measure each button.
                /// </summary>
                public Button Button { get { return this.button; } }
            }
        }

    }
}
