using CommonLib;
using CommonLib.Enums;
using CommonLib.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace Core
{
    public class Listeners
    {
        /// <summary>
        /// The decrypted password from setup.ini; the first field of each command must equal it.
        /// </summary>
        private string txtPass;
        private List<ListenerUser> userList;
        private int port;
        private TcpListener myListener;
        private Thread myThread;
        /// <summary>
        /// Set by OnStop so that receive threads exit and the exceptions from closed sockets are
        /// not treated as client drops.
        /// </summary>
        private bool isNormalExit;

        /// <summary>
        /// 用户ID列表
        /// </summary>
        string UseridList;

        /// <summary>
        /// Static license flag set in the constructor. It decides whether "Free" appears in the
        /// version string that clients must send.
        /// </summary>
        private static bool IsFree { get; set; }

        #region 构造函数
        public Listeners()
        {
            userList = new List<ListenerUser>();
            UseridList = string.Empty;
            //检测许可是否授权
            IniFiles iniFiles = new IniFiles();
            iniFiles.IniFile(Common.GetAppPath() + @"setup.ini");
            string userid = iniFiles.GetString("system", "userkey", "");

            // When a key is stored, its decrypted text must hold at least three pipe-separated
            // fields, and IsFree is true when the third field is non-empty. When no key is stored,
            // IsFree is true.
            if (!string.IsNullOrEmpty(userid))
            {
                string UserInfo = Helper.DecryptDES(userid);
                string[] UserInfoStr = UserInfo.Split('|');
                IsFree = string.IsNullOrEmpty(UserInfoStr[2]) ? false : true;
            }
            else
            {
                IsFree = true;
            }
            SetServerIPAndPort();
        }
        #endregion


        #region 设置监听IP和端口
        private void SetServerIPAndPort()
        {
            IniFiles iniFiles = new IniFiles();
            iniFiles.IniFile(Common.GetAppPath() + @"setup.ini");
            port = iniFiles.GetInt("system", "hostport", 2390);
            txtPass = Helper.DecryptDES(iniFiles.GetString("system", "hostpwd", "新密码"));
        }

        #endregion

        #region 监听端口
        //启动监听
        public void OnStart()
        {
            isNormalExit = false;
            // Only the loopback address is bound, so only local processes can connect.
            IPEndPoint ipEnd = new IPEndPoint(IPAddress.Parse("127.0.0.1"), port);

            myListener = new TcpListener(ipEnd.Address, port);
            myListener.Start();
            myThread = new Thread(new ThreadStart(ListenClientConnect));
            myThread.Start();
        }
        /// <summary>
        /// 监听客户端连接
        /// </summary>
        private void ListenClientConnect()
        {
            TcpClient newClient = null;
            while (true)
            {
                try
                {
                    newClient = myListener.AcceptTcpClient();
                }
                catch
                {
                    //停止监听时AcceptTcpClient()会产生异常
                    //因此可以利用此异常退出循环
                    break;
                }
                //每接受一个客户端连接,就创建一个对应的Socket
                ListenerUser user = new ListenerUser(newClient);

                Thread threadReceive = new Thread(ReceiveData);
                // The user is registered under the lock before its thread starts, so OnStop can
                // find and close it.
                lock (userList) { userList.Add(user); }
                threadReceive.Start(user);
            }
        }
        /// <summary>
        /// 接收数据 
        /// </summary>
        /// <param name="userState"></param>
        private void ReceiveData(object userState)
        {
            ListenerUser user = (ListenerUser)userState;
            TcpClient client = user.client;
            while (!isNormalExit)
            {
                string receiveString = null;
                try
                {
                    // A fresh 2 MB buffer is allocated on each pass. A message that arrives over
                    // several Receive calls is handled as several separate commands.
                    byte[] result = new byte[2 * 1024 * 1024]; //设最大监听2M
                    int receiveNumber = client.Client.Receive(result);
                    if (receiveNumber == 0)
                    {
                        RemoveUser(user);

                        break;
                    }
                    // The whole buffer is decoded, not just the receiveNumber bytes, so the unused
                    // zero bytes become NUL characters, which Replace then removes.
                    if (isUtf8(result))
                    {
                        receiveString = Encoding.UTF8.GetString(result).Replace("\0", "");
                    }
                    else
                    {
                        receiveString = Encoding.Default.GetString(result).Replace("\0", "");
                    }
                }
                catch (Exception)
                {
                    // During a normal stop, OnStop has already closed and removed this user, so it
                    // is not removed again here.
                    if (!isNormalExit)
                    {
                        RemoveUser(user);
                    }
                    break;
                }
                DoCommand(user, receiveString);

            }
        }


        private void DoCommand(ListenerUser user, string CommandStr)
        {
            ReturnModel retmodel = new ReturnModel();
            string Commandtxt = "";
            // The same fixed separator is used twice. The raw message must split into exactly two
            // parts (GetUpperBound of 1), and only the first part is decrypted.
            Regex regSplit1 = new Regex(@"eMkRAGiwWjoDYbbEc1");
            var StrCommand = regSplit1.Split(CommandStr);
            if (StrCommand.GetUpperBound(0) != 1)
            {
                retmodel.ReturnState = false;
                retmodel.BackInfo = ErrorCode.非法命令;
                SendToClient(user, retmodel);
                return;
            }
            Commandtxt = Helper.DecryptDES(StrCommand[0]);

            StrCommand = regSplit1.Split(Commandtxt);
            // The decrypted text must split into exactly five fields, in this order: password,
            // action, IP address, payload and version string.
            if (StrCommand.GetUpperBound(0) != 4)
            {
                retmodel.ReturnState = false;
                retmodel.BackInfo = ErrorCode.非法命令1;
                SendToClient(user, retmodel);
                return;
            }
            string txtPass1 = StrCommand[0];
            string action = StrCommand[1];
            string IpAddress = StrCommand[2];
            string strTemp = StrCommand[3];
            string verno = StrCommand[4];
            if (txtPass1 != txtPass)
            {
                retmodel.ReturnState = false;
                retmodel.BackInfo = ErrorCode.密码不正确;
                SendToClient(user, retmodel);
                return;
            }
            // The expected string is VerNO, a pipe, then "Free" when IsFree is set. With a VerNO
            // of "V", a free install accepts only "V|Free" and a licensed one only "V|".
            if ((ZalviVelVer.VerNO + "|" + (IsFree ? "Free" : "")) != verno)
            {
                retmodel.ReturnState = false;
                retmodel.BackInfo = ErrorCode.校验码不正确 + "," + (ZalviVelVer.VerNO + "|" + (IsFree ? "Free" : "")) + "," + verno;
                SendToClient(user, retmodel);
                return;
            }

            Command cmd = new Command();
            retmodel = cmd.DoCommand(action, IpAddress, strTemp);
            SendToClient(user, retmodel);
        }

        //加密后发送给客户端
        private void SendToClient(ListenerUser user, ReturnModel message)
        {

            string commandStr = Newtonsoft.Json.JsonConvert.SerializeObject(message);
            //返回客户端加密
            commandStr = Helper.EncryptDES(commandStr);


            Log.WriteLog(commandStr);
            byte[] bytestr = Encoding.Default.GetBytes(commandStr);
            try
            {
                if (commandStr.Length > 0)
                {
                    user.client.Client.Send(bytestr);
                    // The connection is closed right after the reply, so each client gets one
                    // response. The receive thread's next Receive then throws, which ends its
                    // loop.
                    RemoveUser(user);
                }
            }
            catch (Exception ex)
            {
                // A send failure is only logged, and the user stays in userList until its receive
                // loop removes it.
                Log.WriteLog("[" + ((int)SysErrCode.发送消息出错).GetHashCode() + "|" + message + "|" + ex.ToString());
            }
        }

        private void RemoveUser(ListenerUser user)
        {
            user.Close();
            lock (userList) { userList.Remove(user); }

        }
        //停止监听
        public void OnStop()
        {

            isNormalExit = true;
            lock (userList)
            {
                // Counts down because RemoveUser deletes from userList. The nested lock inside
                // RemoveUser is allowed because this thread already holds it.
                for (int i = userList.Count - 1; i >= 0; i--)
                {
                    RemoveUser(userList[i]);
                }
            }
            // Stopping the listener makes AcceptTcpClient throw, which ends ListenClientConnect;
            // Abort then ends that thread if it is still running.
            myListener.Stop();
            myThread.Abort();
        }

        #endregion

        #region 字符串编码 用来判断UTF8等
        /// <summary>
        /// 判断是否UTF-8编码
        /// </summary>
        /// <param name="buff">待检测的字节</param>
        /// <returns>是否UTF-8编码</returns>
        static bool isUtf8(byte[] buff)
        {
            for (int i = 0; i < buff.Length; i++)
            {
                // Checks each lead byte by its top bits: 110xxxxx needs one following byte with
                // the high bit set, 1110xxxx needs two and 11110xxx needs three. For example, E4
                // B8 AD passes, while C3 41 fails because 41 lacks the high bit. ASCII bytes and
                // continuation bytes match no branch and are skipped.
                if ((buff[i] & 0XE0) == 0XC0)
                {
                    if ((buff[i + 1] & 0x80) != 0x80)
                    {
                        return false;
                    }
                }
                else if ((buff[i] & 0XF0) == 0XE0)
                {
                    if ((buff[i + 1] & 0x80) != 0x80 || (buff[i + 2] & 0x80) != 0x80)
                    {
                        return false;
                    }
                }
                else if ((buff[i] & 0XF8) == 0XF0)
                {
                    if ((buff[i + 1] & 0x80) != 0x80 || (buff[i + 2] & 0x80) != 0x80 || (buff[i + 3] & 0x80) != 0x80)
                    {
                        return false;
                    }
                }
            }
            // A buffer with no failing lead byte counts as UTF-8, so an all-ASCII or all-zero
            // buffer returns true.
            return true;

        }


        #endregion
    }
}
