/*
 * Shows one agreement chosen by the id query value, together with the agreements whose agentuserid
 * matches the current AgentUserId, rendered through the Public/Agreement/details.html template.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Web.Lib;
using CommonLib;

namespace Web.Agreement
{
    public class show : Lib.PageBase
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            int id = GetRequest.GetInt32("id", Method.Get, 0);
            BLL.Agreement ble = new BLL.Agreement();
            Model.Agreement me = ble.GetModel(id);
            // A missing record is passed to ShowHttpError with 404.
            if (me == null)
            {
                Fast.ShowHttpError(404);
            }
            th.Put("me", me);

            List<Model.Agreement> melist = ble.GetModelList("agentuserid=" + AgentUserId);
            th.Put("melist", melist);

            th.Display("Public/Agreement/details.html");
        }
    }
}
