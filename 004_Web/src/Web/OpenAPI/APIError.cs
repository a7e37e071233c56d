/*
 * Lists the codes the open API returns, from 100001 to 100046. There is one number for each check
 * on signature, partner id, AppKey, domain query, and registrant, contact and renewal fields, plus
 * a few outcome codes.
 */
using System.Xml.XPath;
using System.Web;
using Newtonsoft.Json;
using System.IO.Ports;
using CommonLib;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using Web.Lib;

namespace Web.OpenAPI
{
    /// <summary>
    /// openapi错误码
    /// </summary>
    public enum APIError
    {
        /// <summary>
        /// Each code is set explicitly, so inserting a member between others does not shift the
        /// numbers of later codes.
        /// </summary>
        签名错误 = 100001,
        签名不能为空 = 100002,
        合作者Id不能为空 = 100003,
        合作者Id不正确 = 100004,
        AppKey未设置 = 100005,
        查询域名名字不能为空 = 100006,
        查询域名后缀至少一个 = 100007,
        域名格式不正确 = 100008,
        注册人中文单位名称不能为空 = 100009,
        注册人英文单位名称不能为空 = 100010,
        注册人或单位负责人中文名称不能为空 = 100011,
        注册人或单位负责人英文名称不能为空 = 100012,
        注册人中文地址不能为空 = 100013,
        注册人英文地址不能为空 = 100014,
        注册人email地址不能为空 = 100015,
        注册单位所在地址不能为空 = 100016,
        注册单位拼音不能为空 = 100017,
        注册单位缩写不能为空 = 100018,
        域名证件号码不能为空 = 100019,
        域名证件类型不能为空 = 100020,
        域名实体类型不能为空 = 100021,
        域名uin编码不能为空 = 100022,
        注册人传真区号必须为数字 = 100023,
        注册人传真号必须为数字 = 100024,
        注册人传真区号加传真号不能大于12位 = 100025,
        注册人电话区号必须为数字 = 100026,
        注册人电话号码必须为数字 = 100027,
        注册人电话区号加电话号不能大于12位 = 100028,
        管理联系人中文名称不能为空 = 100029,
        管理联系人英文不能为空 = 100030,
        邮件格式错误 = 100031,
        管理人电话区号必须为数字 = 100032,
        管理人电话号码必须为数字 = 100033,
        管理人电话区号加电话号不能大于12位 = 100034,
        管理人传真区号必须为数字 = 100035,
        管理人传真号码必须为数字 = 100036,
        管理人传真区号加传真号不能大于12位 = 100037,
        注册人所在国家缩写不能为空 = 100038,
        注册人邮政编码错误 = 100039,

        /// <summary>
        /// 100040 rejects a duplicate order. 100041 and 100042 report the result of opening a
        /// service rather than bad input, and 100042 says the order was saved even though opening
        /// failed.
        /// </summary>
        订单已经存在 = 100040,

        开通成功 = 100041,
        开通失败且订单已保存 = 100042,


        // 续费相关的错误码
        注册年限不能小于1 = 100043,
        /// <summary>
        /// The renewal codes continue the sequence, from 100043 to 100046.
        /// </summary>
        续费年限不能小于1 = 100044,
        找不到域名或无管理权限 = 100045,
        服务商未配置接口 = 100046,
    }
}
