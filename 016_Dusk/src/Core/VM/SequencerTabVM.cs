using System.Linq.Expressions;
using Ixsalin.Core;
using Ixsalin.Image;
using Dusk.Core.Model;

namespace Dusk.Core.VM
{
    /// <summary>
    /// Sequencer tab view model exposing row lists, manager, sequence and sequencer view models,
    /// and the running state.
    /// </summary>
    public class SequencerTabVM : VMBaseCore
    {
        private ISmartHandler<bool> sequencerIsRunning;

        /// <summary>
        /// Reads straight from the handler, so this throws until sequencerIsRunning has been
        /// assigned.
        /// </summary>
        public bool SequencerIsRunning { get { return sequencerIsRunning.Value; } }

        public SequenceRowsVM SequenceRowsVM { get; private set; }
        public SequenceRowsROVM SequenceRowsROVM { get; private set; }

        public SequenceManagerVM SequenceManagerVM { get; private set; }

        public SequenceVM SequenceVM { get; private set; }

        public SequencerVM SequencerVM { get; private set; }

        public ISmartAction AddRow { get; private set; }
    }
}
