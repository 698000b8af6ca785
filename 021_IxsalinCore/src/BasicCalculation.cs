using System;

namespace Ixsalin.Core
{
	/// <summary>
	/// An <see cref="ICalculation">Calculation</see> class used to pass a <see cref="Func{TResult}">function</see> that should be calculated.
	/// </summary>
	/// <typeparam name="TResult">The type of result that is produced by the function.</typeparam>
	public class BasicCalculation<TResult> : ICalculation
	{
		private Func<TResult> func;
		private TResult result;

		/// <summary>
		/// Initializes a new instance of the <see cref="BasicCalculation{TResult}"/> class.
		/// </summary>
		/// <param name="func">The function that should be used to calculate a result.</param>
		public BasicCalculation(Func<TResult> func)
		{
			this.func = func;
		}

		/// <summary>
		/// Performs the calculation to produce a <see cref="Result"/>.
		/// </summary>
		public void Calculate()
		{
			result = func.Invoke();
		}

		/// <summary>
		/// Gets the result from the calculation.
		/// </summary>
		public TResult Result { get { return result; } }
	}
}
