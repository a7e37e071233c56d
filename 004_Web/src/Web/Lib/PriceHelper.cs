/*
 * Works out what renewing an existing order costs and wraps the answer in a ReturnModel.
 * ReturnState flags success, and BackInfo carries either an error message or a ProductPrice.
 * GetOrderReNewPrice loads the order and sends domain orders to GetDomainReNewPrice, which prices
 * them from the domain price table. Other orders are priced from their product, the member's id,
 * the requested length, the option values saved with the order and its PlaceId.
 */
using System;
using System.Linq;
using System.Data;
using CommonLib;

namespace Web.Lib
{
    public class PriceHelper
    {
        #region 获取续费价格
        /// <summary>
        /// 获取域名续费价格
        /// </summary>
        /// <param name="mo">域名订单</param>
        /// <param name="BuyTimeLength">续费数量</param>
        /// <param name="BASE_Member">会员行</param>
        /// <returns></returns>
        protected static CommonLib.ReturnModel GetDomainReNewPrice(Model.Order mo, int BuyTimeLength, DataRow BASE_Member)
        {
            CommonLib.ReturnModel ReturnModel = new CommonLib.ReturnModel();

            BLL.DomainUser domainuserBll = new BLL.DomainUser();

            // The order's ControlId is the key of its domain record; a missing record ends the
            // call with a failure message.
            Model.DomainUser dumo = domainuserBll.GetModel(mo.ControlId);
            if (dumo == null)
            {
                ReturnModel.ReturnState = false;
                ReturnModel.BackInfo = "域名订单错误,无法进行操作";
                return ReturnModel;
            }

            // Only a domain in the paid state can be renewed; any other state is refused with a
            // message.
            if (dumo.State != (int)CommonLib.Enums.OrderState.已支付)
            {
                ReturnModel.ReturnState = false;
                ReturnModel.BackInfo = "域名状态错误,无法进行操作";
                return ReturnModel;
            }



            Model.DomainPrice pricemodel = Lib.DomainPriceHelper.GetDomainBuyPrice(dumo.DomainRoot, dumo.DomainType, Convert.ToInt32(BASE_Member["id"]), dumo.APIType);
            Model.ProductPrice phm = new Model.ProductPrice();

            if (pricemodel == null)
            {
                ReturnModel.ReturnState = false;
                ReturnModel.BackInfo = "获取续费价格错误";
                return ReturnModel;
            }
            // Domains renew only by the year. The other periods are set to -1 so that
            // ProductHelper.GetDateTypeSelect, which lists only prices of zero or more, shows just
            // the yearly option.
            phm.MonPrice = -1;
            phm.ThPrice = -1;
            phm.HfPrice = -1;
            phm.YearPrice = pricemodel.UpdatePrice;//续费价格


            ReturnModel.ReturnState = true;
            ReturnModel.BackInfo = phm;




            return ReturnModel;
        }


        /// <summary>
        /// 获取订单续费价格
        /// </summary>
        /// <param name="OrderId">主机或域名订单Id</param>
        /// <param name="BASE_Member">会员行</param>
        /// <param name="BuyTimeLength">续费数量</param>
        /// <returns></returns>
        public static CommonLib.ReturnModel GetOrderReNewPrice(int OrderId, DataRow BASE_Member, int BuyTimeLength)
        {
            int AgentUser = BLL.SysApplication.AgentUser();

            CommonLib.ReturnModel ReturnModel = new CommonLib.ReturnModel();


            BLL.Order orderbll = new BLL.Order();
            Model.Order mo = orderbll.GetModel(OrderId);
            if (mo == null)
            {
                ReturnModel.ReturnState = false;
                ReturnModel.BackInfo = "获取续费价格错误";
                return ReturnModel;
            }

            //域名续费价格

            if ((int)CommonLib.Enums.ClassType.域名 == mo.ClassType)
            {
                // Domain orders leave here, so the product lookup below runs only for non-domain
                // orders.
                return GetDomainReNewPrice(mo, BuyTimeLength, BASE_Member);
            }

            BLL.Product prodll = new BLL.Product();
            Model.Product promo = prodll.GetModel(mo.ProductId);


            if (promo == null)
            {
                ReturnModel.ReturnState = false;
                ReturnModel.BackInfo = "获取续费价格错误";
                return ReturnModel;
            }

            // DiyPar holds the chosen option values as a comma-separated list. Each piece becomes
            // one int in the same order, so "2,5" yields {2, 5}.
            string[] s = mo.DiyPar.Split(',');

            System.Collections.ArrayList QuantityNumlist = new System.Collections.ArrayList();
            foreach (var moitem in s)
            {
                QuantityNumlist.Add(CommonLib.ToObj.GetInt32(moitem, 0));
            }
            int[] options = (int[])QuantityNumlist.ToArray(typeof(int));


            // The member id is read from BASE_Member, and the option array keeps DiyPar's order,
            // which GetBuyPrice receives unchanged.
            Model.ProductPrice phm = Lib.Fast.GetBuyPrice(promo.id, Convert.ToInt32(BASE_Member["id"]), BuyTimeLength, options, mo.PlaceId);
            ReturnModel.ReturnState = true;
            ReturnModel.BackInfo = phm;


            return ReturnModel;
        }
        #endregion
    }
}
