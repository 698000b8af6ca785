/*
 * A graph, its parameters and a method to reset it.
 */
using Ixsalin.Core.Graph;
using Ixsalin.Core.VM;

namespace Dusk.Core.VM
{
    public interface IFWHMGraph
    {

        IGraph Graph { get; }
        IGraphParam GraphParam { get; }

        void ResetGraph();

    }

}
