/*
 * Holds one code/name pair from the CT table, with an id that carries the extra true DbProperty
 * argument.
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
   /// 表CT的映射
   /// </summary>
    [Serializable]
    public class CT {
        #region Model
        private int _id;
        /// <summary>
        /// Unlike the string fields of the other models, CTCode and CTName have no initializer.
        /// They are null on a new object, so callers must check before using them as strings.
        /// </summary>
        private string _ctcode;
        private string _ctname;
        [DbProperty("id", true)]
        public int id
        {
            set{ _id=value;}
            get{return _id;}
        }
        [DbProperty("CTCode")]
        public string CTCode
        {
            set{ _ctcode=value;}
            get{return _ctcode;}
        }
        [DbProperty("CTName")]
        public string CTName
        {
            set{ _ctname=value;}
            get{return _ctname;}
        }
        #endregion Model
    }
}
