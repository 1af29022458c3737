/*
 * Control panel window. The Start button hands the window handle to Server and starts it on
 * separate threads, and the Stop button or closing the window shuts it down. A read-only text box
 * collects log lines from Container.AddLogMsg and from WM_USER_LOGMSG window messages.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Net.Sockets;
using Lormedex.HDNE;

namespace Lormedex.HDNE
{
	public class frmControlPanel : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnStop;
		private System.Windows.Forms.TextBox txtLog;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor for the control panel form
		/// </summary>
		/// 
		public frmControlPanel()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmControlPanel));
      this.btnStart = new System.Windows.Forms.Button();
      this.btnStop = new System.Windows.Forms.Button();
      this.txtLog = new System.Windows.Forms.TextBox();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.SuspendLayout();
      // 
      // btnStart
      // 
      this.btnStart.BackColor = System.Drawing.SystemColors.Control;
      this.btnStart.Location = new System.Drawing.Point(400, 8);
      this.btnStart.Name = "btnStart";
      this.btnStart.TabIndex = 0;
      this.btnStart.Text = "Start";
      this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
      // 
      // btnStop
      // 
      this.btnStop.BackColor = System.Drawing.SystemColors.Control;
      this.btnStop.Location = new System.Drawing.Point(400, 40);
      this.btnStop.Name = "btnStop";
      this.btnStop.TabIndex = 1;
      this.btnStop.Text = "Stop";
      this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
      // 
      // txtLog
      // 
      this.txtLog.Location = new System.Drawing.Point(8, 8);
      this.txtLog.Multiline = true;
      this.txtLog.Name = "txtLog";
      this.txtLog.ReadOnly = true;
      this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.txtLog.Size = new System.Drawing.Size(376, 320);
      this.txtLog.TabIndex = 2;
      this.txtLog.Text = "";
      this.txtLog.WordWrap = false;
      // 
      // pictureBox1
      // 
      this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
      this.pictureBox1.Location = new System.Drawing.Point(392, 216);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(104, 96);
      this.pictureBox1.TabIndex = 3;
      this.pictureBox1.TabStop = false;
      // 
      // frmControlPanel
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.BackColor = System.Drawing.Color.White;
      this.ClientSize = new System.Drawing.Size(490, 324);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.txtLog);
      this.Controls.Add(this.btnStop);
      this.Controls.Add(this.btnStart);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Name = "frmControlPanel";
      this.Text = "HDNE Control Panel";
      this.Closing += new System.ComponentModel.CancelEventHandler(this.frmControlPanel_Closing);
      this.Load += new System.EventHandler(this.frmControlPanel_Load);
      this.Closed += new System.EventHandler(this.frmControlPanel_Closed);
      this.ResumeLayout(false);

        }
		#endregion

		private void btnStart_Click(object sender, System.EventArgs e)
		{
            // The handle must be set before StartAsync, because Start passes it to the plugin when
            // it creates the plugin.
            Server.GetInstance().LogHwnd = this.Handle;
            Server.GetInstance().StartAsync();
		}

		private void btnStop_Click(object sender, System.EventArgs e)
		{
            Server.GetInstance().Stop();
		}

        private void frmControlPanel_Load(object sender, System.EventArgs e)
        {
        }

		protected override void WndProc( ref Message m )
		{

			switch( (WinMsg)m.Msg )
			{
				case WinMsg.WM_USER_LOGMSG :
					// LParam is read as a pointer to a UTF-16 string. The message is still passed
					// on to base.WndProc below.
					AddLogMsg( Marshal.PtrToStringUni( m.LParam ) );
					break;

				default:
					break;
			}

			base.WndProc (ref m);
		}

		public void AddLogMsg( string message )
		{
			// The server's threads log too: the text box is changed on the window's own thread
			if( InvokeRequired )
			{
				// BeginInvoke queues the call on the window's thread without making the server
				// thread wait for the update.
				BeginInvoke( new Action<string>( AddLogMsg ), message );
				return;
			}
			txtLog.Text += message + System.Environment.NewLine;
			// Moves the caret to the end so that ScrollToCaret brings the newest line into view.
			txtLog.Select( txtLog.Text.Length, 0 );
			txtLog.ScrollToCaret();
		}

		private void frmControlPanel_Closed(object sender, System.EventArgs e)
		{
		}

        private void frmControlPanel_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The server's threads are foreground threads, so Stop must end their loops for the
            // process to exit once the window closes.
            Server.GetInstance().Stop();
        }
    } // end of frmControlPanel class
}
