using System;

namespace Web.Lib.Shop
{
    /// <summary>
    /// 商品内置属性
    /// </summary>
    public class ProAttr
    {
        protected String _attrname; //商品属性名称
        protected String _attrvalue; //商品属性值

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
        /// 转换为字符串
        /// </summary>
        /// <returns></returns>
        new public string ToString()
        {
            return this.AttrName + "|" + this.AttrValue;
        } 
    }
}
