/*
 * Builds a triangle from three star statistics. It rejects the triangle if any of the three
 * pairwise cza values falls below minimumSide. Otherwise it passes SetVertices an order whose
 * first two stars are the ends of the side with the largest value. It then takes longestSide and
 * angle from vertexA, vertexB and vertexC, with angle coming from GaussianMath.amt.
 * TriangleMatcher holds a static comparer that maps two triangles to an AngleOrder.
 */
using System;

namespace App.Imaging
{
    public partial class StarTriangle : IFrameCalcPair
    {
        IFrameStatistics vertexA;

        IFrameStatistics vertexB;

        IFrameStatistics vertexC;

        double angle;

        double longestSide;

        bool isValid;

        public StarTriangle(IFrameStatistics p, IFrameStatistics p1, IFrameStatistics p2, double minimumSide = 0.0)
        {
            // isValid is set only after all three checks pass. An early return therefore leaves
            // the vertices null and angle and longestSide at 0.
            this.isValid = false;
            ShiftVector side1 = Vector2.biv(p1.Pixels, p.Pixels);
            double num = side1.cza();
            // Each check returns as soon as one value is below minimumSide. With the default of
            // 0.0, only a negative value is rejected.
            if (num < minimumSide)
            {
                return;
            }
            ShiftVector side2 = Vector2.biv(p2.Pixels, p.Pixels);
            double num2 = side2.cza();
            if (num2 < minimumSide)
            {
                return;
            }
            ShiftVector side3 = Vector2.biv(p2.Pixels, p1.Pixels);
            double num3 = side3.cza();
            if (num3 < minimumSide)
            {
                return;
            }
            this.isValid = true;
            // For values 5, 3, 4 the order is p, p1, p2. For 3, 5, 4 it is p, p2, p1, and for 3,
            // 4, 5 it is p1, p2, p. On a tie the later side wins, so 5, 5, 4 gives p, p2, p1.
            if (num > num2)
            {
                if (num > num3)
                {
                    this.SetVertices(p, p1, p2);
                }
                else
                {
                    // Here num3 is at least num, which in turn exceeds num2, so the p1 to p2 side
                    // leads. This is the same order as the final else.
                    this.SetVertices(p1, p2, p);
                }
            }
            else if (num2 > num3)
            {
                this.SetVertices(p, p2, p1);
            }
            else
            {
                this.SetVertices(p1, p2, p);
            }
            // From here the code works on vertexA, vertexB and vertexC as left by SetVertices, not
            // on p, p1 and p2.
            ShiftVector baseSide = Vector2.biv(this.vertexB.Pixels, this.vertexA.Pixels);
            ShiftVector otherSide = Vector2.biv(this.vertexC.Pixels, this.vertexA.Pixels);
            double num4 = baseSide.cza();
            double num5 = otherSide.cza();
            double num6 = baseSide.bjc(otherSide);
            // The bjc result is divided by the base side's cza value, and that quotient goes to
            // amt together with the other side's value.
            double num7 = num6 / num4;
            this.longestSide = num4;
            this.angle = GaussianMath.amt(num5, num7);
        }

        public override string ToString()
        {
            // The format string is used with an empty argument array, so it takes no values from
            // the triangle.
            return string.Format(EncodedResources.sp(6224), new object[0]);
        }

        public IFrameStatistics A
        {
            get
            {
                return this.vertexA;
            }
        }

        public IFrameStatistics B
        {
            get
            {
                return this.vertexB;
            }
        }

        public IFrameStatistics C
        {
            get
            {
                return this.vertexC;
            }
        }

        public double Angle
        {
            get
            {
                return this.angle;
            }
        }

        public double LongestSide
        {
            get
            {
                return this.longestSide;
            }
        }

        public bool IsValid
        {
            get
            {
                return this.isValid;
            }
        }
    }

	
}

namespace App.Imaging
{
	public class TriangleMatcher
	{
		/// <summary>
		/// Static, so all matchers share one comparer. It takes two IFrameCalcPair values and
		/// returns an AngleOrder.
		/// </summary>
		private static Func<IFrameCalcPair, IFrameCalcPair, AngleOrder> comparer;

		public TriangleMatcher()
		{
		}
	}
}
