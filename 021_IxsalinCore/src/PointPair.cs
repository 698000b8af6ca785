namespace Ixsalin.Core
{
	/// <summary>
	/// Class used to store a pair of <see cref="Point2D">points</see>, 
	/// with an optional distance calculated between the points.
	/// </summary>
    public class PointPair : IPointPair
    {
		/// <summary>
		/// Initializes a new instance of <see cref="PointPair"/> using the specified points and distance. The implementer is 
		/// responsible for ensuring the provided <paramref name="distance"/> is correct if specified by this constructor.
		/// If unsure, the user should use the constructor that does not take a distance as an argument.
		/// </summary>
		/// <param name="one">The first point.</param>
		/// <param name="two">The second point.</param>
		/// <param name="distance">The distance between the first and second point.</param>
		public PointPair(Point2D one, Point2D two, double distance)
		{
			One = one;
			Two = two;

			Distance = distance;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PointPair"/> class using the specified points. Calculates and stores the distance
		/// between the <paramref name="one"/> and <paramref name="two"/>.
		/// </summary>
		/// <param name="one">The first point.</param>
		/// <param name="two">The second point.</param>
		public PointPair(Point2D one, Point2D two) : this(one, two, 0)
		{
			Distance = one.DistanceTo(two);
		}

		/// <summary>
		/// Gets the first point in the pair.
		/// </summary>
		public Point2D One { get; private set; }
		/// <summary>
		/// Gets the second point in the pair.
		/// </summary>
		public Point2D Two { get; private set; }

		/// <summary>
		/// Gets the distance between the two points.
		/// </summary>
		public double Distance { get; private set; }
	}
}
