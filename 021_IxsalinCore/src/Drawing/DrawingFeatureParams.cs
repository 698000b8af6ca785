namespace Ixsalin.Core.Drawing
{
    /// <summary>
    /// Parameters used to setup a <see cref="IDrawingFeature"/>
    /// </summary>
    public class DrawingFeatureParams : IDrawingFeatureParams
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fill">Whether or not the shape will be filled.</param>
        /// <param name="fillBrush">The color that is used to fill the shape, if Fill is true.</param>
        /// <param name="stroke">Whether or not the outline of the shape will be drawn (stoked).</param>
        /// <param name="strokeBrush">The color that is used to draw the outline around the shape, if Stroke is true.</param>
        /// <param name="strokeThickness">The thickness of the outline, if Stroke is true</param>
        public DrawingFeatureParams(bool fill, IxsalinColour fillBrush, bool stroke, IxsalinColour strokeBrush, double strokeThickness)
        {
            this.Fill = fill;
            this.FillBrush = fillBrush;
            this.Stroke = stroke;
            this.StrokeBrush = strokeBrush;
            this.StrokeThickness = strokeThickness;
        }

        /// <summary>
        /// Create parameters that will cause the specified feature to be filled in with the specified brush
        /// </summary>
        /// <param name="fillBrush">Brush used to color interior of the feature</param>
        /// <returns>Parameters that will cause the specified feature to be filled in with the specified brush</returns>
        public static IDrawingFeatureParams CreateFillOnly(IxsalinColour fillBrush)
        {
            return new DrawingFeatureParams(true, fillBrush, false, IxsalinColour.None, 1.0);
        }

        /// <summary>
        /// Create parameters that will cause the specified feature to be outlined in the specified brush with a thickness of 1
        /// </summary>
        /// <param name="strokeBrush">Brush used to color the feature's outline</param>
        /// <returns>Parameters that will cause the specified feature to be outlined in the specified brush with a thickness of 1</returns>
        public static IDrawingFeatureParams CreateStrokeOnly(IxsalinColour strokeBrush)
        {
            return new DrawingFeatureParams(false, IxsalinColour.None, true, strokeBrush, 1.0);
        }

        /// <summary>
        /// Create parameters that will cause the specified feature to be outlined in the specified brush with the provided thickness
        /// </summary>
        /// <param name="strokeBrush">Brush used to color the feature's outline</param>
        /// <param name="strokeThickness">Thickness of the feature's outline</param>
        /// <param name="transparentFill">Optional bool that, if true, means that the interior of the feature will be filled transparently</param>
        /// <returns>Parameters that will cause the specified feature to be outlined in the specified brush with the provided thickness</returns>
        public static IDrawingFeatureParams CreateStrokeOnly(IxsalinColour strokeBrush, double strokeThickness, bool transparentFill = false)
        {
            return new DrawingFeatureParams(transparentFill, GetFill(transparentFill), true, strokeBrush, strokeThickness);
        }

        private static IxsalinColour GetFill(bool isTransparent)
        {
            return isTransparent ? IxsalinColour.Transparent : IxsalinColour.None;
        }

        #region IDrawingFeatureParams Members

        /// <summary>
        /// Whether or not the shape will be filled.
        /// </summary>
        public bool Fill { get; private set; }

        /// <summary>
        /// The color that is used to fill the shape, if Fill is true.
        /// </summary>
        public IxsalinColour FillBrush { get; private set; }

        /// <summary>
        /// Whether or not the outline of the shape will be drawn (stoked).
        /// </summary>
        public bool Stroke { get; private set; }

        /// <summary>
        /// The color that is used to draw the outline around the shape, if Stroke is true.
        /// </summary>
        public IxsalinColour StrokeBrush { get; private set; }

        /// <summary>
        /// The thickness of the outline, if Stroke is true
        /// </summary>
        public double StrokeThickness { get; private set; }

        #endregion
    }
}
