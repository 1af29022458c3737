/*
 * Asks the capture plugin for its file size and returns it as text. The reply is "0" when no
 * plugin exists, and 200 replaces a zero size.
 */
using System.Net.Sockets;

namespace Lormedex.HDNE
{
	/// <summary>
	/// Summary description for CmdHandlerGETSIZE.
	/// </summary>
	public class CmdHandlerGETSIZE : ICommandHandler
	{
		public CmdHandlerGETSIZE()
		{
		}

		#region ICommandHandler Members

		public string Command
		{
			get { return "GET_SIZE"; }
		}

		public string Process(string nextText, Session session)
		{
			string ret = "0";
            long fileSize = 0;

            // Plugin stays null until Server.Start creates it, and it is null again after
            // Server.Stop.
            if( Server.Plugin != null )
            {
                fileSize = Server.Plugin.GetFileSize();

                if( fileSize == 0 )
                    fileSize = 200;

                ret = fileSize.ToString();
            }

            return ret;
		}

		#endregion
	}
}
