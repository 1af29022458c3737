/*
 * Answers VERSION with the fixed string "2.1". This value is separate from Container.Version,
 * which appears only in the log.
 */
using System.Net.Sockets;

namespace Lormedex.HDNE
{
	/// <summary>
	/// Summary description for CmdHandlerVERSION.
	/// </summary>
	public class CmdHandlerVERSION : ICommandHandler
	{
		public CmdHandlerVERSION()
		{
		}

		#region ICommandHandler Members

		public string Command
		{
			get { return "VERSION"; }
		}

		public string Process(string nextText, Session session)
		{
			return "2.1";
		}

		#endregion
	}
}
