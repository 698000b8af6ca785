/*
 * Builds a tree of named result items. ResultGroup and ResultCollection are named nodes of kind
 * Group and Collection. ResultBuilder starts an item list and adds sub-filters when given them,
 * and ScaleFactor pairs a factor with histogram data.
 */
using System.Diagnostics.Contracts;

namespace App.Imaging
{
    public class ResultGroup : NamedResultBase, ITypedSetting
    {
        private ExtendedList<IValueReader> readers;

        private ExtendedList<ITypedSetting> settings;

        private ExtendedList<IItemContainer> containers;

        public ResultGroup(string title)
            : base(ItemKind.Group, title)
        {
            // All three lists start empty, and no member here exposes them.
            this.readers = new ExtendedList<IValueReader>();

            this.settings = new ExtendedList<ITypedSetting>();

            this.containers = new ExtendedList<IItemContainer>();
        }

        public override string ToString()
        {
            return string.Format(EncodedResources.GetString(4371), this.Title);
        }

        /// <summary>
        /// Reports false whatever the lists hold.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }
    }
}

namespace App.Imaging
{
    public class ResultCollection : NamedResultBase, IItemContainer
    {
        private ExtendedList<ITypedSetting> items;

        public ResultCollection(string title)
            : base(ItemKind.Collection, title)
        {
            this.items = new ExtendedList<ITypedSetting>();
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy.
        /// </summary>
        public IItemList<ITypedSetting> Items
        {
            get
            {
                return this.items;
            }
        }

        public override string ToString()
        {
            return string.Format(EncodedResources.GetString(4392), this.Title);
        }

        /// <summary>
        /// Reports true even when Items is empty.
        /// </summary>
        public bool HasItems { get { return true; } }
    }
}

namespace App.Imaging
{
    public partial class ResultBuilder : ISettingsRoot
    {
        private ExtendedList<IItemSetting> items;

        private ResultGroup root;

        private ResultMessage message;

        /// <summary>
        /// AddSubFilters runs only for a non-null list, and only after items exists.
        /// </summary>
        public ResultBuilder(IItemList<string> subFilters = null)
        {
            this.items = new ExtendedList<IItemSetting>();

            if (subFilters != null)
            {
                this.AddSubFilters(subFilters);
            }
        }

        public ITypedSetting Root2
        {
            get
            {
                return this.root;
            }
        }
    }
}

namespace App.Imaging
{
    public class ScaleFactor : IScaledHistogram
    {
        private double factor;

        private IHistogramData unit;

        /// <summary>
        /// Stores the factor and the histogram as given; neither can be changed afterwards.
        /// </summary>
        public ScaleFactor(double value, IHistogramData filter)
        {
            this.factor = value;

            this.unit = filter;
        }

        public double Factor
        {
            get
            {
                return this.factor;
            }
        }

        public IHistogramData Unit
        {
            get
            {
                return this.unit;
            }
        }
    }
}
