using System;

namespace DBUtility
{
    /// <summary>
    /// 实体属性对应的数据库字段
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class DbPropertyAttribute : Attribute
    {
        public DbPropertyAttribute(string fieldName) : this(fieldName, false)
        {
        }
        public DbPropertyAttribute(string fieldName, bool isKeyFiled)
        {
            FieldName = fieldName;
            IsKeyFiled = isKeyFiled;
        }
        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// 是否主键(自增,不参与插入和修改)
        /// </summary>
        public bool IsKeyFiled { get; set; }
        /// <summary>
        /// 只读字段(不参与插入和修改)
        /// </summary>
        public bool OnlyView { get; set; }
    }
}
