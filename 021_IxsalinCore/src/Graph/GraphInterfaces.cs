#region Using Directives

using System;

#endregion

namespace Ixsalin.Core.Graph
{
    #region IGraphLine

    /// <summary>
    /// One line of a graph: its data and how it is drawn.
    /// </summary>
    public interface IGraphLine
    {
        int ID { get; }
        IDataSet Data { get; }
        IxsalinColour Colour { get; }
        double StrokeThickness { get; }
    }

    /// <summary>
    /// A graph line whose data can be changed; changes are shown when the graph fires Updated.
    /// </summary>
    public interface IGraphLineEditor : IGraphLine
    {
        /// <summary>
        /// Replaces the data with an empty set, telling the graph when fireUpdate is set.
        /// </summary>
        void Reset(bool fireUpdate = false);

        /// <summary>
        /// Replaces the data, telling the graph when fireUpdate is set.
        /// </summary>
        void SetData(IDataSet data, bool fireUpdate = true);

        /// <summary>
        /// Tells the graph the line has changed.
        /// </summary>
        void FireUpdated();
    }

    #endregion

    #region IGraph

    /// <summary>
    /// A set of lines to draw; Updated fires when a line is added, removed or changed.
    /// </summary>
    public interface IGraph : IUpdatable
    {
        IArray<IGraphLine> Lines { get; }
    }

    /// <summary>
    /// Adds and removes the lines of a graph.
    /// </summary>
    public interface IGraphEditor
    {
        IGraphLineEditor AddLine(IxsalinColour colour, double strokeThickness, IDataSet data = null);
        void RemoveCollection(IGraphLineEditor editor);
    }

    #endregion

    #region IGraphParam

    /// <summary>
    /// The ranges of a graph's axes; Updated fires when they change.
    /// XRange and YRange are in <see cref="IGraphParamExtender"/>.
    /// </summary>
    public interface IGraphParam : IUpdatable
    {
        double XMin { get; }
        double XMax { get; }
        double YMin { get; }
        double YMax { get; }
    }

    #endregion
}
