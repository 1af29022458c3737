namespace Lormedex.HDNE
{
	/// <summary>
	/// Window messages the control panel handles
	/// </summary>
	public enum WinMsg
	{
		/// <summary>
		/// A log line for the panel: LParam points to a Unicode string
		/// </summary>
		WM_USER_LOGMSG = 0x0400 + 1
	}
}
