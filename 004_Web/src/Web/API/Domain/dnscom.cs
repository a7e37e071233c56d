/*
 * Connects the site's domain orders to one registrar's client object. The constructor loads the
 * account for this API type and hands it to a single shared APIDomain. Each operation then sets
 * the domain name, charset and other inputs on that object before calling it. Results flow back
 * into the stored order (end date) and the domain record (transfer code, state, last error text)
 * through the BLL classes. Every operation reads the inherited mdu record, and Renew also reads
 * MOR, so callers must set those first, as DomainHelper does.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonLib;
using System.Collections.Specialized;

namespace Web.API.Domain
{
    public class dnscom : Sender
    {
        /// <summary>
        /// One stateful registrar client is reused by every method, and inputs set by an earlier
        /// call stay on it. That is why check clears the previous message on each loop pass and why
        /// each operation sets the domain name and charset again.
        /// </summary>
        APIDomain oDomain = null;
        Model.APISetting api;
        public dnscom()
        {
            this.oDomain = new APIDomain();
            this.api = new Model.APISetting();
            
            // Selects the account row whose TYM equals the numeric value of DNSCOM and whose
            // APIUseType matches this sender's. The stored password is DES-encrypted and is
            // decrypted when it is passed to setAgent.
            this.api = new BLL.APISetting().GetModel(Pro.TYM + "='" + CommonLib.API.Pro_APIType.DNSCOM.GetHashCode() + "' and " + Pro.APIUseType + "=" + this.APIUseType);//api账号信息存放的数据表 实例化
            this.oDomain.setAgent(this.api.APIUser, Helper.DecryptDES(this.api.APIPassWord));
        }

        /// <summary>
        /// Chooses the request charset from the full domain: GB2312 when Helper.StrIsCH reports
        /// true, otherwise UTF-8.
        /// </summary>
        private String GetDomainEncode(String Domain)
        {
            if (Helper.StrIsCH(Domain))
            {
                return "GB2312";
            }
            else
            {
                return "UTF-8";
            }
        }

        /// <summary>
        /// 执行域名批量查询的操作
        /// </summary>
        public override NameValueCollection check(string[] DomainRoot, string Domainname)
        {
            //调用API域名查询接口，获得该用户可以查询的域名集合
            NameValueCollection nvr = new NameValueCollection();
            // Each root is appended directly to the name, so roots are expected to carry their
            // leading dot; for example "abc" plus ".com" gives "abc.com". An empty DomainRoot
            // array yields an empty collection.
            foreach (string domain in DomainRoot)
            {
                string fulldomain = Domainname + domain;
                this.oDomain.setEncode(GetDomainEncode(fulldomain)); //设置数据的字符集
                this.oDomain.cleanMessage();                      //清空上次操作结果的信息
                this.oDomain.setDomainName(fulldomain);          //设置需要查询的域名
                bool state = this.oDomain.domainCheck();         //执行域名查询操作

                // The key joins the name the client reports with the status text. The value is
                // "can" when domainCheck returned true and "no" otherwise, so a free abc.com adds
                // "abc.com未注册" with "can". A duplicate root adds a second value under the same
                // key.
                nvr.Add(this.oDomain.getDomainName() + (state ? "未注册" : "已注册"), state ? "can" : "no");
            }

            return nvr;
        }

        /// <summary>
        /// Asks the registrar for the domain's status, then copies the transfer code and expiry
        /// date it reports into the local order and domain records.
        /// </summary>
        public override CommonLib.ReturnModel GetProductKey()
        {
            CommonLib.ReturnModel rm = new CommonLib.ReturnModel();
            string productkey = "";
            string passWord = "";

            string domain = mdu.Domain + mdu.DomainRoot;
            this.oDomain.setDomainName(domain);//设置域名
            this.oDomain.setEncode(GetDomainEncode(domain)); //设置数据的字符集
            if (this.oDomain.domainGetStatus())//执行获取域名信息操作
            {
                // The order is found by the domain record's id together with the domain order
                // type. It is saved along with mdu so that both hold the registrar's values.
                Model.Order mo = new BLL.Order().GetModel(Pro.ControlId + "='" + mdu.id + "' and " + Pro.OrderType + "=" + CommonLib.Enums.ClassType.Domain.GetHashCode());

                passWord = this.oDomain.getCipher(); //返回域名授权码
                productkey = this.oDomain.getExpirationDate();//返回域名到期时间
                // The code is stored DES-encrypted in mdu. The plain text goes back to the caller
                // in BackInfo[0], and the raw expiry string goes back in BackInfo[1].
                mdu.PassWord = Helper.EncryptDES(passWord);
                // The existing EndDate is passed as the second argument of ToObj.GetDateTime,
                // alongside the registrar's text.
                mo.EndDate = ToObj.GetDateTime(productkey, mo.EndDate);
                new BLL.Order().Update(mo);
                new BLL.DomainUser().Update(mdu);
                rm.ReturnState = true;
                rm.BackInfo = new string[] { passWord, productkey };
            }
            else
            {
                rm.ReturnState = false;
                rm.BackInfo = "获取失败";
            }

            return rm;
        }

        public override CommonLib.ReturnModel ChangeProductKey()
        {
            CommonLib.ReturnModel rm = new CommonLib.ReturnModel();
            this.oDomain.setDomainName(mdu.Domain);      //设置域名
            this.oDomain.setEncode(GetDomainEncode(mdu.Domain)); //设置数据的字符集
            // GetProductKey also sets the client's domain name (Domain plus DomainRoot) and its
            // charset. It also rewrites and saves mdu.PassWord with the code it fetched, all
            // before the change request is built.
            string newpass = mdu.PassWord;
            CommonLib.ReturnModel rmgp = GetProductKey();//先获取域名的信息
            if (!rmgp.ReturnState)//如果获取出错
            {
                return rmgp;
            }
            // BackInfo[0] is the plain code just fetched and it goes to setCipher. domainSetCipher
            // receives the decrypted mdu.PassWord as the caller set it before GetProductKey ran.
            this.oDomain.setCipher(((string[])rmgp.BackInfo)[0]);
            mdu.PassWord = newpass;
            string oldpass = Helper.DecryptDES(mdu.PassWord);
            if (this.oDomain.domainSetCipher(oldpass)) //修改域名授权码
            {
                new BLL.DomainUser().Update(mdu);
                rm.ReturnState = true;
                rm.BackInfo = "操作成功";
            }
            else
            {
                // On failure the registrar's code and message are joined with a newline and
                // returned; they are not saved to mdu here.
                string errmsg = this.oDomain.getCode() + Environment.NewLine + this.oDomain.getMessage();
                rm.ReturnState = false;
                rm.BackInfo = errmsg;
            }

            return rm;
        }

        public override CommonLib.ReturnModel Renew()
        {
            CommonLib.ReturnModel rm = new CommonLib.ReturnModel();

            string domain = mdu.Domain + mdu.DomainRoot;
            this.oDomain.setDomainName(domain);  //设置域名
            this.oDomain.setEncode(GetDomainEncode(domain)); //设置数据的字符集
            // MOR must be set beforehand, because its BuyTime is sent as the renewal period in
            // years.
            this.oDomain.setPeriod(MOR.BuyTime); //设置续费年限
            if (this.oDomain.domainRenew()) //执行域名续费操作
            {
                Model.Order mo = new BLL.Order().GetModel(Pro.ControlId + "='" + mdu.id + "' and " + Pro.OrderType + "=" + CommonLib.Enums.ClassType.Domain.GetHashCode());
                // The new end date counts from the locally stored EndDate, not from a date
                // returned by the registrar; for example, a BuyTime of 2 moves it two years later.
                // BackInfo returns that DateTime.
                mo.EndDate = mo.EndDate.AddYears(MOR.BuyTime);
                new BLL.Order().Update(mo);

                rm.ReturnState = true;
                rm.BackInfo = mo.EndDate;
            }
            else
            {
                //域名续费失败
                string errmsg = this.oDomain.getCode() + Environment.NewLine + this.oDomain.getMessage();
                // The failure text is saved in APIBackStr and is also returned to the caller.
                mdu.APIBackStr = errmsg;
                new BLL.DomainUser().Update(mdu);
                rm.ReturnState = false;
                rm.BackInfo = errmsg;
            }

            return rm;
        }

        public override bool Register()
        {
            //域名注册
            DTODomain dnscontact = new DTODomain(); //定义联系人信息变量
            //设置注册人信息
            dnscontact.setOrganizationZH(mdu.uname1);   //设置注册者单位中文名称  Organization->OrganizationZH
            dnscontact.setOrganizationEN(mdu.uname2);   //设置注册者单位英文名称  OrganizationEN
            // DomainLocation is filled here from the location lookup by mdu.CTCode. It is reused
            // for the admin address below, so this lookup must run before the admin block.
            DomainLocation = location.GetInfo(mdu.CTCode);
            dnscontact.setStreetZH(DomainLocation.ucountry1 + mdu.uaddr1);         //设置注册者中文地址 Street->StreetZH
            // The English street is the country part, a slash, then the English address; for
            // example, ucountry2 "China" and uaddr2 "1 Road" give "China/1 Road".
            dnscontact.setStreetEN(DomainLocation.ucountry2 + "/" + mdu.uaddr2);         //设置注册者英文地址 StreetEN
            dnscontact.setCityZH(DomainLocation.ucity1);         //设置注册者所在市县的中文名称 City->CityZH
            dnscontact.setCityEN(DomainLocation.ucity2);         //设置注册者所在市县的英文名称 CityEN
            dnscontact.setProvince(DomainLocation.uprov3);              //设置注册者所在省/州的名称
            dnscontact.setCountry("CN");             //设置注册者所在国家的名称  面向中国的域名所属国家为CN
            dnscontact.setPostcode(mdu.uzip);           //设置注册者的邮政编码
            dnscontact.setNameZH(mdu.rname1);           //设置注册者的中文名称 	Name->NameZH
            dnscontact.setNameEN(mdu.rname2);           //设置注册者的英文名称 NameEN
            dnscontact.setPhoneRegionCode(mdu.utelc);    //设置注册者的中文地区代码
            dnscontact.setPhoneAreaCode(mdu.utela);     //设置注册者的电话区域码
            dnscontact.setPhoneNumber(mdu.uteln);       //设置注册者的电话号码
            dnscontact.setPhoneExt(mdu.utele);          //设置注册者的电话号码分机号
            dnscontact.setFaxRegionCode(mdu.ufaxc);      //设置注册者的中文地区代码
            dnscontact.setFaxAreaCode(mdu.ufaxa);       //设置注册者的传真区域码
            dnscontact.setFaxNumber(mdu.ufaxn);         //设置注册者的传真号码
            dnscontact.setFaxExt(mdu.ufaxe);            //设置注册者的传真号码的分机号
            dnscontact.setEmail(mdu.uemail);            //设置注册者的电子邮件地址
            dnscontact.setManager(mdu.rname1);       //设置注册者的负责人信息
            dnscontact.setTrade(mdu.trade);           //设置注册者的所属行业
            dnscontact.setAdditional("");      //设置注册者其他补充信息(默认留空)

            //设置注册者联系人的信息
            this.oDomain.setDomainContact(dnscontact, "reg");

            //设置管理者联系人的信息
            dnscontact = new DTODomain(); //定义联系人信息变量
            // When aname1 is empty, the admin contact copies the registrant's organization, phone,
            // fax and email, and uname1 also serves as the person name.
            if (!string.IsNullOrEmpty(mdu.aname1))//检测管理人信息是否为空
            {
                //设置管理者信息
                dnscontact.setOrganizationZH(mdu.aname1);   //设置管理者单位中文名称 Organization->OrganizationZH
                dnscontact.setOrganizationEN(mdu.aname2);   //设置管理者单位英文名称 OrganizationEN
                dnscontact.setNameZH(mdu.aname1);           //设置管理者的中文名称 Name->NameZH
                dnscontact.setNameEN(mdu.aname2);           //设置管理者的英文名称 NameEN
                dnscontact.setPhoneRegionCode(mdu.atelc);    //设置管理者的中文地区代码
                dnscontact.setPhoneAreaCode(mdu.atela);     //设置管理者的电话区域码
                dnscontact.setPhoneNumber(mdu.ateln);       //设置管理者的电话号码
                dnscontact.setPhoneExt(mdu.atele);          //设置管理者的电话号码分机号
                dnscontact.setFaxRegionCode(mdu.afaxc);      //设置管理者的中文地区代码
                dnscontact.setFaxAreaCode(mdu.afaxa);       //设置管理者的传真区域码
                dnscontact.setFaxNumber(mdu.afaxn);         //设置管理者的传真号码
                dnscontact.setFaxExt(mdu.afaxe);            //设置管理者的传真号码的分机号
                dnscontact.setEmail(mdu.aemail);            //设置管理者的电子邮件地址
                dnscontact.setManager(mdu.aname1);    //设置管理者的负责人信息
            }
            else//如果未填写管理人信息则取注册人的信息
            {
                dnscontact.setOrganizationZH(mdu.uname1);
                dnscontact.setOrganizationEN(mdu.uname2);
                dnscontact.setNameZH(mdu.uname1);
                dnscontact.setNameEN(mdu.uname2);
                dnscontact.setPhoneRegionCode(mdu.utelc);
                dnscontact.setPhoneAreaCode(mdu.utela);
                dnscontact.setPhoneNumber(mdu.uteln);
                dnscontact.setPhoneExt(mdu.utele);
                dnscontact.setFaxRegionCode(mdu.ufaxc);
                dnscontact.setFaxAreaCode(mdu.ufaxa);
                dnscontact.setFaxNumber(mdu.ufaxn);
                dnscontact.setFaxExt(mdu.ufaxe);
                dnscontact.setEmail(mdu.uemail);
                dnscontact.setManager(mdu.uname1);
            }
            // Trade and the whole address come from the registrant fields in both branches, so the
            // admin and registrant contacts always share an address.
            dnscontact.setTrade(mdu.trade);           //设置管理者的所属行业
            dnscontact.setStreetZH(DomainLocation.ucountry1 + mdu.uaddr1);         //设置管理者的中文地址 Street->StreetZH
            dnscontact.setStreetEN(DomainLocation.ucountry2 + "/" + mdu.uaddr2);         //设置管理者的英文地址 StreetEN
            dnscontact.setCityZH(DomainLocation.ucity1);         //设置管理者所在市县的中文名称 City->CityZH
            dnscontact.setCityEN(DomainLocation.ucity2);         //设置管理者所在市县的英文名称 CityEN
            dnscontact.setProvince(DomainLocation.uprov3);              //设置管理者所在省/州的名称
            dnscontact.setCountry("CN");             //设置管理者所在国家的名称 面向中国的域名所属国家为CN
            dnscontact.setPostcode(mdu.uzip);           //设置管理者的邮政编码
            dnscontact.setAdditional("");      //设置管理者其他补充信息(默认留空)

            //设置管理者联系人的信息
            this.oDomain.setDomainContact(dnscontact, "admin");

            string domain = mdu.Domain + mdu.DomainRoot;
            this.oDomain.setDomainName(domain);  //设置域名
            // setDomainComplex receives the same full name as setDomainName.
            this.oDomain.setDomainComplex(domain);  //设置重复注册域名
            this.oDomain.setEncode(GetDomainEncode(domain)); //设置数据的字符集
            this.oDomain.setPeriod(mdu.BuyTime); //设置注册年限
            //设置域名服务器，未填写时使用默认的域名服务器
            if (string.IsNullOrEmpty(mdu.dns1) || string.IsNullOrEmpty(mdu.dns2))
            {
                // Both default servers replace the customer's when either dns1 or dns2 is empty,
                // so a single filled server is never sent on its own.
                this.oDomain.setNameServer("ns1.hosting.example");
                this.oDomain.setNameServer("ns2.hosting.example");
            }
            else
            {
                this.oDomain.setNameServer(mdu.dns1);
                this.oDomain.setNameServer(mdu.dns2);
            }


            // Both contacts and all domain settings must be on the client before domainNew runs.
            // The method returns true only when the registrar accepts the registration.
            if (this.oDomain.domainNew())
            {
                //域名注册成功 执行后续工作
                Model.Order mo = new BLL.Order().GetModel(Pro.ControlId + "='" + mdu.id + "' and " + Pro.OrderType + "=" + CommonLib.Enums.ClassType.Domain.GetHashCode());
                // The registrar's expiry text must parse as a date here, because DateTime.Parse
                // throws otherwise, and that happens before the order or domain record is saved.
                mo.EndDate = DateTime.Parse(this.oDomain.getExpirationDate());
                new BLL.Order().Update(mo);
                mdu.RegDate = DateTime.Now;
                // On success the record is marked Enable, stamped with the local registration time
                // and given the registrar's transfer code in encrypted form.
                mdu.State = CommonLib.Enums.OrderState.Enable.GetHashCode();
                mdu.PassWord = Helper.EncryptDES(this.oDomain.getCipher());
                new BLL.DomainUser().Update(mdu);
                return true;
            }
            else
            {
                //域名注册失败
                string errmsg = this.oDomain.getCode() + Environment.NewLine + this.oDomain.getMessage();
                mdu.APIBackStr = errmsg;
                new BLL.DomainUser().Update(mdu);
                return false;
            }
        }

        /// <summary>
        /// 跳转到域名管理
        /// </summary>
        /// <returns></returns>
        public override CommonLib.ReturnModel GoToManage()
        {
            // The current time, as the integer from Helper.ConvertDateTimeInt, is the varying part
            // of the public token.
            int ti = Helper.ConvertDateTimeInt(DateTime.Now);
            string PublicToken = ti.ToString();
            // The decrypted domain code and the decrypted API password are each hashed with MD5
            // and lowercased. The two hashes are joined with a fixed salt and hashed again, and
            // the result is posted under the field name "token".
            string md5PassWord = Helper.md5(Helper.md5(Helper.DecryptDES(mdu.PassWord), 32).ToLower() + Helper.md5(Helper.DecryptDES(api.APIPassWord), 32).ToLower() + "YOUR_MANAGE_SALT", 32).ToLower();
            // This value is posted as REST_PublicToken. It hashes the API user, the full domain,
            // the time integer and a second salt in that order, so the receiving side must build
            // the same string.
            string token = Helper.md5(api.APIUser + mdu.Domain + mdu.DomainRoot + PublicToken + "YOUR_TOKEN_SALT", 32).ToLower();

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("parameter", mdu.Domain + mdu.DomainRoot);
            nvc.Add("token", md5PassWord);
            nvc.Add("REST_PublicToken", token);

            string re = Helper.GetHTML("http://www.domain-manage.example/API/Domain/DomainGo2Manage.txt", nvc, Method.POST, Encoding.Default);
            // Only the part of the response between the body tags is kept and placed inside a
            // centered div for the page. ReturnState is always true, whatever the response held.
            re = Helper.strCut(re, "<body>", "</body>", 2);
            Dictionary<string, string> dinfo = new Dictionary<string, string>();
            dinfo.Add("title", "域名管理");
            dinfo.Add("content", "<div style='width:500px; margin:0 auto; padding-top:10%;'>" + re);

            CommonLib.ReturnModel rm = new CommonLib.ReturnModel();
            rm.ReturnState = true;
            rm.BackInfo = dinfo;

            return rm;
        }

        #region 自定义函数-Left，Right，Mid(VB的方法)
        /// <summary>限制长度从左边截取字符函数</summary>
        /// <param name="sSource">要截取的原字符串</param>
        /// <param name="iLength">截断长度</param> 
        /// <returns></returns>
        public string Left(string sSource, int iLength)
        {
            // The length is clamped to the string, so Left("abcdef", 10) gives "abcdef". A
            // negative length or a null string throws.
            return sSource.Substring(0, iLength > sSource.Length ? sSource.Length : iLength);
        }

        /// <summary>限制长度从右边截取字符函数</summary>
        /// <param name="sSource">要截取的原字符串</param>
        /// <param name="iLength">截断长度</param>
        /// <returns></returns>
        public string Right(string sSource, int iLength)
        {
            // Right("abcdef", 2) starts at 6-2=4 and gives "ef". A length past the end returns the
            // whole string.
            return sSource.Substring(iLength > sSource.Length ? 0 : sSource.Length - iLength);
        }

        /// <summary>从中间按长度截断字符函数</summary>
        /// <param name="sSource">要截取的原字符串</param>
        /// <param name="iStart">截取点</param>
        /// <param name="iLength">截断长度</param>
        /// <returns></returns>
        public string Mid(string sSource, int iStart, int iLength)
        {
            // The start and the length are both clamped. Mid("abcdef", 4, 5) uses offset 4 and
            // length 6-4=2, giving "ef", and a start past the end gives "".
            int offset = iStart > sSource.Length ? sSource.Length : iStart;
            return sSource.Substring(offset, (offset + iLength) > sSource.Length ? (sSource.Length - offset) : iLength);
        } 
        #endregion
    }
}
