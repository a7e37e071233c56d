/*
 * Lets a domain holder open its management panel by posting the domain name and that domain's
 * password. The name is split by DomainHelper.GetDomainAndRoot and matched against DomainUser
 * records. The stored password is DES-decrypted and compared with the posted one. Then
 * DomainHelper.GoToManage is called with the linked order's id. Its result is either a redirect
 * target or content written straight to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Web.API;
using CommonLib;
using Web.Lib;

namespace Web.manage.domain
{
    public partial class _default : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string _domain = CommonLib.GetRequest.GetString("domain", CommonLib.Method.post, "");
            // The posted Password field is held in _uUser and later compared with the decrypted
            // stored password.
            string _uUser = CommonLib.GetRequest.GetString("Password", CommonLib.Method.post, "");
            if (!CommonLib.Helper.CheckRegex(_domain, CommonLib.RegexString.RegEx_Domain))
            {
                Fast.ShowMsg("非法操作", "您输入的域名不符合规范", "");
            }
            if (string.IsNullOrEmpty(_uUser))
            {
                Fast.ShowMsg("非法操作", "用户信息为必填项", "");
            }

            //获取一级域名
            string[] domainArray = Web.API.Domain.DomainHelper.GetDomainAndRoot(_domain);

            //查询域名记录信息
            DataRowCollection drUser = new BLL.DomainUser().GetList("Domain='" + domainArray[0].Replace("'", "''") + "' and DomainRoot='" + domainArray[1].Replace("'", "''") + "'").Tables[0].Rows;
            // The lookup uses the [name, root] pair from GetDomainAndRoot, with single quotes
            // doubled. Only the first matching row is used after this check.
            if (drUser.Count <= 0)
            {
                Fast.ShowMsg("非法操作", "未找到域名对应信息", "");
            }
            //判断密码是否正确
            if (_uUser != Helper.DecryptDES(drUser[0]["Password"].ToString()))
            {
                Fast.ShowMsg("非法操作", "对不起，密码有误", "");
            }

            // The order is found by ControlId equal to the domain record's id and by the Domain
            // class type. When none exists, GoToManage receives 0.
            Model.Order _mo = new BLL.Order().GetModel("ControlId=" + drUser[0]["id"] + " and ClassType=" + (int)CommonLib.Enums.ClassType.Domain);
            CommonLib.ReturnModel _rm = Web.API.Domain.DomainHelper.GoToManage(_mo == null ? 0 : _mo.id);
            if (!_rm.ReturnState)
            {
                Fast.ShowMsg("非法操作", _rm.BackInfo.ToString(), "");
            }
            // On success, BackInfo is cast to a string dictionary. A missing format or param key
            // throws KeyNotFoundException.
            System.Collections.Generic.Dictionary<string, string> keyValues = (Dictionary<string, string>)_rm.BackInfo;
            // The format 跳转 redirects to param and ends the response. Any other format writes
            // param as the raw response body and then ends the response.
            if (keyValues["format"] == "跳转")
            {
                Response.Redirect(keyValues["param"], true);
            }
            else
            {
                Response.Write(keyValues["param"]);
                Response.End();
            }
        }
    }
}
