using System;

namespace Ixsalin.Core
{
	/// <summary>
	/// Class used to associate an object with a name, for use when a user is required to choose an object. Overrides 
	/// <see cref="ToString"/> to return the name.
	/// </summary>
	/// <typeparam name="T">The type of the choice.</typeparam>
	public class Choice<T> : IChoice<T> where T : class
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Choice{T}"/> class.
		/// </summary>
		/// <param name="name">The name to assign to this choice.</param>
		/// <param name="item">The <typeparamref name="T"/> to store with this choice.</param>
		public Choice(string name, T item)
		{
			Name = name;
			Item = item;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Gets the name attached to this choice.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the <typeparamref name="T"/> assigned to this choice.
		/// </summary>
		public T Item { get; private set; }
	}
}
