// STAND-IN: the capture plug-in, for machines without the tuner and its driver. It records no
// video: Start creates the recording file and writes into it what it was asked to tune, so the
// sizes the server reports come from a real file.
using System;
using System.IO;
using Frameworks.IOC.ServiceLocator.Interfaces;

namespace Lormedex.HDNE
{
	/// <summary>
	/// Capture plug-in stand-in discovered as HDNE.BDACapture
	/// </summary>
	public class BDACapture : IPlugin, IComponentType
	{
		private FileStream _file = null;
		private StreamWriter _writer = null;

		// The stand-in takes no options and posts no log messages to the panel.
		public void SetOptions( IOptions options )
		{
		}

		public void SetLogHwnd( IntPtr logHwnd )
		{
		}

		public void Init()
		{
		}

		public void Start( string tunerName, string channelNo, string tunerId, string filePath, string quality )
		{
			Record( filePath, "Tuner: " + tunerName + " (" + tunerId + ") Channel: " + channelNo + " Quality: " + quality );
		}

		public void TuneChannel( int channelNo, string filePath )
		{
			Record( filePath, "Channel: " + channelNo );
		}

		public void Stop()
		{
			if( _writer != null )
			{
				_writer.Close();
				_writer = null;
				_file = null;
			}
		}

		public long GetFileSize()
		{
			return _file == null ? 0 : _file.Length;
		}

		public void Dispose()
		{
			Stop();
		}

		private void Record( string filePath, string tuned )
		{
			Stop();
			_file = new FileStream( filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite );
			_writer = new StreamWriter( _file );
			_writer.WriteLine( tuned );
			_writer.Flush();
		}
	}
}
