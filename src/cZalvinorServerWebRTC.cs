/*
 * Wraps one ZalvinorServerWebRTCLib.ServerWebRTC object and passes each call straight through,
 * returning the library's result unchanged. MainWindow calls it in order: list listen IPs,
 * Initialize, SetListenPortRangeRTP, then BuildWebSocketURL, with UnInitialize to stop. Library
 * errors reach a virtual handler through an event.
 */
using System;


namespace ServerWebRTC
{
    // Managed wrapper that use ZalvinorServerWebRTCLib.dll
    class cZalvinorServerWebRTC
    {
        ZalvinorServerWebRTCLib.ServerWebRTC m_objWebRTC;

        public cZalvinorServerWebRTC()
        {
            m_objWebRTC = new ZalvinorServerWebRTCLib.ServerWebRTC();
            // The delegate binds to the virtual method, so an override in a derived class receives
            // each library error, while this base handler ignores them.
            m_objWebRTC.OnZalvinorErrorMsg += OnZalvinorErrorMsg;
        }

        public string GetVersionFile()
        {
            return m_objWebRTC.GetVersionFile();
        }
        public string GetVersionSDK()
        {
            return m_objWebRTC.GetVersionSDK();
        }
        public bool SetLicenceKey(string sLicenceKey)
        {
            return m_objWebRTC.SetLicenceKey(sLicenceKey);
        }

        public int GetZalvinorErrorCode()
        {
            return m_objWebRTC.GetZalvinorErrorCode();
        }
        public string GetZalvinorErrorMsg()
        {
            return m_objWebRTC.GetZalvinorErrorMsg();
        }

        public bool Initialize(string sListenIP, int nListenPort, string sCertKeySSL, string sCertCrtSSL, string sPathURL)
        {
            return m_objWebRTC.Initialize(sListenIP, nListenPort, sCertKeySSL, sCertCrtSSL, sPathURL);
        }
        public void UnInitialize()
        {
            m_objWebRTC.UnInitialize();
        }
        public int GetClientCount()
        {
            return m_objWebRTC.GetClientCount();
        }

        /// <summary>
        /// Starts the IP enumeration; each GetNextListenIP call then yields one address until an
        /// empty string ends the list.
        /// </summary>
        public bool GetStartListenIP()
        {
            return m_objWebRTC.GetStartListenIP();
        }
        public string GetNextListenIP()
        {
            return m_objWebRTC.GetNextListenIP();
        }
        public string BuildWebSocketURL()
        {
            return m_objWebRTC.BuildWebSocketURL();
        }

        /// <summary>
        /// Two min/max pairs, WebRTC then SIP; MainWindow passes 40000–44000 and 46000–50000.
        /// </summary>
        public bool SetListenPortRangeRTP(int nPortMinWebRTC, int nPortMaxWebRTC, int nPortMinSIP, int nPortMaxSIP)
        {
            return m_objWebRTC.SetListenPortRangeRTP(nPortMinWebRTC, nPortMaxWebRTC, nPortMinSIP, nPortMaxSIP);
        }

        // define by derived
        protected virtual void OnZalvinorErrorMsg(String sFuncName, String sErrorMsg, int nErrorCode)
        {
        }
    }
}
