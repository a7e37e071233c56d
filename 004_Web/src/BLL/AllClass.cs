/*
 * Loads AllClass rows and appends a placeholder class when needed. It also accepts a whole Select
 * statement on AllClass as a condition, using only its Where and Order By parts.
 */
using System.Collections.Generic;
using System.Web;
using CommonLib;
using DBUtility.Base;
using System.Data.OracleClient;
using System.Text.RegularExpressions;
namespace BLL
{
	public  class AllClass : DBUtility.Base.BllBase<DAL.AllClass, Model.AllClass>
	{
        public List<Model.AllClass> GetModelList(string strWhere, bool AddDefault)
        {
            List<Model.AllClass> list = GetModelList("", 0, strWhere, " Orders asc");
            // The 附加属性 placeholder with id 0 is appended when no rows match, or when the first row
            // by Orders is of 默认类型.
            if (list.Count > 0)
            {
                if (list[0].ClassType == (int)Enums.ClassType.默认类型)
                {
                    Model.AllClass newmodel = new Model.AllClass();
                    newmodel.id = 0;
                    newmodel.ClassName = "附加属性";
                    list.Add(newmodel);
                }
            }
            else 
            {
                Model.AllClass newmodel = new Model.AllClass();
                newmodel.id = 0;
                newmodel.ClassName = "附加属性";
                list.Add(newmodel);
            }
            return list;
        }

        /// <summary>
        /// 条件也可以是整条"Select 列 From AllClass Where … Order By …"语句,按其条件和排序取整行
        /// </summary>
        private static readonly Regex FullSelect = new Regex(@"^\s*select\s.*?\sfrom\s+AllClass\b\s*(where\s+(?<w>.*?))?\s*(order\s+by\s+(?<o>.*))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public override List<Model.AllClass> GetModelList(string condition)
        {
            Match m = FullSelect.Match(condition ?? "");
            // For example, "select * from AllClass where ClassType=1 order by Orders" yields
            // condition ClassType=1 and order Orders. The four-argument overload called here is
            // not overridden, so this does not recurse.
            return m.Success ? GetModelList("", 0, m.Groups["w"].Value, m.Groups["o"].Value) : base.GetModelList(condition);
        }

        public override int GetRecordCount(string condition)
        {
            Match m = FullSelect.Match(condition ?? "");
            // Only the Where part is used for counting; a null condition is matched as empty text
            // and forwarded unchanged.
            return base.GetRecordCount(m.Success ? m.Groups["w"].Value : condition);
        }


    }
}
