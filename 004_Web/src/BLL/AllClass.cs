using System.Collections.Generic;
using System.Web;
using CommonLib;
using DBUtility.Base;
using System.Data.OracleClient;
namespace BLL
{
	public  class AllClass : DBUtility.Base.BllBase<DAL.AllClass, Model.AllClass>
	{
        public List<Model.AllClass> GetModelList(string strWhere, bool AddDefault)
        {
            List<Model.AllClass> list = GetModelList("", 0, strWhere, " Orders asc");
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


    }
}
