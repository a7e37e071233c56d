/*
 * Holds one product review row: its text, a site address, a star count, and the product and order
 * it belongs to. Each value is exposed through a pass-through property tagged with its column
 * name.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DBUtility;
namespace Model {
   /// <summary>
   /// 评论表
   /// </summary>
    [Serializable]
    public class Comment {
        #region Model
        private int _id;
        private string _commentcontent="";
        /// <summary>
        /// The field _siterul backs the SiteUrl property and its "SiteUrl" column string.
        /// </summary>
        private string _siterul="";
        /// <summary>
        /// StarNum is a plain int starting at 0. No range is enforced here, so any bounds must be
        /// checked by callers.
        /// </summary>
        private int _starnum;
        /// <summary>
        /// ProductId and OrderId start at 0 until set.
        /// </summary>
        private int _productid;
        private int _orderid;
        [DbProperty("id", true)]
        public int id
        {
            set{ _id=value;}
            get{return _id;}
        }
        [DbProperty("CommentContent")]
        public string CommentContent
        {
            set{ _commentcontent=value;}
            get{return _commentcontent;}
        }
        [DbProperty("SiteUrl")]
        public string SiteUrl
        {
            set{ _siterul=value;}
            get{return _siterul;}
        }
        [DbProperty("StarNum")]
        public int StarNum
        {
            set{ _starnum=value;}
            get{return _starnum;}
        }
        [DbProperty("ProductId")]
        public int ProductId
        {
            set{ _productid=value;}
            get{return _productid;}
        }
        [DbProperty("OrderId")]
        public int OrderId
        {
            set{ _orderid=value;}
            get{return _orderid;}
        }
        #endregion Model
    }
}
