namespace Ixsalin.Core
{
    #region IDataPoint
    /// <summary>
    /// One (X, Y) point of a data set.
    /// </summary>
    public interface IDataPoint
    {
        double X { get; }
        double Y { get; }
    }

    /// <summary>
    /// An immutable (X, Y) point.
    /// </summary>
    public class DataPoint : IDataPoint
    {
        public DataPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; private set; }
        public double Y { get; private set; }

        public override string ToString()
        {
            return string.Format("({0}, {1})", X, Y);
        }
    }
    #endregion

    #region IDataSet
    /// <summary>
    /// Points in the order they were added; Updated fires when they change.
    /// </summary>
    public interface IDataSet : ISimpleUpdatable
    {
        IArray<IDataPoint> Data { get; }
    }
    #endregion

    #region DataSet
    /// <summary>
    /// A growing list of (X, Y) points.
    /// </summary>
    public class DataSet : BaseSimpleUpdatable, IDataSet
    {
        #region Fields
        private SimpleArray<IDataPoint> data;
        #endregion

        #region Constructor
        public DataSet()
        {
            data = new SimpleArray<IDataPoint>();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Appends the point (x, y), firing Updated when fireUpdated is set.
        /// </summary>
        public IDataPoint AddData(double x, double y, bool fireUpdated = true)
        {
            var point = new DataPoint(x, y);
            data.Add(point, false);
            OnAdded();
            if (fireUpdated)
                FireUpdated();
            return point;
        }

        /// <summary>
        /// Removes all the points, firing Updated when fireUpdated is set.
        /// </summary>
        public void Reset(bool fireUpdated = true)
        {
            data.ClearAndFire(false);
            if (fireUpdated)
                FireUpdated();
        }

        /// <summary>
        /// Replaces the points with those of toCopy (kept to the limit of a limited set).
        /// </summary>
        public void CopyFrom(IDataSet toCopy, bool fireUpdated = true)
        {
            data.ClearAndFire(false);
            if (toCopy != null && toCopy.Data != null)
            {
                foreach (var point in toCopy.Data)
                {
                    data.Add(new DataPoint(point.X, point.Y), false);
                    OnAdded();
                }
            }
            if (fireUpdated)
                FireUpdated();
        }
        #endregion

        #region Protected
        /// <summary>
        /// Called after each point is appended.
        /// </summary>
        protected virtual void OnAdded()
        {
        }

        /// <summary>
        /// The points themselves, for subclasses.
        /// </summary>
        protected SimpleArray<IDataPoint> Points
        {
            get { return data; }
        }
        #endregion

        #region IDataSet
        public IArray<IDataPoint> Data
        {
            get { return data; }
        }
        #endregion
    }
    #endregion

    #region LimitedDataSet
    /// <summary>
    /// A data set that keeps only the latest Limit points, dropping the oldest.
    /// </summary>
    public class LimitedDataSet : DataSet
    {
        private readonly int limit;

        public LimitedDataSet(int limit)
        {
            this.limit = limit < 1 ? 1 : limit;
        }

        public int Limit
        {
            get { return limit; }
        }

        protected override void OnAdded()
        {
            var points = Points;
            while (points.Count > limit)
                points.RemoveAt(0);
        }
    }
    #endregion
}
