/*
 * Builds a settings form inside a templated Grid from an ISettingsEditor: each item gets a row
 * with a title view in column 0 and a type-specific editor in column 2. Setting Settings moves the
 * subscription to the editor's Updated event, and every update clears the grid and rebuilds all
 * rows. Template parts are kept in fields, and each Assert method pushes the current property
 * value onto its part only once OnApplyTemplate has found it. Because of this, properties may be
 * set before or after the template is applied.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixsalin.Core.Control;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    public class SettingsEditorViewer : Control
    {
        /// <summary>
        /// Changing Settings runs SetSettingsEditor, which moves the Updated subscription and
        /// rebuilds the rows.
        /// </summary>
        public static readonly DependencyProperty SettingsProperty = DependencyProperty.RegisterAttached("Settings", typeof (ISettingsEditor), typeof (SettingsEditorViewer), new PropertyMetadata(OnSettingsEditorChanged));
        /// <summary>
        /// Defaults: the value column takes one star share, the middle spacer 10 pixels and the end
        /// column another star share. Each change is copied onto its template ColumnDefinition by
        /// the matching Assert method.
        /// </summary>
        public static readonly DependencyProperty ValueColumnWidthProperty = DependencyProperty.RegisterAttached("ValueColumnWidth", typeof (GridLength), typeof (SettingsEditorViewer), new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), OnValueColumnWidthChanged));
        /// <summary>
        /// The int, uint and TimeSpan styles are copied onto the editors' RangeControl as
        /// ObtainElement creates them. There is no change callback, so a new style reaches existing
        /// rows only on the next rebuild.
        /// </summary>
        public static readonly DependencyProperty SmartRangeIntStyleProperty = DependencyProperty.RegisterAttached("SmartRangeIntStyle", typeof(Style), typeof(SettingsEditorViewer));
        public static readonly DependencyProperty SmartRangeUIntStyleProperty = DependencyProperty.RegisterAttached("SmartRangeUIntStyle", typeof(Style), typeof(SettingsEditorViewer));
        public static readonly DependencyProperty SmartRangeTimeSpanStyleProperty = DependencyProperty.RegisterAttached("SmartRangeTimeSpanStyle", typeof(Style), typeof(SettingsEditorViewer));
        public static readonly DependencyProperty SmartHandlerEnumStyleProperty = DependencyProperty.RegisterAttached("SmartHandlerEnumStyle", typeof(Style), typeof(SettingsEditorViewer));
        public static readonly DependencyProperty MiddleColumnWidthProperty = DependencyProperty.RegisterAttached("MiddleColumnWidth", typeof (GridLength), typeof (SettingsEditorViewer), new FrameworkPropertyMetadata(new GridLength(10, GridUnitType.Pixel), OnMiddleColumnWidthChanged));
        public static readonly DependencyProperty EndColumnWidthProperty = DependencyProperty.RegisterAttached("EndColumnWidth", typeof (GridLength), typeof (SettingsEditorViewer), new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), OnEndColumnWidthChanged));

        #region Private Variables

        /// <summary>
        /// The editor whose Updated event is currently subscribed; it is kept apart from the
        /// Settings property so the old one can still be unsubscribed after Settings has changed.
        /// </summary>
        private ISettingsEditor settingsEditor;

        /// <summary>
        /// Template parts; these stay null until OnApplyTemplate finds them, and every method that
        /// uses them returns early while they are null.
        /// </summary>
        private Grid grid;
        private ColumnDefinition valueColumnDefinition;
        private ColumnDefinition middleColumnDefinition;
        private ColumnDefinition endColumnDefinition;

        #endregion

        #region Properties

        public ISettingsEditor Settings
        {
            get
            {
                return (ISettingsEditor)GetValue(SettingsProperty);
            }
            set
            {
                SetValue(SettingsProperty, value);

            }
        }

        public GridLength ValueColumnWidth
        {
            get
            {
                return (GridLength)this.GetValue(ValueColumnWidthProperty);
            }
            set
            {
                this.SetValue(ValueColumnWidthProperty, value);

            }
        }

        public Style SmartRangeIntStyle
        {
            get
            {
                return (Style)this.GetValue(SmartRangeIntStyleProperty);
            }
            set
            {
                this.SetValue(SmartRangeIntStyleProperty, value);
            }
        }

        public Style SmartRangeUIntStyle
        {
            get
            {
                return (Style)this.GetValue(SmartRangeUIntStyleProperty);
            }
            set
            {
                this.SetValue(SmartRangeUIntStyleProperty, value);
            }
        }

        public Style SmartRangeTimeSpanStyle
        {
            get
            {
                return (Style)this.GetValue(SmartRangeTimeSpanStyleProperty);
            }
            set
            {
                this.SetValue(SmartRangeTimeSpanStyleProperty, value);
            }
        }

        public Style SmartHandlerEnumStyle
        {
            get
            {
                return (Style)this.GetValue(SmartHandlerEnumStyleProperty);
            }
            set
            {
                this.SetValue(SmartHandlerEnumStyleProperty, value);
            }
        }

        public GridLength MiddleColumnWidth
        {
            get
            {
                return (GridLength)this.GetValue(MiddleColumnWidthProperty);
            }
            set
            {
                this.SetValue(MiddleColumnWidthProperty, value);
            }
        }

        public GridLength EndColumnWidth
        {
            get
            {
                return (GridLength)this.GetValue(EndColumnWidthProperty);
            }
            set
            {
                this.SetValue(EndColumnWidthProperty, value);

            }
        }

        #endregion

        #region On Change Events
        /// <summary>
        /// Each change callback ignores any object that is not a SettingsEditorViewer and forwards
        /// to the matching instance method.
        /// </summary>
        private static void OnSettingsEditorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = obj as SettingsEditorViewer;
            if (ctrl != null)
            {
                ctrl.SetSettingsEditor(ctrl.Settings);
            }
        }

        private static void OnValueColumnWidthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = obj as SettingsEditorViewer;
            if (ctrl != null)
            {
                ctrl.AssertValueColumnWidth();
            }
        }

        private static void OnMiddleColumnWidthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = obj as SettingsEditorViewer;
            if (ctrl != null)
            {
                ctrl.AssertMiddleColumnWidth();
            }
        }

        private static void OnEndColumnWidthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = obj as SettingsEditorViewer;
            if(ctrl != null)
            {
                ctrl.AssertEndColumnWidth();
            }
        }
        #endregion

        static SettingsEditorViewer()
        {
            // FrameworkElement OverrideMetadata applies the WPF generic resource - important!!
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SettingsEditorViewer), new FrameworkPropertyMetadata(typeof(SettingsEditorViewer)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Parts are looked up by name in the template; a template lacking one of these names
            // leaves its field null, and the matching step then does nothing.
            grid = Template.FindName("MainGrid", this) as Grid;
            valueColumnDefinition = Template.FindName("ValueColumnDefinition", this) as ColumnDefinition;
            middleColumnDefinition = Template.FindName("MiddleColumnDefinition", this) as ColumnDefinition;
            endColumnDefinition = Template.FindName("EndColumnDefinition", this) as ColumnDefinition;
           
            // Widths and rows set before the template existed were skipped, so they are applied
            // here once the parts are known.
            AssertValueColumnWidth();
            AssertMiddleColumnWidth();
            AssertEndColumnWidth();

            AssertItems();
        }

        /// <summary>
        /// Unsubscribing the previous editor first stops its later updates from rebuilding rows for
        /// an editor no longer shown. A null value leaves the grid empty.
        /// </summary>
        private void SetSettingsEditor(ISettingsEditor value)
        {
            if(settingsEditor != null)
            {
                settingsEditor.Updated -= OnSettingsEditorUpdated;
            }

            settingsEditor = value;

            if (settingsEditor != null)
            {
                settingsEditor.Updated += OnSettingsEditorUpdated;
            }

            AssertItems();
        }

        private void OnSettingsEditorUpdated(object sender, EventArgs e)
        {
            AssertItems();
        }

        /// <summary>
        /// Rebuilds everything from scratch instead of updating in place. Children and row
        /// definitions are cleared first, so a null editor or an empty Items list leaves an empty
        /// grid, and repeated updates never stack duplicate rows.
        /// </summary>
        private void AssertItems()
        {
            if (grid == null)
            {
                return;
            }

            grid.Children.Clear();
            grid.RowDefinitions.Clear();

            if (settingsEditor == null)
            {
                return;
            }

           // SharedSizeGroup lets the title and value columns line up with other grids in the same
           // WPF shared size scope. A null name keeps whatever group the template set.
           if (settingsEditor.TitleSharedColumnSize != null)
             {
                 grid.ColumnDefinitions[0].SharedSizeGroup = settingsEditor.TitleSharedColumnSize;
             }

             if (settingsEditor.ValueSharedColumnSize != null)
             {
                 grid.ColumnDefinitions[2].SharedSizeGroup = settingsEditor.ValueSharedColumnSize;
             }

            // row always equals i here, giving one Auto-height row per item.
            int row = 0;

            for (int i = 0; i < settingsEditor.Items.Count; i++)
            {
                // get single item
                var item = settingsEditor.Items[i];

                // add new row
                var rDef = new RowDefinition();
                rDef.Height = GridLength.Auto;
                grid.RowDefinitions.Add(rDef);

                // create title control
                var titleView = new SettingsEditorTitleView();
                titleView.DataContext = item;
                titleView.ToolTip = item.Tooltip;
                // 30000 milliseconds keeps the tooltip open for 30 seconds.
                ToolTipService.SetShowDuration(titleView, 30000);

                Grid.SetColumn(titleView, 0);
                Grid.SetRow(titleView, row);
                grid.Children.Add(titleView);
                // Visibility is bound to the item's IsVisible through VisibilityConverter rather
                // than set once, so it stays tied to the item between rebuilds.
                titleView.SetBinding(UIElement.VisibilityProperty, new Binding()
                {
                    Source = item,
                    Path = new PropertyPath("IsVisible"),
                    Converter = new VisibilityConverter()
                });

                // create value control
                var valueView = ObtainElement(item);
                // The DataContext is the item itself, so the editor view binds to the item's own
                // properties.
                valueView.DataContext = item;
                valueView.HorizontalAlignment = HorizontalAlignment.Stretch;

                Grid.SetColumn(valueView, 2);
                Grid.SetRow(valueView, row);
                grid.Children.Add(valueView);

                valueView.ToolTip = item.Tooltip;
                ToolTipService.SetShowDuration(valueView, 30000);

           

                valueView.SetBinding(UIElement.VisibilityProperty, new Binding()
                {
                    Source = item,
                    Path = new PropertyPath("IsVisible"),
                    Converter = new VisibilityConverter()
                });

                // Every row after the first gets a 5 pixel top margin, which spaces the rows
                // without adding a gap above the first.
                if (i > 0)
                {
                    titleView.Margin = new Thickness(0, 5, 0, 0);
                    valueView.Margin = new Thickness(0, 5, 0, 0);
                }

                row++;
            }
        }

        /// <summary>
        /// All three column-width methods follow the same pattern: do nothing before the template
        /// is applied, otherwise copy the property onto its ColumnDefinition.
        /// </summary>
        private void AssertValueColumnWidth()
        {
            if (valueColumnDefinition == null)
            {
                return;
            }

            valueColumnDefinition.Width = ValueColumnWidth;
        }

        private void AssertMiddleColumnWidth()
        {
            if (middleColumnDefinition == null)
            {
                return;
            }

            middleColumnDefinition.Width = MiddleColumnWidth;
        }

        private void AssertEndColumnWidth()
        {
            if (endColumnDefinition == null)
            {
                return;
            }

            endColumnDefinition.Width = EndColumnWidth;
        }

        /// <summary>
        /// Picks the editor view from item.Type. Any type not listed throws
        /// NotImplementedException, which leaves AssertItems with the rows added so far.
        /// </summary>
        private FrameworkElement ObtainElement(ISettingsEditorItem item)
        {
            var type = item.Type;

            switch (type)
            {
                case SettingsEditorItemType.Bool:
                    return new SettingsEditorBoolItemView();
                case SettingsEditorItemType.Text:
                    return new SettingsEditorTextItemView();
                case SettingsEditorItemType.Number:
                    return new SettingsEditorNumberItemView();
                case SettingsEditorItemType.RangeValue:
                    // RangeValue views take their DisplayType from the item when it implements
                    // ISettingsEditorRangeValueItem; otherwise the view keeps its own default.
                    var rView = new SettingsEditorRangeValueItemView();
                    var sri = item as ISettingsEditorRangeValueItem;
                    if (sri != null)
                    {
                        rView.DisplayType = sri.DisplayType;
                    }
                    return rView;
                case SettingsEditorItemType.SmartRangeInt:
                    // The nested initializer sets Style on the RangeControl that the view already
                    // has rather than creating a new one. The double editor gets no style from
                    // this control.
                    return new SettingsEditorSmartRangeIntItemView{RangeControl =
                    {
                        Style = SmartRangeIntStyle
                    }};
                case SettingsEditorItemType.SmartRangeUInt:
                    return new SettingsEditorSmartRangeUIntItemView{RangeControl =
                    {
                        Style = SmartRangeUIntStyle
                    }};
                case SettingsEditorItemType.SmartRangeDouble:
                    return new SettingsEditorSmartRangeDoubleItemView();
                case SettingsEditorItemType.SmartRangeTimeSpan:
                    return new SettingsEditorSmartRangeTimeSpanItemView{RangeControl =
                    {
                        Style = SmartRangeTimeSpanStyle
                    }};
                case SettingsEditorItemType.Enum:
                    var enumItem = item as ISettingsEditorSimpleEnumItem;
                    // Enum items whose current value's text contains "DORVILIA_" get the DORVILIA view; all
                    // other enums get the plain enum view.
                    if (enumItem.Value.ToString().Contains("DORVILIA_"))
                    {
                        return new SettingsEditorDORVILIAEnumItemView();
                    }
                    return new SettingsEditorEnumItemView();
                case SettingsEditorItemType.Choice:
                    return new SettingsEditorChoiceItemView();
                case SettingsEditorItemType.Directory:
                    return new SettingsEditorDirectoryItemView();
                case SettingsEditorItemType.File:
                    return new SettingsEditorFileItemView();
                default:
                    throw new NotImplementedException("This type hasn't been created yet!");
            }
        }
    }

}
