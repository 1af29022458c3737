/*
 * Serves one client socket: it reads each Receive as one command message, logs it, dispatches it
 * to the first handler whose key starts the text, and sends the reply followed by a newline. The
 * handler table is static, so every session shares the same handler objects and their state, such
 * as the cached FileInfo. The loop ends when the peer closes the connection, and then the socket
 * is closed.
 */
using System;
using System.Collections;
using System.Net.Sockets;
using System.Text;
using Frameworks.IOC.ServiceLocator;
using log4net;

namespace Lormedex.HDNE
{
	/// <summary>
	/// Session handling of the incoming Sage Commands
	/// </summary>
	public class Session
	{

        private readonly static ILog _log = LogManager.GetLogger( typeof( Session ) );

        private Socket _client;
        private Byte[] _buffer;

        private static Hashtable _commandHandlers;
        /// <summary>
        /// Controls whether GET_FILE_SIZE messages are logged. It stays false when the option is
        /// missing or is not "true" or "false", because the parse error is swallowed.
        /// </summary>
        private bool _getFileSizeMsgFlag = false;

        public Session( Socket client )
		{
			_client = client;
			_buffer = new Byte[1024];

            try
            {
                _getFileSizeMsgFlag = bool.Parse( ServiceLocator.GetInstance().GetOptionPackage("HDNE.Server")["Show.GetFileSize"] );
            }
            catch
            {
            }
            
		}

		static Session()
		{
			_commandHandlers = new Hashtable();
			InitHandlers();
		}
        
        /// <summary>
        /// The casts hold because InitHandlers registers CmdHandlerGETFILESIZE under both keys.
        /// Registering another type under either key would throw InvalidCastException here.
        /// </summary>
        public void StateReset()
        {
            ((CmdHandlerGETFILESIZE)_commandHandlers["GET_FILE_SIZE"]).FileSize = 0;
            ((CmdHandlerGETFILESIZE)_commandHandlers["GET_SIZE"]).FileSize = 0;
        }

		/// <summary>
		/// Creates the command handlers
		/// </summary>
		private static void InitHandlers()
		{
			_commandHandlers.Add( "NOOP", new CmdHandlerNOOP() );
			_commandHandlers.Add( "VERSION", new CmdHandlerVERSION() );
			_commandHandlers.Add( "START", new CmdHandlerSTART() );
			_commandHandlers.Add( "SWITCH", new CmdHandlerSWITCH() );
            _commandHandlers.Add( "GET_SIZE", new CmdHandlerGETFILESIZE("GET_SIZE") );
            _commandHandlers.Add( "GET_FILE_SIZE", new CmdHandlerGETFILESIZE() );
            _commandHandlers.Add( "STOP", new CmdHandlerSTOP() );
		}

		/// <summary>
		/// Handlers that respond to the commands messages
		/// </summary>
		public static Hashtable Handlers
		{
			get { return _commandHandlers; }
		}

		/// <summary>
		/// Processes the input stream from the socket
		/// </summary>
		public void ProcessStream()
		{
			int recv;
            string msgStr;
            string ret = "ERROR";

			// Receive returns 0 when the peer closes. There is no framing, so two commands that
			// arrive in one read of up to 1024 bytes are handled as one message, and the first
			// command picks the handler.
			while( ( recv = _client.Receive( _buffer ) ) != 0 )
			{
				msgStr = Encoding.ASCII.GetString( _buffer, 0, recv );
                // Removes every CRLF in the message, not just a trailing one.
                msgStr = msgStr.Replace( "\r\n", "" );
                ret = "ERROR";

                // NOOP messages are never logged, and GET_FILE_SIZE messages are logged only when
                // the option is set.
                if( msgStr.IndexOf( "NOOP" ) == -1 )
                {
                    if( msgStr.IndexOf( "GET_FILE_SIZE" ) == -1 )
                        Container.AddLogMsg( "Net Session Msg:" + msgStr );
                    else
                    {
                        if( _getFileSizeMsgFlag )
                            Container.AddLogMsg( "Net Session Msg:" + msgStr );
                    }
                }

                // Hashtable order is undefined, but no key is a prefix of another, so "GET_SIZE"
                // and "GET_FILE_SIZE" cannot both match the same message.
                foreach( string command in Session.Handlers.Keys )
				{
					if( msgStr.IndexOf( command ) == 0 )
					{
						// Match found
                        ret = ((ICommandHandler)Session.Handlers[command]).Process( msgStr, this );
                        // Only matched commands renew the server's idle timer, so unknown text
                        // does not hold off the watchdog.
                        Server.GetInstance().LastMsgTick = DateTime.Now.Ticks;
						break;
					}
				}

                // An unmatched message gets the reply "ERROR" plus the newline.
                ret = ret + Environment.NewLine;
                _client.Send( Encoding.ASCII.GetBytes( ret ) );
			}

			_client.Close();
		}
	}
}
