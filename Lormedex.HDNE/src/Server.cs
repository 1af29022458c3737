/*
 * Process-wide singleton TCP server for Sage commands. Start first creates and initializes the
 * capture plugin, then listens on the configured port and serves one client at a time: each
 * Session runs to completion on the listener thread before the next accept. StartAsync runs Start
 * alongside an idle watchdog, each on its own thread. Stop clears _accepting, closes the listener
 * and the current client, then stops and disposes the plugin. The handlers reach the plugin
 * through the static Plugin property, and Session renews LastMsgTick, which the watchdog reads.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Frameworks.IOC.ServiceLocator;
using log4net;
using System.Reflection;

namespace Lormedex.HDNE
{
	/// <summary>
	/// Server for listening for Sage commands and responds to command request
	/// </summary>
	public class Server
	{
        private readonly static ILog _log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

        protected TcpListener _tcpListener;
        protected static Server _server;
        protected int _port;
        /// <summary>
        /// The value is in DateTime ticks of 100 ns. Session writes it after each matched command,
        /// and ConnectionWatch reads it.
        /// </summary>
        protected long _lastMsgTick;

        public long LastMsgTick
        {
            get { return _lastMsgTick; }
            set { _lastMsgTick = value; }
        }

        /// <summary>
        /// Gates both the accept loop and the watchdog loop. Start sets it only after the listener
        /// is running, and Stop clears it.
        /// </summary>
        protected bool _accepting = false;
        private IPlugin _plugin = null;

        /// <summary>
        /// Holds only the most recently accepted socket, which Stop shuts down.
        /// </summary>
        private System.Net.Sockets.Socket _client = null;
        /// <summary>
        /// The form sets its own handle here before StartAsync, and Start passes it to the plugin
        /// via SetLogHwnd.
        /// </summary>
        private IntPtr _logHwnd = IntPtr.Zero;

        //---------------------------------------
        private Server() 
		{
			if( _log.IsInfoEnabled )
				_log.Info( "HDNE Server: created - Version " + Container.Version );

			// int.Parse throws if the Port option is not a whole number, which would fail the
			// static constructor and make the type unusable.
			_port = int.Parse( ServiceLocator.GetInstance().GetOptionPackage("HDNE.Server")["Port"] ); 
		}

		/// <summary>
		/// Runs before any static member is used, so _server is already set by the time GetInstance
		/// is called.
		/// </summary>
		static Server() 
		{
			_server = new Server();
		}
		//---------------------------------------
        
        public static IPlugin Plugin
        {
            // Returns null before Start has created the plugin, after Stop, or when plugin
            // creation fails.
            get { return _server._plugin; }
        }

		public static Server GetInstance()
		{
			if( _server == null )
				_server = new Server();

			return _server;
		}

        public bool Accepting
        {
            get { return _accepting; }
        }

        public TcpListener TcpListener
        {
            get { return _tcpListener; }
        }

        public void Stop()
        {
            Container.AddLogMsg( "HDNE Server: Shutting down" );

            // A second call, or a call before the listener started, only writes the shutdown log
            // line.
            if( _accepting )
            {
                _accepting = false;

                try
                {
                    if( _client != null )
                    {
                        // Stopping the listener first makes the blocked AcceptSocket in Start
                        // throw instead of waiting. Closing the client then ends Receive inside
                        // Session.ProcessStream.
                        _tcpListener.Stop();
                        Thread.Sleep( 500 );
                        _client.Shutdown( SocketShutdown.Both );
                        _client.Close();
                        _client = null;
                    }

                    _tcpListener.Stop();
                }
                catch( SocketException ex )
                {
                    // Interrupted is the expected result of cancelling a blocking call during
                    // shutdown, so it is not logged.
                    if( ex.ErrorCode != (int)SocketError.Interrupted )
                        if( _log.IsErrorEnabled )
                            _log.Error( "HDNE Server: Socket error", ex );
                }
                catch( Exception ex )
                {
                    if( _log.IsErrorEnabled )
                        _log.Error( "HDNE Server: Error shutting down server", ex );

                    Container.AddLogMsg( "HDNE Server: Error shutting down server" );
                }

                // Stop Plugin
                try
                {
                    // The plugin is stopped and disposed only after networking is shut down.
                    // Setting it to null makes the handlers' null checks skip it.
                    if( _plugin != null )
                    {
                        _plugin.Stop();
                        _plugin.Dispose();
                        _plugin = null;
                    }
                }
                catch( Exception ex )
                {
                    if( _log.IsErrorEnabled )
                        _log.Error( "HDNE Server: Cannot stop plugin", ex );

                    Container.AddLogMsg( "HDNE Server: Error shutting down server" );
                }
            }
        }

        public IntPtr LogHwnd
        {
            get { return _logHwnd; }
            set { _logHwnd = value;  }
        }

        public void StartAsync()
        {
            if( _accepting )
                return;

            // Both threads are foreground threads, so the process stays alive until their loops
            // end.
            Thread start = new Thread( new ThreadStart( Start ) );
            start.Name = "TCP Listener Thread";
            start.Start();

            Thread connectionWatch = new Thread( new ThreadStart( ConnectionWatch ) );
            connectionWatch.Name = "ConnectionWatch Thread";
            connectionWatch.Start();
        }

        public void ConnectionWatch()
        {
            _lastMsgTick = DateTime.Now.Ticks;

            // Checks every 30 s. For example, with the last message 6 minutes ago, TotalMinutes is
            // 6, which is more than 5, so Plugin.Stop is called. Only a matched command renews
            // _lastMsgTick, so the Stop repeats on each pass while the idle period lasts.
            do
            {
                TimeSpan ts = new TimeSpan( DateTime.Now.Ticks - _lastMsgTick );

                if( ts.TotalMinutes > 5 )
                {
					Container.AddLogMsg( "Haven't received a Sage Message in 5 minutes - stopping recording" );
                    Plugin.Stop();
                }
               
                // Because of this sleep, detection can lag by up to 30 s, and the loop notices a
                // cleared _accepting only after the sleep ends.
                Thread.Sleep(30000);
            } while( _accepting );
        }

        /// <summary>
		/// Initializes the listener and begin listening on the initialized port
		/// </summary>
		public void Start()
		{
            // Create Capturer Plugin
            try
            {
                // If discovery or Init fails, Start returns before listening and _accepting stays
                // false.
                _plugin = (IPlugin)ServiceLocator.GetInstance().Discover( "HDNE.BDACapture" );
                _plugin.SetLogHwnd( _logHwnd );
				_plugin.Init();

				Container.AddLogMsg( "HDNE Capture Plugin created and initialized" );
            }
            catch( Exception ex )
            {
                if( _log.IsErrorEnabled )
                    _log.Error( "HDNE Server: Cannot create plugin", ex );

				Container.AddLogMsg( "HDNE Capture Plugin unabled to create and initialize" );

                return;
            }

            // IPAddress.Any accepts connections on every local interface.
            _tcpListener = new TcpListener( IPAddress.Any, _port );
			_tcpListener.Start();
            _accepting = true;

			if( _log.IsInfoEnabled )
				_log.Info( "HDNE Server: Listening on port - " + _port );

			Container.AddLogMsg( "HDNE Server: Listening on port - " + _port );
			do 
			{
				try
				{
                    // Blocks until a client connects. ProcessStream runs on this same thread, so a
                    // second client waits until the first disconnects.
                    _client = _tcpListener.AcceptSocket();

                    // A socket accepted while Stop is in progress is not processed.
                    if( _accepting )
                    {
                        if( _log.IsInfoEnabled )
                            _log.Info( "HDNE Server: Received client connection from - " + _client.RemoteEndPoint.ToString() );

                        Session session = new Session( _client );
                        session.ProcessStream();
                    }
				}
                catch( SocketException ex )
                {
                    if( ex.ErrorCode != (int)SocketError.Interrupted )
                        if( _log.IsErrorEnabled )
                            _log.Error( "HDNE Server: Socket error", ex );
                }
				catch( Exception ex )
				{
					if( _log.IsErrorEnabled )
						_log.Error( "HDNE Server: Error", ex );
				}
			} while( _accepting );
		}
	}
}
