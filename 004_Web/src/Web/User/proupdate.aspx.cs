/*
 * Runs the customer page for upgrading an existing order. Page_Load loads the order named by the
 * OrderId query value and checks that the member owns it, that it can be upgraded and that it has
 * not expired. It then puts a renewal price into the template and picks one Update method by the
 * order's ClassType. On a POST, each Update method reloads the open order, reads non-negative
 * increases from the form, runs CheckUpdateMoney and then TakeOffUpdateMoney, and adds the
 * increases to the product record. For SQL Server, hosting and mail it also sends change messages
 * to the server. On every request each method puts the product row and its price rows into th, and
 * Page_Load renders proupdate.html.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

namespace Web.User
{
    /// <summary>
    /// th, BASE_Member, UserId, UserGrade and AgentUserId come from Lib.MemberInfo and are used by
    /// every method here.
    /// </summary>
    public class proupdate : Lib.MemberInfo
    {
        /// <summary>
        /// Order business object shared by Page_Load and the Update methods; each POST branch
        /// replaces it with a new instance before its own lookup.
        /// </summary>
        BLL.Order bo = new BLL.Order();
        /// <summary>
        /// Current order. Page_Load fills it; the POST branches reload it for this member, and the
        /// money helpers and the success link read that reloaded copy.
        /// </summary>
        Model.Order mo = new Model.Order();
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// IDC机房产品升级续费升级
        /// </summary>
        protected void UpdateRent(int OrderId)
        {
            // Rented-server upgrade: the form fields UpIpNum, UpBW and UpFlow are added to the
            // IDC_RentUser record found by the order's ControlId.
            BLL.IDC_RentUser bm = new BLL.IDC_RentUser();
            // Only a POST applies an upgrade; a GET goes straight to filling the template below.
            if (Request.HttpMethod.ToLower() == "post")
            {
                bo = new BLL.Order();
                // The reload is limited to this member, so the money
                // steps work on an open order of the current user.
                mo = bo.GetModel("id=" + OrderId + " and userid=" + BASE_Member["id"]);
                #region 数值验证
                // Each amount is an increase, not a new total; 0 is passed as the fallback for a
                // missing field.
                int upIpNum = CommonLib.GetRequest.GetInt32("UpIpNum", CommonLib.Method.Post, 0);
                int upBW = CommonLib.GetRequest.GetInt32("UpBW", CommonLib.Method.Post, 0);
                int upFlow = CommonLib.GetRequest.GetInt32("UpFlow", CommonLib.Method.Post, 0);
                // At least one amount must be non-zero; for example 0,0,0 is refused here while
                // 0,5,0 goes on.
                if (upIpNum == 0 && upBW == 0 && upFlow == 0)
                {
                    Lib.Fast.ShowMsg("错误", "没有指定升级的大小。");
                }
                // Negative amounts are refused so that the additions below can only raise the
                // stored values.
                if (upIpNum < 0 || upBW < 0 || upFlow < 0)
                {
                    Lib.Fast.ShowMsg("错误", "不允许是负数。");
                }
                // Both money helpers receive this same array, so its order decides how each amount
                // is paired with what they price; keep it in step with the reads above.
                int[] updateInt = new int[] { upIpNum, upBW, upFlow };
                #endregion
                #region 验证预留款余额
                CommonLib.ReturnModel cm;
                // The balance check comes before any deduction, so a short balance is reported
                // before money moves.
                cm = Lib.Fast.CheckUpdateMoney(mo, (int)BASE_Member["id"], updateInt);
                if (!cm.ReturnState)
                {
                    Lib.Fast.ShowMsg("错误", cm.BackInfo.ToString());
                }
                #endregion
                #region 计算升级后的实际费用
                // The deduction runs only after the check has passed and before the product record
                // is changed.
                cm = Lib.Fast.TakeOffUpdateMoney(mo, (int)BASE_Member["id"], updateInt);
                if (!cm.ReturnState)
                {
                    Lib.Fast.ShowMsg("错误", cm.BackInfo.ToString());
                }
                #endregion
                #region 升级产品资料
                Model.IDC_RentUser dm;
                // The record is found by the order's ControlId, then each field grows by its
                // amount; for example IpNum 2 with UpIpNum 3 becomes 5.
                dm = bm.GetModel(mo.ControlId);
                dm.IpNum = dm.IpNum + upIpNum;
                dm.BW = dm.BW + upBW;
                dm.Flow = dm.Flow + upFlow;
                // One Update call saves all three changed fields together.
                bm.Update(dm);
                #endregion
                // The success message links to the detail view of the reloaded order's id.
                Lib.Fast.ShowMsg("成功", "产品升级成功,可在订单记录中查看详情。", "orderview.aspx?OrderId=" + mo.id + "&method=detail");
            }

            DataRowCollection list_list;
            // Takes the first IDC_RentUser row for this member and order; this runs on GET and
            // after a POST, and supplies the current values shown in the form.
            list_list = bm.GetList("top 1 *", -1, "id=" + mo.ControlId, "").Tables[0].Rows;
            // An empty result is reported with WebErr.找不到产品用户信息 before row 0 is read.
            if (list_list.Count <= 0) { Lib.Fast.ShowMsg("错误", Lib.WebErr.找不到产品用户信息.ToString()); }

            // The template receives the whole DataRow as module.
            th.Put("module", list_list[0]);

            string ProductPriceSql;
            // Price rows are selected by the row's room (ServerHome) as PriceId, by PriceType.机房, and by the
            // member's UserGrade and AgentUserId, so each grade and agent gets its own list.
            ProductPriceSql = "PriceId=" + list_list[0]["ServerHome"];
            ProductPriceSql += " and PriceType=" + (int)Lib.PriceType.机房;
            ProductPriceSql += " and UserGrade=" + UserGrade + " and AgentUserId=" + AgentUserId;
            th.Put("price_list", new BLL.ProductPrice().GetList(ProductPriceSql).Tables[0].Rows);
        }
        /// <summary>
        /// IDC云服务器升级续费
        /// </summary>
        protected void UpdateVPS(int OrderId)
        {
            // Cloud-server upgrade: same steps as UpdateRent, with three more amounts (UpDDR,
            // UpSATA and UpCPUNum) for six in all.
            BLL.IDC_VPSUser bm = new BLL.IDC_VPSUser();
            if (Request.HttpMethod.ToLower() == "post")
            {
                bo = new BLL.Order();
                mo = bo.GetModel("id=" + OrderId + " and userid=" + BASE_Member["id"]);

                #region 数值验证
                int upIpNum = CommonLib.GetRequest.GetInt32("UpIpNum", CommonLib.Method.Post, 0);
                int upBW = CommonLib.GetRequest.GetInt32("UpBW", CommonLib.Method.Post, 0);
                int upFlow = CommonLib.GetRequest.GetInt32("UpFlow", CommonLib.Method.Post, 0);
                int upDDR = CommonLib.GetRequest.GetInt32("UpDDR", CommonLib.Method.Post, 0);
                int upSATA = CommonLib.GetRequest.GetInt32("UpSATA", CommonLib.Method.Post, 0);
                int upCPUNum = CommonLib.GetRequest.GetInt32("UpCPUNum", CommonLib.Method.Post, 0);
                // All six amounts being zero means there is nothing to upgrade.
                if (upIpNum == 0 && upBW == 0 && upFlow == 0 && upDDR == 0 && upSATA == 0 && upCPUNum == 0)
                {
                    Lib.Fast.ShowMsg("错误", "没有指定升级的大小。");
                }
                if (upIpNum < 0 || upBW < 0 || upFlow < 0 || upDDR < 0 || upSATA < 0 || upCPUNum < 0)
                {
                    Lib.Fast.ShowMsg("错误", "不允许是负数。");
                }
                // Six entries in read order: IpNum, BW, Flow, DDR, SATA, CPUNum; this is the order
                // both money helpers see.
                int[] updateInt = new int[] { upIpNum, upBW, upFlow, upDDR, upSATA, upCPUNum };
                #endregion
                #region 验证预留款余额
                CommonLib.ReturnModel cm;
                cm = Lib.Fast.CheckUpdateMoney(mo, (int)BASE_Member["id"], updateInt);
                if (!cm.ReturnState)
                {
                    Lib.Fast.ShowMsg("错误", cm.BackInfo.ToString());
                }
                #endregion
                #region 计算升级后的实际费用
                cm = Lib.Fast.TakeOffUpdateMoney(mo, (int)BASE_Member["id"], updateInt);
                if (!cm.ReturnState)
                {
                    Lib.Fast.ShowMsg("错误", cm.BackInfo.ToString());
                }
                #endregion
                #region 升级产品资料
                Model.IDC_VPSUser dm;
                // Each of the six fields is raised by its own amount and then saved with one
                // Update call.
                dm = bm.GetModel(mo.ControlId);
                dm.IpNum = dm.IpNum + upIpNum;
                dm.BW = dm.BW + upBW;
                dm.Flow = dm.Flow + upFlow;
                dm.DDR = dm.DDR + upDDR;
                dm.SATA = dm.SATA + upSATA;
                dm.CPUNum = dm.CPUNum + upCPUNum;
                bm.Update(dm);
                #endregion

                Lib.Fast.ShowMsg("成功", "产品升级成功,可在订单记录中查看详情。", "orderview.aspx?OrderId=" + mo.id + "&method=detail");
            }

            DataRowCollection list_list;
            list_list = bm.GetList("top 1 *", -1, "id=" + mo.ControlId, "").Tables[0].Rows;
            if (list_list.Count <= 0) { Lib.Fast.ShowMsg("错误", Lib.WebErr.找不到产品用户信息.ToString()); }

            th.Put("module", list_list[0]);
            // The product is loaded by the order's ProductId only to supply TempId to the price
            // filter.
            BLL.Product Pro = new BLL.Product();//对应产品
            Model.Product pm = Pro.GetModel(mo.ProductId);

            string ProductPriceSql;
            ProductPriceSql = "((PriceId=" + list_list[0]["ServerHome"];
            ProductPriceSql += " and PriceType=" + (int)Lib.PriceType.机房 + ")";
            // PriceId takes the product's TempId, so the room's rows come with those of the
            // product template, as the upgrade price (Fast.GetUpdatePrice) reads them.
            ProductPriceSql += " or (PriceId=" + pm.TempId;
            ProductPriceSql += " and PriceType=" + (int)Lib.PriceType.VPS + "))";
            ProductPriceSql += " and UserGrade=" + UserGrade + " and AgentUserId=" + AgentUserId;
            th.Put("price_list", new BLL.ProductPrice().GetList(ProductPriceSql).Tables[0].Rows);
        }
        /// <summary>
        /// IDC资源池升级续费
        /// </summary>
        protected void UpdateTTS(int OrderId)
        {
            // Resource-pool upgrade: the same three amounts and steps as UpdateRent, applied to
            // the IDC_TTSUser record.
            BLL.IDC_TTSUser bm = new BLL.IDC_TTSUser();
            if (Request.HttpMethod.ToLower() == "post")
            {
                bo = new BLL.Order();
                mo = bo.GetModel("id=" + OrderId + " and userid=" + BASE_Member["id"]);
                #region 数值验证
                int upIpNum = CommonLib.GetRequest.GetInt32("UpIpNum", CommonLib.Method.Post, 0);
                int upBW = CommonLib.GetRequest.GetInt32("UpBW", CommonLib.Method.Post, 0);
                int upFlow = CommonLib.GetRequest.GetInt32("UpFlow", CommonLib.Method.Post, 0);
                if (upIpNum == 0 && upBW == 0 && upFlow == 0)
                {
                    Lib.Fast.ShowMsg("错误", "没有指定升级的大小。");
                }
                if (upIpNum < 0 || upBW < 0 || upFlow < 0)
                {
                    Lib.Fast.ShowMsg("错误", "不允许是负数。");
                }
                // Three entries in the order IpNum, BW, Flow, matching the rented-server array.
                int[] updateInt = new int[] { upIpNum, upBW, upFlow };
                #endregion
                #region 验证预留款余额
                CommonLib.ReturnModel cm;
                cm = Lib.Fast.CheckUpdateMoney(mo, (int)BASE_Member["id"], updateInt);
                if (!cm.ReturnState)
                {
                    Lib.Fast.ShowMsg("错误", cm.BackInfo.ToString());
                }
                #endregion
                #region 计算升级后的实际费用
                cm = Lib.Fast.TakeOffUpdateMoney(mo, (int)BASE_Member["id"], updateInt);
                if (!cm.ReturnState)
                {
                    Lib.Fast.ShowMsg("错误", cm.BackInfo.ToString());
                }
                #endregion
                #region 升级产品资料
                Model.IDC_TTSUser dm;
                // The amounts are added to the stored values found by ControlId; for example BW 10
                // with UpBW 5 becomes 15.
                dm = bm.GetModel(mo.ControlId);
                dm.IpNum = dm.IpNum + upIpNum;
                dm.BW = dm.BW + upBW;
                dm.Flow = dm.Flow + upFlow;
                bm.Update(dm);
                #endregion
                Lib.Fast.ShowMsg("成功", "产品升级成功,可在订单记录中查看详情。", "orderview.aspx?OrderId=" + mo.id + "&method=detail");
            }

            DataRowCollection list_list;
            // First IDC_TTSUser row for this member and order; it supplies the template and the
            // room (ServerHome) used for prices.
            list_list = bm.GetList("top 1 *", -1, "id=" + mo.ControlId, "").Tables[0].Rows;
            if (list_list.Count <= 0) { Lib.Fast.ShowMsg("错误", Lib.WebErr.找不到产品用户信息.ToString()); }

            th.Put("module", list_list[0]);

            string ProductPriceSql;
            // Prices use the row's room (ServerHome) with PriceType.机房, the same filter as rented servers.
            ProductPriceSql = "PriceId=" + list_list[0]["ServerHome"];
            ProductPriceSql += " and PriceType=" + (int)Lib.PriceType.机房;
            ProductPriceSql += " and UserGrade=" + UserGrade + " and AgentUserId=" + AgentUserId;
            th.Put("price_list", new BLL.ProductPrice().GetList(ProductPriceSql).Tables[0].Rows);
        }
        /// <summary>
        /// mysql升级续费
        /// </summary>
        protected void UpdateMySQL(int OrderId)
        {
            // MySQL hosting upgrade: the single amount UpService is added to db_MaxSize; this
            // method sends no server message.
            BLL.MySQLUser bm = new BLL.MySQLUser();
            if (Request.HttpMethod.ToLower() == "post")
            {
                bo = new BLL.Order();
                mo = bo.GetModel("userid=" + BASE_Member["id"] + " and id=" + OrderId);

                Model.MySQLUser dm;
                // The product record is loaded before validation so that a non-zero FreeControlId
                // can refuse the upgrade before any money check.
                dm = bm.GetModel(mo.ControlId);
                if (dm.FreeControlId != 0)
                {
                    Lib.Fast.ShowMsg("错误", Lib.WebErr.赠送产品不允许升级.ToString());
                }
                #region 数值验证
                // UpService is the only upgradable amount, so it alone must be non-zero and
                // non-negative.
                int upService = CommonLib.GetRequest.GetInt32("UpService", CommonLib.Method.Post, 0);
                if (upService == 0)
                {
                    Lib.Fast.ShowMsg("错误", "没有指定升级的大小。");
                }
                if (upService < 0)
                {
                    Lib.Fast.ShowMsg("错误", "不允许是负数。");
                }
                // Single-entry array passed to both money helpers.
                int[] updateInt = new int[] { upService };
                #endregion
                #region 验证预留款余额
                CommonLib.ReturnModel cm;
                cm = Lib.Fast.CheckUpdateMoney(mo, (int)BASE_Member["id"], updateInt);
                if (!cm.ReturnState)
                {
                    Lib.Fast.ShowMsg("错误", cm.BackInfo.ToString());
                }
                #endregion
                #region 计算升级后的实际费用
                cm = Lib.Fast.TakeOffUpdateMoney(mo, (int)BASE_Member["id"], updateInt);
                if (!cm.ReturnState)
                {
                    Lib.Fast.ShowMsg("错误", cm.BackInfo.ToString());
                }
                #endregion
                #region 升级产品资料
                // For example db_MaxSize 100 with UpService 50 becomes 150.
                dm.db_MaxSize = dm.db_MaxSize + upService;
                bm.Update(dm);
                #endregion

                Lib.Fast.ShowMsg("成功", "产品升级成功,可在订单记录中查看详情。", "orderview.aspx?OrderId=" + mo.id + "&method=detail");
            }

            DataRowCollection list_list;
            // First MySQLUser row for this member and order, used for the template and its
            // ServerId.
            list_list = bm.GetList("top 1 *", -1, "id=" + mo.ControlId, "").Tables[0].Rows;
            if (list_list.Count <= 0) { Lib.Fast.ShowMsg("错误", Lib.WebErr.找不到产品用户信息.ToString()); }

            th.Put("module", list_list[0]);
            string ProductPriceSql;
            // Prices for database, hosting and mail products use the row's ServerId as PriceId
            // with PriceType.服务器.
            ProductPriceSql = "PriceId=" + list_list[0]["ServerId"];
            ProductPriceSql += " and PriceType=" + (int)Lib.PriceType.服务器;
            ProductPriceSql += " and UserGrade=" + UserGrade + " and AgentUserId=" + AgentUserId;
            th.Put("price_list", new BLL.ProductPrice().GetList(ProductPriceSql).Tables[0].Rows);
        }
        /// <summary>
        /// sql升级续费
        /// </summary>
        protected void UpdateSQL(int OrderId)
        {
            // SQL Server hosting upgrade: UpService raises db_MaxSize and UpLog raises lg_MaxSize,
            // then the server at the order's PlaceId is sent the new sizes.
            BLL.SQLUser SQL = new BLL.SQLUser();
            if (Request.HttpMethod.ToLower() == "post")
            {
                bo = new BLL.Order();
                mo = bo.GetModel("id=" + OrderId + " and userid=" + BASE_Member["id"]);

                Model.SQLUser dm;
                dm = SQL.GetModel(mo.ControlId);
                // As with MySQL, a non-zero FreeControlId refuses the upgrade before any amount is
                // read.
                if (dm.FreeControlId != 0)
                {
                    Lib.Fast.ShowMsg("错误", Lib.WebErr.赠送产品不允许升级.ToString());
                }
                #region 数值验证
                int upService = CommonLib.GetRequest.GetInt32("UpService", CommonLib.Method.Post, 0);
                int upLog = CommonLib.GetRequest.GetInt32("UpLog", CommonLib.Method.Post, 0);
                // Either amount may be zero, but not both.
                if (upService == 0 && upLog == 0)
                {
                    Lib.Fast.ShowMsg("错误", "没有指定升级的大小。");
                }
                if (upService < 0 || upLog < 0)
                {
                    Lib.Fast.ShowMsg("错误", "不允许是负数。");
                }
                // Two entries in the order service size, log size.
                int[] updateInt = new int[] { upService, upLog };
                #endregion
                #region 验证预留款余额
                CommonLib.ReturnModel cm;
                cm = Lib.Fast.CheckUpdateMoney(mo, (int)BASE_Member["id"], updateInt);
                if (!cm.ReturnState)
                {
                    Lib.Fast.ShowMsg("错误", cm.BackInfo.ToString());
                }
                #endregion
                #region 计算升级后的实际费用
                cm = Lib.Fast.TakeOffUpdateMoney(mo, (int)BASE_Member["id"], updateInt);
                if (!cm.ReturnState)
                {
                    Lib.Fast.ShowMsg("错误", cm.BackInfo.ToString());
                }
                #endregion
                #region 升级产品资料
                // For example db_MaxSize 100 with UpService 50, and lg_MaxSize 20 with UpLog 0,
                // give 150 and 20.
                dm.db_MaxSize = dm.db_MaxSize + upService;
                dm.lg_MaxSize = dm.lg_MaxSize + upLog;
                SQL.Update(dm);
                BLL.Servers bllS = new BLL.Servers();
                // Server settings are looked up by the order's PlaceId.
                Model.Servers modelS = bllS.GetModel(mo.PlaceId);
                // Pipe-delimited message holding the admin login, port, decrypted admin password,
                // SQLEdition, LoginName, and then the new db and log sizes; these are saved
                // totals, so the server gets final sizes, not increases.
                string info = modelS.Server_SQLAdmin + "|" + modelS.Server_SQLPort + "|" + CommonLib.Helper.DecryptDES(modelS.Server_SQLPwd) + "|" + dm.SQLEdition + "|" + dm.LoginName + "|" + dm.db_MaxSize + "|" + dm.lg_MaxSize;
                // Sent only after SQL.Update has saved the record.
                Lib.Fast.SendMsg(CommonLib.Enums.ActionClass.SQL, CommonLib.Enums.ActionSQL.更新, info.Replace("|", CommonLib.ConfigKeys.ACTION_API_SplitStr), mo.PlaceId);
                #endregion

                Lib.Fast.ShowMsg("成功", "产品升级成功,可在订单记录中查看详情。", "orderview.aspx?OrderId=" + mo.id + "&method=detail");
            }

            DataRowCollection list_list;
            list_list = SQL.GetList("top 1 *", -1, "id=" + mo.ControlId, "").Tables[0].Rows;
            if (list_list.Count <= 0) { Lib.Fast.ShowMsg("错误", Lib.WebErr.找不到产品用户信息.ToString()); }

            th.Put("module", list_list[0]);
            string ProductPriceSql;
            ProductPriceSql = "PriceId=" + list_list[0]["ServerId"];
            ProductPriceSql += " and PriceType=" + (int)Lib.PriceType.服务器;
            ProductPriceSql += " and UserGrade=" + UserGrade + " and AgentUserId=" + AgentUserId;
            BLL.ProductPrice Price = new BLL.ProductPrice();
            // Unlike the other methods, prices are passed as a List of Model.ProductPrice, so the
            // template receives model objects instead of DataRows.
            List<Model.ProductPrice> ppList = Price.GetModelList(ProductPriceSql);
            th.Put("price_list", ppList);
        }
        /// <summary>
        /// 虚拟主机升级续费
        /// </summary>
        protected void UpdateHost(int OrderId)
        {
            // Windows hosting upgrade: five amounts raise BandWidth, Space, IIS, vPath and Flow,
            // then a series of HOST messages applies them and compares disk use with Space.
            BLL.HostUser host = new BLL.HostUser();
            if (Request.HttpMethod.ToLower() == "post")
            {
                bo = new BLL.Order();
                mo = bo.GetModel("id=" + OrderId + " and userid=" + BASE_Member["id"]);
                #region 数值验证
                int upSpace = CommonLib.GetRequest.GetInt32("UpSpace", CommonLib.Method.Post, 0);
                int upBandWidth = CommonLib.GetRequest.GetInt32("UpBandWidth", CommonLib.Method.Post, 0);
                int upIIS = CommonLib.GetRequest.GetInt32("UpIIS", CommonLib.Method.Post, 0);
                int upVpath = CommonLib.GetRequest.GetInt32("UpVpath", CommonLib.Method.Post, 0);
                int upFlow = CommonLib.GetRequest.GetInt32("UpFlow", CommonLib.Method.Post, 0);
                // All five amounts being zero means there is nothing to upgrade.
                if (upBandWidth == 0 && upSpace == 0 && upIIS == 0 && upVpath == 0 && upFlow == 0)
                {
                    Lib.Fast.ShowMsg("错误", "没有指定升级的大小。");
                }
                if (upBandWidth < 0 || upSpace < 0 || upIIS < 0 || upVpath < 0 || upFlow < 0)
                {
                    Lib.Fast.ShowMsg("错误", "不允许是负数。");
                }
                // The array order is Space, IIS, BandWidth, Vpath, Flow, which differs from the
                // read order above; the money helpers see this order.
                int[] updateInt = new int[] { upSpace, upIIS, upBandWidth, upVpath, upFlow };
                #endregion
                #region 验证预留款余额
                CommonLib.ReturnModel cm;
                cm = Lib.Fast.CheckUpdateMoney(mo, (int)BASE_Member["id"], updateInt);
                if (!cm.ReturnState)
                {
                    Lib.Fast.ShowMsg("错误", cm.BackInfo.ToString());
                }
                #endregion
                #region 计算升级后的实际费用
                cm = Lib.Fast.TakeOffUpdateMoney(mo, (int)BASE_Member["id"], updateInt);
                if (!cm.ReturnState)
                {
                    Lib.Fast.ShowMsg("错误", cm.BackInfo.ToString());
                }
                #endregion
                #region 升级产品资料
                Model.HostUser dm;
                // The record is found by ControlId and all five fields are raised before the
                // single host.Update call.
                dm = host.GetModel(mo.ControlId);
                dm.BandWidth = dm.BandWidth + upBandWidth;
                dm.Space = dm.Space + upSpace;
                dm.IIS = dm.IIS + upIIS;
                dm.vPath = dm.vPath + upVpath;
                dm.Flow = dm.Flow + upFlow;
                host.Update(dm);
                string info;
                // The messages carry saved totals: first 修改 with the bandwidth total, then 更新 with
                // FtpUser and Space.
                info = dm.HostName + CommonLib.ConfigKeys.ACTION_API_SplitStr + "BandWidth" + CommonLib.ConfigKeys.ACTION_API_SplitStr + dm.BandWidth + CommonLib.ConfigKeys.ACTION_API_SplitStr + upSpace.GetType().ToString();
                Lib.Fast.SendMsg(CommonLib.Enums.ActionClass.HOST, CommonLib.Enums.ActionHost.修改, info, mo.PlaceId);
                info = dm.FtpUser + CommonLib.ConfigKeys.ACTION_API_SplitStr + dm.Space;
                Lib.Fast.SendMsg(CommonLib.Enums.ActionClass.HOST, CommonLib.Enums.ActionHost.更新, info, mo.PlaceId);
                // A second 修改 carries the IIS total, and the 更新 with FtpUser and Space is sent
                // again after it.
                info = dm.HostName + CommonLib.ConfigKeys.ACTION_API_SplitStr + "iis" + CommonLib.ConfigKeys.ACTION_API_SplitStr + dm.IIS + CommonLib.ConfigKeys.ACTION_API_SplitStr + upVpath.GetType().ToString();
                Lib.Fast.SendMsg(CommonLib.Enums.ActionClass.HOST, CommonLib.Enums.ActionHost.修改, info, mo.PlaceId);
                info = dm.FtpUser + CommonLib.ConfigKeys.ACTION_API_SplitStr + dm.Space;
                Lib.Fast.SendMsg(CommonLib.Enums.ActionClass.HOST, CommonLib.Enums.ActionHost.更新, info, mo.PlaceId);
                // 获取Byte is sent to dm.ServerId, and its BackInfo is read as a number with 0 as
                // the fallback value.
                cm = Lib.Fast.SendMsg(CommonLib.Enums.ActionClass.HOST, CommonLib.Enums.ActionHost.获取Byte, dm.FtpUser + CommonLib.ConfigKeys.ACTION_API_SplitStr, dm.ServerId);
                // The reply is divided by 1024 twice before the comparison; for example 52428800
                // becomes 50.
                decimal tSpcae = (CommonLib.ToObj.GetDecimal(cm.BackInfo.ToString(), 0) / 1024 / 1024);
                // When Space is below that figure, 恢复 is sent with the host name; otherwise 修改 is
                // sent to set the site's WwwRoot to the record's UserPath.
                if (dm.Space < tSpcae)
                {
                    Lib.Fast.SendMsg(CommonLib.Enums.ActionClass.HOST, CommonLib.Enums.ActionHost.恢复, dm.HostName + CommonLib.ConfigKeys.ACTION_API_SplitStr + "权限为NTFS", dm.ServerId);
                }
                else
                {
                    info = dm.HostName + CommonLib.ConfigKeys.ACTION_API_SplitStr + "WwwRoot" + CommonLib.ConfigKeys.ACTION_API_SplitStr + dm.UserPath + CommonLib.ConfigKeys.ACTION_API_SplitStr + "根目录".GetType().ToString();
                    Lib.Fast.SendMsg(CommonLib.Enums.ActionClass.HOST, CommonLib.Enums.ActionHost.修改, info, mo.PlaceId);
                }
                #endregion
                Lib.Fast.ShowMsg("成功", "产品升级成功,可在订单记录中查看详情。", "orderview.aspx?OrderId=" + mo.id + "&method=detail");
            }

            DataRowCollection list_list;
            // First HostUser row for this member and order, used for the template and its
            // ServerId.
            list_list = host.GetList("top 1 *", -1, "id=" + mo.ControlId, "").Tables[0].Rows;
            if (list_list.Count <= 0) { Lib.Fast.ShowMsg("错误", Lib.WebErr.找不到产品用户信息.ToString()); }

            th.Put("module", list_list[0]);
            string ProductPriceSql;
            // Prices use the row's ServerId with PriceType.服务器, as for the database products.
            ProductPriceSql = "PriceId=" + list_list[0]["ServerId"];
            ProductPriceSql += " and PriceType=" + (int)Lib.PriceType.服务器;
            ProductPriceSql += " and UserGrade=" + UserGrade + " and AgentUserId=" + AgentUserId;
            th.Put("price_list", new BLL.ProductPrice().GetList(ProductPriceSql).Tables[0].Rows);
        }
        /// <summary>
        /// 邮局升级续费
        /// </summary>
        protected void UpdateMail(int OrderId)
        {
            // Mail upgrade: UpNum raises Num and UpSize raises Size, then two MAIL messages carry
            // the new totals to the mail server.
            BLL.MailUser bm = new BLL.MailUser();
            if (Request.HttpMethod.ToLower() == "post")
            {
                bo = new BLL.Order();
                mo = bo.GetModel("id=" + OrderId + " and userid=" + BASE_Member["id"]);

                Model.MailUser dm;
                dm = bm.GetModel(mo.ControlId);
                // A non-zero FreeControlId refuses the upgrade before any amount is read.
                if (dm.FreeControlId != 0)
                {
                    Lib.Fast.ShowMsg("错误", Lib.WebErr.赠送产品不允许升级.ToString());
                }
                #region 数值验证
                int upNum = CommonLib.GetRequest.GetInt32("UpNum", CommonLib.Method.Post, 0);
                int upSize = CommonLib.GetRequest.GetInt32("UpSize", CommonLib.Method.Post, 0);
                if (upNum == 0 && upSize == 0)
                {
                    Lib.Fast.ShowMsg("错误", "没有指定升级的大小。");
                }
                if (upNum < 0 || upSize < 0)
                {
                    Lib.Fast.ShowMsg("错误", "不允许是负数。");
                }
                // Two entries in the order Num, Size.
                int[] updateInt = new int[] { upNum, upSize };
                #endregion
                #region 验证预留款余额
                CommonLib.ReturnModel cm;
                cm = Lib.Fast.CheckUpdateMoney(mo, (int)BASE_Member["id"], updateInt);
                if (!cm.ReturnState)
                {
                    Lib.Fast.ShowMsg("错误", cm.BackInfo.ToString());
                }

                #endregion
                #region 计算升级后的实际费用
                cm = Lib.Fast.TakeOffUpdateMoney(mo, (int)BASE_Member["id"], updateInt);
                if (!cm.ReturnState)
                {
                    Lib.Fast.ShowMsg("错误", cm.BackInfo.ToString());
                }
                #endregion
                #region 升级产品资料
                dm.Num = dm.Num + upNum;
                // For example Num 10 with UpNum 5 becomes 15, and Size is raised the same way.
                dm.Size = dm.Size + upSize;
                bm.Update(dm);
                BLL.Servers bllS = new BLL.Servers();
                // Server settings come from the mail record's ServerId, not from the order.
                Model.Servers modelS = bllS.GetModel(dm.ServerId);
                string info;
                // 修改域名数量 carries Size and 创建域名邮箱 carries Num; both include the server's mail URL
                // and password and the domain, and go to the mail record's server.
                info = modelS.Server_MailUrl + "|" + CommonLib.Helper.DecryptDES(modelS.ServerPass) + "|" + dm.Domain + "|" + dm.Size;
                Lib.Fast.SendMsg(CommonLib.Enums.ActionClass.MAIL, CommonLib.Enums.ActionMail.修改域名数量, info.Replace("|", CommonLib.ConfigKeys.ACTION_API_SplitStr), dm.ServerId);
                info = modelS.Server_MailUrl + "|" + CommonLib.Helper.DecryptDES(modelS.ServerPass) + "|" + dm.Domain + "|" + dm.Num;
                Lib.Fast.SendMsg(CommonLib.Enums.ActionClass.MAIL, CommonLib.Enums.ActionMail.创建域名邮箱, info.Replace("|", CommonLib.ConfigKeys.ACTION_API_SplitStr), dm.ServerId);
                #endregion

                Lib.Fast.ShowMsg("成功", "产品升级成功,可在订单记录中查看详情。", "orderview.aspx?OrderId=" + mo.id + "&method=detail");
            }

            DataRowCollection list_list;
            // First MailUser row for this member and order, used for the template and its
            // ServerId.
            list_list = bm.GetList("top 1 *", -1, "id=" + mo.ControlId, "").Tables[0].Rows;
            if (list_list.Count <= 0) { Lib.Fast.ShowMsg("错误", Lib.WebErr.找不到产品用户信息.ToString()); }

            th.Put("module", list_list[0]);
            string ProductPriceSql;
            // Prices use the row's ServerId with PriceType.服务器.
            ProductPriceSql = "PriceId=" + list_list[0]["ServerId"];
            ProductPriceSql += " and PriceType=" + (int)Lib.PriceType.服务器;
            ProductPriceSql += " and UserGrade=" + UserGrade + " and AgentUserId=" + AgentUserId;
            th.Put("price_list", new BLL.ProductPrice().GetList(ProductPriceSql).Tables[0].Rows);
        }

        /// <summary>
        /// Declared with new, so it hides any Page_Load of Lib.MemberInfo.
        /// </summary>
        protected new void Page_Load(object sender, EventArgs e)
        {
            // OrderId comes from the query string, with 0 as the fallback value.
            int OrderId = CommonLib.GetRequest.GetInt32("OrderId", CommonLib.Method.Get, 0);
            // The order is looked up by id and by the base class's UserId; a null result gives a
            // 404.
            mo = bo.GetModel("id=" + OrderId + " and userid=" + UserId);
            if (mo == null) { Lib.Fast.ShowHttpError(404); }
            th.Put("ClassType_v", mo.ClassType);
            // The template gets both the numeric ClassType and the ClassType enum value parsed
            // from that number's string.
            th.Put("ClassType_e", Enum.Parse(typeof(CommonLib.Enums.ClassType), mo.ClassType.ToString()));
            #region 检查升级条件
            // Three checks run before any pricing: the order's CanUpdate flag, ownership by
            // BASE_Member's UserId, and an EndDate later than now, so an order ending exactly now
            // is refused.
            if (!mo.CanUpdate) { Lib.Fast.ShowMsg("错误", Lib.WebErr.产品不允许升级.ToString()); }
            if (mo.UserId != (int)BASE_Member["id"]) { Lib.Fast.ShowMsg("错误", Lib.WebErr.参数错误.ToString()); }
            if (mo.EndDate <= DateTime.Now) { Lib.Fast.ShowMsg("错误", "产品已到期，不允许升级"); }
            #endregion
            CommonLib.ReturnModel cm;
            // The renewal price is fetched with BASE_Member and 1, and its BackInfo is cast to
            // Model.ProductPrice for six_price; a false ReturnState shows BackInfo as the error.
            cm = Lib.PriceHelper.GetOrderReNewPrice(OrderId, BASE_Member, 1);
            if (!cm.ReturnState) { Lib.Fast.ShowMsg("错误", cm.BackInfo.ToString()); }
            th.Put("six_price", (Model.ProductPrice)cm.BackInfo);
            #region 识别升级类型
            // The ClassType number is turned back into the enum through its string; a type with no
            // case gets no Update call, only the template render.
            switch ((CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), mo.ClassType.ToString()))
            {
                case CommonLib.Enums.ClassType.MySQL虚拟主机: UpdateMySQL(OrderId); break;
                case CommonLib.Enums.ClassType.SQLServer虚拟主机: UpdateSQL(OrderId); break;
                case CommonLib.Enums.ClassType.WINDOWS虚拟主机: UpdateHost(OrderId); break;
                case CommonLib.Enums.ClassType.MAIL邮局: UpdateMail(OrderId); break;
                case CommonLib.Enums.ClassType.托管资源池: UpdateTTS(OrderId); break;
                case CommonLib.Enums.ClassType.托管独立服务器: UpdateRent(OrderId); break;
                case CommonLib.Enums.ClassType.托管云服务器: UpdateVPS(OrderId); break;
            }
            // Renders after the chosen Update method has put module and price_list.
            th.Display("proupdate.html");
            #endregion
        }
    }
}
