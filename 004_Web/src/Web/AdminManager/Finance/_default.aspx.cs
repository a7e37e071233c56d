/*
 * Adjusts a member's balance from an admin form post. It reads the username, amount, pay kind and
 * remark, finds the member within the current agent, passes a signed amount to ChangeUserMoney and
 * then shows a success or error message that returns to this page. GET requests render the page
 * without doing anything.
 */
using System;
using System.Data;

using Web.Lib;

namespace Web.AdminManager.Finance
{
   public partial class _default : Web.AdminManager.PageBase
    {
       protected int AgentUserId;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public _default()
        {
            // The agent is resolved once per page instance, so every member lookup below is
            // limited to this agent.
            AgentUserId = BLL.SysApplication.AgentUser();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
       {
           if (Request.HttpMethod.ToLower() == "post")
           {
               string UserName = CommonLib.GetRequest.GetString("username", CommonLib.Method.post, "");
               decimal Money = CommonLib.GetRequest.GetDecimal("money", CommonLib.Method.post, 0);
               // When pay is missing it defaults to 1, which selects the IDC balance branch below.
               int Pay = CommonLib.GetRequest.GetInt32("pay", CommonLib.Method.post, 1);
               string Remark = CommonLib.GetRequest.GetString("remark", CommonLib.Method.post, "");
               //获得基本参数
               if (string.IsNullOrEmpty(UserName) || Money <= 0 || string.IsNullOrEmpty(Remark)) //有效性检测
               {
                   Web.Lib.Fast.ShowMsg("错误", "请检查参数是否完整", "");
               }
               BLL.Member Bll_User = new BLL.Member();
               // Single quotes in the name are doubled before it goes into the SQL filter text.
               Model.Member Model_User = Bll_User.GetModel("UserName='" + (UserName ?? "").Replace("'", "''") + "' and agentuserid=" + AgentUserId);
               if (Model_User == null)
               {
                   Web.Lib.Fast.ShowMsg("错误", "没有找到用户名为" + UserName + "的客户", "");
               }

               // When Pay is 1, the IDC balance type is used and the amount is negated, so
               // money=50 is sent as -50. Any other value uses the other balance type and sends
               // the amount as entered.
               bool success = Lib.Fast.ChangeUserMoney(
                   (Pay == 1) ? CommonLib.Enums.MoneyType.余额操作_IDC余额操作 : CommonLib.Enums.MoneyType.余额操作_授权金余额操作,
                   Model_User.id, (Pay == 1) ? Money * -1 : Money,
                   Remark);
               if (success)
               {
                   Fast.ShowMsg("成功", "数据增加余额操作成功!",Request.Path);
               }
               else
               {
                   Fast.ShowMsg("错误", "在增加余额操作的过程中发生了错误：" + Remark, Request.Path);
               }
           }
        }
    }
}
