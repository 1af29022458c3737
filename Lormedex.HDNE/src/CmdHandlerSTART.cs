/*
 * Handles START by splitting the text after the command word on '|' into tuner name, channel,
 * tuner id, file path and quality. It then resets the session's stored file sizes and passes the
 * five fields to the capture plugin.
 */
using System;
using System.Net.Sockets;

namespace Lormedex.HDNE
{
	/// <summary>
	/// Summary description for CmdHandlerSTART.
	/// </summary>
	public class CmdHandlerSTART : ICommandHandler
	{
        private string _tunerName;
        private string _channelNo;
        private string _tunerId;
        private string _filePath;
        private string _reqQuality;


		public CmdHandlerSTART()
		{
		}

		#region ICommandHandler Members

		public string Command
		{
			get { return "START"; }
		}

		public string Process(string nextText, Session session)
		{
			string commandMsgBody = nextText.Substring( Command.Length );

            // Nothing is trimmed, so in "START a|2|b|c|d" the first field is " a". Fewer than five
            // fields throws IndexOutOfRangeException out of ProcessStream.
            string[] parameters = commandMsgBody.Split( '|');

            _tunerName = parameters[ 0 ];
            _channelNo = parameters[ 1 ];
            _tunerId = parameters[ 2 ];
            _filePath = parameters[ 3 ];
            _reqQuality = parameters[ 4 ];

            // Zeroes FileSize on both file-size handlers before the plugin begins the new capture.
            session.StateReset();

            if( Server.Plugin != null )
                Server.Plugin.Start( _tunerName, _channelNo, _tunerId, _filePath, _reqQuality );

			return "OK";
		}

		#endregion
	}
}
