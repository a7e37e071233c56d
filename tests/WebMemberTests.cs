using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;
using static Browser;

/// <summary>Member account and money: log in, activation, password, profile, balance, payments, messages.</summary>
[Collection("web")]
public class WebMemberTests : IClassFixture<WebFixture>
{
    private const string TenpayPartner = "1900000109", TenpayKey = "tenpaykey17", YeeMer = "10001126856", YeeKey = "yeekey17";
    private static Payment.PaymentServer pay;
    private readonly WebFixture web;

    public WebMemberTests(WebFixture web)
    {
        this.web = web;
        web.Rows("select 1");
        lock (typeof(WebMemberTests))
        {
            if (pay == null || pay.Port != web.PayPort)
            {
                // the shop's mail account and payment accounts as the admin's settings pages store them
                DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Setting set OpenMail=1, SmtpServer='127.0.0.1', SmtpUserName='shop@example.com', SmtpSender='shop@example.com', SmtpPass='"
                    + CommonLib.Helper.EncryptDES("smtppass") + "', MailTemplate='<p>{#content#}{$title}</p>'");
                AddApi(CommonLib.API.Pay_APIType.财付通, TenpayPartner, TenpayKey);
                AddApi(CommonLib.API.Pay_APIType.易宝支付, YeeMer, YeeKey);
                AddApi(CommonLib.API.Pay_APIType.支付宝, "2088000000000001", "alikey17");
                AddApi(CommonLib.API.Pay_APIType.网银在线, "22294531", "cbkey17");
                pay = new Payment.PaymentServer(web.PayPort, TenpayKey);
                pay.Start();
            }
        }
        web.Licence();
    }

    private void AddApi(CommonLib.API.Pay_APIType type, string user, string key)
    {
        new BLL.APISetting().Add(new Model.APISetting { APIType = (int)type, UseType = (int)CommonLib.API.APIUseType.在线支付接口, APIUser = user, APIPassWord = CommonLib.Helper.EncryptDES(key), APIEmail = "pay@example.com", UseThis = true, AgentUserId = 1 });
    }

    /// <summary>The decoded text of the last mail sent to the address.</summary>
    private string MailTo(string to)
    {
        string raw = web.Mails(to).Last(m => m.Contains(to));
        string body = raw.Substring(raw.IndexOf("\r\n\r\n") + 4);
        if (Regex.IsMatch(raw, "Content-Transfer-Encoding: base64", RegexOptions.IgnoreCase))
            return Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Replace(body.Split(new[] { "\r\n\r\n" }, StringSplitOptions.None)[0], "\\s", "")));
        if (!Regex.IsMatch(raw, "Content-Transfer-Encoding: quoted-printable", RegexOptions.IgnoreCase))
            return body;
        body = Regex.Replace(body, "=\r\n", "");
        return Encoding.UTF8.GetString(Regex.Replace(body, "=([0-9A-F]{2})|.", m => m.Groups[1].Success ? ((char)Convert.ToByte(m.Groups[1].Value, 16)).ToString() : m.Value, RegexOptions.Singleline).Select(c => (byte)c).ToArray());
    }

    private decimal Money(int id)
    {
        return (decimal)web.Rows("select UserMoney from brabenix_Member where id=" + id)[0][0];
    }

    [Fact]
    public void LogInWithCaptchaLogOutAndOneClickLink()
    {
        int id = web.AddMember("m17login", 0);
        Browser b = new Browser(web.Url);
        b.CheckCode();
        b.Post("/User/Login.aspx", Fields("CheckCode", "zz", "textusername", "m17login", "textpassword", "member123"));
        Assert.Contains(Web.Lib.WebErr.验证码错误.ToString(), b.Message());
        string used = b.CheckCode();
        b.Post("/User/Login.aspx", Fields("CheckCode", used, "textusername", "m17login", "textpassword", "wrong"));
        Assert.Contains(Web.Lib.WebErr.密码错误.ToString(), b.Message());
        b.Post("/User/Login.aspx", Fields("CheckCode", used, "textusername", "m17login", "textpassword", "member123"));
        Assert.Contains(Web.Lib.WebErr.验证码错误.ToString(), b.Message());
        b.Post("/User/Login.aspx", Fields("CheckCode", b.CheckCode(), "textusername", "m17login", "textpassword", "member123"));
        Assert.Contains("登录成功", b.Message());
        Assert.Contains("m17login", b.Get("/User/default.aspx"));

        b.Get("/User/Login.aspx?act=loginout");
        Assert.Contains("退出登录成功", b.Message());
        b.Get("/User/default.aspx");
        Assert.Contains("未登录", b.Message());
        Browser anonymous = new Browser(web.Url);
        anonymous.Get("/User/order.aspx");
        Assert.Contains("未登录", anonymous.Message());

        Browser c = new Browser(web.Url);
        c.Get("/User/Login.aspx?act=go&uid=" + id + "&tmp=t1&ref=" + HttpUtility.UrlEncode(CommonLib.Helper.EncryptDES("go" + id + "t1")));
        Assert.Contains("登录成功", c.Message());
        Assert.Contains("m17login", c.Get("/User/default.aspx"));
        c.Get("/User/Login.aspx?act=go&uid=" + id + "&tmp=t1&ref=forged");
        Assert.Contains(Web.Lib.WebErr.验证码错误.ToString(), c.Message());
    }

    [Fact]
    public void ResendActivationMailAndActivateByItsLink()
    {
        int id = web.AddMember("m17act", 0);
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Member set Activation=0 where id=" + id);
        Browser b = new Browser(web.Url);
        b.CheckCode();
        b.Post("/User/activation.aspx", Fields("CheckCode", "bad", "Email", "m17act@example.com"));
        Assert.Contains(Web.Lib.WebErr.验证码错误.ToString(), b.Message());
        b.Post("/User/activation.aspx", Fields("CheckCode", b.CheckCode(), "Email", "m17act@example.com"));
        Assert.Contains("激活邮件已经发送", b.Message());

        string link = Regex.Match(MailTo("m17act@example.com"), "/user/activation\\.aspx\\?ids=[0-9]+&code=[0-9a-fA-F]+").Value;
        b.Get(link);
        Assert.Equal(true, web.Rows("select Activation from brabenix_Member where id=" + id)[0][0]);
        b.Get(link);
        Assert.Contains("您的账号已经完成验证", b.Message());
    }

    [Fact]
    public void ForgottenPasswordMailLinkSetsTheNewPassword()
    {
        int id = web.AddMember("m17pwd", 0);
        Browser b = new Browser(web.Url);
        b.Post("/User/getpwd.aspx", Fields("CheckCode", b.CheckCode(), "UserName", "nobody17"));
        Assert.Contains(Web.Lib.WebErr.帐号不存在.ToString(), b.Message());
        b.Post("/User/getpwd.aspx", Fields("CheckCode", b.CheckCode(), "UserName", "m17pwd"));
        Assert.Contains("密码重置邮件", b.Message());

        string link = Regex.Match(MailTo("m17pwd@example.com"), "/User/getpwd\\.aspx\\?action=post&(amp;)?id=[0-9]+&(amp;)?check=[0-9a-fA-F]+").Value.Replace("&amp;", "&");
        Assert.Contains("m17pwd", b.Get(link));
        b.Post(link, Fields("CheckCode", b.CheckCode(), "newpwd", "newpass17", "pwd2", "other"));
        Assert.Contains(Web.Lib.WebErr.两次密码输入不一致.ToString(), b.Message());
        b.Post(link, Fields("CheckCode", b.CheckCode(), "newpwd", "newpass17", "pwd2", "newpass17"));
        Assert.Contains("修改成功", b.Message());
        Assert.Equal(CommonLib.Helper.md5("newpass17", 32), web.Rows("select PassWord from brabenix_Member where id=" + id)[0][0]);
        // the link holds the old password's hash: it is spent
        b.Get(link);
        Assert.Contains(Web.Lib.WebErr.参数错误.ToString(), b.Message());
    }

    [Fact]
    public void HomeProfileAndPriceList()
    {
        Browser b = web.Member("m17home", 20);
        DBUtility.DbHelperSQL.ExecuteSql("insert into brabenix_DomainList(ProductName, DomainRoot, Orders) values('国际域名17', '.com', 1)");
        Assert.Contains("20", b.Get("/User/default.aspx"));
        Assert.Contains("国际域名17", b.Get("/User/pricelist.aspx"));

        b.Post("/User/EditInfo.aspx", Fields("name", "张三", "mobile", "", "tel", ""));
        Assert.Contains(Web.Lib.WebErr.固定电话和手机有一项必填.ToString(), b.Message());
        b.Post("/User/EditInfo.aspx", Fields("name", "张三", "mobile", "13800138000", "password", "a1", "repassword", "a2"));
        Assert.Contains(Web.Lib.WebErr.两次密码输入不一致.ToString(), b.Message());
        b.Post("/User/EditInfo.aspx", Fields("name", "张三", "mobile", "13800138000", "qq", "123456", "password", "newpass", "repassword", "newpass"));
        Assert.Contains(Web.Lib.WebErr.资料修改成功.ToString(), b.Message());
        var row = web.Rows("select Name, Mobile, QQ, PassWord from brabenix_Member where UserName='m17home'")[0];
        Assert.Equal(new object[] { "张三", "13800138000", "123456", CommonLib.Helper.md5("newpass", 32) }, row.ItemArray);
    }

    [Fact]
    public void MoneyCardIsRedeemedOnceAndLogged()
    {
        Browser b = web.Member("m17card", 5);
        int id = (int)web.Rows("select id from brabenix_Member where UserName='m17card'")[0][0];
        // a card as the admin's money card page makes it
        var card = new Model.MoneyCard { AddTime = DateTime.Now.Date, CardMoney = 50, CardNO = CommonLib.Helper.getGUID(16), ExpireTime = DateTime.Now.Date.AddDays(30), UsedTime = DateTime.Now.Date, UserName = "", AgentUserId = 1 };
        new BLL.MoneyCard().Add(card);

        b.Post("/User/pay.aspx?hit=card", Fields("logpwd", "short"));
        Assert.Contains("充值卡号码不合法", b.Message());
        b.Post("/User/pay.aspx?hit=card", Fields("logpwd", card.CardNO));
        Assert.Contains("充值成功", b.Message());
        Assert.Equal(55m, Money(id));
        b.Post("/User/pay.aspx?hit=card", Fields("logpwd", card.CardNO));
        Assert.Contains("充值卡已经被使用", b.Message());
        Assert.Equal(55m, Money(id));
        Assert.Equal(new object[] { true, "m17card" }, web.Rows("select IsUsed, UserName from brabenix_MoneyCard where CardNO='" + card.CardNO + "'")[0].ItemArray);

        var log = web.Rows("select MoneyType, LogMoney, NowMoney from brabenix_MoneyLog where UserId=" + id);
        Assert.Single(log);
        Assert.Equal(new object[] { (int)CommonLib.Enums.MoneyType.充值卡充值, 50m, 55m }, log[0].ItemArray);
        string page = b.Get("/User/MoneyLog.aspx");
        Assert.Contains(card.CardNO, page);
        Assert.DoesNotContain(card.CardNO, b.Get("/User/MoneyLog.aspx?logtype=" + (int)CommonLib.Enums.MoneyType.在线充值));
    }

    private static string TenpaySign(IDictionary<string, string> p, string key)
    {
        string text = string.Join("", p.Where(x => x.Value != "" && x.Key != "sign").OrderBy(x => x.Key, StringComparer.Ordinal).Select(x => x.Key + "=" + x.Value + "&")) + "key=" + key;
        using (MD5 md5 = MD5.Create()) return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
    }

    private string Gateway(string url, Dictionary<string, string> form)
    {
        using (WebClient wc = new WebClient())
        {
            if (form == null) return wc.DownloadString(url);
            var nvc = new System.Collections.Specialized.NameValueCollection();
            foreach (var f in form) nvc[f.Key] = f.Value;
            return Encoding.UTF8.GetString(wc.UploadValues(url, nvc));
        }
    }

    private static Dictionary<string, string> Form(string html, out string action)
    {
        action = HttpUtility.HtmlDecode(Regex.Match(html, "action='([^']*)'", RegexOptions.IgnoreCase).Groups[1].Value);
        return Regex.Matches(html, "name='([^']*)' value='([^']*)'").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => HttpUtility.HtmlDecode(m.Groups[2].Value));
    }

    [Fact]
    public void OnlineTopUpGoesToTheGatewayStandInAndStaysUnpaid()
    {
        Browser b = web.Member("m17online", 0);
        int id = (int)web.Rows("select id from brabenix_Member where UserName='m17online'")[0][0];
        string list = b.Get("/User/pay.aspx");
        Assert.Contains("value=\"2\"", list);
        b.Post("/User/pay.aspx", Fields("balance", "", "paytypeid", "2"));
        Assert.Contains("充值金额不能为空", b.Message());

        // Tenpay: the browser is sent to the pay page
        b.Post("/User/pay.aspx", Fields("balance", "12.34", "paytypeid", ((int)CommonLib.API.Pay_APIType.财付通).ToString()));
        Assert.StartsWith("http://127.0.0.1:" + pay.Port + "/tenpay?", b.Location);
        Assert.Contains("unpaid", Gateway(b.Location, null));
        // Alipay, YeePay, ChinaBank: a form the browser posts to the gateway
        foreach (var type in new[] { CommonLib.API.Pay_APIType.支付宝, CommonLib.API.Pay_APIType.易宝支付, CommonLib.API.Pay_APIType.网银在线 })
        {
            string action;
            var form = Form(b.Post("/User/pay.aspx", Fields("balance", "7", "paytypeid", ((int)type).ToString())), out action);
            Assert.StartsWith("http://127.0.0.1:" + pay.Port + "/", action);
            Assert.Contains("unpaid", Gateway(action, form));
        }
        var orders = pay.Orders.Where(o => o.Attach.Contains(":" + id + ":") || o.Fields["remark1"] != null && o.Fields["remark1"].EndsWith(":" + id)).ToList();
        Assert.Equal(new[] { "tenpay", "alipay", "yeepay", "chinabank" }, orders.Select(o => o.Gateway).ToArray());
        Assert.Equal(new[] { "1234", "7", "7", "7" }, orders.Select(o => o.Amount).ToArray());
        Assert.Equal(YeeMer, orders[2].Fields["p1_MerId"]);
        Assert.EndsWith("/Common/CallBack/YeePay/ForthWith/CallBack.aspx", orders[2].Fields["p8_Url"]);
        Assert.Equal(0m, Money(id));
        // a second ChinaBank top-up carries an order number of its own
        string second;
        Assert.NotEqual(orders[3].Fields["v_oid"], Form(b.Post("/User/pay.aspx", Fields("balance", "7", "paytypeid", ((int)CommonLib.API.Pay_APIType.网银在线).ToString())), out second)["v_oid"]);

        // the Tenpay request page sends the browser to the same pay page, for the order and price it is given
        string req = HttpUtility.HtmlDecode(Regex.Match(b.Get("/Common/CallBack/Tenpay/ForthWith/payRequest.aspx?order_no=R17&order_price=5"), "requestUrl:([^<]*)<").Groups[1].Value);
        Assert.StartsWith("http://127.0.0.1:" + pay.Port + "/tenpay?", req);
        Assert.Contains("unpaid: R17", Gateway(req, null));
        Assert.Equal("500", pay.Orders.Last().Amount);
    }

    [Fact]
    public void TenpayNotifyCreditsOnlyAPaidOrderAndOnlyOnce()
    {
        Browser b = web.Member("m17tenpay", 0);
        int id = (int)web.Rows("select id from brabenix_Member where UserName='m17tenpay'")[0][0];
        b.Post("/User/pay.aspx", Fields("balance", "30", "paytypeid", ((int)CommonLib.API.Pay_APIType.财付通).ToString()));
        Gateway(b.Location, null);
        Payment.PaymentServer.Order order = pay.Orders.Last(o => o.Attach.Contains(":" + id + ":"));
        var notify = new Dictionary<string, string> { { "notify_id", order.NotifyId }, { "trade_state", "0" }, { "bargainor_id", TenpayPartner }, { "attach", order.Attach }, { "out_trade_no", order.OrderNo } };
        Func<Dictionary<string, string>, string> send = p => new Browser(web.Url).Get("/Common/CallBack/Tenpay/ForthWith/payNotifyUrl.aspx?" + string.Join("&", p.Select(x => x.Key + "=" + HttpUtility.UrlEncode(x.Value))));

        Assert.Contains("认证签名失败", send(notify));                       // unsigned
        notify["sign"] = TenpaySign(notify, TenpayKey);
        Assert.Contains("认证签名失败", send(notify));                       // signed, but the gateway's unpaid answer carries no sign
        var ret = new Dictionary<string, string>(notify) { { "transaction_id", "T17" }, { "total_fee", "3000" } };
        ret["sign"] = "BAD";
        Assert.Contains("认证签名失败", new Browser(web.Url).Get("/Common/CallBack/Tenpay/ForthWith/payReturnUrl.aspx?" + string.Join("&", ret.Select(x => x.Key + "=" + HttpUtility.UrlEncode(x.Value)))));
        Assert.Equal(0m, Money(id));

        pay.SetPaid(order.OrderNo, "1900000109201712170001");
        Assert.Equal("success", send(notify).Trim());
        Assert.Equal("success", send(notify).Trim());
        Assert.Equal(30m, Money(id));
        Assert.Equal(1, web.Rows("select count(*) from brabenix_MoneyLog where UserId=" + id + " and MoneyType=" + (int)CommonLib.Enums.MoneyType.在线充值)[0][0]);
    }

    [Fact]
    public void YeePayCallbackCreditsOnlyASignedPaymentAndOnlyOnce()
    {
        int id = web.AddMember("m17yee", 0);
        Func<string, string, string, string> call = (code, trx, hmacKey) =>
        {
            string[] v = { YeeMer, "Buy", code, trx, "8.5", "RMB", "", "ORDER17", "", "用户ID:" + id + ":m17yee", "2" };
            string hmac;
            using (HMACMD5 h = new HMACMD5(Encoding.UTF8.GetBytes(hmacKey)))
                hmac = BitConverter.ToString(h.ComputeHash(Encoding.GetEncoding("gb2312").GetBytes(string.Concat(v)))).Replace("-", "").ToLower();
            string[] names = { "p1_MerId", "r0_Cmd", "r1_Code", "r2_TrxId", "r3_Amt", "r4_Cur", "r5_Pid", "r6_Order", "r7_Uid", "r8_MP", "r9_BType" };
            return new Browser(web.Url).Get("/Common/CallBack/YeePay/ForthWith/CallBack.aspx?" + string.Join("&", names.Select((n, i) => n + "=" + HttpUtility.UrlEncode(v[i]))) + "&hmac=" + hmac);
        };
        call("1", "Y17", "forged");
        call("0", "Y17", YeeKey);
        Assert.Equal(0m, Money(id));
        Assert.Contains("SUCCESS", call("1", "Y17", YeeKey));
        call("1", "Y17", YeeKey);
        Assert.Equal(8.5m, Money(id));
    }

    [Fact]
    public void MessagesListReadAndDelete()
    {
        Browser b = web.Member("m17msg", 0);
        int id = (int)web.Rows("select id from brabenix_Member where UserName='m17msg'")[0][0];
        int other = web.AddMember("m17msg2", 0);
        foreach (var m in new[] { Tuple.Create(id, "第一封17"), Tuple.Create(id, "第二封17"), Tuple.Create(other, "别人的17") })
            new BLL.Message().Add(new Model.Message { MemberId = m.Item1, MsgTitle = m.Item2, MsgContent = m.Item2 + "内容", AddTime = DateTime.Now, IsRead = false });
        int first = (int)web.Rows("select id from brabenix_Message where MsgTitle='第一封17'")[0][0];
        int others = (int)web.Rows("select id from brabenix_Message where MsgTitle='别人的17'")[0][0];

        string list = b.Get("/User/Message.aspx");
        Assert.Contains("第一封17", list);
        Assert.Contains("第二封17", list);
        Assert.DoesNotContain("别人的17", list);
        Assert.Contains("第一封17内容", b.Get("/User/Message.aspx?act=read&id=" + first));
        Assert.Equal(true, web.Rows("select IsRead from brabenix_Message where id=" + first)[0][0]);
        Assert.Contains("未读消息: 1", b.Get("/User/default.aspx"));

        b.Get("/User/Message.aspx?act=read&id=" + others);
        Assert.Equal(HttpStatusCode.NotFound, b.Status);
        b.Get("/User/Message.aspx?act=del&id=" + others);
        b.Get("/User/Message.aspx?act=del&id=" + first);
        Assert.Equal(new object[] { 2 }, web.Rows("select count(*) from brabenix_Message where MsgTitle in ('别人的17', '第二封17')")[0].ItemArray);
        Assert.Empty(web.Rows("select id from brabenix_Message where id=" + first));
    }

    [Fact]
    public void AgentSavesApiKeyAndIpList()
    {
        Browser b = web.Member("m17agent", 0);
        int id = (int)web.Rows("select id from brabenix_Member where UserName='m17agent'")[0][0];
        b.Get("/User/AgentControlPanel.aspx");
        Assert.Equal(HttpStatusCode.NotFound, b.Status);
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Member set IsAgent=1 where id=" + id);
        Assert.Contains("name=\"AppKey\"", b.Get("/User/AgentControlPanel.aspx"));
        b.Post("/User/AgentControlPanel.aspx", Fields("AppKey", "key17", "IpList", "127.0.0.1|10.0.0.1"));
        Assert.Contains("操作成功", b.Message());
        b.Post("/User/AgentControlPanel.aspx", Fields("AppKey", "key17b", "IpList", "127.0.0.1"));
        var rows = web.Rows("select AppKey, IpList from brabenix_AgentUserAPI where MemberId=" + id);
        Assert.Single(rows);
        Assert.Equal(new object[] { CommonLib.Helper.EncryptDES("key17b"), "127.0.0.1" }, rows[0].ItemArray);
    }

    [Fact]
    public void TicketThreadTakesRepliesUntilTheMemberClosesIt()
    {
        Browser b = web.Member("m17ticket", 0);
        int id = (int)web.Rows("select id from brabenix_Member where UserName='m17ticket'")[0][0];
        int other = web.AddMember("m17ticket2", 0);
        // tickets as the page's add action stores them (the add form and the list read the class through hidden strings)
        int mine = new BLL.Service().Add(new Model.Service { UserId = id, AgentUserId = 1, Title = "工单17", Description = "无法登录17", ClassId = 1, MastId = 0, State = 1, AddTime = DateTime.Now });
        int theirs = new BLL.Service().Add(new Model.Service { UserId = other, AgentUserId = 1, Title = "别人的工单17", Description = "x", ClassId = 1, MastId = 0, State = 1, AddTime = DateTime.Now });

        Assert.Contains("无法登录17", b.Get("/User/service.aspx?action=info&id=" + mine));
        b.Get("/User/service.aspx?action=info&id=" + theirs);
        Assert.Contains("非法访问", b.Message());
        b.Post("/User/service.aspx?action=info&id=" + mine, Fields("Description", "补充说明17"));
        Assert.Contains("发送成功", b.Message());
        Assert.Contains("补充说明17", b.Get("/User/service.aspx?action=info&id=" + mine));

        b.Get("/User/service.aspx?action=over&id=" + mine);
        Assert.Contains("操作成功", b.Message());
        Assert.Equal((int)Web.Lib.ServiceState.已完结, web.Rows("select State from brabenix_Service where id=" + mine)[0][0]);
        b.Post("/User/service.aspx?action=info&id=" + mine, Fields("Description", "再补充17"));
        Assert.Contains("工单已完成", b.Message());
        Assert.Equal(1, web.Rows("select count(*) from brabenix_Service where MastId=" + mine)[0][0]);
    }
}
