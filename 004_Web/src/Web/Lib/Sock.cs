using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web;
using System.Web.UI;
using CommonLib;

using Newtonsoft.Json;

namespace Web.Lib
{
    // State object for receiving data from remote device.
    public class StateObject
    {
        // Client socket.
        public Socket workSocket = null;
        // Size of receive buffer.
        public const int BufferSize = 256;
        // Receive buffer.
        public byte[] buffer = new byte[BufferSize];
        // Received data string.
        public StringBuilder sb = new StringBuilder();
    }

    public class Sock
    {
        protected bool IsConnected;
        protected Thread myThread;
        // ManualResetEvent instances signal completion.
        protected ManualResetEvent connectDone = new ManualResetEvent(false);
        protected ManualResetEvent sendDone = new ManualResetEvent(false);
        protected ManualResetEvent receiveDone = new ManualResetEvent(false);
        // The response from the remote device.
        protected String response = String.Empty;
        private static string ClientSN { get; set; }
        /// <summary>
        /// 是否存在免费域名
        /// </summary>
        private static bool IsFree { get; set; }

        public Sock()
        {
            #region 获取客户端关系

            if (string.IsNullOrEmpty(ClientSN))
            {
                BLL.SystemSN bllsn = new BLL.SystemSN();
                Model.SystemSN modelsn = bllsn.GetModel("");
                if (modelsn == null)
                {
                    HttpContext.Current.Response.Redirect("/error.aspx", true);
                }
                if (string.IsNullOrEmpty(modelsn.SN))
                {
                    HttpContext.Current.Response.Redirect("/error.aspx", true);
                }
                ClientSN = modelsn.SN;
            }
            else
            {
                BLL.SystemSN bllsn = new BLL.SystemSN();
                Model.SystemSN modelsn = bllsn.GetModel("");
                if (modelsn == null)
                {
                    HttpContext.Current.Response.Redirect("/error.aspx", true);
                }
                if (ClientSN != modelsn.SN)
                {
                    HttpContext.Current.Response.Write(WebErr.系统KEY有误可重启IIS尝试再尝试访问.ToString());
                    HttpContext.Current.Response.End();
                }
            }

            string[] unsn = CommonLib.Helper.DecryptDES(ClientSN).Split('|');
            IsFree = string.IsNullOrEmpty(unsn[2]) ? false : true;
            #endregion
        }


        #region 获得服务器 .net

        /// <summary>
        /// 获得服务器节点
        /// </summary>
        /// <param name="ipStr"></param>
        /// <param name="ipPort"></param>
        /// <returns></returns>
        protected IPEndPoint GetRemoteEP(string ipStr, int ipPort)
        {
            IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(ipStr), ipPort);
            return remoteEP;
        }

        /// <summary>
        /// 发送Socket信息到服务器
        /// </summary>
        /// <returns></returns>
        public string SendMsg(string SendStr, int ServerId)
        {
            string returnStr = "";
            string PassWord = "";
            ReturnModel srm = ServerHelper.GetRemoteEP(ServerId, ref PassWord);
            if (!srm.ReturnState)
            {
                return srm.BackInfo.ToString();
            }
            SendMsg((IPEndPoint)srm.BackInfo, SendStr, PassWord);
            returnStr = response;
            return returnStr;
        }

        public string SendMsg(string Action, string ActPar, int ServerId)
        {
            string returnStr = "";
            string PassWord = "";
            ReturnModel srm = ServerHelper.GetRemoteEP(ServerId, ref PassWord);
            if (!srm.ReturnState)
            {
                return srm.BackInfo.ToString();
            }
            string SendStr = Action + "|" + ActPar;
            SendMsg((IPEndPoint)srm.BackInfo, SendStr, PassWord);
            returnStr = response;
            return returnStr;
        }

        /// <summary>
        /// 发送Socket信息到服务器
        /// </summary>
        /// <returns></returns>
        public string SendMsg(IPEndPoint remoteEP, String msgStr,string PassWord)
        {
            Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            client.ReceiveTimeout = 10000;
            client.SendTimeout = 10000;

            client.BeginConnect(remoteEP, new AsyncCallback(ConnectCallback), client);
            connectDone.WaitOne();

            // Core's Listeners splits on this token: password, "class|action", address, parameters, version
            string[] msg = msgStr.Split(new char[] { '|' }, 3);
            Send(client, CommonLib.Helper.EncryptDES(PassWord + "eMkRAGiwWjoDYbbEc1" + msg[0] + "|" + msg[1] + "eMkRAGiwWjoDYbbEc1" + remoteEP.Address + "eMkRAGiwWjoDYbbEc1" + msg[2] + "eMkRAGiwWjoDYbbEc1" + ZalviVelVer.VerNO + "|" + (IsFree ? "Free" : "")) + "eMkRAGiwWjoDYbbEc1\r\n");
            sendDone.WaitOne(client.SendTimeout);

            Receive(client);
            if (!receiveDone.WaitOne(client.ReceiveTimeout))
            {
                response = Enums.ErrorCode.信息网关接收信息异常.ToString();
            }

            if (client.Connected)
            {
                client.Shutdown(SocketShutdown.Both);
            }
            client.Close();
            return response;
        }


        protected void ConnectCallback(IAsyncResult ar)
        {
            Socket client = (Socket)ar.AsyncState;
            try
            {
                client.EndConnect(ar);
            }
            catch
            {
                ReturnModel ml = new ReturnModel();
                ml.ReturnState=false;
                ml.BackInfo = Enums.ErrorCode.信息网关连接异常.ToString();
                response = JsonConvert.SerializeObject(ml);
            }
            // Signal that the connection has been made.
            connectDone.Set();
        }

        protected void Receive(Socket client)
        {
            // Create the state object.
            StateObject state = new StateObject();
            state.workSocket = client;
            if (client.Connected)
            {
                // Begin receiving the data from the remote device.
                client.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0, new AsyncCallback(ReceiveCallback), state);
            }
            else
            {
                receiveDone.Set();
            }
           
        }

        protected void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                // Retrieve the state object and the client socket 
                // from the asynchronous state object.
                StateObject state = (StateObject)ar.AsyncState;
                Socket client = state.workSocket;

                // Read data from the remote device.
                int bytesRead = client.EndReceive(ar);

                if (bytesRead > 0)
                {
                    // There might be more data, so store the data received so far.
                    string str = Encoding.Default.GetString(state.buffer, 0, bytesRead);
                    state.sb.Append(str);

                    // Get the rest of the data.
                    client.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0,
                    new AsyncCallback(ReceiveCallback), state);
                }
                else
                {
                    // All the data has arrived; put it in response.
                    if (state.sb.Length > 1)
                    {
                        response = CommonLib.Helper.DecryptDES(state.sb.ToString());
                    }
                    // Signal that all bytes have been received.
                    receiveDone.Set();
                }
            }
            catch
            {
                response = Enums.ErrorCode.信息网关接收信息异常.ToString();
                receiveDone.Set();
            }
        }

        protected void Send(Socket client, String data)
        {
            // Convert the string data to byte data using ASCII encoding.
            byte[] byteData = Encoding.ASCII.GetBytes(data);

            // Begin sending the data to the remote device.

            if (client.Connected)
            {
               client.BeginSend(byteData, 0, byteData.Length, 0, new AsyncCallback(SendCallback), client);
            }
            else
            {
                sendDone.Set();
            }
        }

        protected void SendCallback(IAsyncResult ar)
        {
            // Retrieve the socket from the state object.
            Socket client = (Socket)ar.AsyncState;
            // Complete sending the data to the remote device.
            try
            {
                client.EndSend(ar);
            }
            catch
            {
                response = Enums.ErrorCode.信息网关连接异常.ToString();
            }
            // Signal that all bytes have been sent.
            sendDone.Set();
        }


        #endregion
    }
}
