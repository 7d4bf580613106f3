using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ServerWebRTC
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// True only after Initialize succeeded and a URL was shown; it decides whether the button
		/// starts or stops the server.
		/// </summary>
		bool m_bServerStarted;
		cZalvinorServerWebRTCEx m_objServerWebRTC;

		public MainWindow()
		{
			InitializeComponent();

			this.m_objServerWebRTC = new cZalvinorServerWebRTCEx();	// ZalvinorServerWebRTCLib
			// Set at once so that error callbacks forwarded by the wrapper reach this window.
			this.m_objServerWebRTC.m_objMainWnd = this;
		}

		private void MainForm_Loaded(object sender, RoutedEventArgs e)
		{
			ComboAddListenIP();
		}


		private void BtnStartServer_Click(object sender, EventArgs e)
		{
			if (this.m_bServerStarted == true)
			{	// ZalvinorServer started, now need stop it
				this.BtnStartServer.Content = "Start ZalvinorServerWebRTC";
				this.m_bServerStarted = false;
				this.m_objServerWebRTC.UnInitialize();	// UnInitialize ZalvinorServerWebRTC
				return;
			}

			// ready listen IP address
			string sListenIP = this.ComboGetSelectedListenIP();
			// Empty means nothing is selected, as when no address was listed.
			if (sListenIP.Length == 0)
			{	// Error read List of IP
				return;
			}

			int nListenPort;
			if (!int.TryParse(this.EditListenPort.Text, out nListenPort))
			{	// Invalid listen port
				return;
			}

			// init ZalvinorWebRTCServer
			bool bRet = this.m_objServerWebRTC.Initialize(sListenIP, nListenPort, "", "", "");
			if (bRet == false)
			{	// Error creating ZalvinorServerWebRTC
				return;
			}

			// Called after Initialize: RTP ports 40000-44000 for the WebRTC side and 46000-50000
			// for the SIP side.
			this.m_objServerWebRTC.SetListenPortRangeRTP(40000, 44000, 46000, 50000);

			// Ready http URL for connection
			string sURL = this.m_objServerWebRTC.BuildWebSocketURL();
			if (sURL.Length == 0)
			{	// No URL: release the server that Initialize started
				this.m_objServerWebRTC.UnInitialize();
				return;
			}

			//--
			this.EditServerURL.Text	= sURL;

			// ZalvinorServerWebRTC started
			this.BtnStartServer.Content	= "Stop ZalvinorServerWebRTC";
			this.m_bServerStarted	= true;
		}


		private void BtnCopyUrl_Click(object sender, RoutedEventArgs e)
		{
			Clipboard.SetText(this.EditServerURL.Text);
		}

        private void BtnCopyUrlDemo_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(this.EditDemoURL.Text);
        }

        // Read list of listen IP and put it to combo
		private void ComboAddListenIP()
		{
			// Restarts the enumeration; GetNextListenIP then gives one address per call and an
			// empty string at the end.
			this.m_objServerWebRTC.GetStartListenIP();

			while(true)
			{
				string sListenIP	= this.m_objServerWebRTC.GetNextListenIP();
				if (sListenIP.Length == 0)
				{
					break;
				}

				// add to combo
				this.ComboListenIP.Items.Add(sListenIP);
			}

			// select first IP
			if (this.ComboListenIP.Items.Count > 0)
			{
				this.ComboListenIP.SelectedIndex = 0;
			}

		}

		// Return current selected IP
		private string ComboGetSelectedListenIP()
		{
			int nSel = this.ComboListenIP.SelectedIndex;
			if (nSel == -1)
			{
				return "";
			}

			// Every item was added as a string by ComboAddListenIP, so the cast holds.
			return (string)this.ComboListenIP.Items[nSel];
		}

        public void OnZalvinorErrorMsg(string sFuncName, string sErrorMsg, int nErrorCode)
        {
            MessageBox.Show(sErrorMsg, "VelveRo SIP SDK", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
