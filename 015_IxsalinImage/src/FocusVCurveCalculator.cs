/*
 * Fits the curve f(x) = B·sqrt(1 + (x − C)²/A²) + D to pairs of focus position and measured value
 * by Gauss-Newton iteration. C, the lowest point of the curve when B is positive, is the estimate
 * of best focus. FocusVCurveParams stores the fitted A to D with an IsValid flag and fires an
 * update on each Clear or Set. The calculator clears it at the start of every fit and sets it when
 * it returns, and BestFocusPosition reads C from it.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class FocusVCurveInfo : IFocusVCurveInfo
	{
		public FocusVCurveInfo(double focusPosition, double value)
		{
			FocusPosition = focusPosition;
			Value = value;
			
		}
		
		public double FocusPosition { get; private set; }
		public double Value { get; private set; }
	}
	
	public class FocusVCurveParams : BaseSimpleUpdatable, IFocusVCurveParams
	{
		public FocusVCurveParams()
		{
			Clear();
		}
		
		public void Clear()
		{
			A = 0;
			B = 0;
			C = 0;
			D = 0;
			IsValid = false;
			FireUpdated();
		}
		
		public void Set(double a, double b, double c, double d)
		{
			A = a;
			B = b;
			C = c;
			D = d;
			IsValid = true;
			FireUpdated();
		}
		
		public double A { get; private set; }
		public double B { get; private set; }
		public double C { get; private set; }
		public double D { get; private set; }
		public bool IsValid { get; private set; }
	}
	
	public static class IFocusVCurveCalculatorExtender
	{
		public static double BestFocusPosition(this IFocusVCurveCalculator calculator)
		{
			// Reads the last stored result; after Reset or a failed fit this is 0.
			return calculator.Result.C;
		}
	}

	/// <summary>
	/// Calculates best expected focus position when given a list of focus positions s.t. the minimum value is at the focus position.
	/// </summary>
	public class FocusVCurveCalculator : IFocusVCurveCalculator
	{
		private struct Params
		{
			public Params(double a, double b, double c, double d)
				: this()
			{
				A = a;
				B = b;
				C = c;
				D = d;
			}

			public double A { get; set; }
			public double B { get; set; }
			public double C { get; set; }
			public double D { get; set; }
		}

		private struct DFParams
		{
			public DFParams(double dfda, double dfdb, double dfdc, double dfdd)
				: this()
			{
				DFDA = dfda;
				DFDB = dfdb;
				DFDC = dfdc;
				DFDD = dfdd;
			}

			public double DFDA { get; set; }
			public double DFDB { get; set; }
			public double DFDC { get; set; }
			public double DFDD { get; set; }
		}

		private FocusVCurveParams result;

		public FocusVCurveCalculator()
		{
			result = new FocusVCurveParams();
		}
		
		public void Reset()
		{
			result.Clear();
		}

		/// <summary>
		/// Any exception raised during the fit gives false and a result of 0, and Result stays
		/// cleared.
		/// </summary>
		public bool TryCalculateResult(IArray<IFocusVCurveInfo> infos, out double result)
		{
			try
			{
				result = Calculate(infos);
				return true;
			}
			catch (Exception)
			{
				result = default(double);
				return false;
			}

		}
		
		public double Calculate(IArray<IFocusVCurveInfo> infos)
		{
			result.Clear();
			int n = infos.Count;

			//--------------------------------------------------------------------
			// Get starting point for parameters.
			//--------------------------------------------------------------------
			
			double yMin = Double.MaxValue;
			// The starting C is the position with the smallest value; with no samples it stays 0.
			double bestFocus = 0;
			foreach (IFocusVCurveInfo info in infos)
			{
				if (info.Value < yMin)
				{
					yMin = info.Value;
					bestFocus = info.FocusPosition;
				}
			}

			Params p = new Params(1.0, 2.0, bestFocus, 1.0);

			int nStableIterations = 0;
			for (int iter = 0; iter < 100; iter++)
			{
				Vector y = new Vector(n);
				Vector f = new Vector(n);
				Matrix j = new Matrix(n, 4); 

				for (int i = 0; i < n; i++)
				{
					IFocusVCurveInfo info = infos[i];
					y[i] = info.Value;
					f[i] = CalcF(info.FocusPosition, p);

					DFParams dfp = CalcDFParams(info.FocusPosition, p);
					
					j[i, 0] = dfp.DFDA;
					j[i, 1] = dfp.DFDB;
					j[i, 2] = dfp.DFDC;
					j[i, 3] = dfp.DFDD;
				}

				Matrix jt = j.Transpose();
				Matrix mat = jt * j;
				// Solves the normal equations (JᵀJ)·c = Jᵀ(y − f) for the step c. JᵀJ is 4 by 4,
				// so it can be inverted only with at least four samples.
				Vector v = y - f;
				Matrix mat2 = mat.Inverse();
				Vector jtv = jt * v;
				Vector c = mat2 * jtv;
				
				p.A += c[0];
				p.B += c[1];
				p.C += c[2];
				p.D += c[3];
				
				// A step that moves C by less than 1 counts as stable; a larger move records the
				// new C and restarts the count. The returned value is that recorded C, not the
				// latest p.C.
				if (Math.Abs(p.C - bestFocus) < 1)
					nStableIterations++;
				else 
				{ 
					bestFocus = p.C;
					nStableIterations = 0;
				}

				// Five stable steps in a row (a count above 4) end the fit early. Otherwise it
				// stops after 100 steps and returns the last recorded C.
				if (nStableIterations > 4)
				{
					result.Set(p.A, p.B, bestFocus, p.D);
					return bestFocus;
				}
			}
			result.Set(p.A, p.B, bestFocus, p.D);
			return bestFocus;
		}

		private double CalcF(double x, Params p)
		{
			double phi = CalcPhi(x, p);
			return p.B * phi + p.D;
		}

		private DFParams CalcDFParams(double x, Params p)
		{
			double e = x - p.C;
			double e2 = e * e;
			double a2 = p.A * p.A;
			double a3 = a2 * p.A;
			double phi = CalcPhi(x, p);
			// These are the partial derivatives of CalcF with respect to A, B, C and D, used as
			// the Jacobian columns. φ is at least 1, so these divisions fail only when A is 0.
			double dfda = -(p.B * e2) / (a3 * phi);
			double dfdb = phi;
			double dfdc = -(p.B * e) / (a2 * phi);
			double dfdd = 1;

			return new DFParams(dfda, dfdb, dfdc, dfdd);
		}

		private double CalcPhi(double x, Params p)
		{
			double e = x - p.C;
			double e2 = e * e;
			double a2 = p.A * p.A;
			// For example, with x = 110, C = 100 and A = 10: φ = sqrt(1 + 100/100) = sqrt(2) ≈
			// 1.414.
			return Math.Sqrt(1.0 + e2 / a2);
		}
		
		public IFocusVCurveParams Result
		{
			get { return result; }
		}
	}
}
