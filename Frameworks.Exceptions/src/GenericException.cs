/*
 * Exception whose Message puts the runtime type name before the text.
 */
using System;

namespace Frameworks.Exceptions
{
	public class GenericException : Exception
	{
		public GenericException(string message) : base(message)
		{
		}

		public override string Message
		{
			get
			{
				// Subclasses show their own type; "x" gives
				// "Frameworks.Exceptions.GenericException: <x>".
				return GetType().ToString() + ": <" + base.Message + ">";
			}
		}
	}
}
