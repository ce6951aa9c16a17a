/*
 * Serves the pad/mobile POS API for login, shop configuration, device bindings, terminal lists,
 * business time spans and wine storage. Login checks the database version and the account's role
 * operations, then SetServiceContext writes the user and the requesting terminal into
 * ServiceContext.Current, which LogoutLog later reads back. GetShopConfigInfo builds one view
 * model from several key-value config collections, the device's table and dish-type bindings, shop
 * and device settings and an optional OEM file beside the application root. AddSaveWineStorage
 * either clones an existing storage record or builds a new one, saves it through WineStoreService,
 * prints when new details were added and queues an SMS for new records only.
 */
using Evt.Framework.Common;
using log4net.Util;
using MessagePack;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Runtimes;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrintEngine;
using Sybase.Data.AseClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceModel;
using System.Runtime.Serialization.Json;
using System.Transactions;
using System.Windows.Forms;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {

        #region 函数
        #region 登录验证
        /// <summary>
        /// Runs its steps in a fixed order: database version check, terminal check, credential
        /// check, role check, then context setup and the login log. A failure at any step throws
        /// before the service context is touched.
        /// </summary>
        public LoginInfo Login(string loginName, string password)
        {

            //数据版本检查
            SystemConfigInfo dataVer = SystemBiz.Instance.FindSystemConfigList().Where(t => t.Key == "db_version").FirstOrDefault();
            // The lifted nullable comparison is false when Value is null, so a missing value does
            // not throw. A stored "10" gives 10 < 11 and blocks login, "11" passes, and a missing
            // db_version row skips the check.
            if (dataVer != null && dataVer.Value?.ToInt() < 11)
            {
                throw new BusinessException("数据版本不正确，请确认数据版本与程序版本是否匹配！");
            }
            // Runs before the account name is validated, so it is reached even for requests whose
            // credentials are rejected afterwards.
            this.CheckAndRegisterTerminal();
            if (string.IsNullOrEmpty(loginName)) throw new BusinessException("账号不能为空！");
            // A null password is sent to AccountLogin as an empty string rather than null.
            password = password ?? string.Empty;
            var user = UserBiz.Instance.AccountLogin(loginName, password);
            var staff = StaffBiz.Instance.GetStaffById(user.StaffId);
            var result = new LoginInfo
            {
                LastLoginTime = RMSDateTime.Now,
                LastSettleTime = user.LastSettleDatetime,
                LoginName = loginName,
                UserName = staff.StaffName,
                StaffId = user.StaffId,
                IsSupperAdmin = user.IsSystem == 1,

            };

            // Accounts with IsSystem == 1 skip every role check and leave Operations unset.
            if (!result.IsSupperAdmin)
            {
                var rolers = RoleBiz.Instance.FindRoleOperationByUserId(user.StaffId);
                // Item2 of the returned tuple gates POS login as a whole; Item1 holds the
                // operation codes checked below.
                if (!rolers.Item2)
                {
                    throw new MessageException("此账号不允许登录POS");

                }
                var opList = rolers.Item1;
                if (opList == null)
                {
                    throw new BusinessException("您没有此操作的权限，请联系店长解决！");
                }
                // At least one operation code of 2000 or above is required. Codes [1001, 1500] are
                // rejected, while [1001, 2003] passes.
                var menulist = opList.FindAll(o => o >= 2000);
                if (menulist == null || menulist.Count == 0)
                {
                    throw new MessageException("您没有此操作的权限，请联系店长解决！");
                }
                // The full operation list is returned, including the codes below 2000, not only
                // the filtered ones.
                result.Operations = opList.ToArray();
            }
            // The context is set only after every permission check has passed. The terminal it
            // resolves also supplies the system name used in the login log text.
            var termInfo = SetServiceContext(result);
            var sysName = PadApiHelper.GetTerminalsSystemName(termInfo.TerminalType);

            OperationLogBiz.Instance.WriteLoginOrLogoutLog(POSLogOperationType.Login, new OperationLogViewModelNew()
            {
                OperationDetail = string.Format("{0}登录{1}", result.LoginName, sysName),
            });

            return result;
        }

        /// <summary>
        /// Stores the user in ServiceContext.Current and builds the terminal from the current
        /// _request: type, client IP and device id. A registered POS computer whose code matches
        /// the device id supplies the TerminalId and overrides the name.
        /// </summary>
        public DefaultRequestTerminal SetServiceContext(LoginInfo loginInfo)
        {
            ServiceContext.Current.User = loginInfo;
            DefaultRequestTerminal terminal = new DefaultRequestTerminal();
            terminal.TerminalType = PadApiHelper.GetTerminalType(_request);
            terminal.IP = PadApiHelper.GetClientIP(_request);
            terminal.Code = PadApiHelper.GetClientDeviceId(_request);
            // Any exception while resolving the system name is swallowed, which leaves Name null
            // unless a POS computer record supplies one below.
            try
            {
                terminal.Name = PadApiHelper.GetTerminalsSystemName(terminal.TerminalType);
            }
            catch { }

            var pc = PosComputerBiz.Instance.GetPosComputerInfoByCode(terminal.Code);
            // A device with no POS computer record gets TerminalId 0 and keeps the system name as
            // its terminal name.
            terminal.TerminalId = pc == null ? 0 : pc.PosComputerId;
            terminal.Name = pc == null ? terminal.Name : pc.ComputerName;
            ServiceContext.Current.RequestTerminal = terminal;
            return terminal;
        }
        #endregion

        #region 全部人员列表 FindUserListByAllowPushMoney
        /// <summary>
        /// 全部人员列表
        /// </summary>
        /// <returns>全部人员列表</returns>
        public IEnumerable<ApiUserInfoViewModel> FindUserListByAllowPushMoney()
        {
            var staff = UserBiz.Instance.FindStaffListByAllowPushMoney();
            List<ApiUserInfoViewModel> listS = new List<ApiUserInfoViewModel>();
            staff.ForEach(o =>
            {
                // StaffSerial is exposed as LoginName, paired with the StaffId.
                listS.Add(new ApiUserInfoViewModel() { LoginName = o.StaffSerial, UserId = o.StaffId });
            });
            return listS;
        }
        #endregion

        /// <summary>
        /// Most values come from config collections read through ToInt or ToDecimal with a fallback
        /// argument, so a missing or non-numeric entry yields that fallback.
        /// </summary>
        public ApiShopConfigInfoViewModel GetShopConfigInfo()
        {
            var result = new ApiShopConfigInfoViewModel();
            // In cloud POS mode ImageUrlFix keeps its default. The OEM image URLs built further
            // down inherit that default prefix.
            if (!IsCloudPOSMode)
                result.ImageUrlFix = GetImageUrlFix(_request.RequestUri.Authority);

            var keyValues = new OrderDishConfigKeyValueCollect();
            // Unlike most keys here, the fallback is 2 rather than 0.
            result.InputWaiterType = (keyValues["INPUT_WAITER_TYPE"]).ToInt(2);

            // Fixed at 1 and not read from any configuration.
            result.EnableTimerCharge = 1;
            result.OrderDishAddUp = (keyValues["ORDER_DISH_ADD_UP"]).ToInt(0);
            result.EnabledDishSmallAmount = (keyValues["ENABLED_DISH_SMALL_AMOUNT"]).ToInt(0);
            result.DishSmallAmountType = (keyValues["DISH_SMALL_AMOUNT_TYPE"]).ToInt(0);
            result.KitTablePrintType = PrintBiz.Instance.GetPrintParamConfig().KIT_TABLE_PRINT_MONENT;
            result.RandomPriceDishConfirm = (keyValues["RANDOM_PRICE_DISH_CONFIRM"]).ToInt(0);

            //开单特殊操作数
            result.IsMaxSpecialNumPerTable = (keyValues["IS_MAX_SPECIAL_NUM_PER_TABLE"]).ToInt(0);
            var isMaxSpecialNumPerTable = keyValues["MAX_SPECIAL_NUM_PER_TABLE"];
            result.MaxSpecialNumPerTable = (keyValues["MAX_SPECIAL_NUM_PER_TABLE"]).ToDecimal(0);

            // Reads WebAPIPortKey through the Port property, falling back to 6364.
            result.WebApiPort = this.Port;

            //作废原因自动输入
            var reasonKeys = new ReasonInputRequestKeyValueCollect();
            // One entry per ReasonType. Dictionary.Add throws on a duplicate key, so each
            // ReasonType may appear only once in this block.
            var reasonDict = new Dictionary<ReasonType, int>();
            reasonDict.Add(ReasonType.ReturnDish, (reasonKeys["ReturnDish"]).ToInt(0));
            reasonDict.Add(ReasonType.Present, (reasonKeys["Present"]).ToInt(0));
            reasonDict.Add(ReasonType.Discount, (reasonKeys["Discount"]).ToInt(0));
            reasonDict.Add(ReasonType.BookCancel, (reasonKeys["BookCancel"]).ToInt(0));
            reasonDict.Add(ReasonType.AntiPayment, (reasonKeys["AntiPayment"]).ToInt(0));
            reasonDict.Add(ReasonType.ChangePrice, (reasonKeys["ChangePrice"]).ToInt(0));
            reasonDict.Add(ReasonType.AntiDaySettlement, (reasonKeys["AntiDaySettlement"]).ToInt(0));
            result.ReasonConfig = reasonDict;

            //ipad配置
            var ipadConfigKeys = new IpadConfigKeyValueCollect();
            result.PadOrderDishType = (ipadConfigKeys["ipad_order_dish_follow_open_table"]).ToInt(0);
            result.BindTableIds = this.GetBindTableIdsByDevice();
            // Self-help auto open applies only when the device is bound to exactly one table. A
            // device bound only to table 12 gets SelfHelpTableId 12, while two or more bindings
            // leave both self-help fields at their defaults.
            if (result.BindTableIds.Count == 1)
            {
                result.SelfHelpAutoOpenTable = (ipadConfigKeys["ipad_self_help_auto_open_table"]).ToInt(0);
                result.SelfHelpTableId = result.BindTableIds[0];
            }

            //叫号提醒
            result.WaitCallUpDescption = ROMConfig.WaitCallUpDescption;
            result.TakeCalledDescption = ROMConfig.TakeCalledDescption;

            //不启用特价菜允许折扣
            result.CookingNotUseCanRateDiscount = BusinessSettingBiz.Instance.GetDiningConfig().CookingNotUseCanRateDiscount ? 1 : 0;
            result.MposLogo = BasicDataBiz.Instance.GetMposLogoPath();
            // Outside cloud mode a relative logo path is turned into a full URL. Trimming '/' from
            // the host part prevents a doubled slash when the path itself starts with '/'.
            if (!this.IsCloudPOSMode && !string.IsNullOrWhiteSpace(result.MposLogo))
            {
                var _configUpLoadHttpUrlHost = GetImageUrlFix(_request.RequestUri.Authority).TrimEnd(new char[] { '/' });
                result.MposLogo = _configUpLoadHttpUrlHost + result.MposLogo;
            }
            result.IsFetchWineValidSms = (keyValues["IsFetchWineValidSms"]).ToInt(0);
            // Defaults to 1, so order verification stays on when the key is missing.
            result.VerifyOrderDish = (ipadConfigKeys["ipad_verify_order_dish"]).ToInt(1);
            result.BindDishTypeIds = this.GetBindDishTypeIdsByDevice();
            result.ShopName = ShopConfig.Instance.ShopName;

            //取默认支付方式的货币符号
            try
            {
                // Any failure while looking up the default payment type falls back to an empty
                // currency symbol instead of failing the whole config request.
                var pt = ConsumptionSettle.GetDefaultPaymentType();
                result.AmountSymbol = pt.Symbol;
            }
            catch
            {
                result.AmountSymbol = "";
            }

            //获取作业终端名称
            var terminal = PosComputerBiz.Instance.GetBiTerminalByDeviceId(PadApiHelper.GetClientDeviceId(_request));
            // The job terminal is looked up by the request's device id; an unknown device gets an
            // empty name.
            result.TerminalName = terminal == null ? "" : terminal.TerminalName;
            var IsEnabledLakaScanCodePay = ROMConfig.IsEnabledLakaScanCodePay;
            result.EnabledLakalaScanPay = IsEnabledLakaScanCodePay;

            result.MagcardMaskNumber = ROMConfig.MagcardMaskNumber;

            //是否在弹出挂单框中显示桌台标签
            var snackConfigKeys = new SnackKeyValueCollect();
            // True only when the stored value equals the string "1".
            result.SnackPopTableNumber = (snackConfigKeys["is_table_number"]).Equals("1");

            #region Oem配置
            // OEM branding is returned only when OEMConfig.ini exists under the OEM folder of the
            // application root; otherwise UserOemInfo keeps its default.
            var _oemFilePath = System.IO.Path.Combine(AppRuntimes.RootPath, "OEM", "OEMConfig.ini");
            if (File.Exists(_oemFilePath))
            {
                // Image URLs are the image prefix plus a query string whose imageName is filled
                // from the OemImage names. The MD5 values are copied straight from the file.
                var _prefixPath = result.ImageUrlFix + "?upLoadImgType=5&imageFolder=&imageName=";
                var _oemInfo = SerializerUtil.DeserializeFormFileWithJSON<AgencyOemInfoModel>(_oemFilePath);
                if (_oemInfo != null)
                {
                    result.UserOemInfo = new AgencyOemPadInfo
                    {
                        IsEnableOem = _oemInfo.EnableOem, //是否启用
                        OemCompanyAddress = _oemInfo.result.OemCompanyAddress,
                        OemCompanyEmail = _oemInfo.result.OemCompanyEmail,
                        OemCompanyFax = _oemInfo.result.OemCompanyFax,
                        OemCompanyName = _oemInfo.result.OemCompanyName,
                        OemCompanyPhone = _oemInfo.result.OemCompanyPhone,
                        OemCompanyPostCode = _oemInfo.result.OemCompanyPostCode,
                        OemCompanyServicePhone = _oemInfo.result.OemCompanyServicePhone,
                        OemCompanyWebSite = _oemInfo.result.OemCompanyWebSite,
                        OemPadAbout = _prefixPath + OemImage.PadAbout,
                        OemPadIndex = _prefixPath + OemImage.PadIndex,
                        OemPadIndexMd5 = _oemInfo.result.OemPadIndexMd5,
                        OemPadMainLogo = _prefixPath + OemImage.PadMain,
                        OemPadMainLogoMd5 = _oemInfo.result.OemPadMainLogoMd5,
                        OemSoftBrand = _oemInfo.result.OemSoftBrand,
                        OemCloudPosCompanyLogo = _prefixPath + OemImage.CloudCompany,
                        OemCloudPosCompanyLogoMd5 = _oemInfo.result.OemCloudPosCompanyLogoMd5,
                        OemCloudPosSoftLogo = _prefixPath + OemImage.CloudSoft,
                        OemCloudPosSoftLogoMd5 = _oemInfo.result.OemCloudPosSoftLogoMd5,
                    };
                }
            }
            #endregion

            //餐厅配置
            var systemConfigKeys = new SystemKeyValueCollect();
            result.EnableDishCookingMustChoice = systemConfigKeys.EnableDishCookingMustChoice();
            result.BookReserveMunites = systemConfigKeys.BookReserveMunites();
            result.AutoSettleAfterPay = systemConfigKeys.AutoSettleAfterPay();
            result.IsBookOnlyFirstTableAddDish = systemConfigKeys.IsBookOnlyFirstTableAddDish();
            // The setting is nullable and is only copied when it has a value; otherwise the view
            // model default is kept.
            if (systemConfigKeys.WaiterRequiredByOpenTable() != null)
            {
                result.WaiterRequiredOpenTable = systemConfigKeys.WaiterRequiredByOpenTable().Value;
            }
            var localConfig = PosConfigHepler.GetDeviceConfig();
            // A missing local device config only logs a warning, and EnableOpenTableBanquetNum
            // keeps its default.
            if (localConfig == null) LogUtil.Warn("找不到POS的本地配置");
            if (localConfig != null)
            {
                result.EnableOpenTableBanquetNum = localConfig.EnableOpenTableBanquetNum;
            }

            return result;
        }

        /// <summary>
        /// 指定设备绑定的菜系ID
        /// </summary>
        /// <returns></returns>
        public IList<int> GetBindDishTypeIdsByDevice()
        {
            // Returns the dish-type ids bound to the requesting device id under the device's
            // registered terminal type.
            return PosComputerBiz.Instance.FindBinderDataIdbySerial(PadApiHelper.GetClientDeviceId(_request), (int)DALLALIN.RMS.DTO.TerminalsBindType.DishType, PadApiHelper.GetRegisterTerminalType(_request));

        }
        /// <summary>
        /// 指定设备绑定的台位ID
        /// </summary>
        /// <returns></returns>
        public IList<int> GetBindTableIdsByDevice()
        {
            // Merges tables bound directly to the device with every table on its bound floors,
            // skipping ids already present. Direct [3] plus floor 1 holding tables 3 and 4 gives
            // [3, 4]: direct ids first, then floor tables in floor order.
            var ids = PosComputerBiz.Instance.FindBinderDataIdbySerial(PadApiHelper.GetClientDeviceId(_request), (int)DALLALIN.RMS.DTO.TerminalsBindType.TableInfo, PadApiHelper.GetRegisterTerminalType(_request));

            //绑定区域
            var fIds = PosComputerBiz.Instance.FindBinderDataIdbySerial(PadApiHelper.GetClientDeviceId(_request), (int)DALLALIN.RMS.DTO.TerminalsBindType.FloorSetting, PadApiHelper.GetRegisterTerminalType(_request));
            var tables = TableBiz.Instance.FindDiningTableList();
            if (fIds.Count > 0)
            {
                foreach (var floorSettingId in fIds)
                {
                    var _tables = tables.FindAll(d => d.FloorId == floorSettingId);
                    if (_tables != null && _tables.Count > 0)
                    {
                        foreach (var _table in _tables)
                        {
                            if (!ids.Contains(_table.DiningTableId))
                            {
                                ids.Add(_table.DiningTableId);
                            }
                        }
                    }
                }
            }
            return ids;

        }

        /// <summary>
        /// 获取终端设备列表
        /// </summary>
        /// <returns></returns>
        public IList<ApiBiTerminalInfoViewModel> GetAllBiTerminalInfo()
        {
            var list = new List<ApiBiTerminalInfoViewModel>();
            // Each terminal is paired with the POS computer whose BiTerminalId matches; with no
            // match the serial is empty.
            var terminals = PosComputerBiz.Instance.FindTerminals(true);
            var pcs = PosComputerBiz.Instance.FindPosComputerInfo();
            foreach (var info in terminals)
            {
                var pc = pcs.Find(o => o.BiTerminalId == info.TerminalId);
                var model = new ApiBiTerminalInfoViewModel
                {
                    TerminalId = info.TerminalId,
                    TerminalName = info.TerminalName,
                    TerminalSerial = pc == null ? string.Empty : pc.ComputerCode,
                    BinderType = info.BinderType,
                    CallPopupType = info.CallPopupType,
                    TerminalType = info.TerminalType,
                    RemindMessage = info.RemindMessage,
                    Remark = info.Remark
                };
                list.Add(model);
            }
            var _type = PadApiHelper.GetRegisterTerminalType(_request);
            // Only terminals of the same type as the requesting device's registered type are
            // returned.
            return list.FindAll(d => d.TerminalType == (int)_type);
        }

        private int Port
        {
            get
            {
                // Read on every access from WebAPIPortKey, falling back to 6364.
                return new SystemKeyValueCollect()["WebAPIPortKey"].ToInt(6364);
            }
        }

        public IEnumerable<ApiBusinessTimespanViewModel> GetBusinessTimespanList()
        {
            var list = BusinessTimeSpanBiz.Instance.FindBusinessTimespanList();
            List<ApiBusinessTimespanViewModel> listS = new List<ApiBusinessTimespanViewModel>();
            // A null result from the business layer yields an empty list rather than null.
            if (list == null) return listS;
            foreach (var info in list)
            {
                var model = new ApiBusinessTimespanViewModel
                {
                    BusinessTimespanId = info.BusinessTimespanId,
                    BusinessTimespanName = info.Name,
                    BeginTime = info.BeginTime,
                    EndTime = info.EndTime
                };
                listS.Add(model);
            }
            return listS;
        }

        /// <summary>
        /// 注销记录日志
        /// </summary>
        public void LogoutLog(TerminalsType terminal)
        {
            // Relies on the user that SetServiceContext stored at login; the terminal type comes
            // from the caller, not from the request.
            var info = DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.User;
            var sysName = PadApiHelper.GetTerminalsSystemName(terminal);

            OperationLogBiz.Instance.WriteLoginOrLogoutLog(POSLogOperationType.Logout, new OperationLogViewModelNew()
            {
                OperationDetail = string.Format("{0}注销{1}", info.LoginName, sysName)
            });
        }

        #region 存酒

        public object GetSaveWineList(MPosSaveWineListQueryModel query)
        {
            int total = 0;
            // Fetches everything as a single page of 0 to 99999 rows; the out total is not passed
            // back to the caller.
            return WineStoreBiz.Instance.QueryWinStorageManagerView(0, 99999, query.BeginTime, query.EndTime, query.keyWord, query.Status, out total);
        }




        /// <summary>
        /// A StorageSaveId of 0 creates a new record, while any other id edits that record.
        /// printData is non-null only when at least one new detail line was added.
        /// </summary>
        public object AddSaveWineStorage(MPosSaveWineAddModel query, out object printData)
        {
            List<List<ApiPrintGridViewModel>> list;
            var isModity = query.StorageSaveId == 0 ? false : true;
            bool isGetSaveId = false;
            WineStorageSaveView mainView = new WineStorageSaveView() { Details = new List<WineStorageSaveDetailInfo>(), MainStorage = new WineStorageSaveInfo() };
            // The edit and the create paths require different operations.
            CheckRole(isModity ? POSSystem.Operation.EditWinStorageManger : POSSystem.Operation.SaveWineStorage, "");
            var bll = new WineStoreService(query.StorageSaveId);
            // Looked up even for new records (id 0); it is needed on the edit path and for any
            // detail that has a DetailId.
            var _oldView = WineStoreBiz.Instance.GetSaveViewById(query.StorageSaveId);
            if (isModity)
            {
                if (_oldView == null || _oldView.MainStorage == null)
                {
                    throw new MessageException("存酒信息不存在");
                }

                //主表
                mainView = _oldView.DeepCloneByEmit();
                mainView.MainStorage.ModifiedOn = RMSDateTime.Now;
                mainView.MainStorage.ModifiedBy = (int)ServiceContext.Current.ContextUser.User.StaffId;

            }
            else
            {
                //主表新增
                mainView.MainStorage.CreatedBy = (int)ServiceContext.Current.ContextUser.User.StaffId;
                mainView.MainStorage.CreatedOn = RMSDateTime.Now;
                mainView.MainStorage.ModifiedOn = RMSDateTime.Now;
                mainView.MainStorage.ModifiedBy = 0;
                mainView.MainStorage.OtherIdNum = string.Empty;
                mainView.MainStorage.OtherIdName = string.Empty;
                mainView.MainStorage.StorageStatus = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes;
                mainView.MainStorage.SyncStatus = (int)SyncStatus.Yes;
                mainView.MainStorage.CustomerIdNum = string.Empty;
                mainView.MainStorage.CustomerName = string.Empty;
                mainView.MainStorage.StorageSaveId = 0;
            }

            if (query.Checked)
            {
                //永久
                mainView.MainStorage.ExpiryDate = new DateTime(9998, 1, 1);
            }
            else

                mainView.MainStorage.ExpiryDate = query.ExpiryDate;

            mainView.MainStorage.Mobile = query.Mobile.Trim();
            mainView.MainStorage.CustomerName = query.CustomerName.Trim();
            // A null remark is stored as an empty string.
            mainView.MainStorage.Remark = query.Remark == null ? "" : query.Remark.Trim();
            mainView.MainStorage.StatusCode = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes;
            mainView.MainStorage.MemberId = query.MemberId;
            mainView.MainStorage.CardId = query.CardId;

            // A request with no detail lines is rejected before anything is saved.
            if (query.Details.Count <= 0)
                throw new MessageException("请添加存酒明细!");
            foreach (var detail in query.Details)
            {
                WineStorageSaveDetailInfo dInfo = new WineStorageSaveDetailInfo();
                // An existing line is cloned from the old view and its remaining quantity is
                // recomputed from the new total. Saved 6 with 2 fetched, now set to 5, gives
                // LeftNum 5 − 2 = 3.
                if (detail.DetailId > 0)
                {
                    //编辑数量

                    dInfo = _oldView.Details.Find(o => o.SaveDetailId == detail.DetailId).DeepCloneByEmit();
                    dInfo.SaveNum = detail.SaveNum;
                    dInfo.ModifiedBy = (int)ServiceContext.Current.ContextUser.User.StaffId;
                    dInfo.ModifiedOn = RMSDateTime.Now;
                    dInfo.LeftNum = detail.SaveNum - dInfo.FetchNum;


                }
                else
                {
                    // Any new line sets this flag, which makes the saved record print even on the
                    // edit path.
                    isGetSaveId = true;
                    dInfo.CreatedBy = (int)ServiceContext.Current.ContextUser.User.StaffId;
                    dInfo.CreatedOn = RMSDateTime.Now;
                    dInfo.ModifiedBy = 0;
                    dInfo.ModifiedOn = RMSDateTime.Now;
                    dInfo.FetchNum = 0;
                    dInfo.SaveNum = detail.SaveNum;
                    dInfo.LeftNum = detail.SaveNum;
                    dInfo.SaveDetailId = 0;
                    dInfo.StorageSaveId = 0;
                }
                dInfo.AssessPrice = detail.AssessPrice;
                dInfo.DishId = detail.DishId;
                dInfo.DishName = detail.DishName;
                dInfo.UnitId = detail.UnitId;
                dInfo.UnitName = detail.UnitName;
                dInfo.SaveNum = detail.SaveNum;
                dInfo.PositionId = detail.PositionId;
                dInfo.Remark = string.Empty;
                dInfo.StatusCode = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes;
                dInfo.SyncStatus = (int)SyncStatus.Yes;


                // Replaces the cloned copy of an edited line that has the same id. New lines have
                // SaveDetailId 0, so they never remove anything and are simply appended.
                mainView.Details.RemoveAll(o => dInfo.SaveDetailId > 0 && o.SaveDetailId == dInfo.SaveDetailId);
                mainView.Details.Add(dInfo);
            }

            //新增的立马打印  修改的另外点再打印
            var saveId = bll.Edit(mainView.MainStorage, mainView.Details);


            printData = null;
            if (isGetSaveId)
            {


                // Printing happens only when new lines were added; an edit that only changes
                // existing quantities returns null printData.
                var printGrids = Printer.PrintSaveWine(saveId, query.PrintBillId);
                list = new List<List<ApiPrintGridViewModel>>();
                if (printGrids != null)
                {
                    printGrids.ForEach(o => { list.Add(ConvertToMPOSPrintFormat(o)); });
                }
                printData = list;
            }

            // The SMS is sent only when a new record is created, and the serial is read back from
            // the saved entity.
            if (!isModity)
            { //新增才发送短信

                var entity = WineStoreBiz.Instance.GetSaveById(saveId);
                var _event = new WineStoreSmsHandle.WineSaveSmsData()
                {
                    ExpireDate = mainView.MainStorage.ExpiryDate == new DateTime(9998, 1, 1) ? "永久有效" : mainView.MainStorage.ExpiryDate.ToString("yyyy-MM-dd"),
                    Name = mainView.MainStorage.CustomerName,
                    Phone = mainView.MainStorage.Mobile,
                    StoreArea = string.Join(",", query.Details.Select(t => t.PositionName).Distinct()),
                    StoreInfo = string.Join(",", mainView.Details.Select(o =>
                    {
                        // Each stored line is rendered as its dish name, with the unit in
                        // parentheses when one is set, followed by the saved quantity. Quantity 2
                        // with unit "bottle" yields "name(bottle)" followed by the tagged 2.
                        string name = o.DishName;
                        if (!string.IsNullOrWhiteSpace(o.UnitName))
                        {
                            name = name + "(" + o.UnitName + ")";
                        }
                        // The "g0" format gives the shortest general form, so a quantity of 2.0
                        // prints as 2.
                        name += "[数量:" + o.SaveNum.ToString("g0") + "]";
                        return name;
                    })),
                    StoreNo = entity.StorageSaveSerial
                };

                // The SMS is only queued here, so the method does not wait for it to be sent.
                WineStoreSmsHandle.Enqueue(_event);
            }





            // The caller gets back the freshly saved record by its returned id, not the in-memory
            // view.
            return GetSaveWineDetail(saveId);
        }
        #endregion
        #endregion
    }
}
