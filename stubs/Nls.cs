// Stand-in for the outside Nls messages library: a small working replacement holding only the
// members that the tool calls. It is not the maker's library.
using System;

namespace Agilent.B1500.Nls
{
	/// <summary>
	/// A message with an optional ID and its text.
	/// </summary>
	public class NlsMessage
	{
		private readonly string id;
		private readonly string value;

		/// <summary>
		/// Initializes a message; a null or empty ID means the message has none.
		/// </summary>
		public NlsMessage(string id, string value)
		{
			this.id = id;
			this.value = value;
		}

		/// <summary>
		/// Gets the message ID.
		/// </summary>
		/// <exception cref="InvalidNlsMessageKeyException">The message has no ID.</exception>
		public string Id
		{
			get
			{
				if (string.IsNullOrEmpty(this.id)) { throw new InvalidNlsMessageKeyException(); }
				return this.id;
			}
		}

		/// <summary>
		/// Gets the message text.
		/// </summary>
		public string Value
		{
			get { return this.value; }
		}
	}

	/// <summary>
	/// An exception that carries an <see cref="NlsMessage"/>.
	/// </summary>
	public class NlsException : Exception
	{
		private readonly NlsMessage message;

		/// <summary>
		/// Initializes the exception with its message.
		/// </summary>
		public NlsException(NlsMessage message) : base(message.Value)
		{
			this.message = message;
		}

		/// <summary>
		/// Gets the message that the exception carries.
		/// </summary>
		public NlsMessage NlsMessage
		{
			get { return this.message; }
		}
	}

	/// <summary>
	/// Thrown when the ID of a message that has none is read.
	/// </summary>
	public class InvalidNlsMessageKeyException : Exception
	{
	}
}
