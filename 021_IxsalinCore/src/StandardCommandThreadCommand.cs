using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// A command that simply calls the code passed to it in the constructor.
    /// </summary>
    public class StandardCommandThreadCommand : ICommandThreadCommand
    {
        /// <summary>
        /// The action to call upon being processed.
        /// </summary>
        private Action action;

        /// <summary>
        /// Creates the command.
        /// </summary>
        /// <param name="action">The code to execute.</param>
        public StandardCommandThreadCommand(Action action)
        {
            this.action = action;
        }

        /// <summary>
        /// Calls the action created in the constructor.
        /// </summary>
        public void Process()
        {
            action();
        }
    }
}
