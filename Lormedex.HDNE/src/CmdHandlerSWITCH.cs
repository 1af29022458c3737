/*
 * Handles SWITCH by taking a channel number and a file path separated by '|', resetting the stored
 * file sizes and retuning the capture plugin.
 */
using System;
using System.Net.Sockets;

namespace Lormedex.HDNE
{
	/// <summary>
	/// Summary description for CmdHandlerSWITCH.
	/// </summary>
	public class CmdHandlerSWITCH : ICommandHandler
	{
        private string _channelNo;
        private string _filePath;

		public CmdHandlerSWITCH()
		{
		}

		#region ICommandHandler Members

		public string Command
		{
			get { return "SWITCH"; }
		}

		public string Process(string nextText, Session session)
		{
			string commandMsgBody = nextText.Substring( Command.Length );

            string[] parameters = commandMsgBody.Split( '|');

            _channelNo = parameters[ 0 ];
            _filePath = parameters[ 1 ];

            session.StateReset();

            // The channel is parsed only when a plugin exists. In "SWITCH 7|C:\a.ts" the field "
            // 7" parses as 7, because int.Parse accepts surrounding spaces, while a non-numeric
            // channel throws FormatException.
            if( Server.Plugin != null )
                Server.Plugin.TuneChannel( int.Parse( _channelNo ), _filePath );

			return "OK";
		}

		#endregion
	}
}
