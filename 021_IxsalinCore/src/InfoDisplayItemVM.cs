namespace Ixsalin.Core
{
    using System;


    /// <summary>
    /// The info display item vm
    /// </summary>
    public class InfoDisplayItemVM : VMBaseCore
    {

        /// <summary>
        /// The handler
        /// </summary>
        private ISmartHandler<bool> handler;

        /// <summary>
        /// The function that is visible
        /// </summary>
        private Func<bool> isVisible;

        /// <summary>
        /// The text colour
        /// </summary>
        private SmartHandlerHolder<IxsalinColour> textColour;

        /// <summary>
        /// The background colour
        /// </summary>
        private SmartHandlerHolder<IxsalinColour> backgroundColour;


        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public string ID { get; private set; }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; private set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is visible.
        /// </summary>
        /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
        public bool IsVisible { get; private set; }

        /// <summary>
        /// Gets the colour of the text.
        /// </summary>
        /// <value>The colour of the text.</value>
        public IxsalinColour TextColour { get { return textColour.Value; } }

        /// <summary>
        /// Gets the colour of the background.
        /// </summary>
        /// <value>The colour of the background.</value>
        public IxsalinColour BackgroundColour { get { return backgroundColour.Value; } }


        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDisplayItemVM"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        protected InfoDisplayItemVM(string title)
            : base(null)
        {
            ID = title;
            Title = Tools.RemoveCamelCase(title);
            Value = String.Empty;
            IsVisible = true;
            textColour = CreateSmartHandlerHolder(IxsalinColour.Black, () => TextColour);
            backgroundColour = CreateSmartHandlerHolder(IxsalinColour.Transparent, () => BackgroundColour);
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        protected void SetValue(string value)
        {
            Value = value;
            FireChange("Value");
        }

        /// <summary>
        /// Sets the visibility.
        /// </summary>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        public void SetVisibility(bool isVisible)
        {
            if (IsVisible == isVisible)
            {
                return;
            }
            IsVisible = isVisible;
            FireChange("IsVisible");
        }

        /// <summary>
        /// Sets the visibility.
        /// </summary>
        /// <param name="handler">The handler.</param>
        /// <param name="isVisible">.</param>
        public void SetVisibility(ISmartHandler<bool> handler, Func<bool> isVisible = null)
        {
            if (this.handler != null)
            {
                this.handler.Updated -= OnHandlerUpdated;
            }
            this.handler = handler;
            this.isVisible = isVisible;
            if (this.handler != null)
            {
                this.handler.Updated += OnHandlerUpdated;
                OnHandlerUpdated();
            }
            else
            {
                SetVisibility(true);
            }
        }

        /// <summary>
        /// Called when [handler updated].
        /// </summary>
        private void OnHandlerUpdated()
        {
            if (isVisible == null)
            {
                SetVisibility(handler.Value);
                return;
            }
            SetVisibility(isVisible());
        }

        /// <summary>
        /// Sets the colour of the text.
        /// </summary>
        /// <param name="brush">The brush.</param>
        public void SetTextColour(IxsalinColour brush)
        {
            textColour.SetNullValue(brush);
        }

        /// <summary>
        /// Sets the colour of the text.
        /// </summary>
        /// <param name="brush">The brush.</param>
        public void SetTextColour(ISmartHandler<IxsalinColour> brush)
        {
            textColour.SetHandler(brush);
        }

        /// <summary>
        /// Sets the colour of the background.
        /// </summary>
        /// <param name="brush">The brush.</param>
        public void SetBackgroundColour(IxsalinColour brush)
        {
            backgroundColour.SetNullValue(brush);
        }

        /// <summary>
        /// Sets the colour of the background.
        /// </summary>
        /// <param name="brush">The brush.</param>
        public void SetBackgroundColour(ISmartHandler<IxsalinColour> brush)
        {
            backgroundColour.SetHandler(brush);
        }
    }

    /// <summary>
    /// The info display item string
    /// </summary>
    public class InfoDisplayItemString : InfoDisplayItemVM
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDisplayItemString"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="value">The value.</param>
        public InfoDisplayItemString(string title, string value)
            : base(title)
        {
            SetValue(value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDisplayItemString"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="value">The value.</param>
        public InfoDisplayItemString(string title, ISmartHandler<string> value)
            : base(title)
        {
            AddListen(value, () =>
            {
                SetValue(value.Value);
            }, true);
        }
    }

    /// <summary>
    /// The info display item bool
    /// </summary>
    public class InfoDisplayItemBool : InfoDisplayItemVM
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDisplayItemBool"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="value">The value.</param>
        public InfoDisplayItemBool(string title, bool value)
            : base(title)
        {
            var v = value ? "True" : "False";
            SetValue(v);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDisplayItemBool"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="value">The value.</param>
        public InfoDisplayItemBool(string title, ISmartHandler<bool> value)
            : base(title)
        {
            AddListen(value, () =>
            {
                var v = value.Value ? "True" : "False";
                SetValue(v);
            }, true);
        }
    }
    /// <summary>
    /// The info display item ushort
    /// </summary>
    public class InfoDisplayItemUShort : InfoDisplayItemVM
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDisplayItemUShort"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="value">The value.</param>
        public InfoDisplayItemUShort(string title, ushort value)
            : base(title)
        {
            SetValue(String.Format("{0}", value));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDisplayItemUShort"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="value">The value.</param>
        public InfoDisplayItemUShort(string title, ISmartHandler<ushort> value)
            : base(title)
        {
            AddListen(value, () =>
            {
                SetValue(String.Format("{0}", value.Value));
            }, true);
        }
    }
    /// <summary>
    /// The info display item int
    /// </summary>
    public class InfoDisplayItemInt : InfoDisplayItemVM
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDisplayItemInt"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="value">The value.</param>
        public InfoDisplayItemInt(string title, int value)
            : base(title)
        {
            SetValue(String.Format("{0}", value));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDisplayItemInt"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="value">The value.</param>
        public InfoDisplayItemInt(string title, ISmartHandler<int> value)
            : base(title)
        {
            AddListen(value, () =>
            {
                SetValue(String.Format("{0}", value.Value));
            }, true);
        }
    }

    /// <summary>
    /// The info display item double
    /// </summary>
    public class InfoDisplayItemDouble : InfoDisplayItemVM
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDisplayItemDouble"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="value">The value.</param>
        public InfoDisplayItemDouble(string title, double value)
            : base(title)
        {
            SetValue(String.Format("{0:f4}", value));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDisplayItemDouble"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="value">The value.</param>
        public InfoDisplayItemDouble(string title, ISmartHandler<double> value)
            : base(title)
        {
            AddListen(value, () =>
            {
                SetValue(String.Format("{0:f4}", value.Value));
            }, true);
        }
    }
}
