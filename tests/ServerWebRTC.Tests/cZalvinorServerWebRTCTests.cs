using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace ServerWebRTC.Tests
{
    public class cZalvinorServerWebRTCTests
    {
        // Records the errors as cZalvinorServerWebRTCEx hands them to MainWindow.
        class cZalvinorServerWebRTCRecorder : cZalvinorServerWebRTC
        {
            public List<string> m_listFuncName = new List<string>();

            protected override void OnZalvinorErrorMsg(string sFuncName, string sErrorMsg, int nErrorCode)
            {
                m_listFuncName.Add(sFuncName);
            }
        }

        static int GetFreePort()
        {
            TcpListener objListener = new TcpListener(IPAddress.Loopback, 0);
            objListener.Start();
            int nPort = ((IPEndPoint)objListener.LocalEndpoint).Port;
            objListener.Stop();
            return nPort;
        }

        static bool WaitClientCount(cZalvinorServerWebRTC objServer, int nCount)
        {
            Stopwatch objWatch = Stopwatch.StartNew();
            while (objServer.GetClientCount() != nCount && objWatch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(20);
            }
            return objServer.GetClientCount() == nCount;
        }

        // Reads the list as MainWindow.ComboAddListenIP does.
        static List<string> ReadListenIP(cZalvinorServerWebRTC objServer)
        {
            List<string> listListenIP = new List<string>();
            objServer.GetStartListenIP();
            for (string sListenIP = objServer.GetNextListenIP(); sListenIP.Length > 0; sListenIP = objServer.GetNextListenIP())
            {
                listListenIP.Add(sListenIP);
            }
            return listListenIP;
        }

        [Fact]
        public void ListenIPListHoldsLoopbackAndRestarts()
        {
            cZalvinorServerWebRTC objServer = new cZalvinorServerWebRTC();

            List<string> listListenIP = ReadListenIP(objServer);

            Assert.Contains("127.0.0.1", listListenIP);
            Assert.Equal("", objServer.GetNextListenIP());
            Assert.Equal(listListenIP, ReadListenIP(objServer));
        }

        [Fact]
        public async Task StartServesWebSocketClientsAndStopDropsThem()
        {
            cZalvinorServerWebRTC objServer = new cZalvinorServerWebRTC();
            int nPort = GetFreePort();

            Assert.True(objServer.Initialize("127.0.0.1", nPort, "", "", ""));
            Assert.True(objServer.SetListenPortRangeRTP(40000, 44000, 46000, 50000));
            string sURL = objServer.BuildWebSocketURL();
            Assert.Equal("ws://127.0.0.1:" + nPort + "/", sURL);

            using (ClientWebSocket objClient = new ClientWebSocket())
            {
                await objClient.ConnectAsync(new Uri(sURL), new CancellationTokenSource(5000).Token);
                Assert.True(WaitClientCount(objServer, 1));

                objServer.UnInitialize();
                Assert.Equal(0, objServer.GetClientCount());
                Assert.Equal("", objServer.BuildWebSocketURL());
            }
        }

        [Fact]
        public void FailuresReachTheOverrideOnce()
        {
            cZalvinorServerWebRTCRecorder objServer = new cZalvinorServerWebRTCRecorder();
            cZalvinorServerWebRTC objOther = new cZalvinorServerWebRTC();
            int nPort = GetFreePort();
            Assert.True(objOther.Initialize("127.0.0.1", nPort, "", "", ""));
            try
            {
                Func<bool>[] arrFailure =
                {
                    () => objServer.Initialize("127.0.0.1", nPort, "", "", ""),
                    () => objServer.Initialize("127.0.0.1", 70000, "", "", ""),
                    () => objServer.BuildWebSocketURL().Length > 0,
                    () => objServer.SetListenPortRangeRTP(44000, 40000, 46000, 50000),
                    () => objServer.SetLicenceKey("any"),
                };
                string[] arrFuncName = { "Initialize", "Initialize", "BuildWebSocketURL", "SetListenPortRangeRTP", "SetLicenceKey" };

                for (int i = 0; i < arrFailure.Length; i++)
                {
                    Assert.False(arrFailure[i]());
                    Assert.Equal(new[] { arrFuncName[i] }, objServer.m_listFuncName);
                    Assert.NotEqual(0, objServer.GetZalvinorErrorCode());
                    Assert.NotEmpty(objServer.GetZalvinorErrorMsg());
                    objServer.m_listFuncName.Clear();
                }
            }
            finally
            {
                objOther.UnInitialize();
            }
        }
    }
}
