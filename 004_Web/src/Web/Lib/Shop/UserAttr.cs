/*
 * Holds one user attribute's name, value and type, and writes them as name|value|type text that
 * Helper splits apart.
 */
using System;

namespace Web.Lib.Shop
{
    /// <summary>
    /// 用户属性
    /// </summary>
    public class UserAttr
    {
        protected String _attrname; //属性名称
        protected String _attrvalue; //属性值
        protected UserAttrType _uat;

        /// <summary>
        /// 属性名称
        /// </summary>
        public String AttrName
        {
            get { return _attrname; }
            set { _attrname = value; }
        }

        /// <summary>
        /// 属性值
        /// </summary>
        public String AttrValue
        {
            get { return _attrvalue; }
            set { _attrvalue = value; }
        }

        /// <summary>
        /// 属性类型
        /// </summary>
        public UserAttrType UAT
        {
            get { return _uat; }
            set { _uat = value; }
        }
        /// <summary>
        /// 转换为字符串
        /// </summary>
        /// <returns></returns>
        new public string ToString()
        {
            // For an int-based enum, GetHashCode yields its numeric value, e.g. Age|30|2. Because
            // the method is declared new, it runs only through a UserAttr-typed reference.
            return this.AttrName + "|" + this.AttrValue + "|" + this.UAT.GetHashCode().ToString();
        } 
    }
}
