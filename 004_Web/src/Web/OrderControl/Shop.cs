/*
 * Creates an order for a shop product using the same one-time, free-purchase, duration and balance
 * rules as the room order. It reads the product's ShopTemp template row instead and uses no room,
 * passing 0 wherever a room id is taken. It saves a ShopUser record holding the template's
 * attributes and the buyer's UserAttr, charges the buyer, inserts the order linked to that record
 * and raises the sale count. Deletion removes both the record and the order row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CommonLib.Enums;

namespace Web.OrderControl
{
    public class Shop : Control
    {
        /// <summary>
        /// 用户配置属性
        /// </summary>
        public string UserAttr { get; set; }

        /// <summary>
        /// 创建订单
        /// </summary>
        /// <returns></returns>
        public override CommonLib.ReturnModel CreateOrder()
        {
            CommonLib.ReturnModel rm = new CommonLib.ReturnModel();
            ModelProduct = BLLProduct.GetModel(ProductId);
            if (ModelProduct.IsOneOf)
            {
                Model.Order o = new BLL.Order().GetModel("userid=" + UserId + " and productid=" + ProductId);
                if (o != null)
                {
                    rm.ReturnState = false;
                    rm.BackInfo = "您已经购买过免费机房了.若是未完成订单,请完成后再购买";
                    return rm;
                }
            }

            // A free request needs FreeDays above zero, and any existing order for this user and
            // product then blocks it.
            if (IsFree && ModelProduct.FreeDays <= 0)
            {
                rm.ReturnState = false;
                rm.BackInfo = "不是免费产品";
                return rm;
            }

            if (IsFree)
            {
                Model.Order o = new BLL.Order().GetModel("userid=" + UserId + " and productid=" + ProductId);
                if (o != null)
                {
                    rm.ReturnState = false;
                    rm.BackInfo = "您已经购买过了该免费产品";
                    return rm;
                }
            }

            if (BuyTimeLength <= 0)
            {
                rm.ReturnState = false;
                rm.BackInfo = "购买时间类型错误";
                return rm;
            }

            BLL.ShopTemp b = new BLL.ShopTemp();
            // Only the first template row is read; an empty result stops the order before any
            // write.
            DataRowCollection c = b.GetList("id=" + ModelProduct.TempId).Tables[0].Rows;
            if (c.Count <= 0)
            {
                rm.ReturnState = false;
                rm.BackInfo = "模板不存在";
                return rm;
            }

            if (!IsFree)
            {
                string backInfo = "";
                // Room id 0 is passed because shop goods have no room.
                bool check = Web.Lib.Fast.CheckBuyMoney(ProductId, UserId, BuyTimeLength, DiyPar, DateType, "", 0, ref backInfo);
                if (!check)
                {
                    rm.ReturnState = false;
                    rm.BackInfo = backInfo;
                    return rm;
                }
            }
            BLL.ShopUser sUser = new BLL.ShopUser();

            Model.ShopUser sModel = new Model.ShopUser();

            // attr is copied as text. IsDatePro goes through bool.Parse, so the column text must
            // read True or False in any case; otherwise a FormatException is thrown after the
            // balance check but before anything is saved.
            sModel.Attr = c[0]["attr"].ToString();
            sModel.UserAttr = this.UserAttr;
            sModel.IsDatePro = bool.Parse(c[0]["IsDatePro"].ToString());
            // Saved before the order so that its returned id can link the order to this record.
            int dUserId = sUser.Add(sModel);
            string orderId = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
            OrderPayPrice = BLL.ProductPrice.ListToString(Web.Lib.Fast.TakeOffMoney(ProductId, UserId, BuyTimeLength, DiyPar, DateType, orderId, 0, new List<Model.ProductPrice>(), IsFree));
            // No DiyPar extras and no room are attached to the order, and the template's IsDatePro
            // is passed where the room order passes true.
            InSertOrder(dUserId, orderId, new int[0], 0, sModel.IsDatePro);
            ModelProduct.SellNum += 1;
            BLLProduct.Update(ModelProduct);
            rm.ReturnState = true;
            rm.BackInfo = orderId;
            return rm;
        }

        /// <summary>
        /// 删除订单
        /// </summary>
        /// <returns></returns>
        public override bool DelOrder()
        {
            // Removes the ShopUser record first and then the order row, and returns false.
            new BLL.ShopUser().Delete(this.OrderModel.ControlId);
            this.BLLOrder.Delete(this.OrderModel.id);
            return false;
        }

        /// <summary>
        /// 进入订购管理页:无管理面板,由用户中心按模板展示
        /// </summary>
        public override void GoToManager()
        {
        }

        /// <summary>
        /// 续费,未实现
        /// </summary>
        /// <returns></returns>
        public override CommonLib.ReturnModel Renew()
        {
            // Always returns success with a fixed message and changes nothing.
            CommonLib.ReturnModel rm = new CommonLib.ReturnModel();
            rm.ReturnState = true;
            rm.BackInfo = "未能实现";
            return rm;
        }
    }
}
