/*
 * Places a virtual private server order for the current user and product. CreateOrder runs a chain
 * of checks and returns a failed ReturnModel at the first one that fails: one-time purchase, trial
 * days, rental length, configuration values, server template, data centre and, for paid orders,
 * the balance. Only after every check passes does it add the server rental record, charge through
 * Lib.Fast.TakeOffMoney, save the order linked to that record and raise the product's sale count.
 * DelOrder later removes that rental record through the order's ControlId.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Linq;
using BLL;
using Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace Web.OrderControl
{
    public class VPS : Control
    {
        /// <summary>
        /// Data centre id, set before CreateOrder. It must match an IDC_ServerHome record, and it
        /// is passed to both pricing calls, stored on the rental and appended to the returned
        /// BackInfo.
        /// </summary>
        public int ServerHomeId { get; set; }

        public string system { get; set; }

        public override void GoToManager()
        {
        }

        public override ReturnModel CreateOrder()
        {
            ReturnModel r = new ReturnModel();
            ModelProduct = BLLProduct.GetModel(ProductId);
            // For a one-time product, any existing order by this user for the same product blocks
            // the purchase.
            if (ModelProduct.IsOneOf)
            {
                Model.Order o = new BLL.Order().GetModel("UserId=" + UserId + " and ProductId=" + ProductId);
                if (o != null)
                {
                    r.ReturnState = false;
                    r.BackInfo = "一元产品仅限购买一次。";
                    return r;
                }
            }
            if (IsFree && ModelProduct.FreeDays <= 0)
            {
                r.ReturnState = false;
                r.BackInfo = "该产品试用期为0， 无法购买。";
                return r;
            }

            // A free trial is also limited to one order per user and product.
            if (IsFree)
            {
                Model.Order o = new BLL.Order().GetModel("UserId=" + UserId + " and ProductId=" + ProductId);
                if (o != null)
                {
                    r.ReturnState = false;
                    r.BackInfo = "仅限购买一次。";
                    return r;
                }
            }
            if (base.BuyTimeLength <= 0)
            {
                r.ReturnState = false;
                r.BackInfo = "时长错误！";
                return r;
            }
            // Indexes 0 to 5 are read below, so fewer than six values would throw there. Negative
            // values could shrink the template's resources.
            if (base.DiyPar == null || base.DiyPar.Count() < 6 || base.DiyPar.Any(x => x < 0))
            {
                r.ReturnState = false;
                r.BackInfo = "配置参数错误！";
                return r;
            }
            BLL.IDC_VPS bll = new BLL.IDC_VPS();
            Model.IDC_VPS m = bll.GetModel(ModelProduct.TempId);
            if (m == null)
            {
                r.ReturnState = false;
                r.BackInfo = "模板错误！";
                return r;
            }
            
            Model.IDC_ServerHome serverhomemodel = new BLL.IDC_ServerHome().GetModel(ServerHomeId);
            if (serverhomemodel == null)
            {
                r.ReturnState = false;
                r.BackInfo = "VPS服务器无法创建订单,请核查服务器机房信息。";
                return r;
            }

            // Paid orders must pass the balance check before anything is written. The check's
            // message is returned unchanged.
            if (!IsFree)
            {
                string backinfo = "";
                if (!Lib.Fast.CheckBuyMoney(ProductId, UserId, base.BuyTimeLength, base.DiyPar, DateType, "",
                    ServerHomeId, ref backinfo))
                {
                    r.ReturnState = false;
                    r.BackInfo = backinfo;
                    return r;
                }
            }
            
            // Each extra is added to the template's base value. For example, template Ips 1 with
            // DiyPar[0] 2 gives 3 IPs, shown as "一共 3 个IP". Bandwidth takes the template value
            // only.
            int ipnum = m.Ips + DiyPar[0];
            int bw = m.BW;
            int flow = m.Flow + DiyPar[2];
            int ddr = m.DDR + DiyPar[3];
            int sata = m.SATA + DiyPar[4];
            int cpunum = m.CPUNum + DiyPar[5];

            BLL.IDC_VPSUser bllvpsuse = new BLL.IDC_VPSUser();
            Model.IDC_VPSUser modelvpsuser = new Model.IDC_VPSUser();
            modelvpsuser.BW = bw;
            modelvpsuser.CPUNum = cpunum;
            modelvpsuser.DDR = ddr;
            modelvpsuser.system = system;
            modelvpsuser.Flow = flow;
            modelvpsuser.IpNum = ipnum;
            modelvpsuser.Ips = "一共 " + ipnum + " 个IP";
            modelvpsuser.Memo = "";
            modelvpsuser.OKDate = DateTime.Now.Date;
            modelvpsuser.SATA = sata;
            modelvpsuser.ServerHome = ServerHomeId;
            modelvpsuser.State = (int)Enums.RentSate.AdminPay;
            // The id returned by Add becomes the order's control id, which DelOrder later uses to
            // delete this record.
            int controlid = bllvpsuse.Add(modelvpsuser);
            // The order number is the current time down to ten-thousandths of a second.
            string orderNo = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            // Charges the user with the same values that were checked above. IsFree is passed
            // through, and the price list is stored as a string.
            this.OrderPayPrice = BLL.ProductPrice.ListToString(Web.Lib.Fast.TakeOffMoney(ProductId,UserId, base.BuyTimeLength, base.DiyPar, DateType, orderNo, ServerHomeId,new List<Model.ProductPrice>(),IsFree));
            InSertOrder(controlid, orderNo, base.DiyPar, ServerHomeId, true);
            // The sale count is raised only after the order has been saved.
            ModelProduct.SellNum += 1;
            BLLProduct.Update(ModelProduct);
            r.ReturnState = true;
            r.BackInfo = orderNo + "#$#1@~@!#$#" + this.ServerHomeId;
            return r;
        }

        /// <summary>
        /// 删除订单
        /// </summary>
        /// <returns></returns>
        public override bool DelOrder()
        {
            // Deletes only the rental record. It returns true whatever Delete does.
            BLL.IDC_VPSUser bll = new BLL.IDC_VPSUser();
            bll.Delete(OrderModel.ControlId);
            return true;
        }

        public override ReturnModel Renew() 
        {
            ReturnModel r = new ReturnModel();
            r.ReturnState = true;
            r.BackInfo = "";
            return r;
        }
    }
}
