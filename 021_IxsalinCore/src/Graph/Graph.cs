/*
 * Keeps a set of coloured plot lines and the axis ranges they are drawn against. Each GraphLine is
 * given a callback, and SimpleGraph hands it its own FireUpdated, so resetting or replacing a
 * line's data raises the graph's Updated event. GraphParam holds x and y bounds that can be set
 * directly, fitted to a data set, or widened to take in more data. The extension methods turn
 * those bounds into spans.
 */
#region Using Directives

using System;

#endregion

namespace Ixsalin.Core.Graph
{
    #region IGraphLine

    public class GraphLine : IGraphLineEditor, IGraphLine
    {
        #region Fields

        private int            id;
        private IxsalinColour     colour;
        private double         strokeThickness;
        private IDataSet       data;
        private Action         updator;

        #endregion

        #region Constructor

        public GraphLine(int id, IxsalinColour colour, double strokeThickness, Action updator, 
                IDataSet data = null)
        {
            this.id              = id;
            this.data            = data;
            this.colour          = colour;
            this.strokeThickness = strokeThickness;
            this.updator         = updator;
        }

        #endregion

        #region Public

        /// <summary>
        /// Replaces the data with a new empty DataSet rather than null, and calls the update
        /// callback only when fireUpdate is true, so several changes can be batched before a single
        /// FireUpdated.
        /// </summary>
        public void Reset(bool fireUpdate)
        {
            data = new DataSet();
            if (fireUpdate)
                updator();
        }

        public void SetData(IDataSet data, bool fireUpdate)
        {
            this.data = data;
            if (fireUpdate)
                updator();
        }

        public void FireUpdated()
        {
            updator();
        }

        #endregion

        #region Properties

        public int ID
        {
            get { return id; }
        }

        public IDataSet Data
        {
            get { return data; }
        }

        public IxsalinColour Colour
        {
            get { return colour; }   
        }

        public double StrokeThickness
        {
            get { return strokeThickness; }
        }

        #endregion
    }

    #endregion

    public class SimpleGraph : IGraphEditor, IGraph
    {
        #region Fields

        /// <summary>
        /// Static, so line IDs are shared across all SimpleGraph instances; the pre-increment in
        /// AddLine makes the first ID 1.
        /// </summary>
        private static int          IDCounter = 0;
        private SimpleArray<GraphLine>          lines;
        private PublicArray<IGraphLine, GraphLine>  iLines;

        #endregion

        #region Constructor

        public SimpleGraph()
        {
            lines  = new SimpleArray<GraphLine>();
            iLines = new PublicArray<IGraphLine, GraphLine>(lines);
        }

        #endregion

        #region IGraphEditor

        public IGraphLineEditor AddLine(IxsalinColour colour, double strokeThickness, IDataSet data = null)
        {
            GraphLine editor = new GraphLine(++IDCounter, colour, strokeThickness, FireUpdated, data);
            return lines.Add(editor, true);
        }

        public void RemoveCollection(IGraphLineEditor editor)
        {
            // Matches on ID, so every stored line carrying the editor's ID is removed; Updated
            // fires only when at least one line was removed.
            if (lines.RemoveAll(e => e.ID == editor.ID) > 0)
                FireUpdated();
        }

        #endregion

        #region IGraph

        public event EventHandler Updated;

        private void FireUpdated()
        {
            Tools.FireHandler(Updated, this);
        }

        public IArray<IGraphLine> Lines 
        {
            get { return iLines; }
        }

        #endregion
    }

    public static class IGraphParamExtender
    {
        /// <summary>
        /// For example, XMin 10 and XMax 40 give 30.
        /// </summary>
        public static double XRange(this IGraphParam param)
        {
            return param.XMax - param.XMin;
        }

        public static double YRange(this IGraphParam param)
        {
            return param.YMax - param.YMin;
        }
    }

    public class GraphParam : BaseUpdatable, IGraphParam
    {
        #region Fields

        private double   xMin;
        private double   xMax;
        private double   yMin;
        private double   yMax;
        /// <summary>
        /// Stays false until Set runs once; ExpandFrom uses it to fit the first data set exactly
        /// instead of widening the default 0 to 100 bounds.
        /// </summary>
        private bool     hasSet;

        #endregion

        #region Constructor

        public GraphParam()
        {
            xMin      = 0;
            xMax      = 100;
            yMin      = 0;
            yMax      = 100;
            hasSet    = false;
        }

        #endregion

        #region IGraphParam Members

        public void Set(double xMin, double xMax, double yMin, double yMax)
        {
            bool   hasChanged = false;

            CheckUpdateStruct(ref hasChanged, ref this.xMin, xMin);
            CheckUpdateStruct(ref hasChanged, ref this.xMax, xMax);
            CheckUpdateStruct(ref hasChanged, ref this.yMin, yMin);
            CheckUpdateStruct(ref hasChanged, ref this.yMax, yMax);

            // hasSet becomes true even when no bound changed, but Updated fires only if
            // CheckUpdateStruct reported a change.
            hasSet = true;
            if (hasChanged)
                FireUpdated();
        }

        public void SetFrom(IDataSet dataSet)
        {
            // A null set, or one with fewer than two points, leaves the bounds untouched.
            if (dataSet == null || dataSet.Data.Count < 2)
                return;

            // The x bounds come from the first and last points without scanning, while y is
            // scanned; for Y values 5, 2, 9 the loop gives yMin 2 and yMax 9.
            double xMin = dataSet.Data.First.X;
            double xMax = dataSet.Data.Last.X;
            double yMin = dataSet.Data.First.Y;
            double yMax = dataSet.Data.First.Y;

            foreach (var d in dataSet.Data)
            {
                double val = d.Y;
                if (val < yMin)
                    yMin = val;
                else if (val > yMax)
                    yMax = val;
            }

            Set(xMin, xMax, yMin, yMax);
        }

        public void ExpandFrom(IDataSet dataSet)
        {
            // Before any Set, this delegates to SetFrom so the bounds fit the data; after that,
            // the bounds only grow.
            if (!hasSet)
            {
                SetFrom(dataSet);
                return;
            }

            if (dataSet == null || dataSet.Data.Count < 2)
                return;

            // Starting from the current bounds means a point inside them changes nothing; with x
            // bounds 0 to 100, a point at x 120 moves only xMax, to 120.
            double xMin = this.xMin;
            double xMax = this.xMax;
            double yMin = this.yMin;
            double yMax = this.yMax;

            foreach (var d in dataSet.Data)
            {
                if (d.X < xMin)
                    xMin = d.X;
                if (d.X > xMax)
                    xMax = d.X;
                double val = d.Y;
                if (val < yMin)
                    yMin = val;
                else if (val > yMax)
                    yMax = val;
            }

            Set(xMin, xMax, yMin, yMax);
        }

        public double XMin
        {
            get { return xMin; }
            set { UpdateStruct(ref xMin, value); }
        }
        public double XMax
        {
            get { return xMax; }
            set { UpdateStruct(ref xMax, value); }
        }
        public double YMin
        {
            get { return yMin; }
            set { UpdateStruct(ref yMin, value); }
        }
        public double YMax
        {
            get { return yMax; }
            set { UpdateStruct(ref yMax, value); }
        }

        #endregion
    }
}
