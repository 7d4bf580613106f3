using System.Linq;

namespace ServerWebRTC
{
    // Derive from cZalvinorServerWebRTC and define OnZalvinorErrorMsg. 
    // This way notify user running application
    class cZalvinorServerWebRTCEx : cZalvinorServerWebRTC
    {
        /// <summary>
        /// Must be set before any error is reported, or the override below dereferences null.
        /// </summary>
        public MainWindow m_objMainWnd;

        protected override void OnZalvinorErrorMsg(string sFuncName, string sErrorMsg, int nErrorCode)
        {
            this.m_objMainWnd.OnZalvinorErrorMsg(sFuncName, sErrorMsg, nErrorCode);
        }
    }
}
