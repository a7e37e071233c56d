/*
 * Holds one front-end form's data for order handling: how it was submitted, its submitted values
 * as a NameValueCollection, a Method value and the form id. Each property is a plain get/set over
 * its private field with no checks or defaults, so unset properties stay null or hold Method's
 * default value.
 */
using System.Collections.Specialized;
using CommonLib;

/// <summary>
///FormModel 前端页面表单数据
/// </summary>
namespace Web.OrderControl
{
    public class FormModel
    {
        private string action2;
        /// <summary>
        /// 表单执行方式POST 或者 GET
        /// </summary>
        public string action
        {
            get { return action2; }
            set { action2 = value; }
        }

        private NameValueCollection pars2;
        /// <summary>
        /// 前段处理提交的值
        /// </summary>
        public NameValueCollection Pars
        {
            get { return pars2; }
            set { pars2 = value; }
        }

        private Method method2;
        /// <summary>
        /// 表单执行方法( ARGS ,UA ,IP ,URL ,URI ,REF)
        /// </summary>
        public Method method
        {
            get { return method2; }
            set { method2 = value; }
        }

        private string formid;
        /// <summary>
        /// 表单ID
        /// </summary>
        public string FormId
        {
            get { return formid; }
            set { formid = value; }
        }

    }
}
