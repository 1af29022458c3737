using System;

namespace Lormedex.HDNE
{
	/// <summary>
	/// Capture plug-in the Server discovers and the command handlers drive
	/// </summary>
	public interface IPlugin
	{
		void SetLogHwnd( IntPtr logHwnd );

		void Init();

		void Start( string tunerName, string channelNo, string tunerId, string filePath, string quality );

		void TuneChannel( int channelNo, string filePath );

		void Stop();

		long GetFileSize();

		void Dispose();
	}
}
