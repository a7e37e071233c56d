/*
 * Abstract base for domain API senders. It keeps the domain user, renewal order and location
 * models behind the ISenderControl properties as plain backing fields, which stay null until
 * assigned. Registration, renewal, product-key lookup and change, management entry and name
 * checking are all left to subclasses.
 */
using CommonLib;
using CommonLib.API;
using System.Collections.Specialized;

namespace Web.API.Domain
{
    /// <summary>
    /// 域名API 公用类(用作方法访问)
    /// </summary>
    public abstract class Sender : ISenderControl
    {
        private Model.DomainUser domainuser;
        private Model.OrderRenew mor;
        private locationModel domainlocation;
        public abstract bool Register();
        public abstract CommonLib.ReturnModel Renew();

        #region ISenderControl 成员

        public Model.DomainUser mdu
        {
            get
            {
                return this.domainuser;
            }
            set
            {
                this.domainuser = value;
            }
        }

        public Model.OrderRenew MOR
        {
            get
            {
                return this.mor;
            }
            set
            {
                this.mor = value;
            }
        }
        public locationModel DomainLocation
        {
            get
            {
                return this.domainlocation;
            }
            set
            {
                this.domainlocation = value;
            }
        }

        public int APIUseType
        {
            get
            {
                // Casting to int and then calling GetHashCode on that int yields the same number,
                // so this returns the numeric value of APIUseType.域名.
                return ((int)CommonLib.API.APIUseType.域名).GetHashCode();
            }
        }
        #endregion
        public abstract ReturnModel GetProductKey();

        public abstract ReturnModel ChangeProductKey();


        public abstract ReturnModel GoToManage();


        public abstract NameValueCollection check(string[] DomainRoot, string Domainname);
    }
}
