/*
 * Defines the contract Session uses for dispatch: Command is matched as a prefix of each received
 * message, and Process returns the reply text without its line ending.
 */
using System.Net.Sockets;


namespace Lormedex.HDNE
{
	/// <summary>
	/// Interface for command handlers to respond to Sage messages
	/// </summary>
	public interface ICommandHandler
	{
		/// <summary>
		/// The Sage message the handler responds to
		/// </summary>
		string Command
		{
			get;
		}

        string Process( string nextText, Session session );
	}
}
