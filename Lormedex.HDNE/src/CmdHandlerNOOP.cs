/*
 * Answers NOOP with OK whatever follows it, and Session stamps LastMsgTick on every matched
 * command, so a NOOP also delays the idle stop.
 */
using System.Net.Sockets;

namespace Lormedex.HDNE
{
	/// <summary>
	/// Summary description for CmdHandlerNOOP.
	/// </summary>
	public class CmdHandlerNOOP : ICommandHandler
	{
		public CmdHandlerNOOP()
		{
		}

		#region ICommandHandler Members

		public string Command
		{
			get { return "NOOP"; }
		}

		public string Process(string nextText, Session session)
		{
			return "OK";
		}

		#endregion
	}
}
