/*
 * Checks the request's signature and, for Action "DelOrder", deletes the order whose Id is given,
 * then replies success with that Id. Any other Action writes nothing.
 */
using System;
using System.Web;
using System.Runtime.CompilerServices;

using CommonLib;
using Web.Lib;
using Web.OrderControl;
namespace Web.CommAPI.SYS
{
    /// <summary>
    /// order 的摘要说明
    /// </summary>
    public class Order : Common, IHttpHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DelOrder()
        {
            int orderId = GetRequest.GetInt32("Id", Method.GetAndPost, 0);
            // Qualified in full because CommonLib, which is also imported, has its own Helper
            // class.
            Web.OrderControl.Helper.DelOrder(orderId);
            // The reply reports success and echoes the requested Id as BackInfo.
            Fast.ShowMsg(new ReturnModel { ReturnState = true, BackInfo = orderId });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessRequest(HttpContext context)
        {
            ReturnModel rm = new ReturnModel();
            context.Response.ContentType = "text/plain";
            if (!CheckSign())
            {
                rm.ReturnState = false;
                rm.BackInfo = WebErr.签名失败;
                Fast.ShowMsg(rm);
            }
            string Action = GetRequest.GetString("Action", Method.GetAndPost, "");
            switch (Action)
            {
                case "DelOrder":
                    DelOrder();
                    break;
            }
        }

        public bool IsReusable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return false;
            }
        }
    }
}
