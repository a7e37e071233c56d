/*
 * Constants and small helpers the pages name but the code base lacks, written from their callers:
 * message titles, form field names, template names, settings read from Web.config.
 */
using System;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Web;

namespace Web.Lib
{
    /// <summary>
    /// 与CommonLib.Helper相同
    /// </summary>
    public class Help : CommonLib.Helper
    {
    }

    /// <summary>
    /// 地区选择的编号
    /// </summary>
    public enum Country
    {
        国外不开放 = 1
    }

    /// <summary>
    /// Web.config中的设置
    /// </summary>
    public class WebConfig
    {
        /// <summary>
        /// 主控(Core)的地址和端口
        /// </summary>
        public static readonly string AgentIp = ConfigurationManager.AppSettings["AgentIp"] ?? "127.0.0.1";
        public static readonly int ConnPort = CommonLib.ToObj.GetInt32(ConfigurationManager.AppSettings["ConnPort"], 2390);
    }

    /// <summary>
    /// 应用程序池的.NET版本
    /// </summary>
    public class DefineConfigRead
    {
        public const string NetVersion2 = "v2.0";
        public const string NetVersion4 = "v4.0";
    }

    public class PriceOutMgr
    {
        /// <summary>
        /// 访问者选择的地区(参数city,逗号分隔的数字),没有时为0
        /// </summary>
        public static string getCityIds()
        {
            string city = HttpContext.Current.Request["city"];
            return city != null && Regex.IsMatch(city, @"^\d+(,\d+)*$") ? city : "0";
        }
    }

    public class CrossDomainClass
    {
        /// <summary>
        /// 允许跨域的Ajax请求
        /// </summary>
        public static void CrossDomain()
        {
            HttpContext.Current.Response.AppendHeader("Access-Control-Allow-Origin", "*");
        }
    }
}

namespace Web
{
    /// <summary>
    /// 提示框的标题和内容
    /// </summary>
    public class L
    {
        public const string GO = "ok";
        public const string 已删除 = "已删除";
        public const string 已修改 = "已修改";
        public const string 已添加 = "已添加";
        public const string 编辑 = "编辑";
        public const string 删除 = "删除";
    }

    public class Lang
    {
        public const string 系统提示 = "系统提示";
        public const string 操作失败 = "操作失败";
        public const string 操作成功 = "操作成功";
    }

    public class icon
    {
        public const string success = "success";
        public const string error = "error";
    }

    /// <summary>
    /// 列表页的默认值
    /// </summary>
    public class SysConstant
    {
        public static readonly DateTime MinDateTime = new DateTime(1900, 1, 1);
        public const string GetColumn = "id desc";
        public const string OrderBy = "id desc";
    }

    /// <summary>
    /// 开放接口的参数名
    /// </summary>
    public class PostKey
    {
        public const string DomainName = "DomainName";
        public const string DomainExten = "DomainExten";
        public const string DomainYear = "DomainYear";
    }

    /// <summary>
    /// 消息代码
    /// </summary>
    public class Caches
    {
        public const string M0002 = "M0002";
        public const string M0010 = "M0010";
        public const string M0027 = "M0027";
    }

    /// <summary>
    /// 发给主控的FTP权限和数值参数
    /// </summary>
    public class FtpName
    {
        public const string Both = "WAMLCDP";
        public const string User = "";
    }

    /// <summary>
    /// 模板文件名
    /// </summary>
    public class WebTemplate
    {
        public const string Article_list = "Article/list.html";
        public const string Article_info = "Article/show.html";
    }

    public class StaticHelper
    {
        public const string View_Mysql_show = "Mysql/show.html";
    }

    public class MemberCenter
    {
        /// <summary>
        /// 会员表的列名
        /// </summary>
        public class eField
        {
            public const string Id = "id";
        }
    }

    public class ParameterRegex
    {
        public const string UserName = CommonLib.RegexString.Regex_UserName;
    }

    /// <summary>
    /// 后台登录使用的表单名、列名和地址
    /// </summary>
    public class XField
    {
        private static readonly XField instance = new XField();
        public static XField getInstance()
        {
            return instance;
        }
        public string getname = "/Tools/setup.aspx";
        public string getNumber = "action";
        public string getAction = "init";
        public string getUsername = "UserName";
        public string getPass = "PassWord";
        public string getCode = "";
        public string getPage = "*";
        public string getWhere1 = "UserName='";
        public string getWhere2 = "' and id=";
        public string getP_Text = "";
        public string getUser_id = "id";
        public string getT_URL = "Default.aspx";
    }
}
