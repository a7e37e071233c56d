using System;
using System.Security.AccessControl;
using CommonLib;
using CommonLib.Enums;
using CommonLib.Model;
using Newtonsoft.Json;

namespace Core
{
    /// <summary>
    /// 执行Web发来的命令：动作为“功能分类|动作名”，参数之间以ConfigKeys.ACTION_API_SplitStr分隔
    /// </summary>
    public class Command
    {
        public ReturnModel DoCommand(string action, string IpAddress, string strTemp)
        {
            string[] act = action.Split('|');
            ActionClass actionClass;
            if (act.Length != 2 || !Enum.TryParse(act[0], out actionClass) || !Enum.IsDefined(typeof(ActionClass), actionClass))
            {
                return new ReturnModel(false, ErrorCode.命令类型错误);
            }
            string[] p = strTemp.Split(new string[] { ConfigKeys.ACTION_API_SplitStr }, StringSplitOptions.None);
            try
            {
                ReturnModel rm = null;
                switch (actionClass)
                {
                    case ActionClass.Host:
                        rm = DoHost(Parse<ActionHost>(act[1]), p, strTemp);
                        break;
                    case ActionClass.Sql:
                        rm = DoSQL(Parse<ActionSQL>(act[1]), p);
                        break;
                    case ActionClass.MySQL:
                        rm = DoMySQL(Parse<ActionMySQL>(act[1]), p);
                        break;
                    case ActionClass.Mail:
                        rm = DoMail(Parse<ActionMail>(act[1]), p);
                        break;
                    case ActionClass.Other:
                        rm = Parse<ActionOther>(act[1]) == ActionOther.Hello ? new ReturnModel(true, ErrorCode.欢迎使用清竹虚拟主机管理系统) : null;
                        break;
                }
                return rm ?? new ReturnModel(false, ErrorCode.命令错误);
            }
            catch (ArgumentException)
            {
                return new ReturnModel(false, ErrorCode.命令错误);
            }
            catch (Exception ex) when (ex is IndexOutOfRangeException || ex is FormatException || ex is JsonException)
            {
                return new ReturnModel(false, ErrorCode.命令参数错误);
            }
            catch (Exception ex)
            {
                Log.WriteLog(action + " " + ex);
                return new ReturnModel(false, ErrorCode.命令失败);
            }
        }

        /// <summary>
        /// 动作名转为枚举，不认识的名称抛出ArgumentException
        /// </summary>
        private static T Parse<T>(string name) where T : struct
        {
            T value;
            if (!Enum.TryParse(name, out value) || !Enum.IsDefined(typeof(T), value))
            {
                throw new ArgumentException(name);
            }
            return value;
        }

        private static ReturnModel DoHost(ActionHost action, string[] p, string strTemp)
        {
            switch (action)
            {
                case ActionHost.CreateHost:
                    return new ReturnModel(false, BLL.Host.CreateHost(JsonConvert.DeserializeObject<AppPool>(strTemp)));
                case ActionHost.CreateFolder:
                    return BLL.Host.CreateFloder(p[0]);
                case ActionHost.CreateNTUser:
                    return BLL.Host.CreateNTUser(p[0], p[1], p[2]);
                case ActionHost.SetACL:
                    return BLL.Host.SetAcl(p[0], p[1], (FileSystemRights)Enum.Parse(typeof(FileSystemRights), p[2]));
                case ActionHost.CopyFiles:
                    return BLL.Host.CopyFiles(p[0], p[1]);
                case ActionHost.CreateAppPool:
                    return BLL.Host.CreateApp(p);
                case ActionHost.CreateWebSite:
                    return BLL.Host.CreateWebSite(p);
                case ActionHost.CreateFtpUser:
                    return BLL.Host.CreateFtpUser(p);
                case ActionHost.SetWebSiteValue:
                    return BLL.Host.SetWebSiteValue(p);
                case ActionHost.UpdateUserQuotaMax:
                    return BLL.Host.UpdateUserQuotaMax(p[0], int.Parse(p[1]));
                case ActionHost.QuotaEnable:
                    return BLL.Host.QuotaEnable(p[0], bool.Parse(p[1]));
                case ActionHost.UpdateFtpPwd:
                    return BLL.Host.UpdatePWD(p[0], p[1]);
                case ActionHost.DeleteNTUser:
                    return BLL.Host.DeleteNtUser(p[0]);
                case ActionHost.ReMoveFloder:
                    return BLL.Host.FloderMove(p[0], p[1]);
                case ActionHost.DeleteWebSite:
                    return BLL.Host.DeleteWebSite(p[0]);
                case ActionHost.DeleteAppPool:
                    return BLL.Host.DeleteAppPool(p[0]);
                case ActionHost.DeleteFtp:
                    return BLL.Host.DeleteFtp(p[0]);
                case ActionHost.ControlAPP:
                    return BLL.Host.ControlAPPBySiteName(p[0], p[1]);
                case ActionHost.StopSite:
                    return BLL.Host.StopWebSite(p[0], p[1]);
                case ActionHost.StartStite:
                    return BLL.Host.StartWebSite(p[0]);
                case ActionHost.CheckAndUpdateUsedSpace:
                    return BLL.Host.CheckSpaceUsed(p[0], p[1]);
                case ActionHost.RARsave:
                    return BLL.Host.RARsave(p[0], p[1]);
                case ActionHost.UNRAR:
                    return BLL.Host.unRAR(p[0], p[1]);
                case ActionHost.SetupDefaultEx:
                    return BLL.Host.SetupDefaultEx(p[0], p[1]);
            }
            return null;
        }

        private static ReturnModel DoSQL(ActionSQL action, string[] p)
        {
            switch (action)
            {
                case ActionSQL.创建SQL:
                    return BLL.SQL.CreateDBAndUser(p);
                case ActionSQL.测试连接:
                    return BLL.SQL.TestSQLServer(p);
                case ActionSQL.删除SQL:
                    return BLL.SQL.DropDBAndUser(p);
                case ActionSQL.获取使用容量:
                    return BLL.SQL.GetUsedSize(p);
                case ActionSQL.备份SQL:
                    return BLL.SQL.BackUpData(p);
                case ActionSQL.清理日志:
                    return BLL.SQL.ClearDBLog(p);
                case ActionSQL.创建还原FTP:
                    return BLL.SQL.CreateReStoreFTP(p);
                case ActionSQL.还原SQL:
                    return BLL.SQL.ReStoreDataBase(p);
                case ActionSQL.修改登录密码:
                    return BLL.SQL.ChangePwd(p);
                case ActionSQL.添加权限:
                    return BLL.SQL.SetACL(p);
                case ActionSQL.删除权限:
                    return BLL.SQL.DelAccess(p);
                case ActionSQL.修改容量:
                    return BLL.SQL.ChangeMaxSize(p);
            }
            return null;
        }

        private static ReturnModel DoMySQL(ActionMySQL action, string[] p)
        {
            switch (action)
            {
                case ActionMySQL.创建SQL:
                    return BLL.MySQL.CreateDBAndUser(p);
                case ActionMySQL.测试连接:
                    return BLL.MySQL.TestSQLServer(p);
                case ActionMySQL.删除SQL:
                    return BLL.MySQL.DropDBAndUser(p);
                case ActionMySQL.获取数据库已使用容量:
                    return BLL.MySQL.GetDBUsedSize(p);
                case ActionMySQL.修改密码:
                    return BLL.MySQL.ChangePWD(p);
                case ActionMySQL.添加权限:
                    return BLL.MySQL.SetACL(p);
                case ActionMySQL.删除权限:
                    return BLL.MySQL.REVOKEACL(p);
            }
            return null;
        }

        private static ReturnModel DoMail(ActionMail action, string[] p)
        {
            switch (action)
            {
                case ActionMail.创建用户:
                    return BLL.Mail.AddUserDomain(p);
                case ActionMail.测试连接:
                    return BLL.Mail.TestMail(p);
                case ActionMail.删除域名:
                    return BLL.Mail.DelUserDomain(p);
                case ActionMail.获取参数:
                    return BLL.Mail.GetManageDomainInfo(p);
                case ActionMail.检查管理员身份:
                    return BLL.Mail.IsDomainAdmin(p);
                case ActionMail.删除用户:
                    return BLL.Mail.DelMailUser(p);
                case ActionMail.检查用户是否存在:
                    return BLL.Mail.CheckIsUser(p);
                case ActionMail.修改密码:
                    return BLL.Mail.ChangeUserPass(p);
                case ActionMail.修改容量及状态:
                    return BLL.Mail.ChaSizeState(p);
                case ActionMail.获取用户容量:
                    return BLL.Mail.GetUserSize(p);
                case ActionMail.获取用户状态:
                    return BLL.Mail.GetUserState(p);
                case ActionMail.创建邮箱用户:
                    return BLL.Mail.AddMailUser(p);
                case ActionMail.修改域名到期时间:
                    return BLL.Mail.ChaDomainEndDate(p);
                case ActionMail.修改域名最大容量:
                    return BLL.Mail.ChaDomainMxSize(p);
                case ActionMail.修改域名最大用户:
                    return BLL.Mail.ChaDomainMxUser(p);
            }
            return null;
        }
    }
}
