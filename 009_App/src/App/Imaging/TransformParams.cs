/*
 * Describes an alignment transform as a rotation about a centre point, a shift and a scale factor.
 * All four values are fixed at construction because the setters are private. A static constructor
 * builds one shared identity instance with zero rotation and a scale of 1, and Identity returns
 * that instance to every caller.
 */
namespace App.Imaging
{
    // See inherited interface documentation.
    public class TransformParams : IAlignParams
    {
        /// <summary>
        /// Creates a <see cref="TransformParams"/>.
        /// </summary>
        public TransformParams(Angle rotation, Vector2 centreOfRotation, ShiftVector shift, double scale)
        {
            Rotation = rotation;
            CentreOfRotation = centreOfRotation;
            Shift = shift;
            // Scale is not checked, so zero or negative values are stored as given.
            Scale = scale;
        }
        static TransformParams()
        {
            // The static constructor runs before the first access to any static member, so
            // Identity never returns null.
            identity = new TransformParams(Angle.Zero, Vector2.cso, ShiftVector.csr, 1d);
        }
        /// <summary>
        /// Gets the identity <see cref="IAlignParams"/>.
        /// </summary>
        public static IAlignParams Identity
        {
            get
            {
                return identity;
            }
        }
        // See inherited interface documentation.
        public Angle Rotation
        {
            get
            {
                return rotation;
            }
            private set
            {
                rotation = value;
            }
        }
        // See inherited interface documentation.
        public Vector2 CentreOfRotation
        {
            get
            {
                return centreOfRotation;
            }
            private set
            {
                centreOfRotation = value;
            }
        }
        // See inherited interface documentation.
        public ShiftVector Shift
        {
            get
            {
                return shift;
            }
            private set
            {
                shift = value;
            }
        }
        // See inherited interface documentation.
        public double Scale
        {
            get
            {
                return scale;
            }
            private set
            {
                scale = value;
            }
        }

        #region Private fields

        /// <summary>
        /// Identity hands out this one shared instance. Because the setters are private, this class
        /// offers no way to alter it.
        /// </summary>
        private static TransformParams identity;
        private Angle rotation;
        private Vector2 centreOfRotation;
        private ShiftVector shift;
        private double scale;

        #endregion
    }
}
