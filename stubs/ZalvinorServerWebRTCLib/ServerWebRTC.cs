// Stand-in for the vendor's ZalvinorServerWebRTCLib, which can't be had here. It lists this machine's
// IPv4 addresses and serves plain WebSocket clients (no TLS) with HttpListener; it carries no WebRTC,
// SIP or RTP media, and its licence check refuses every key.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace ZalvinorServerWebRTCLib
{
    public delegate void ZalvinorErrorMsgHandler(string sFuncName, string sErrorMsg, int nErrorCode);

    public class ServerWebRTC
    {
        /// <summary>
        /// Raised on the caller's thread by every failing member, with that member's name.
        /// </summary>
        public event ZalvinorErrorMsgHandler OnZalvinorErrorMsg;

        List<string> m_listListenIP = new List<string>();
        int m_nNextListenIP;
        HttpListener m_objListener;
        string m_sURL = "";
        List<WebSocket> m_listClients = new List<WebSocket>();
        int m_nErrorCode;
        string m_sErrorMsg = "";

        public string GetVersionFile()
        {
            return typeof(ServerWebRTC).Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>().Version;
        }
        public string GetVersionSDK()
        {
            return typeof(ServerWebRTC).Assembly.GetName().Version.ToString();
        }
        public bool SetLicenceKey(string sLicenceKey)
        {
            return Fail("SetLicenceKey", 1, "The licence can't be checked: every key is refused.");
        }

        public int GetZalvinorErrorCode()
        {
            return m_nErrorCode;
        }
        public string GetZalvinorErrorMsg()
        {
            return m_sErrorMsg;
        }

        public bool Initialize(string sListenIP, int nListenPort, string sCertKeySSL, string sCertCrtSSL, string sPathURL)
        {
            IPAddress objIP;
            if (m_objListener != null)
            {
                return Fail("Initialize", 2, "The server is already started.");
            }
            if (!IPAddress.TryParse(sListenIP, out objIP))
            {
                return Fail("Initialize", 3, "Invalid listen IP: " + sListenIP);
            }
            if (nListenPort < 1 || nListenPort > 65535)
            {
                return Fail("Initialize", 4, "Invalid listen port: " + nListenPort);
            }
            if (sCertKeySSL.Length > 0 || sCertCrtSSL.Length > 0)
            {
                return Fail("Initialize", 5, "SSL certificates are not served.");
            }

            string sHost = objIP + ":" + nListenPort + "/";
            string sPath = sPathURL.Trim('/');
            HttpListener objListener = new HttpListener();
            try
            {
                objListener.Prefixes.Add("http://" + sHost + (sPath.Length > 0 ? sPath + "/" : ""));
                objListener.Start();
            }
            catch (Exception ex)
            {
                objListener.Close();
                return Fail("Initialize", 6, "Can't listen on " + sHost + ": " + ex.Message);
            }

            m_objListener = objListener;
            m_sURL = "ws://" + sHost + sPath;
            Task.Run(() => AcceptClients(objListener));
            return true;
        }
        public void UnInitialize()
        {
            if (m_objListener == null)
            {
                return;
            }
            m_objListener.Close();
            m_objListener = null;
            m_sURL = "";
            lock (m_listClients)
            {
                foreach (WebSocket objClient in m_listClients)
                {
                    objClient.Abort();
                }
                m_listClients.Clear();
            }
        }
        public int GetClientCount()
        {
            lock (m_listClients)
            {
                return m_listClients.Count;
            }
        }

        public bool GetStartListenIP()
        {
            m_listListenIP.Clear();
            m_nNextListenIP = 0;
            foreach (NetworkInterface objInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation objAddress in objInterface.GetIPProperties().UnicastAddresses)
                {
                    if (objAddress.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        m_listListenIP.Add(objAddress.Address.ToString());
                    }
                }
            }
            return m_listListenIP.Count > 0 || Fail("GetStartListenIP", 7, "This machine has no IPv4 address.");
        }
        public string GetNextListenIP()
        {
            if (m_nNextListenIP >= m_listListenIP.Count)
            {
                return "";
            }
            return m_listListenIP[m_nNextListenIP++];
        }
        public string BuildWebSocketURL()
        {
            if (m_objListener == null)
            {
                Fail("BuildWebSocketURL", 8, "The server is not started.");
            }
            return m_sURL;
        }

        public bool SetListenPortRangeRTP(int nPortMinWebRTC, int nPortMaxWebRTC, int nPortMinSIP, int nPortMaxSIP)
        {
            if (!IsPortRange(nPortMinWebRTC, nPortMaxWebRTC) || !IsPortRange(nPortMinSIP, nPortMaxSIP))
            {
                return Fail("SetListenPortRangeRTP", 9, "Invalid RTP port range.");
            }
            return true;
        }

        static bool IsPortRange(int nPortMin, int nPortMax)
        {
            return 1 <= nPortMin && nPortMin <= nPortMax && nPortMax <= 65535;
        }

        bool Fail(string sFuncName, int nErrorCode, string sErrorMsg)
        {
            m_nErrorCode = nErrorCode;
            m_sErrorMsg = sErrorMsg;
            OnZalvinorErrorMsg?.Invoke(sFuncName, sErrorMsg, nErrorCode);
            return false;
        }

        async Task AcceptClients(HttpListener objListener)
        {
            while (true)
            {
                HttpListenerContext objContext;
                try
                {
                    objContext = await objListener.GetContextAsync();
                }
                catch (Exception)
                {   // UnInitialize closed the listener
                    return;
                }
                _ = ServeClient(objContext);
            }
        }

        // Holds one WebSocket client until it closes, answering its close handshake.
        async Task ServeClient(HttpListenerContext objContext)
        {
            if (!objContext.Request.IsWebSocketRequest)
            {
                objContext.Response.StatusCode = 400;
                objContext.Response.Close();
                return;
            }
            WebSocket objClient = null;
            try
            {
                objClient = (await objContext.AcceptWebSocketAsync(null)).WebSocket;
                lock (m_listClients)
                {
                    m_listClients.Add(objClient);
                }
                byte[] arrBuffer = new byte[4096];
                while ((await objClient.ReceiveAsync(new ArraySegment<byte>(arrBuffer), CancellationToken.None)).MessageType != WebSocketMessageType.Close)
                {
                }
                await objClient.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
            }
            catch (Exception)
            {   // the client went away, or UnInitialize dropped it
            }
            finally
            {
                if (objClient != null)
                {
                    lock (m_listClients)
                    {
                        m_listClients.Remove(objClient);
                    }
                    objClient.Dispose();
                }
            }
        }
    }
}
