using System.Collections.Generic;
using System.Text;

namespace BLL
{
    /// <summary>
    /// 价格计算:月、季、半年、年四个价格,小于0表示不提供该期限
    /// </summary>
    public partial class ProductPrice
    {
        private static decimal[] Prices(Model.ProductPrice m)
        {
            return new decimal[] { m.MonPrice, m.ThPrice, m.HfPrice, m.YearPrice };
        }

        private static Model.ProductPrice WithPrices(Model.ProductPrice m, decimal[] p)
        {
            Model.ProductPrice r = new Model.ProductPrice();
            r.id = m.id; r.UserGrade = m.UserGrade; r.PriceType = m.PriceType; r.ArtType = m.ArtType;
            r.PriceId = m.PriceId; r.AgentUserId = m.AgentUserId; r.PlaceId = m.PlaceId;
            r.MonPrice = p[0]; r.ThPrice = p[1]; r.HfPrice = p[2]; r.YearPrice = p[3];
            return r;
        }

        /// <summary>
        /// 价格乘以数量和倍率
        /// </summary>
        public Model.ProductPrice CountModel(Model.ProductPrice m, int count, string rate)
        {
            decimal[] p = Prices(m);
            decimal r = CommonLib.ToObj.GetDecimal(rate, 1);
            for (int i = 0; i < p.Length; i++)
            {
                if (p[i] >= 0) p[i] = p[i] * count * r;
            }
            return WithPrices(m, p);
        }

        /// <summary>
        /// 各期限价格相加;没有任何一项提供的期限为-1
        /// </summary>
        public Model.ProductPrice SumModel(List<Model.ProductPrice> list)
        {
            return SumModel(list, new Model.ProductPrice());
        }

        /// <summary>
        /// 各期限价格相加,结果带有baseModel的其它属性;baseModel不提供的期限为-1
        /// </summary>
        public Model.ProductPrice SumModel(List<Model.ProductPrice> list, Model.ProductPrice baseModel)
        {
            decimal[] sum = { -1, -1, -1, -1 };
            decimal[] b = Prices(baseModel);
            foreach (Model.ProductPrice m in list)
            {
                decimal[] p = Prices(m);
                for (int i = 0; i < 4; i++)
                {
                    if (p[i] >= 0) sum[i] = (sum[i] < 0 ? 0 : sum[i]) + p[i];
                }
            }
            for (int i = 0; i < 4; i++)
            {
                if (b[i] < 0) sum[i] = -1;
            }
            return WithPrices(baseModel, sum);
        }

        /// <summary>
        /// 写成 代理Id:月,季,半年,年 以#分隔,例如 1:10,28,50,90#0:12,33,60,100
        /// </summary>
        public static string ListToString(List<Model.ProductPrice> list)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Model.ProductPrice m in list)
            {
                sb.Append(sb.Length > 0 ? "#" : "").Append(m.AgentUserId + ":" + string.Join(",", Prices(m)));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 按会员等级输出价格输入框,每个等级一行
        /// </summary>
        /// <param name="inputNames">四个输入框名称前缀,以',分隔(HfPrice_..',MonPrice_..',...)</param>
        public string GetPriceHTML(List<Model.ProductPrice> lmp, string inputNames, int AgentUserId)
        {
            string[] names = inputNames.Split(',');
            StringBuilder sb = new StringBuilder();
            foreach (Model.AllClass grade in new AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + (int)CommonLib.Enums.ClassType.UserGrade, true))
            {
                Model.ProductPrice price = lmp.Find(p => p.UserGrade == grade.id) ?? new Model.ProductPrice();
                sb.Append("<tr><td>" + grade.ClassName + "</td>");
                foreach (string n in names)
                {
                    string name = n.Trim().TrimEnd('\'');
                    decimal value = name.StartsWith("Hf") ? price.HfPrice : name.StartsWith("Mon") ? price.MonPrice : name.StartsWith("Year") ? price.YearPrice : price.ThPrice;
                    sb.Append("<td><input type='text' name='" + name + "_" + grade.id + "' value='" + value + "' size='5' /></td>");
                }
                sb.Append("</tr>");
            }
            return sb.ToString();
        }
    }

    public partial class ScriptMaps
    {
        /// <summary>
        /// 按条件删除:mode为1时删除ids中的,为2时删除ids以外的
        /// </summary>
        public int DeleteList(string ids, int mode, string condition)
        {
            if (!System.Text.RegularExpressions.Regex.IsMatch(ids ?? "", @"^\d+(,\d+)*$"))
                return 0;
            return Delete("id " + (mode == 2 ? "not in" : "in") + " (" + ids + ")" + (string.IsNullOrEmpty(condition) ? "" : " and " + condition));
        }
    }
}
