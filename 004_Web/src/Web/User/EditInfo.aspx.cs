/*
 * Updates the logged-in member's profile from a POSTed form and renders the edit page for every
 * request. On POST the member is reloaded by id and each field is overwritten from the form, with
 * missing fields becoming empty. A series of checks then reports problems through Fast.ShowMsg,
 * covering mobile or tel presence, phone, QQ and zip formats, and password confirmation. After the
 * checks, bll.Update saves the model.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BLL;
using Model;
using CommonLib;
using Web.Lib;

namespace Web.User
{
    public class EditInfo : MemberInfo
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.HttpMethod.ToLower() == "post")
            {
                BLL.Member bll = new BLL.Member();
                Model.Member model = bll.GetModel((int)BASE_Member["id"]);
                model.Address = GetRequest.GetString("address", Method.Post, "");
                model.CTCode = CityHelper.GetCTCode(GetRequest.GetString("city", Method.Post, "海珠区"));
                // bool.Parse accepts only "true" or "false", ignoring case and surrounding
                // whitespace; any other posted value throws FormatException.
                model.IsCompany = bool.Parse(GetRequest.GetString("isgs", Method.Post, "false"));
                model.Mobile = GetRequest.GetString("mobile", Method.Post, "");
                model.Name = GetRequest.GetString("name", Method.Post, "");
                // The password is kept aside rather than assigned, so an empty field leaves the
                // stored password untouched and only a non-empty entry is hashed below.
                string pass = GetRequest.GetString("password", Method.Post, "");
                model.QQ = GetRequest.GetString("qq", Method.Post, "");
                model.Tel = GetRequest.GetString("tel", Method.Post, "");
                model.Zip = GetRequest.GetString("zip", Method.Post, "");

                //mobile或tel有1项有值
                if (string.IsNullOrEmpty(model.Mobile) && string.IsNullOrEmpty(model.Tel))
                {
                    Fast.ShowMsg("消息", WebErr.固定电话和手机有一项必填.ToString(), "");
                }
                else
                {
                    //判断手机|电话
                    if (!string.IsNullOrEmpty(model.Mobile))
                    {
                        // Each format is checked only when its value is present, so a member may
                        // give just a mobile number or just a landline.
                        if (!Helper.CheckRegex(model.Mobile, RegexString.Regex_Mobile))
                        {
                            Fast.ShowMsg("消息", WebErr.手机格式不正确.ToString(), "");
                        }
                    }
                    if (!string.IsNullOrEmpty(model.Tel))
                    {
                        if (!Helper.CheckRegex(model.Tel, RegexString.Regex_Tel))
                        {
                            Fast.ShowMsg("消息", WebErr.电话号码格式不正确.ToString(), "");
                        }
                    }
                }



                //passwork
                if (!string.IsNullOrEmpty(pass))
                {
                    // The confirmation field is compared with the raw entry before hashing; the
                    // hash stored is Helper.md5 with length argument 32.
                    if (pass != GetRequest.GetString("repassword", Method.Post, ""))
                    {
                        Fast.ShowMsg("消息", WebErr.两次密码输入不一致.ToString(), "");
                    }
                    model.PassWord = Helper.md5(pass, 32);
                }


                if (!string.IsNullOrEmpty(model.QQ))
                {
                    if (!Helper.CheckRegex(model.QQ, RegexString.Regex_QQ))
                    {
                        Fast.ShowMsg("消息", WebErr.QQ格式不正确.ToString(), "");
                    }
                }
                if (!string.IsNullOrEmpty(model.Zip))
                {
                    if (!Helper.CheckRegex(model.Zip, RegexString.Regex_Zip))
                    {
                        Fast.ShowMsg("消息", WebErr.邮政编码格式不正确.ToString(), "");
                    }
                }

                
                // All assigned fields are written together in one Update after the checks have
                // run.
                bll.Update(model);


                Fast.ShowMsg("消息", WebErr.资料修改成功.ToString(), "");
            }

            // Also reached on GET, where it simply renders the form.
            th.Display("user/editinfo.html");
        }
    }
}
