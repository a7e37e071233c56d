/*
 * Admin page for pending domain-bind requests, which it lists, approves or removes. Page_Load
 * reads Action: Pass applies the request and then deletes it, Del deletes it, and any other value
 * builds the VerifyList table HTML. Pass turns the stored BindType into a HostBindType and, for
 * each kind, looks up the host user row and calls a PublicClass helper. That helper creates a
 * sub-site, appends the domain to the host's comma-separated domain list, or appends it to an
 * existing virtual path's domains. A failed lookup or a failed ReturnModel reports an error
 * message.
 */
using System;
using System.Data;
using CommonLib;
using BLL;
using Web.Lib;
using Model;

namespace Web.AdminManager.Product
{
    /// <summary>
    /// 绑定域名验证
    /// </summary>
    public class DomainBindVerify : PageBase
    {
        protected string VerifyList = "";
        protected int AgentUserId = SysApplication.AgentUser();
        protected BLL.HostDomainBindVerify bhdb = new BLL.HostDomainBindVerify();
        protected Model.HostDomainBindVerify mhdbv = new Model.HostDomainBindVerify();

        /// <summary>
        /// 默认
        /// </summary>
        protected void DefaultAction()
        {
            DataRowCollection drc = bhdb.GetList("").Tables[0].Rows;
            foreach (DataRow drr in drc)
            {
                VerifyList += @"<tr class='list'>
			<td align='center'>" + System.Web.HttpUtility.HtmlEncode(drr["BindDomain"].ToString()) + @"</td>
			<td align='center'>" + (HostBindType)Enum.Parse(typeof(HostBindType), drr["BindType"].ToString()) + @"</td>
			<td align='center'>" + ((DateTime)drr["AddTime"]).ToString("yyyy-MM-dd HH:mm:ss") + @"</span></td>
			<td align='center'>
                <a href='?id=" + drr["Id"] + @"&Action=Pass' class='bluebtn'>通过</a>
                <a href='?id=" + drr["Id"] + @"&Action=Del' class='redbtn'>移除</a>
            </td>
			</tr>";
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        protected void Del()
        {
            int id = GetRequest.GetInt32("id", Method.Get, 0);
            bhdb.Delete(id);
            Fast.ShowMsg("操作成功!", "操作已完成", Request.Path);
        }

        /// <summary>
        /// 通过
        /// </summary>
        protected void Pass()
        {
            int id = GetRequest.GetInt32("id", Method.Get, 0);
            mhdbv = bhdb.GetModel(id);
            if (mhdbv == null) { Fast.ShowMsg("操作失败!", "绑定出错!", ""); }
            DataRowCollection drc;
            BLL.HostUser hu = new BLL.HostUser();
            CommonLib.ReturnModel returnModel = new CommonLib.ReturnModel();
            // BindType goes through ToString and Enum.Parse, which accepts a number or a member
            // name; a number with no matching case skips the switch.
            switch ((HostBindType)Enum.Parse(typeof(HostBindType), mhdbv.BindType.ToString()))
            {
                case Web.Lib.HostBindType.新建子站:
                    drc = hu.GetList("*", -1, "id=" + mhdbv.PlaceId, "").Tables[0].Rows;
                    if (drc.Count <= 0) { Fast.ShowMsg("操作失败!", "绑定出错!", ""); }
                    returnModel = Web.manage.host.PublicClass.CreateVPath(drc, mhdbv.BindDomain, mhdbv.BindPath);
                    if (!returnModel.ReturnState) { Fast.ShowMsg("操作失败!", returnModel.BackInfo + "", ""); }
                    break;
                case Web.Lib.HostBindType.虚拟主机:
                    drc = hu.GetList("id=" + mhdbv.PlaceId).Tables[0].Rows;
                    if (drc.Count <= 0) { Fast.ShowMsg("操作失败!", "绑定出错!", ""); }
                    // Domains "a.com" with BindDomain "b.com" gives "a.com,b.com". Empty Domains
                    // gives ",b.com", which the Trim turns into "b.com".
                    string NewBindDomain = drc[0]["Domains"] + "," + mhdbv.BindDomain;
                    NewBindDomain = NewBindDomain.Trim(',');
                    returnModel = Web.manage.host.PublicClass.BindHostDomain(drc, NewBindDomain);
                    if (!returnModel.ReturnState) { Fast.ShowMsg("操作失败!", returnModel.BackInfo + "", ""); }
                    break;
                case Web.Lib.HostBindType.子站域名:
                    BLL.VPath vp = new BLL.VPath();
                    Model.VPath VPM = vp.GetModel(mhdbv.PlaceId);
                    if (VPM == null) { Fast.ShowMsg("操作失败!", "绑定出错!", ""); }
                    drc = hu.GetList("id=" + VPM.HostUserId).Tables[0].Rows;
                    if (drc.Count <= 0) { Fast.ShowMsg("操作失败!", "绑定出错!", ""); }
                    // Same joining rule as the host case, applied to the virtual path's current
                    // BindDomain.
                    returnModel = Web.manage.host.PublicClass.BindVpathDomain(drc, (VPM.BindDomain + "," + mhdbv.BindDomain).Trim(','), VPM);
                    if (!returnModel.ReturnState) { Fast.ShowMsg("操作失败!", returnModel.BackInfo + "", ""); }
                    break;
            }
            // The request record is deleted after the switch, including when no case matched.
            bhdb.Delete(id);
            Fast.ShowMsg("操作成功!", "操作已完成", Request.Path);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string action = GetRequest.GetString("Action", Method.Get, "");
            switch (action)
            {
                case "Pass":
                    Pass();
                    // Returning here keeps the list HTML from being built after an action.
                    return;
                case "Del":
                    Del();
                    return;
                default:
                    DefaultAction();
                    break;
            }
        }
    }
}
