using System;

namespace Ixsalin.Core
{
	/// <summary>
	/// Class used to represent an email recipient, with an ID and an email address.
	/// </summary>
	public class EmailRecipient : IEmailRecipient
	{
		public EmailRecipient(Guid id, string email)
		{
			ID = id;
			Email = email;
		}

		/// <summary>
		/// Gets the ID that has been assigned to this <see cref="EmailRecipient"/>.
		/// </summary>
		public Guid ID { get; private set; }

		/// <summary>
		/// Gets the email address for this <see cref="EmailRecipient"/>.
		/// </summary>
		public string Email { get; private set; }
	}
}
