/*
 * Turns a server id into a network endpoint and its decrypted password. On success the ReturnModel
 * carries an IPEndPoint built from the stored IP and port, and the password is written to the ref
 * argument. A missing or disabled server gives a failure message and leaves the password as the
 * caller passed it.
 */
using System.Net;

namespace Web.Lib
{
    public class ServerHelper
    {
        #region 获取远程服务器IP和PASS
        /// <summary>
        /// 获取远程服务器IP和PASS
        /// </summary>
        /// <param name="ServerId"></param>
        /// <param name="PassWord"></param>
        /// <returns></returns>
        public static CommonLib.ReturnModel GetRemoteEP(int ServerId, ref string PassWord)
        {
            CommonLib.ReturnModel ReturnModel = new CommonLib.ReturnModel();
            BLL.Servers serverbll = new BLL.Servers();
            Model.Servers servermo = serverbll.GetModel(ServerId);
            if (servermo == null)
            {

                ReturnModel.ReturnState = false;
                ReturnModel.BackInfo = "服务器Id错误，无法获取IP和端口地址";
                return ReturnModel;
            }

            if (servermo.ServerState == false)
            {
                ReturnModel.ReturnState = false;
                ReturnModel.BackInfo = "服务器状态错误，无法执行操作";
                return ReturnModel;
            }


            string ip = servermo.ServerIp;
            int port = servermo.ServerPort;
            PassWord = CommonLib.Helper.DecryptDES(servermo.ServerPass);


            // IPAddress.Parse throws FormatException when the stored ServerIp is not a literal IP
            // address, so host names are not accepted here.
            EndPoint remoteEP = new IPEndPoint(IPAddress.Parse(ip), port);
            ReturnModel.ReturnState = true;
            ReturnModel.BackInfo = remoteEP;

            return ReturnModel;
        }
        #endregion

    }
}
