/*
 * Drives the program through its real entry point. Panel reads the private static _controlPanel
 * field of Container and, when it holds no live form, runs the non-public Main on a background
 * thread and polls until the window shows. Tests touch the form only through Invoke, reading
 * txtLog or clicking buttons by control name, and talk to the Server over TCP on the port from the
 * HDNE.Server option package. The one Server, its Plugin and the panel persist from test to test,
 * so each test calls Listening to reach the accepting state whatever earlier tests left behind.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Lormedex.HDNE;
using Xunit;

namespace HDNE.Tests
{
	/// <summary>
	/// The program as it is started: Main opens the panel, its buttons drive the one Server.
	/// Needs a display (xvfb-run).
	/// </summary>
	public class ProgramTests
	{
		/// <summary>
		/// The field is static, so GetValue takes null as its target.
		/// </summary>
		private static readonly FieldInfo _panel = typeof( Container ).GetField( "_controlPanel", BindingFlags.NonPublic | BindingFlags.Static );

		/// <summary>
		/// Starts Main from the output folder, once more after the window was closed.
		/// </summary>
		private static Form Panel()
		{
			Form form = (Form)_panel.GetValue( null );
			if( form == null || form.IsDisposed )
			{
				// Any relative path Main opens then resolves against the output folder, where
				// these tests also find ServiceLocator.xml and HDNE.exe.config.
				Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
				MethodInfo main = typeof( Container ).GetMethod( "Main", BindingFlags.NonPublic | BindingFlags.Static );
				// The string array is wrapped in an object array so that Invoke passes it as
				// Main's single argument; as a background thread it does not keep the test process
				// alive.
				Thread thread = new Thread( () => main.Invoke( null, new object[] { new string[0] } ) );
				thread.IsBackground = true;
				thread.Start();
				// A handle must exist before Invoke can marshal calls to the form's thread, so a
				// field that is merely set is not enough.
				WaitFor( () => ( form = (Form)_panel.GetValue( null ) ) != null && !form.IsDisposed && form.IsHandleCreated && form.Visible );
			}
			return form;
		}

		private static string Log( Form form )
		{
			// Controls belong to the thread that made them, so the text is read on that thread and
			// handed back.
			return (string)form.Invoke( new Func<string>( () => form.Controls["txtLog"].Text ) );
		}

		private static void Click( Form form, string button )
		{
			form.Invoke( new Action( () => ( (Button)form.Controls[button] ).PerformClick() ) );
		}

		private static Form Listening()
		{
			Form form = Panel();
			// Clicking only when idle leaves an already running server untouched.
			if( !Server.GetInstance().Accepting )
				Click( form, "btnStart" );
			// Accepting may turn true after the click handler returns, so this polls instead of
			// checking once.
			WaitFor( () => Server.GetInstance().Accepting );
			return form;
		}

		private static int Port()
		{
			// The port comes from the same shipped settings the program reads, so tests follow any
			// change to it.
			return int.Parse( ServiceLocatorTests.Locator().GetOptionPackage( "HDNE.Server" )["Port"] );
		}

		private static void WaitFor( Func<bool> done )
		{
			// Polls up to 400 times 100 ms, about 40 seconds, then asserts once more so a timeout
			// fails the test.
			for( int i = 0; i < 400 && !done(); i++ )
				Thread.Sleep( 100 );
			Assert.True( done() );
		}

		/// <summary>
		/// One client connection: each command goes out ending in CR LF, its answer line comes back.
		/// </summary>
		private class Client : IDisposable
		{
			/// <summary>
			/// Connects as soon as the object is built; with nothing listening the constructor
			/// throws SocketException.
			/// </summary>
			private TcpClient _tcp = new TcpClient( "127.0.0.1", Port() );
			private StreamReader _reader;

			public Client()
			{
				// A missing answer makes ReadLine fail after 10 seconds instead of hanging the
				// test.
				_tcp.ReceiveTimeout = 10000;
				// One reader lives as long as the connection, since StreamReader reads ahead and a
				// fresh reader per Send could lose bytes the earlier one buffered.
				_reader = new StreamReader( _tcp.GetStream() );
			}

			public string Send( string command )
			{
				byte[] line = System.Text.Encoding.ASCII.GetBytes( command + "\r\n" );
				_tcp.GetStream().Write( line, 0, line.Length );
				return _reader.ReadLine();
			}

			public void Dispose()
			{
				_tcp.Close();
			}
		}

		private static string TempFile()
		{
			// Each call yields a new unique path; the file itself is not created.
			return Path.Combine( Path.GetTempPath(), Guid.NewGuid() + ".ts" );
		}

		[Fact]
		public void StartOpensTheControlPanel()
		{
			Form form = Panel();
			Assert.Equal( "HDNE Control Panel", form.Text );
			Assert.Contains( "Application Started - version 0.8", Log( form ) );
		}

		[Fact]
		public void StartButtonCreatesThePluginAndListens()
		{
			Form form = Listening();
			Assert.NotNull( Server.Plugin );
			// A second click while listening changes nothing.
			TcpListener listener = Server.GetInstance().TcpListener;
			// The panel keeps the same listener after a second click.
			Click( form, "btnStart" );
			Thread.Sleep( 1000 );
			Assert.Same( listener, Server.GetInstance().TcpListener );
			using( Client client = new Client() )
				Assert.Equal( "2.1", client.Send( "VERSION" ) );
			Assert.Contains( "HDNE Capture Plugin created and initialized", Log( form ) );
			Assert.Contains( "HDNE Server: Listening on port - " + Port(), Log( form ) );
		}

		[Fact]
		public void EveryCommandIsAnswered()
		{
			Form form = Listening();
			string file = TempFile(), file2 = TempFile(), empty = TempFile();
			File.WriteAllText( empty, "" );
			using( Client client = new Client() )
			{
				Assert.Equal( "2.1", client.Send( "VERSION" ) );
				Assert.Equal( "OK", client.Send( "NOOP" ) );
				Assert.Equal( "ERROR", client.Send( "BOGUS" ) );
				Assert.Equal( "OK", client.Send( "START Tuner 1|42|0|" + file + "|Great" ) );
				// The pipe-separated fields reach the plugin's Start, which writes one line into
				// the file ending with channel 42 and quality Great.
				Assert.EndsWith( "Channel: 42 Quality: Great" + Environment.NewLine, File.ReadAllText( file ) );
				// The plugin keeps the file open with FileShare.ReadWrite, so its length can be
				// read here, and both size commands answer that length.
				string size = new FileInfo( file ).Length.ToString();
				Assert.Equal( size, client.Send( "GET_FILE_SIZE " + file ) );
				Assert.Equal( size, client.Send( "GET_SIZE " + file ) );
				// An empty file and a path never created both get the answer 200.
				Assert.Equal( "200", client.Send( "GET_FILE_SIZE " + empty ) );
				Assert.Equal( "200", client.Send( "GET_FILE_SIZE " + TempFile() ) );
				// TuneChannel closes the first file before creating file2, so file2 holds just the
				// new channel line.
				Assert.Equal( "OK", client.Send( "SWITCH 7|" + file2 ) );
				Assert.Equal( "Channel: 7" + Environment.NewLine, File.ReadAllText( file2 ) );
				Assert.Equal( "OK", client.Send( "STOP" ) );
			}
			string log = Log( form );
			Assert.Contains( "Net Session Msg:START Tuner 1|42|0|" + file + "|Great", log );
			Assert.Contains( "Net Session Msg:GET_SIZE", log );
			// The server logs START and GET_SIZE but leaves NOOP and GET_FILE_SIZE out of the log.
			Assert.DoesNotContain( "Net Session Msg:NOOP", log );
			Assert.DoesNotContain( "Net Session Msg:GET_FILE_SIZE", log );
		}

		[Fact]
		public void StopButtonAndClosingShutTheServerDown()
		{
			Form form = Listening();
			Click( form, "btnStop" );
			WaitFor( () => !Server.GetInstance().Accepting );
			Assert.Null( Server.Plugin );
			Assert.Contains( "HDNE Server: Shutting down", Log( form ) );
			// With no listener on the port the connection is refused.
			Assert.Throws<SocketException>( () => new TcpClient( "127.0.0.1", Port() ) );

			Listening();
			using( Client client = new Client() )
				Assert.Equal( "OK", client.Send( "NOOP" ) );

			// Close must run on the form's thread; closing the window shuts the server down just
			// as the Stop button does.
			form.Invoke( new Action( form.Close ) );
			WaitFor( () => !Server.GetInstance().Accepting && form.IsDisposed );
			Assert.Null( Server.Plugin );
			Assert.Throws<SocketException>( () => new TcpClient( "127.0.0.1", Port() ) );
		}

		[Fact]
		public void IdleWatchStopsTheRecording()
		{
			Form form = Listening();
			using( Client client = new Client() )
				client.Send( "START Tuner 1|42|0|" + TempFile() + "|Great" );
			Assert.True( Server.Plugin.GetFileSize() > 0 );
			try
			{
				// Setting the last message six minutes back lets the server's idle watch see more
				// than five minutes of silence.
				Server.GetInstance().LastMsgTick = DateTime.Now.AddMinutes( -6 ).Ticks;
				WaitFor( () => Log( form ).Contains( "Haven't received a Sage Message in 5 minutes - stopping recording" ) );
				// Stop sets the plugin's file to null, so its size reads 0.
				Assert.Equal( 0, Server.Plugin.GetFileSize() );
			}
			finally
			{
				// Restores the tick so the idle watch does not stop recordings in later tests.
				Server.GetInstance().LastMsgTick = DateTime.Now.Ticks;
			}
		}

		[Fact]
		public void Log4NetWritesWhereTheAppConfigSays()
		{
			string config = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "HDNE.exe.config" );
			// Loads the log4net section from the shipped config into the repository of the
			// program's assembly before this test logs anything.
			log4net.Config.XmlConfigurator.Configure( log4net.LogManager.GetRepository( typeof( Server ).Assembly ), new FileInfo( config ) );
			Listening();
			using( Client client = new Client() )
				client.Send( "VERSION" );
			// Opened with FileShare.ReadWrite so the read can share the file with a writer that
			// still holds it open.
			using( StreamReader log = new StreamReader( new FileStream( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "HDNE.log" ), FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) ) )
				Assert.Contains( "Lormedex.HDNE.Container - Net Session Msg:VERSION", log.ReadToEnd() );
		}
	}
}
