/*
 * Supplies a graph, its axis parameters, and a reset action.
 */
using Ixsalin.Core.Graph;

namespace Ixsalin.View.Settings.ViewModel {
	public interface IFWHMGraph {
		IGraph Graph { get; }
		IGraphParam GraphParam { get; }
		void ResetGraph();
	}
}
