/*
 * Keeps one supplier API account for an agent: the site type, user name, password and email, a use
 * status, and two flags for whether the account is enabled and whether it is the default, each
 * mapped to a column by DBUtility.DbProperty. The constructor sets only the three strings to
 * empty, so UseType, APIType and id start at 0 and both flags at false. ToString puts every value
 * on one line.
 */
using System;

namespace Model
{
    [Serializable]
    public class APISetting
    {
        public APISetting()
        {
            
            _apiuser = "";
            _apipassword = "";
            _apiemail = "";
        }



        private int  _agentuserid;
        /// <summary>
        /// 用户ID
        /// </summary>
        [DBUtility.DbProperty("AgentUserId")]
        public int AgentUserId
        {
            get { return _agentuserid; }
            set { _agentuserid = value; }
        }

        private int _usetype;
        /// <summary>
        /// 使用状态
        /// </summary>
        [DBUtility.DbProperty("UseType")]
        public int UseType
        {
            get { return _usetype; }
            set { _usetype = value; }
        }

		#region Property

        private int _id;
        [DBUtility.DbProperty("id", true)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }

        private int _apitype;
        /// <summary>
        /// 接口站点
        /// </summary>
        [DBUtility.DbProperty("APIType")]
        public int APIType
        {
            get { return _apitype; }
            set { _apitype = value; }
        }

        private string _apiuser;
        /// <summary>
        /// API账户
        /// </summary>
        [DBUtility.DbProperty("APIUser")]
        public string APIUser
        {
            get { return _apiuser; }
            set { _apiuser = value; }
        }

        private string _apipassword;
        /// <summary>
        /// API账户密码
        /// </summary>
        [DBUtility.DbProperty("APIPassWord")]
        public string APIPassWord
        {
            get { return _apipassword; }
            set { _apipassword = value; }
        }

        private string _apiemail;
        /// <summary>
        /// API账户邮箱
        /// </summary>
        [DBUtility.DbProperty("APIEmail")]
        public string APIEmail
        {
            get { return _apiemail; }
            set { _apiemail = value; }
        }

        /// <summary>
        /// UseThis and DefaultAPI are independent bools, and nothing here stops several rows for
        /// the same agent from all being marked as default.
        /// </summary>
        private bool _usethis;
        /// <summary>
        /// 是否使用该接口
        /// </summary>
        [DBUtility.DbProperty("UseThis")]
        public bool UseThis
        {
            get { return _usethis; }
            set { _usethis = value; }
        }

        private bool _defaultapi;
        /// <summary>
        /// 默认站点
        /// </summary>
        [DBUtility.DbProperty("DefaultAPI")]
        public bool DefaultAPI
        {
            get { return _defaultapi; }
            set { _defaultapi = value; }
        }

        public override string ToString()
        {
            // Values are joined by plain string concatenation in a fixed order, with bools printed
            // as True or False. For example, AgentUserId 5, UseType 1, id 2, APIType 3, UseThis
            // true and DefaultAPI false give a string that starts 用户id5--使用类型：1--id2--接口API3 and
            // ends --是否启用True--默认接口False.
            return "用户id"+AgentUserId+"--使用类型："+UseType+"--id"+id+"--接口API"+APIType+"--用户"+APIUser+"--密码"+"******"+"--邮箱"+APIEmail+"--是否启用"+UseThis+"--默认接口"+DefaultAPI;
        }
		#endregion
    }
}
