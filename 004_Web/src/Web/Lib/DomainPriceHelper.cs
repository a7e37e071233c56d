/*
 * Builds provider-by-provider price-entry HTML for one domain suffix and type, saves the posted
 * per-grade prices, and checks or moves balances along an agent chain for domain orders. Every
 * query is scoped to the current agent from BLL.SysApplication.AgentUser(), loops over the enabled
 * API settings and that agent's user-grade classes, and passes string values through EscapeSql.
 * The balance checks, debits, renewal charges and refunds all price through GetDomainBuyPrice.
 * Each then recurses to the member's AgentUserId until it is 0, so every account in the chain is
 * checked or charged at its own grade's price. The check methods never debit and the TakeOff
 * methods never check, so checking and charging are separate calls.
 */
using System.Data;
using System.Data.SqlClient;
using System.Web;
using CommonLib;
using CommonLib.API;
using CommonLib.Enums;
using System;
using System.Collections.Generic;
using System.Text;

namespace Web.Lib
{
    /// <summary>
    /// Stateless: every member is static and reads the database again on each call.
    /// </summary>
    public class DomainPriceHelper
    {
        /// <summary>
        /// 获取域名价格HTML
        /// </summary>
        /// <param name="mdl">域名</param>
        public static string GetDomainPriceHTMLWithDataBase(Model.DomainList mdl, string InputName)
        {
            int AgentUserId = BLL.SysApplication.AgentUser();
            // Collects one ",@Provider=grade:inputs" segment per enabled API, so the result starts
            // with a comma and stays empty when no API is enabled.
            string DomainPriceString = "";
            //获取所有API设置
            List<Model.APISetting> lma = new BLL.APISetting().GetModelList("UseType=" + ToObj.GetString((int)APIUseType.能用) + " and APIType in(" + CommonLib.Helper.EnumToIntString(typeof(CommonLib.API.Pro_APIType)) + ")");
            //循环api，一组价格一组
            foreach (Model.APISetting ma in lma)
            {
                //读取数据中得价格信息
                List<Model.DomainPrice> ldp = new BLL.DomainPrice().GetModelList("APIType=" + ma.APIType + " and DomainRoot='" + EscapeSql(mdl.DomainRoot) + "' and DomainType=" + mdl.DomainType + " and AgentUserId=" + AgentUserId);
                // The segment holds the provider enum name, the integer value of
                // ClassType.UserGrade, then one formatted input per grade. In the template {0} is
                // the grade name, {1} the grade id and {2} the stored Price, while {3}
                // (UpdatePrice) is not referenced.
                DomainPriceString += ",@" + ((CommonLib.API.Pro_APIType)Enum.Parse(typeof(CommonLib.API.Pro_APIType), ma.APIType.ToString())).ToString() + "=" + ((int)ClassType.UserGrade).ToString() + ":" + DomainPriceListToFormInputHtml(ldp, "<input type='text' name='" + InputName + "_" + ma.APIType + "_{1}' id='" + InputName + "_" + ma.APIType + "_{1}' value='{2}' size='5' />'><font style='font-weight:bold;'>{0}</font></span>", AgentUserId);
            }
            return DomainPriceString;
        }
        /// <summary>
        /// 将Post过来过来的修改价格，更新数据库
        /// </summary>
        public static void UpdateDomainPriceForDateBase(Model.DomainList mdl, string InputName)
        {
            int AgentUserId = BLL.SysApplication.AgentUser();
            //获取所有API设置
            List<Model.APISetting> lma = new BLL.APISetting().GetModelList("UseType=" + ToObj.GetString((int)APIUseType.能用) + " and APIType in(" + Helper.EnumToIntString(typeof(CommonLib.API.Pro_APIType)) + ")");
            // Comma-separated ids of every row kept or created across all APIs and grades; this
            // becomes the NOT IN list of the final delete.
            string DeleteWhere = "";//删除不需要的等级价格设置
            foreach (Model.APISetting ma in lma)
            {
                // Grades are loaded per agent; the list is the same on every API pass.
                List<Model.AllClass> lac = new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + ToObj.GetString((int)ClassType.UserGrade), true);
                List<Model.DomainPrice> ldp = new List<Model.DomainPrice>();
                for (int i = 0; i < lac.Count; i++)
                {
                    Model.DomainPrice mdp = new Model.DomainPrice();
                    bool IsAdd = true;//是否新建
                    //sql添加or修改，或删除
                    List<Model.DomainPrice> lmdp = new BLL.DomainPrice().GetModelList("UserGrade=" + lac[i].id + " and APIType=" + ma.APIType + " and DomainRoot='" + EscapeSql(mdl.DomainRoot) + "' and DomainType=" + mdl.DomainType + " and AgentUserId=" + AgentUserId);
                    // An existing row for this grade, provider, suffix, type and agent is updated
                    // in place, using the first match only. Otherwise a new row is added.
                    if (lmdp.Count > 0)//修改
                    {
                        mdp = lmdp[0];
                        IsAdd = false;
                    }
                    mdp.UserGrade = lac[i].id;
                    mdp.AgentUserId = AgentUserId;
                    mdp.APIType = ma.APIType;
                    mdp.DomainRoot = mdl.DomainRoot;
                    mdp.DomainType = mdl.DomainType;
                    // The posted field name is InputName_APIType_gradeId, for example price_2_7
                    // for provider 2 and grade 7.
                    mdp.Price = GetRequest.GetDecimal(InputName + "_" + ma.APIType + "_" + lac[i].id);
                    mdp.UpdatePrice = GetRequest.GetDecimal(InputName + "_" + ma.APIType + "_" + lac[i].id);
                    if (IsAdd)
                    {
                        // The value Add returns goes into the keep list as the new row's id.
                        DeleteWhere += new BLL.DomainPrice().Add(mdp);
                        DeleteWhere += ",";
                    }
                    else
                    {
                        new BLL.DomainPrice().Update(mdp);
                        DeleteWhere += mdp.id;
                        DeleteWhere += ",";
                    }
                }
            }
            // Drops the trailing comma, so "12,15," becomes "12,15".
            DeleteWhere = DeleteWhere.TrimEnd(',');
            if (!string.IsNullOrEmpty(DeleteWhere))
            {
                // Removes every price row of this suffix, type and agent that was not saved above,
                // including rows for providers no longer enabled or grades no longer defined. When
                // nothing was saved the delete is skipped, so an empty NOT IN () is never sent.
                new BLL.DomainPrice().Delete("DomainRoot='" + EscapeSql(mdl.DomainRoot) + "' and DomainType=" + mdl.DomainType + " and AgentUserId=" + AgentUserId + " and id Not In(" + DeleteWhere + ")");
            }
        }
        /// <summary>
        /// 将DomainPrice列表根据用户分组等级转换为表单
        /// </summary>
        public static string DomainPriceListToFormInputHtml(List<Model.DomainPrice> lmdp, string InputString, int AgentUserId)
        {
            string StringForm = "";
            // The grade list sets the order of the generated inputs.
            List<Model.AllClass> lac = new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + ToObj.GetString((int)ClassType.UserGrade), true);
            for (int i = 0; i < lac.Count; i++)
            {
                Model.DomainPrice mdp = new Model.DomainPrice();
                // Takes the first row whose UserGrade equals the grade id. A grade with no row is
                // formatted from a new, unfilled DomainPrice.
                foreach (Model.DomainPrice dp in lmdp)
                {
                    if (dp.UserGrade == lac[i].id)
                    {
                        mdp = dp;
                        break;
                    }
                }
                StringForm += string.Format(InputString, lac[i].ClassName, lac[i].id, mdp.Price, mdp.UpdatePrice);
            }
            return StringForm;
        }

        #region DomainPrice函数
        /// <summary>
        /// Writes grade:buy,update, for example 3:50,60.
        /// </summary>
        public static string ToString(DomainPrice dp)
        {
            return dp.UserGrade + ":" + dp.BuyPrice + "," + dp.UpdatePrice;
        }
        public static DomainPrice ToPrice(string PriceString)
        {
            DomainPrice dp = new DomainPrice();
            if (!string.IsNullOrEmpty(PriceString))
            {
                // Reads grade:buy,update as ToString writes it, so 3:50,60 gives grade 3, BuyPrice 50 and UpdatePrice
                // 60. A non-empty string without ':' or without the comma throws
                // IndexOutOfRangeException, while an empty or null string returns a default
                // DomainPrice.
                string[] _temparr = PriceString.Split(new char[] { ':' });
                string[] _temparr2 = _temparr[1].Split(new char[] { ',' });
                dp.UserGrade = ToObj.GetInt32(_temparr[0]);
                dp.BuyPrice = ToObj.GetDecimal(_temparr2[0]);
                dp.UpdatePrice = ToObj.GetDecimal(_temparr2[1]);
            }
            return dp;
        }
        /// <summary>
        /// Joins entries with '#' and adds no trailing separator; an empty list gives an empty
        /// string.
        /// </summary>
        public static string ListToString(List<DomainPrice> ldp)
        {
            string _temp = "";
            for (int i = 0; i < ldp.Count; i++)
            {
                _temp += ToString(ldp[i]);
                if (i < ldp.Count - 1)
                {
                    _temp += "#";
                }
            }
            return _temp;
        }
        public static List<DomainPrice> StringToList(string ListPriceString)
        {
            // An empty string splits into one empty item, so the list then holds one default
            // DomainPrice. A null argument throws.
            string[] ldpstr = ListPriceString.Split(new char[] { '#' });
            List<DomainPrice> ldp = new List<DomainPrice>();
            foreach (string str in ldpstr)
            {
                ldp.Add(ToPrice(str));
            }
            return ldp;
        }
        public static DomainPrice GetDomainPriceWithUserGrade(int UserGrade, List<DomainPrice> ldp)
        {
            DomainPrice dp = new DomainPrice();
            // There is no break, so with duplicate grades the last match wins; with no match a new
            // DomainPrice is returned.
            foreach (DomainPrice d in ldp)
            {
                if (d.UserGrade == UserGrade)
                {
                    dp = d;
                }
            }
            return dp;
        }
        #endregion

        #region 价格计算
        /// <summary>
        /// 获取当前用户的价格 apitype,domainroot,domaintype,userid
        /// </summary>
        public static Model.DomainPrice GetDomainBuyPrice(string DomainRoot, int DomainType, int UserId, int APIType)
        {
            Model.Member mmu = new BLL.Member().GetModel(UserId);
            Model.DomainPrice mdp = new Model.DomainPrice();
            // Looks up the member's own grade in the price rows owned by the member's AgentUserId,
            // that is, prices set by the parent agent. The first row wins, and no row gives a new,
            // empty DomainPrice.
            List<Model.DomainPrice> ldp = new BLL.DomainPrice().GetModelList("UserGrade=" + mmu.UserGrade + " and APIType=" + APIType + " and DomainRoot='" + EscapeSql(DomainRoot) + "' and DomainType=" + DomainType + " and AgentUserId=" + mmu.AgentUserId);
            if (ldp.Count > 0)
            {
                mdp = ldp[0];
            }
            return mdp;
        }
        /// <summary>
        /// 检查购买域名余额
        /// </summary>
        public static bool CheckBuyMoney(string DomainRoot, int DomainType, int BuyTime, int UserId, int APIType, string UserPath, ref string BakcString)
        {
            bool break_ok = false;
            Model.Member mmu = new BLL.Member().GetModel(UserId);
            Model.DomainPrice mdp = GetDomainBuyPrice(DomainRoot, DomainType, UserId, APIType);
            // UserPath is passed by value, so the growing name list reaches the caller only
            // through BakcString on failure, for example "A,B,余额不足--".
            UserPath += mmu.UserName + ",";
            // The first year costs Price and each later year UpdatePrice. With Price 50,
            // UpdatePrice 60 and BuyTime 3, that is 50 + 60*2 = 170.
            decimal SubPrice = mdp.Price + mdp.UpdatePrice * (BuyTime - 1);
            if (mmu.UserMoney >= SubPrice)
            {
                break_ok = true;
            }
            else
            {
                BakcString = UserPath + "余额不足--";
                return false;
            }
            // Walks up the chain, and the first short balance ends the walk with false. Reaching
            // AgentUserId 0 with every balance sufficient returns true.
            if (mmu.AgentUserId != 0)
            {
                break_ok = CheckBuyMoney(DomainRoot, DomainType, BuyTime, mmu.AgentUserId, APIType, UserPath, ref BakcString);
            }
            return break_ok;
        }
        /// <summary>
        /// 检查续费余额
        /// </summary>
        public static bool CheckReNewMoney(string DomainRoot, int DomainType, int BuyTime, int AgentUserId, int APIType, string UserPath, ref string BakcString)
        {
            bool break_ok = false;
            Model.Member mmu = new BLL.Member().GetModel(AgentUserId);
            Model.DomainPrice mdp = GetDomainBuyPrice(DomainRoot, DomainType, AgentUserId, APIType);
            UserPath += mmu.UserName + ",";
            // A renewal charges UpdatePrice for every year, so 60 * 2 = 120 for BuyTime 2.
            decimal SubPrice = mdp.UpdatePrice * BuyTime;
            if (mmu.UserMoney >= SubPrice)
            {
                break_ok = true;
            }
            else
            {
                BakcString = UserPath + "余额不足--";
                return false;
            }
            // Same upward walk as CheckBuyMoney, with each ancestor priced at its own grade.
            if (mmu.AgentUserId != 0)
            {
                break_ok = CheckReNewMoney(DomainRoot, DomainType, BuyTime, mmu.AgentUserId, APIType, UserPath, ref BakcString);
            }
            return break_ok;
        }
        /// <summary>
        /// 账户余额变动
        /// </summary>
        public static void TakeOffMoney(string RegDomain, int DomainType, int BuyTime, int AgentUserId, int APIType, string OrderSN)
        {
            // Debits the registration total with the formula CheckBuyMoney uses, without checking
            // the balance first.
            Model.Member mmu = new BLL.Member().GetModel(AgentUserId);
            //获取域名和后缀
            string[] arrDomainName = RegDomain.Split(new char[] { '.' });
            //拼接后缀
            string _strDomainTail = "";
            // The suffix starts at the second label, so example.com.cn gives .com.cn; a name
            // without a dot gives an empty suffix.
            for (int i = 1; i < arrDomainName.Length; i++)
            {
                _strDomainTail += "." + arrDomainName[i];
            }
            //读取该用户的域名价格
            Model.DomainPrice _mdp = GetDomainBuyPrice(_strDomainTail, DomainType, AgentUserId, APIType);
            //计算域名价格
            decimal _decSubPrice = _mdp.Price + _mdp.UpdatePrice * (BuyTime - 1);
            //计入域名交易账单
            string Description = "域名" + System.Enum.Parse(typeof(DomainType), DomainType.ToString()).ToString() + "解析:[" + RegDomain + "],交易号:" + OrderSN + ",购买年份:" + BuyTime + "年";
            //账户余额变动
            Fast.ChangeUserMoney(MoneyType.DomainCost, AgentUserId, -_decSubPrice, Description);
            // Each ancestor is charged at its own grade price, with the same description and
            // OrderSN.
            if (mmu.AgentUserId != 0)
            {
                TakeOffMoney(RegDomain, DomainType, BuyTime, mmu.AgentUserId, APIType, OrderSN);
            }
        }
        /// <summary>
        /// 账户续费变动
        /// </summary>
        public static void TakeOffReNewMoney(string RegDomain, int DomainType, int BuyTime, int AgentUserId, int APIType, string OrderSN)
        {
            // Debits UpdatePrice * BuyTime per account, matching the total CheckReNewMoney
            // compares against.
            Model.Member mmu = new BLL.Member().GetModel(AgentUserId);
            //获取域名和后缀
            string[] arrDomainName = RegDomain.Split(new char[] { '.' });
            //拼接后缀
            string _strDomainTail = "";
            for (int i = 1; i < arrDomainName.Length; i++)
            {
                _strDomainTail += "." + arrDomainName[i];
            }
            //读取该用户的域名价格
            Model.DomainPrice _mdp = GetDomainBuyPrice(_strDomainTail, DomainType, AgentUserId, APIType);
            //计算域名价格
            decimal _decSubPrice = _mdp.UpdatePrice * BuyTime;
            //计入域名交易账单
            string Description = "域名" + System.Enum.Parse(typeof(DomainType), DomainType.ToString()).ToString() + "续费:[" + RegDomain + "],交易号:" + OrderSN + ",购买年份:" + BuyTime + "年";
            //账户余额变动
            Fast.ChangeUserMoney(MoneyType.DomainCost, AgentUserId, -_decSubPrice, Description);
            // Continues up the chain until AgentUserId is 0.
            if (mmu.AgentUserId != 0)
            {
                TakeOffReNewMoney(RegDomain, DomainType, BuyTime, mmu.AgentUserId, APIType, OrderSN);
            }
        }
        /// <summary>
        /// 账户续费失败退费
        /// </summary>
        public static void TakeBackReNewMoney(string RegDomain, int DomainType, int BuyTime, int AgentUserId, int APIType, string OrderSN)
        {
            // Credits each account in the chain under MoneyType.Money with UpdatePrice * BuyTime,
            // recomputed from the current price rows. It therefore matches the earlier
            // TakeOffReNewMoney debit only while those prices are unchanged.
            Model.Member mmu = new BLL.Member().GetModel(AgentUserId);
            //获取域名和后缀
            string[] arrDomainName = RegDomain.Split(new char[] { '.' });
            string _strDomainTail = "";
            for (int i = 1; i < arrDomainName.Length; i++)
            {
                _strDomainTail += "." + arrDomainName[i];
            }
            //读取该用户的域名价格
            Model.DomainPrice _mdp = GetDomainBuyPrice(_strDomainTail, DomainType, AgentUserId, APIType);
            //计算域名价格
            decimal _decAddPrice = _mdp.UpdatePrice * BuyTime;
            //计入域名交易账单
            string Description = "域名" + System.Enum.Parse(typeof(DomainType), DomainType.ToString()).ToString() + "续费失败退费:[" + RegDomain + "],交易号:" + OrderSN + ",购买年份:" + BuyTime + "年";
            //账户余额变动
            Fast.ChangeUserMoney(MoneyType.Money, AgentUserId, _decAddPrice, Description);
            // Refunds every ancestor, so it mirrors the full chain charged by TakeOffReNewMoney.
            if (mmu.AgentUserId != 0)
            {
                TakeBackReNewMoney(RegDomain, DomainType, BuyTime, mmu.AgentUserId, APIType, OrderSN);
            }
        }
        #endregion

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal. Null stays null,
        /// which concatenates as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
