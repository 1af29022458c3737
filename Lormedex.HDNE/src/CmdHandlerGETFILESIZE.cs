/*
 * Answers a file-size query by taking the path that follows the command word, refreshing a cached
 * FileInfo for that path and returning its length as text. Session registers two instances in its
 * shared handler table, one under the default command word and one built with "GET_SIZE", and its
 * StateReset zeroes FileSize on both. A missing or empty file is reported as 200, so a caller
 * never receives 0.
 */
using System;
using System.Net.Sockets;
using System.IO;
using Frameworks.IOC.ServiceLocator;

namespace Lormedex.HDNE
{
	/// <summary>
	/// Summary description for CmdHandlerGETFILESIZE.
	/// </summary>
	public class CmdHandlerGETFILESIZE : ICommandHandler
	{
        private int _minRequestInterval =100;
        private long _lastTick = 0;
        private long _fileSize = 0;
        private string _command = "GET_FILE_SIZE";
        private FileInfo _fileInfo = null;

		public CmdHandlerGETFILESIZE()
		{
            _lastTick = DateTime.Now.Ticks;
            // int.Parse throws here if the MinRequestInterval option is not a whole number, so the
            // handler cannot be constructed.
            _minRequestInterval = int.Parse( ServiceLocator.GetInstance().GetOptionPackage("HDNE.Server")["MinRequestInterval"] );
		}

        public CmdHandlerGETFILESIZE( string command ) : this()
        {
            _command = command;
        }

        public long FileSize
        {
            get { return _fileSize; }
            set { _fileSize = value; }
        }

		#region ICommandHandler Members

        public string Command
        {
            get { return _command; }
            set { _command = value; }
        }

		public string Process(string nextText, Session session)
		{
            // The message must begin with the command word: "GET_FILE_SIZE C:\a.ts" leaves "
            // C:\a.ts", and Trim strips the space. A message shorter than Command throws
            // ArgumentOutOfRangeException.
            string filePath = nextText.Substring( Command.Length ).Trim();

            if( _fileInfo == null ) 
                _fileInfo = new FileInfo( filePath );
            else
            {
                // FullName is the absolute path, so the cached object is reused only when the
                // request gives that same full path.
                if( filePath != _fileInfo.FullName )
                    _fileInfo = new FileInfo( filePath );
            }

            // FileInfo keeps Exists and Length from its first read, so without Refresh a growing
            // recording would keep reporting its old size.
            _fileInfo.Refresh();
            _fileSize = _fileInfo.Exists ? _fileInfo.Length : 0;

            if( _fileSize == 0 )
                _fileSize = 200;

            return _fileSize.ToString();
		}

		#endregion
	}
}
