namespace App.Imaging
{
    public partial class StackBridge
    {
        // See inherited interface documentation.
        private class BridgeEntry : IFactory<IImage>
        {
            /// <summary>The image being calculated on.</summary>
            private IImage image;
            private StackStage stage;
            /// <summary>
            /// Creates a <see cref="BridgeEntry"/>.
            /// </summary>
            /// <param name="image">The image to be calculated on.</param>
            /// <param name="calculator">The calculator to use.</param>
            /// <param name="scriptLContextProvider">The colour balance to use.</param>
            /// <param name="errorLogger">The error logger to use.</param>
            public BridgeEntry(IImage image, ILevels calculator, IColourBalance scriptLContextProvider, IResultSink errorLogger)
            {
                this.image = image;
                this.stage = new StackStage(calculator, scriptLContextProvider, errorLogger);
            }
        }
    }
}
