using System;

namespace App.Imaging
{
    // See inherited interface documentation.
    public partial class StackingSession : IStackSessionFull, IStackSession
    {
        /// <summary>
        /// Creates a <see cref="StackingSession"/>.
        /// </summary>
        /// <param name="scriptable">The <see cref="IActionQueue"/> to use.</param>
        public StackingSession(IActionQueue scriptable)
        {
            this.session = StackingController.Instance;
            this.session.Saved += new EventHandler(OnImageInfoUpdated);
            this.bridge = new StackBridge(scriptable);
            this.bridge.ImageChanged += new ValueChangedHandler<IImage>(OnImageChanged);
        }
        // See inherited interface documentation.
        public event EventHandler StateChanged;
        // See inherited interface documentation.
        public bool HasReference
        {
            get
            {
                return this.referenceImage != null;
            }
        }
        // See inherited interface documentation.
        public IImage ReferenceImage
        {
            get
            {
                return this.referenceImage;
            }
        }
        // See inherited interface documentation.
        public IImage TargetImage
        {
            get
            {
                return this.targetImage;
            }
        }
        // See inherited interface documentation.
        public IStackingSettings Settings
        {
            get
            {
                return this.session;
            }
        }
        // See inherited interface documentation.
        public IChannelLevelsPair Results
        {
            get
            {
                return this.bridge.Results;
            }
        }
        // See inherited interface documentation.
        IChannelLevels IStackSession.Progress
        {
            get
            {
                return this.bridge.Results;
            }
        }
        // See inherited interface documentation.
        public IAlignmentStatus Diagnostics
        {
            get
            {
                return this.session.Target;
            }
        }
        // See inherited interface documentation.
        public IItemList<IFrameStatistics> UsableStars
        {
            get
            {
                if (this.alignment == null)
                {
                    return null;
                }

                return this.alignment.Image1.UsefulStars;
            }
        }

        #region Private fields

        private IImage targetImage;
        private IImage referenceImage;
        private IStackingSession session;
        private StackBridge bridge;
        private IStarPairing alignment;

        #endregion
    }
}
