/*
 * Orders a rented server. CreateOrder runs the same single-purchase, free-trial and length checks
 * as the SQL order, then reads an IDC_TTS template and the IDC_ServerHome picked by ServerHomeId.
 * It writes an IDC_TTSUser row in the create state without any remote call, charges the account,
 * inserts the order and raises the sales count. ServerHomeId and the inherited order members must
 * be set before CreateOrder runs. DelOrder only deletes that row, Renew always reports success and
 * GoToManager does nothing.
 */
using CommonLib;
using Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Web.OrderControl;

namespace Web.OrderControl
{
    /// <summary>
    /// 服务器订购
    /// </summary>
    public class TTS : Control
    {
        /// <summary>
        /// 租用IDC机房
        /// </summary>
        private int _ServerHomeId;
        /// <summary>
        /// 租用IDC机房
        /// </summary>
        public int ServerHomeId
        {
            get { return _ServerHomeId; }
            set { _ServerHomeId = value; }
        }
        #region 进入订购管理页
        /// <summary>
        /// 进入订购管理页
        /// </summary>
        public override void GoToManager()
        {
        }
        #endregion

        #region 创建订单
        /// <summary>
        /// 创建订单
        /// </summary>
        /// <returns></returns>
        public override ReturnModel CreateOrder()
        {
            // Each failed check returns Rebmodel with ReturnState false before any write; there is
            // no gift path here, so only IsFree skips the balance check.
            ReturnModel Rebmodel = new ReturnModel();
            //获取产品
            ModelProduct = BLLProduct.GetModel(ProductId);

            //如果是单个实例，判断该用户是否已经购买过该类型的产品，且不再记录限额范围内
            if (ModelProduct.IsOneOf)
            {
                BLL.Order OrderBll = new BLL.Order();
                // This query also serves the free-trial check below, so any earlier order for the
                // product blocks both a second purchase and a trial.
                Model.Order order = OrderBll.GetModel("UserId=" + UserId + " and ProductId=" + ProductId);
                if (order != null)
                {
                    Rebmodel.ReturnState = false;
                    Rebmodel.BackInfo = "该用户只能单次购买该产品";
                    return Rebmodel;
                }
            }
            //如果该产品允许免费试用，但试用时间为0
            if (IsFree && ModelProduct.FreeDays <= 0)
            {
                Rebmodel.ReturnState = false;
                Rebmodel.BackInfo = "该产品不允许免费试用";
                return Rebmodel;
            }
            //判断是否使用过免费试用
            if (IsFree)
            {
                BLL.Order OrderBll = new BLL.Order();
                Model.Order order = OrderBll.GetModel("UserId=" + UserId + " and ProductId=" + ProductId);
                if (order != null)
                {
                    Rebmodel.ReturnState = false;
                    Rebmodel.BackInfo = "该用户只能使用免费试用一次";
                    return Rebmodel;
                }
            }
            //检查购买时长
            if (BuyTimeLength <= 0)
            {
                Rebmodel.ReturnState = false;
                Rebmodel.BackInfo = "系统未允许免费使用";
                return Rebmodel;
            }

            //检查服务器模版
            BLL.IDC_TTS bll = new BLL.IDC_TTS();
            // The template found by the product's TempId gives the base IP count, bandwidth,
            // traffic and box id.
            Model.IDC_TTS ModelTemp = bll.GetModel(ModelProduct.TempId);
            if (ModelTemp == null)
            {
                Rebmodel.ReturnState = false;
                Rebmodel.BackInfo = "系统错误-SQLTemp为null";
                return Rebmodel;
            }
            //检查服务器配置
            Model.IDC_ServerHome ModelServerHome = new BLL.IDC_ServerHome().GetModel(ServerHomeId);
            // ServerHomeId must match an IDC_ServerHome row; the same id is passed as the server
            // argument to CheckBuyMoney, TakeOffMoney and InSertOrder.
            if (ModelServerHome == null)
            {
                Rebmodel.ReturnState = false;
                Rebmodel.BackInfo = "系统错误-ModelServerHome为null";
                return Rebmodel;
            }
            //判断账户余额是否充足
            if (!IsFree)
            {
                string ErrMsg = "";
                bool Bool = Web.Lib.Fast.CheckBuyMoney(ProductId, UserId, BuyTimeLength, DiyPar, DateType, "", ServerHomeId, ref ErrMsg);
                if (!Bool)
                {
                    Rebmodel.ReturnState = false;
                    Rebmodel.BackInfo = ErrMsg;
                    return Rebmodel;
                }
            }


            //服务器实体配置（随机的参数）
            int Ips = ModelTemp.Ips + DiyPar[0];
            // Each value is template base plus buyer extra from DiyPar[0], [1] and [2], so DiyPar
            // needs three entries; e.g. template Ips 1 with DiyPar[0] 2 gives 3.
            int BW = ModelTemp.BW + DiyPar[1];
            int Flow = ModelTemp.Flow + DiyPar[2];

            BLL.IDC_TTSUser idc_user = new BLL.IDC_TTSUser();
            Model.IDC_TTSUser idc_user_m = new Model.IDC_TTSUser();
            // The box is optional; when no row is found Box stays unset, otherwise it holds two
            // lines with the box name and power.
            Model.IDC_Box idc_box_m = new BLL.IDC_Box().GetModel(ModelTemp.Box);
            if (idc_box_m != null)
            {
                string boxstr = "";
                boxstr += "机房:" + idc_box_m.BoxName + System.Environment.NewLine;
                boxstr += "型号:" + idc_box_m.Power + System.Environment.NewLine;
                idc_user_m.Box = boxstr;
            }
            idc_user_m.BW = BW;
            idc_user_m.Flow = Flow;
            // The IP count is stored both as text in Ips and as a number in IpNum.
            idc_user_m.Ips = "" + Ips;
            idc_user_m.Memo = "";
            idc_user_m.OKDate = DateTime.Now.Date;
            idc_user_m.ServerHome = ServerHomeId;
            idc_user_m.IpNum = Ips;
            // GetHashCode on an int-backed enum member yields its numeric value, so State holds
            // the number of RentSate.Create.
            idc_user_m.State = CommonLib.Enums.RentSate.Create.GetHashCode();
            // The id returned by Add becomes the order's ControlId.
            int ControlId = idc_user.Add(idc_user_m);

            string CreateDate = DateTime.Now.ToString(ConfigKeys.DateFormat);
            // The charge always runs here, with IsFree passed along, and its price list is stored
            // as text in OrderPayPrice before InSertOrder.
            OrderPayPrice = BLL.ProductPrice.ListToString(Web.Lib.Fast.TakeOffMoney(ProductId, UserId, BuyTimeLength, DiyPar, DateType, CreateDate, ServerHomeId, new List<ProductPrice>(), IsFree));

            InSertOrder(ControlId, CreateDate, DiyPar, ServerHomeId, true);

            //修改产品销量
            ModelProduct.SellNum += 1;
            BLLProduct.Update(ModelProduct);

            Rebmodel.ReturnState = true;
            // The reply joins the create date and ServerHomeId with a colon.
            Rebmodel.BackInfo = CreateDate + ":" + ServerHomeId;

            return Rebmodel;
        }
        #endregion

        #region 删除订单
        /// <summary>
        /// 删除订单
        /// </summary>
        /// <returns></returns>
        public override bool DelOrder()
        {
            // Only the local IDC_TTSUser row is deleted, with no remote request, and true is
            // always returned.
            new BLL.IDC_TTSUser().Delete(OrderModel.ControlId);

            return true;
        }
        #endregion

        #region 订单续费
        /// <summary>
        /// 订单续费
        /// </summary>
        /// <returns></returns>
        public override ReturnModel Renew()
        {
            ReturnModel _return = new ReturnModel();
            // Renew does no work and always reports success.
            _return.ReturnState = true;
            _return.BackInfo = "续费成功";
            return _return;
        }
        #endregion
    }
}
