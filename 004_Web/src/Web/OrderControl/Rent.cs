/*
 * Creates an order for a rented server in a chosen room. It checks the one-time, free-purchase and
 * duration rules, loads the product's IDC_Rent template row and, for paid orders, checks the
 * buyer's balance. It then builds an IDC_RentUser record whose hardware text comes from the box,
 * CPT, CPU, DDR and SATA ids in the template, and saves it in the WaitPay state. After that it
 * charges through TakeOffMoney, inserts the order linked to the saved record and raises the
 * product's sale count. Every rejection returns before anything is written, deletion removes only
 * the rent record, and renewal changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CommonLib.Enums;
using BLL;

namespace Web.OrderControl
{
    /// <summary>
    /// 机房控制器
    /// </summary>
    public class Rent : Control
    {
        /// <summary>
        /// Room chosen by the buyer; it must resolve to an IDC_ServerHome, is passed to the balance
        /// check and the charge, and is stored on the rent record and returned in the result text.
        /// </summary>
        public int ServerHomeId { get; set; }

        /// <summary>
        /// 创建订单
        /// </summary>
        /// <returns></returns>
        public override CommonLib.ReturnModel CreateOrder()
        {
            CommonLib.ReturnModel rm = new CommonLib.ReturnModel();
            ModelProduct = BLLProduct.GetModel(ProductId);
            // For one-time products, any earlier order by this user for this product blocks the
            // purchase, whatever state that order is in.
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

            // A free request only passes when the product grants at least one free day; the same
            // existing-order lookup then applies to free requests even when the product is not
            // one-time.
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
            // Zero or negative durations are rejected before the template or the room is read.
            if (BuyTimeLength <= 0)
            {
                rm.ReturnState = false;
                rm.BackInfo = "购买时间类型错误";
                return rm;
            }

            BLL.IDC_Rent b = new BLL.IDC_Rent();
            // The template id comes from the product, and only the first matching row is used
            // below.
            DataRowCollection c = b.GetList("id=" + ModelProduct.TempId).Tables[0].Rows;
            if (c.Count <= 0)
            {
                rm.ReturnState = false;
                rm.BackInfo = "模板不存在";
                return rm;
            }

            Model.IDC_ServerHome serverHome = new BLL.IDC_ServerHome().GetModel(ServerHomeId);
            if (serverHome == null)
            {
                rm.ReturnState = false;
                rm.BackInfo = "机房不存在";
                return rm;
            }


            // Free orders skip the balance check; when the check fails, the text it writes into
            // backInfo is returned to the caller unchanged.
            if (!IsFree)
            {
                string backInfo = "";
                bool check = Web.Lib.Fast.CheckBuyMoney(ProductId, UserId, BuyTimeLength, DiyPar, DateType, "", ServerHomeId, ref backInfo);
                if (!check)
                {
                    rm.ReturnState = false;
                    rm.BackInfo = backInfo;
                    return rm;
                }
            }
            // Template values plus the buyer's extras: DiyPar[0] adds IPs and DiyPar[2] adds flow,
            // so DiyPar needs at least three entries. For example, Ips 1 and DiyPar[0] 2 give
            // addip 3. The casts unbox, so these columns must hold Int32 values.
            int addip = (int)c[0]["Ips"] + DiyPar[0];
            int addflow = (int)c[0]["flow"] + DiyPar[2];
            BLL.IDC_RentUser rentuser = new BLL.IDC_RentUser();
            Model.IDC_RentUser ru = new Model.IDC_RentUser();
            // Each hardware part is looked up by the id in the template row; a missing part leaves
            // that field unset instead of failing the order.
            Model.IDC_Box box = new BLL.IDC_Box().GetModel((int)c[0]["box"]);
            if (box != null)
            {
                string boxtmp = "";
                boxtmp += "机箱:" + box.BoxName + Environment.NewLine;
                boxtmp += "功率:" + box.Power + Environment.NewLine;
                ru.Box = boxtmp;
            }
            ru.BW = (int)c[0]["bw"];
            Model.IDC_CPT cpt = new BLL.IDC_CPT().GetModel((int)c[0]["cpt"]);
            if (cpt != null)
            {
                string cpttmp = "";
                cpttmp += "CPT/CDN:" + cpt.CPTName + Environment.NewLine;
                cpttmp += "进出网卡:" + cpt.NetCard + Environment.NewLine;
                ru.CPT = cpttmp;
            }
            Model.IDC_CPU cpu = new BLL.IDC_CPU().GetModel((int)c[0]["cpu"]);
            if (cpu != null)
            {
                string cpu_str = "";
                cpu_str += "CPU:" + cpu.CPUName + Environment.NewLine;
                cpu_str += "一级缓存:" + cpu.yiji + Environment.NewLine;
                cpu_str += "二级缓存:" + cpu.erji + Environment.NewLine;
                cpu_str += "核心数:" + cpu.hexinNum + Environment.NewLine;
                cpu_str += "主频:" + cpu.zhupin + Environment.NewLine;
                cpu_str += "总线:" + cpu.zongxian + Environment.NewLine;
                ru.CPU = cpu_str;
            }
            Model.IDC_DDR ddr = new BLL.IDC_DDR().GetModel((int)c[0]["ddr"]);
            if (ddr != null)
            {
                string ddr_str = "";
                ddr_str += "DDR:" + ddr.DDRName + Environment.NewLine;
                ddr_str += "DDR类型:" + ddr.DDRType + Environment.NewLine;
                ddr_str += "主频:" + ddr.zhupin + Environment.NewLine;
                ddr_str += "容量:" + ddr.rongliang + Environment.NewLine;
                ru.DDR = ddr_str;
            }
            ru.IpNum = addip;
            ru.Flow = addflow;
            ru.Ips = "一个ip:" + addip;
            ru.Memo = "";
            // Start date is today's date without the time part.
            ru.OKDate = System.DateTime.Now.Date;
            string ptrtmp = "";
            // DateType 1 to 4 selects which template PTR column is copied; any other value leaves
            // PTR empty.
            switch (DateType)
            {
                case 1:
                    ptrtmp = c[0]["Mon_PTR"].ToString();
                    break;
                case 2:
                    ptrtmp = c[0]["Th_PTR"].ToString();
                    break;
                case 3:
                    ptrtmp = c[0]["Hf_PTR"].ToString();
                    break;
                case 4:
                    ptrtmp = c[0]["Year_PTR"].ToString();
                    break;
            }
            ru.PTR = ptrtmp;
            Model.IDC_SATA sata = new BLL.IDC_SATA().GetModel((int)c[0]["sata"]);
            if (sata != null)
            {
                string sata_str = "";
                sata_str += "SATA:" + sata.SATAName + Environment.NewLine;
                sata_str += "接口:" + sata.jiekou + Environment.NewLine;
                sata_str += "容量:" + sata.rongliang + Environment.NewLine;
                sata_str += "转速:" + sata.zhuansu + Environment.NewLine;
                ru.SATA = sata_str;
            }

            ru.ServerHome = ServerHomeId;

            ru.State = (int)CommonLib.Enums.RentSate.WaitPay;
            // The rent record is saved first because its returned id is passed to InSertOrder as
            // the order's link to this record.
            int rentResult = rentuser.Add(ru);
            string orderId = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
            // The charge uses the same arguments as the balance check plus the new order id and
            // the free flag; its price list is flattened into OrderPayPrice before InSertOrder
            // runs.
            OrderPayPrice = BLL.ProductPrice.ListToString(Web.Lib.Fast.TakeOffMoney(ProductId, UserId, BuyTimeLength, DiyPar, DateType, orderId, ServerHomeId, new List<Model.ProductPrice>(), IsFree));
            InSertOrder(rentResult, orderId, DiyPar, ServerHomeId, true);
            // The sale count is read, incremented and written back on the model loaded at the
            // start of the method.
            ModelProduct.SellNum += 1;
            BLLProduct.Update(ModelProduct);
            rm.ReturnState = true;
            // Success text joins the order id and the room id with '$', for example orderId$7 for
            // room 7.
            rm.BackInfo = orderId + "$" + ServerHomeId;
            return rm;
        }

        /// <summary>
        /// 删除订单
        /// </summary>
        /// <returns></returns>
        public override bool DelOrder()
        {
            // Only the IDC_RentUser row named by the order's ControlId is removed, and the method
            // always reports true.
            new BLL.IDC_RentUser().Delete(this.OrderModel.ControlId);
            return true;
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
