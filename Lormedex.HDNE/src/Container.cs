/*
 * Program entry point: it loads the ServiceLocator configuration from ServiceLocator.xml in the
 * working directory, creates the control panel and runs the Windows Forms message loop. AddLogMsg
 * is the shared log path used by the form, the server threads and the handlers. It timestamps each
 * line for the window and copies the untimestamped text to log4net.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lormedex.HDNE;
using System.Reflection;
using log4net;
using Frameworks.IOC.ServiceLocator;

namespace Lormedex.HDNE
{
	/// <summary>
	///     Entry point of the application that hosts the control panel form
	/// </summary>
	/// 
	public class Container 
	{
        private readonly static ILog _log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
        
        /// <summary>
        /// Set once in Main; any message logged before this assignment is dropped.
        /// </summary>
        protected static frmControlPanel _controlPanel = null;
        public static string Version = "0.8";

		/// <summary>
		/// Initializing the application by creating the control panel form and running it.
		/// </summary>
		[STAThread]
		static void Main( string [] args )
		{
            // Initialize the ServiceLocator
            ServiceLocator.GetInstance( Environment.CurrentDirectory + @"\ServiceLocator.xml" );

            // Start Form
			_controlPanel = new frmControlPanel();

			AddLogMsg( "Application Started - version " + Version );

			Application.Run( _controlPanel ); 
		}

        public static void AddLogMsg( string message )
        {
            if( _controlPanel != null )
            {
                // The "s" format gives a sortable ISO-style local timestamp. Messages are sent to
                // log4net only when the form exists, because this check gates both outputs.
                _controlPanel.AddLogMsg( DateTime.Now.ToString( "s" ) + " " + message ); 

                if( _log.IsInfoEnabled )
                    _log.Info( message );
            }
        }
    }    // end of Container class
}
