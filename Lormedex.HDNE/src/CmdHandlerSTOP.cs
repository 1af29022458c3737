/*
 * Handles STOP by stopping the capture plugin if one exists, and answers OK even when there is
 * none.
 */
using System.Net.Sockets;

namespace Lormedex.HDNE
{
	/// <summary>
	/// Summary description for CmdHandlerSTOP.
	/// </summary>
	public class CmdHandlerSTOP : ICommandHandler
	{
		public CmdHandlerSTOP()
		{
		}

		#region ICommandHandler Members

		public string Command
		{
			get { return "STOP"; }
		}

		public string Process(string nextText, Session session)
		{
            if( Server.Plugin != null )
                Server.Plugin.Stop();

            return "OK";
        }

		#endregion
	}
}
