/*
 * Holds this machine's local settings as one mutable object: printers, cash box, customer display,
 * card readers, print formats and copy counts, and many UI switches. Other code shares it through
 * the lazily loaded Default instance. For the default location, Load prefers
 * Data/Device.config.json under the application base directory and falls back to the XML
 * Data/Device.config. If neither gives an object, Load builds one from the constructor or a
 * registered factory. When the XML exists but cannot be deserialized whole, an optional
 * print-format hook and a reflection copier rescue single values into a default object. Save
 * writes both files under a lock; Reload reruns Load for the shared instance, and Printer and
 * TagPrinter turn the flat print fields into PosPrinterInfo objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.IO;
using System.Linq;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System.Xml;
using System.Reflection;
using System.Xml.Serialization;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 本机配置
    /// </summary>
    public class DeviceConfig
    {
        public static string JDLDT = "记得2000系列";

        /// <summary>
        /// Guards the first creation of the shared instance in Default, so that concurrent first
        /// reads run Load only once. Reload replaces the instance without taking this lock.
        /// </summary>
        private static object _lockObject = new object();

        //设备配置数据
        private static DeviceConfig _instanse = null;

        /// <summary>
        /// 设备配置数据
        /// </summary>
        public static DeviceConfig Default
        {
            get
            {
                // Checked once outside the lock so that reads after initialization skip locking.
                // It is checked again inside the lock so that a thread which waited does not load
                // a second copy.
                if (_instanse == null)
                {
                    lock (_lockObject)
                    {
                        if (_instanse == null)
                        {
                            // Load runs here at most once. Later reads return the same cached
                            // object, so edits made through Default are seen by every holder of
                            // it. A file changed elsewhere is not picked up until Reload runs.
                            _instanse = DeviceConfig.Load();
                        }
                    }
                }
                return _instanse;
            }
        }

       

        /// <summary>
        /// Uses the same codes as PrintType, as TagPrinter reads them: 1 driver, 2 serial, 3
        /// network, 4 USB. 0 makes TagPrinter return null.
        /// </summary>
        public int TagPrintType { get; set; }
        /// <summary>
        /// Copied unchanged into TagPageSize of each PosPrinterInfo that TagPrinter builds.
        /// </summary>
        public string TagPrintPapeSize { get; set; }

        /// <summary>
        /// For TagPrintType 1 it becomes PrinterName and stays in PrinterTypeName. For types 2 to 4
        /// the switch in TagPrinter replaces PrinterTypeName, so this value is dropped.
        /// </summary>
        public string TagPrintDriveName { get; set; }
        /// <summary>
        /// Serial port name, used by TagPrinter only when TagPrintType is 2.
        /// </summary>
        public string TagPrintPort { get; set; }
        /// <summary>
        /// TagPrinter does not read this; a USB tag printer is identified by its pid and vid
        /// instead.
        /// </summary>
        public string TagUsbDevicePrintName { get; set; }
        /// <summary>
        /// Joined with TagUsbDevicePid as pid, underscore, vid. For example, pid 30 and vid 1027
        /// give "30_1027".
        /// </summary>
        public int TagUsbDeviceVid { get; set; }
        public int TagUsbDevicePid { get; set; }
        /// <summary>
        /// Network port for a type 3 tag printer. TagPrinter carries this number in the BaudRate
        /// field, not in a port field.
        /// </summary>
        public int TagNetPort { get; set; }
        /// <summary>
        /// Becomes PrinterTypeName when TagPrintType is 3.
        /// </summary>
        public string TagIP { get; set; }
        /// <summary>
        /// Used only for a serial (type 2) tag printer. Types 1 and 4 keep the kitchen
        /// PrintBaudRate from the initializer, and type 3 puts TagNetPort in that field instead.
        /// </summary>
        public int TagPrintBaudRate { get; set; }

        #region 1.厨房打印机参数 6 个

        /// <summary>
        /// 打印类型 1:驱动，2：串口，3：网口,4：USB
        /// </summary>
        public int PrintType { get; set; }

        /// <summary>
        /// 打印方式 1.下单打印 2.点菜打印
        /// </summary>
        public int PrintWay { get; set; }

        /// <summary>
        /// 打印串口
        /// </summary>
        public string PrintPort { get; set; }

        //USB打印机名字
        public string UsbDevicePrintName { get; set; }

        //USB打印机vid
        public int UsbDeviceVid { get; set; }

        //usb打印机pid
        public int UsbDevicePid { get; set; }

        /// <summary>
        /// 打印网口 当打印机类型是网口时用这个属性
        /// </summary>
        public int NetPort { get; set; }

        /// <summary>
        /// IP
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 自动开台 (1:自动开台打印NO单，2:自动开台不打印NO单)
        /// </summary>
        public int AutoOpenTable { get; set; }

        /// <summary>
        /// 波特率
        /// </summary>
        public int PrintBaudRate { get; set; }

        #endregion

        #region 2.钱箱参数 4个

        /// <summary>
        /// 钱箱类型 0：无，1：驱动，2：串口
        /// </summary>
        public int CashBoxType { get; set; }

        /// <summary>
        /// 钱箱连接串口 仅在钱箱类型为串口时使用
        /// </summary>
        public string CashBoxPort { get; set; }

        /// <summary>
        /// 钱箱波特率 仅在钱箱类型为串口时使用
        /// </summary>
        public int CashBoxBaudRate { get; set; }

        /// <summary>
        /// 开钱箱指令
        /// </summary>
        public string CashBoxOpenCmd { get; set; }

        #endregion

        #region 3.客显参数 4个

        /// <summary>
        /// 客显/打印驱动 注意：当客显/打印驱动用到串口时，此该对应配置项设置为 无，进行客显
        /// </summary>
        public string CustDisplayModel { get; set; }

        /// <summary>
        /// 客显串口
        /// </summary>
        public string CustDisplayPort { get; set; }

        /// <summary>
        /// 客显波特率
        /// </summary>
        public int CustDisplayBautRate { get; set; }

        /// <summary>
        /// 客显 1 启用 0 不启用
        /// </summary>
        public int CustDisplayEnable { get; set; }

        #endregion

        /// <summary>
        /// 打印小票字体大小比例系数 主要针对食堂模式下，结账小票打印
        /// </summary>
        public int CashTicketFontPercent { get; set; }

        /// <summary>
        /// 本机的营业点设置 
        /// </summary>
        public int FloorSettingId { get; set; }

        /// <summary>
        /// 结账单及重印结账单打印格式  结账单&重印结账单修改成共用打印格式，两个份数还是分开
        /// </summary>
        public long CashBillFormat { get; set; }

        /// <summary>
        /// 结账单重印;
        /// </summary>
        public long RePrintCashBillFormat { get; set; }

        /// <summary>
        /// 预结单打印格式
        /// </summary>
        public long ReadyPayFormat { get; set; }

        /// <summary>
        /// 台账打印
        /// </summary>
        public long TableBillFormat { get; set; }

        /// <summary>
        /// 开台单打印
        /// </summary>
        public long OpenTableBillFormat { get; set; }

        /// <summary>
        /// 新增标签打印开关
        /// </summary>
        public long TagBillFormat { get; set; }

        /// <summary>
        /// 寄存取酒单格式
        /// </summary>
        public long WineStoreFetchFormat { get; set; }

        /// <summary>
        /// 打印寄存收酒单 不明确
        /// </summary>
        public long WineStoreSaveFormat { get; set; }

        /// <summary>
        /// 寄存酒是否永久有效
        /// </summary> 
        public bool WineStoreSaveIsForeverEffective { get; set; }

        /// <summary>
        /// 押金票打印格式
        /// </summary>
        public long DepositFormat { get; set; }

        /// <summary>
        /// 重印煲仔NO单打印开关
        /// </summary>
        public long HuangOrderFormat { get; set; }

        /// <summary>
        /// 打印预结菜品单打印开关
        /// </summary>
        public long PreOrderDishPrintFormat { get; set; }

        /// <summary>
        /// 打印发票格式
        /// </summary>
        public long InvoicePrintFormat { get; set; }

        /// <summary>
        /// 结账后打印待退菜票Y状态打印，N状态不打印
        /// </summary>
        public bool PrintCheckStatu { get; set; }

        /// <summary>
        /// 打印机驱动名 当打印类型是驱动打印时用这个属性
        /// </summary>
        public string PrintDriveName { get; set; }

        /// <summary>
        /// 特殊菜品点菜后直接关闭弹窗
        /// </summary>
        public bool DishSpecialCookingAutoClose { get; set; }

        /// <summary>
        /// 打印预定台位信息打印格式
        /// </summary>
        public long BookOrderFormat { get; set; }

        /// <summary>
        /// 送单水单打印格式
        /// </summary>
        public long SendBillFormat { get; set; }

        /// <summary>
        /// 结算表打印格式
        /// </summary>
        public long SettlementShiftFormat { get; set; }

        /// <summary>
        /// 营业汇总表打印格式
        /// </summary>
        public long DailySummaryFormat { get; set; }


        #region  会员打印格式     

        #region 会员送单水单

        /// <summary>
        /// 会员送单水单打印格式
        /// </summary>
        public int MemberCardSendBillFormat { get; set; }

        /// <summary>
        /// 会员送单水单打印格式名称
        /// </summary>
        public string MemberCardSendBillName { get; set; }

        #endregion

        #region  会员充值

        /// <summary>
        /// 会员充值打印格式
        /// </summary>
        public int MemberCardRechargeBillFormat { get; set; }

        /// <summary>
        /// 会员充值打印格式名称
        /// </summary>
        public string MemberCardRechargeBillName { get; set; }

        #endregion

        #region  会员积分调整

        /// <summary>
        /// 会员积分调整打印格式
        /// </summary>
        public int MemberCardAdjustScoreBillFormat { get; set; }

        /// <summary>
        /// 会员积分调整打印格式名称
        /// </summary>
        public string MemberCardAdjustScoreBillName { get; set; }

        #endregion

        #region 会员菜品兑换

        /// <summary>
        /// 会员菜品兑换打印格式
        /// </summary>
        public int MemberDishExchangeBillFormat { get; set; }

        /// <summary>
        /// 会员菜品兑换印格式名称
        /// </summary>
        public string MemberDishExchangeBillName { get; set; }

        #endregion

        #region 会员余额兑换

        /// <summary>
        /// 会员余额兑换打印格式
        /// </summary>
        public int MemberAmountExchangeBillFormat { get; set; }

        /// <summary>
        /// 会员余额兑换印格式名称
        /// </summary>
        public string MemberAmountExchangeBillName { get; set; }

        #endregion

        #region 会员补卡

        /// <summary>
        /// 会员补卡打印格式
        /// </summary>
        public int MemberCardRepairBillFormat { get; set; }

        /// <summary>
        /// 会员补卡打印格式名称
        /// </summary>
        public string MemberCardRepairBillName { get; set; }

        #endregion

        #region 会员换卡

        /// <summary>
        /// 会员换卡打印格式
        /// </summary>
        public int MemberCardChangeBillFormat { get; set; }

        /// <summary>
        /// 会员换卡打印格式名称
        /// </summary>
        public string MemberCardChangeBillName { get; set; }

        #endregion

        #region  会员退出

        /// <summary>
        /// 会员退出打印格式
        /// </summary>
        public int MemberCardReturnBillFormat { get; set; }

        /// <summary>
        /// 会员退出打印格式名称
        /// </summary>
        public string MemberCardReturnBillName { get; set; }

        #endregion

        #region 挂账结账

        /// <summary>
        /// 挂账结账打印格式
        /// </summary>
        public int CreditPayBillFormat { get; set; }

        /// <summary>
        /// 挂账结账打印格式名称
        /// </summary>
        public string CreditPayBillName { get; set; }

        #endregion

        #region  会员卡充值调整金额

        /// <summary>
        /// 会员卡充值调整金额打印格式
        /// </summary>
        public int MemberCardCardAdjustBalanceBillFormat { get; set; }

        /// <summary>
        /// 会员卡充值调整金额打印格式名称
        /// </summary>
        public string MemberCardCardAdjustBalanceBillName { get; set; }

        #endregion


        #endregion

        /// <summary>
        /// 结账票打印开始前离左侧距离 以行计算默认0 支持0.5
        /// </summary>
        public int StartBlank { get; set; }


        /// <summary>
        /// 副单打印支持打印中心
        /// </summary>
        public bool TableBillForPrintCenter { get; set; }

        /// <summary>
        /// 打印中心已经开启的情况下，离店退所有菜，依旧打印本地副单
        /// </summary>
        public bool ReturnDishTableBillLocalWithPrintCenter { get; set; }

        /// <summary>
        /// 其他支付类型的账单（微信/支付宝）支持打印中心
        /// </summary>
        public bool PayForPrintCenter { get; set; }

        /// <summary>
        /// 支付掌的账单支持打印中心
        /// </summary>
        public bool CloudPOSPayForPrintCenter { get; set; }


        /// <summary>
        /// 结账票最后一行离底线的距离 以行计算 默认2 从第3行离底开始，第二行在底线，第一行不见
        /// </summary>
        public int EndBlank { get; set; }

        /// <summary>
        /// 结账票背面最后一行离底线的距离 以行计算 默认2 从第3行离底开始，第二行在底线，第一行不见
        /// </summary>
        public int EndBlankForTag { get; set; }

        /// <summary>
        /// 自动切纸
        /// </summary>
        public bool EnableAutoCut { get; set; }


        /// <summary>
        /// 自动打印加深
        /// </summary>
        public bool EnableDeepen { get; set; }

        /// <summary>
        /// 结账票中打印挂账单
        /// </summary>
        public bool PrintPayCreditBill { get; set; }

        /// <summary>
        /// 打印本机统计总计单
        /// </summary>
        public bool PrintLocalTotalBill { get; set; }


        /// <summary>
        /// 打印本机统计明细单
        /// </summary>
        public bool PrintLocalSingleBill { get; set; }

        /// <summary>
        /// 来电自动弹出来电信息
        /// </summary>
        public bool AutoPopCallerInfo { get; set; }

        /// <summary>
        /// 来电盒品牌
        /// </summary>
        public string CallMasterBrand { get; set; }

        /// <summary>
        /// 来电盒信息
        /// </summary>
        public string CallMasterInfo { get; set; }

        /// <summary>
        /// 电子秤类型
        /// </summary>
        public string BalanceType { get; set; }

        /// <summary>
        /// 电子秤串口
        /// </summary>
        public string BalancePort { get; set; }

        /// <summary>
        /// 电子秤波特率
        /// </summary>
        public string BalanceBaudRate { get; set; }

        /// <summary>
        /// 自动弹出键盘
        /// </summary>
        public bool AutoPopKeyboard { get; set; }

        /// <summary>
        /// 屏幕分辨率
        /// </summary>
        public string ScreenPixel { get; set; }

        /// <summary>
        /// 菜品分类显示模式 1 文字显示模式 2 图片显示模式 （原配置项）
        /// </summary>
        public int DiningTablePattern { get; set; }

        /// <summary>
        /// 交接班纸张类型 1--80mm  2--76mm
        /// </summary>
        public int ShiftExchangePrintPaperType { get; set; }

        /// <summary>
        /// 默认切换菜品方案类型 1--方案菜  2--标准菜
        /// </summary>
        public int DefaultFoodMenuSelectType { get; set; }

        /// <summary>
        /// 当前读卡器设置
        /// </summary>
        public ReadCardSettingDTO CurrentReaderMachine
        {
            get
            {
                // When no reader is stored, each read builds a new virtual-card setting. Changes
                // made on that returned object are lost on the next read, so assign the property
                // to keep a setting. The constructor normally stores one, so this fallback applies
                // only after null has been assigned.
                if (_currentReaderMachine == null)
                {
                    // These values match the reader the constructor stores, so a default object
                    // and a cleared one report the same current reader.
                    return new ReadCardSettingDTO()
                    {
                        ReaderName = "电子卡",
                        ReaderType = "VirtualCard",
                        ReadCardType = ReadCardType.VirtualCard,
                        ReaderPort = 0,
                        ReaderBaud = 0,
                        IsCardSelected = false,
                        MagcardMask = "",
                        IsDefaultSelected = true,
                    };
                }
                else
                {
                    return _currentReaderMachine;
                }
            }
            set
            {
                // Assigning null brings the virtual-card fallback back on the next read.
                _currentReaderMachine = value;
            }
        }

        /// <summary>
        /// 读卡器机型设置列表
        /// </summary>
        public List<ReadCardSettingDTO> ReaderMachineInfos { get; set; }


        /// <summary>
        /// Backing field for CurrentReaderMachine. It is private, so the reflection copy in
        /// FixOtherConfig never sees it. SetCurrentReaderMachine edits the stored object in place
        /// through the public getter.
        /// </summary>
        private ReadCardSettingDTO _currentReaderMachine;

        /// <summary>
        /// 默认键盘类型
        /// </summary>
        public int DefaultKeyboardType { get; set; }

        /// <summary>
        /// 是否安装手写板
        /// </summary>
        public bool IsRegisterHandWriter { get; set; }

        /// <summary>
        /// 是否安装JD的lDT
        /// </summary>
        public bool IsRegisterJDLDT { get; set; }

        /// <summary>
        /// 真时升级后的重启时间间隔
        /// </summary>
        public int SaleOutFormRefeshInterval { get; set; }

        /// <summary>
        /// 中英文输入切换设置 1 是WIN键切换 0是shift键切换
        /// </summary>
        public int CharacterShiftType { get; set; }

        /// <summary>
        /// 客户端启动选项，限制只启动单实例 true,只允许单实例程序运行。false 可以运行多实例，不干预一个PC启动多个程序
        /// </summary>
        public bool OnlySingleApp { get; set; }

        /// <summary>
        /// 下单延时时间配置
        /// </summary>
        public int OrderDishDelayTime { get; set; }

        /// <summary>
        /// 运行模式 1 标准模式 2 宴会模式 3 员工模式(这个模式是直接进入点菜界面的模式，员工必点吧，当点菜模式使用)
        /// </summary>
        public int RunMode { get; set; } = 1;

        /// <summary>
        /// 自动刷新桌台表的时间设置 10秒
        /// </summary>
        public int AutoRefreshTableInterval { get; set; }

        /// <summary>
        /// 是否启动服务器端登陆模式
        /// </summary>
        public bool IsServiceLoginModel { get; set; }

        /// <summary>
        /// 厨房打印机信息 未配置打印类型时为空
        /// </summary>
        public PosPrinterInfo Printer
        {
            get
            {
                // PrintType 0 is the constructor default and means no kitchen printer is set.
                // Callers get null and must check for it before printing.
                if (this.PrintType == 0)
                {
                    return null;
                }

                // A new object is built on every read, so edits to the returned printer do not
                // flow back into this configuration. Id, audit and status fields get fixed values,
                // with ControlType -1 and StatusCode 1. Auto-cut and deepen switches become 1 or
                // 0, and header and footer lines come from StartBlank and EndBlank.
                PosPrinterInfo printer = new PosPrinterInfo()
                {
                    BaudRate = this.PrintBaudRate,
                    CreatedBy = 0,
                    CreatedOn = DateTime.MinValue,
                    ModifiedBy = 0,
                    ModifiedOn = DateTime.MinValue,
                    PrinterId = 0L,
                    PrinterName = string.Empty,
                    PrinterType = this.PrintType,
                    PrinterWay = this.PrintWay,
                    PrinterTypeName = this.PrintDriveName,
                    StatusCode = 1,
                    CutPaper = this.EnableAutoCut ? 1 : 0,
                    HeaderLine = this.StartBlank,
                    FooterLine = this.EndBlank,
                    ControlType = -1,
                    EnableDeepen = this.EnableDeepen ? 1 : 0,
                    PrinterBrand = string.Empty,
                    Font = this.PrintDriveFont,
                };

                // PrinterTypeName starts as the driver name and is replaced below by the
                // connection value of each type. A code outside 1 to 4 keeps the driver name there
                // and leaves PrinterName empty.
                switch (this.PrintType)
                {
                    case 1: // 驱动
                        // Only driver printing fills PrinterName. The other types leave it as the
                        // empty string from the initializer.
                        printer.PrinterName = this.PrintDriveName;
                        break;
                    case 2: // 串口
                        // A serial printer is identified by its port name, for example "COM1" from
                        // the constructor default, and keeps PrintBaudRate as its rate.
                        printer.PrinterTypeName = this.PrintPort;
                        break;
                    case 3: // 网口
                        printer.PrinterTypeName = this.IP;
                        // The network port number is carried in BaudRate. NetPort 9100, for
                        // example, gives BaudRate 9100, and the IP text becomes PrinterTypeName.
                        printer.BaudRate = this.NetPort;
                        break;
                    case 4: // USB
                        // The USB identifier is pid, underscore, vid in that order. UsbDevicePid
                        // 30 with UsbDeviceVid 1027 gives "30_1027".
                        printer.PrinterTypeName = this.UsbDevicePid.ToString() + "_" + this.UsbDeviceVid.ToString();
                        break;
                }

                return printer;
            }
        }

        /// <summary>
        /// 标签打印机信息 未配置标签打印类型时为空
        /// </summary>
        public PosPrinterInfo TagPrinter
        {
            get
            {
                // TagPrintType 0 means no tag printer is set, and null is returned. The kitchen
                // printer settings are not used as a fallback.
                if (this.TagPrintType == 0)
                {
                    return null;
                }

                // Shares PrintWay, auto-cut, deepen and the StartBlank header with the kitchen
                // printer. It differs in four ways: the footer comes from EndBlankForTag,
                // IsTagPrint is set, the font is TagPrintDriveFont, and the page size is
                // TagPrintPapeSize.
                PosPrinterInfo printer = new PosPrinterInfo()
                {
                    BaudRate = this.PrintBaudRate,
                    CreatedBy = 0,
                    CreatedOn = DateTime.MinValue,
                    ModifiedBy = 0,
                    ModifiedOn = DateTime.MinValue,
                    PrinterId = 0L,
                    PrinterName = string.Empty,
                    PrinterType = this.TagPrintType,
                    PrinterWay = this.PrintWay,
                    PrinterTypeName = this.TagPrintDriveName,
                    StatusCode = 1,
                    CutPaper = this.EnableAutoCut ? 1 : 0,
                    HeaderLine = this.StartBlank,
                    FooterLine = this.EndBlankForTag,
                    ControlType = -1,
                    EnableDeepen = this.EnableDeepen ? 1 : 0,
                    PrinterBrand = string.Empty,
                    IsTagPrint = true,
                    Font = this.TagPrintDriveFont,
                    TagPageSize = this.TagPrintPapeSize,
                };

                // Same type codes and same fallback as the kitchen switch: an unknown code keeps
                // TagPrintDriveName as PrinterTypeName and leaves PrinterName empty.
                switch (this.TagPrintType)
                {
                    case 1: // 驱动
                        printer.PrinterName = this.TagPrintDriveName;
                        break;
                    case 2: // 串口
                        printer.PrinterTypeName = this.TagPrintPort;
                        // Only the serial case replaces the inherited kitchen PrintBaudRate with
                        // the tag printer's own rate.
                        printer.BaudRate = this.TagPrintBaudRate;
                        break;
                    case 3: // 网口
                        printer.PrinterTypeName = this.TagIP;
                        // As with the kitchen printer, the network port is carried in BaudRate.
                        printer.BaudRate = this.TagNetPort;
                        break;
                    case 4: // USB
                        // Built the same way as the kitchen USB identifier, from the tag pid and
                        // vid fields.
                        printer.PrinterTypeName = this.TagUsbDevicePid.ToString() + "_" + this.TagUsbDeviceVid.ToString();
                        break;
                }

                return printer;
            }
        }

        /// <summary>
        /// 语音提醒设置
        /// </summary>
        public VoiceReminderConfig VoiceReminderConfig { get; set; }

        /// <summary>
        /// 外卖订单NO单由后厨出品
        /// </summary>
        public bool TakeoutBillPrintForKitCenter { get; set; }

        /// <summary>
        /// 第三方点菜线上下单提醒红点设置
        /// </summary>
        public ThirdTakeoutVoiceReminderConfig TakeoutVoiceReminderConfig { get; set; } = new ThirdTakeoutVoiceReminderConfig();

        /// <summary>
        /// 外卖订单退菜方式
        /// </summary>
        public int ThirdTakeoutReturnDishReason { get; set; }

        /// <summary>
        /// 登陆方式逻辑 0 未指定登陆逻辑(跟随强制切换登陆方案模式) 1 rom登陆 2 Pos登陆
        /// </summary>
        public LoginWayType LoginWay { get; set; }


        /// <summary>
        /// 结账是否需要弹框提醒打印账单；
        /// </summary>
        public int SettleAskPrintBill { get; set; }



        /// <summary>
        /// 是否显示Rom登陆
        /// </summary>
        public bool ShowRomLogin { get; set; }


        /// <summary>
        /// 俗家餐是否启用快捷结账按钮 引用属性为ShowSnakOrderDishShortcutKey
        /// </summary>
        public bool ShowSnakSettleShortcutKey { get; set; }

        /// <summary>
        /// 微信是否自动使用资格券抵消账单金额 
        /// </summary>
        public bool WxPayAutoUseTicket { get; set; }

        /// <summary>
        /// 微信会员是否参与活动优惠 true--参加
        /// </summary>
        public bool WxPayUseMemberPreferential { get; set; }


        /// <summary>
        /// 俗家餐收银点菜快捷键是否启用现金支付
        /// </summary>
        public bool ShowSnakOrderDishShortcutKey { get; set; } = true;


        /// <summary>
        /// 俗家餐自动生成称重菜品权重
        /// </summary>
        public decimal AutoOrderDishWeight { get; set; } = 0.01M;

        /// <summary>
        /// 直接使用称重数量作为实时称重主副单菜品数量   
        /// </summary>
        public bool IsRealtimeAndWeightDishAllowManualInput { get; set; } = true;

        /// <summary>
        /// 是否启用多用户菜品权限
        /// </summary>
        public bool EnabledMutilOrderDish { get; set; }


        /// <summary>
        /// 电话订餐单不免送餐费
        /// </summary>
        public bool TelOrderDoNotFreeDeliveryFee { get; set; }

        /// <summary>
        /// 点菜搜索菜品是否使用精确匹配(精确匹配要求菜品的拼音匹配或者brandDishNo匹配)，否则默认查询任何匹配结果
        /// </summary>
        public bool OrderDishExactSearch { get; set; }

        /// <summary>
        /// 销售统计表是否分行打印（比如a菜品 数量份金额元 b菜品 数量份金额元）
        /// TRUE 分行打印 FALSE 单行打印 a数量价格元,d数量价格元）
        /// </summary>
        public bool SaleReportPrintForNewLine { get; set; }

        /// <summary>
        /// 俗家餐重称的自动下单称重配菜的序列
        /// </summary>
        public string AutoOrderWeightDishSerial { get; set; }

        /// <summary>
        /// 快餐收银界面下单自动称重菜
        /// </summary>
        public bool EnabledSnackAutoWeight { get; set; }


        /// <summary>
        /// 称重菜品不称重
        /// </summary>
        public bool EnableWeightedDishNotAutoWeight { get; set; }

        /// <summary>
        /// 俗家餐重量自动连称
        /// </summary>
        public bool EnableSnackContinuousWeight { get; set; }


        /// <summary>
        /// 是否启用消费机合并制定菜品功能，默认不启用，启用之后，之前配置的菜品会制定
        /// </summary>
        public bool MergeOrderDish { get; set; }



        /// <summary>
        /// 取消正常结账时会员自动选择商家会员 该开关打开实际上是允许再使用会员支付时，商家会员可以正常支付
        /// </summary>
        public bool TicketPayWithoutMember { get; set; }


        /// <summary>
        /// 快捷下单是否需要扫描顾客会员信息
        /// </summary>
        public bool SnakNotScanPayAtOrderDishUI { get; set; }

        /// <summary>
        /// 是否允许无券退菜候退菜单走无券退菜流程（目前只有一二手交接的时候用到）
        /// </summary>
        public bool IsAllowReturnDishWithVoucher { get; set; }

        /// <summary>
        /// 打开第三方支付时界面，不默认选择退款方式
        /// </summary>
        public bool ThirdPayCloseDefaultRefundMoney { get; set; }

        /// <summary>
        /// 不打开电子卡第一行补0规则
        /// </summary>
        public bool NotUseBarcodeScaleRule { get; set; }

        /// <summary>
        /// 营业汇总表科目中要求需要显示为空的行
        /// </summary>
        public bool DailySummaryContainEmpty { get; set; }

        /// <summary>
        /// 是否显示候位点菜结账区域
        /// </summary>
        public bool OrderAndPaymentShowShortcut { get; set; }

        /// <summary>
        /// 开台桌号是否是必须输入
        /// </summary>
        public bool TableCardNoRequirdByOpenTable { get; set; }
        /// <summary>
        /// 开台服务员信息是否是必须输入
        /// </summary>
        public bool WaiterRequirdByOpenTable { get; set; }
        /// <summary>
        /// 快餐配置 自动导入配置键盘
        /// </summary>
        public string SnackAutoImportDishList { get; set; }
        /// <summary>
        /// 搜索保留上一次搜索结果，默认清空
        /// </summary>
        public bool SeachKeepResult { get; set; }

        /// <summary>
        /// 门店塌台前严厉禁止打开开台界面修改客人人数的时间 默认是5分钟
        /// </summary>
        public int PreSettleDisabledAmountChangeTime { get; set; }


        /// <summary>
        /// 门店塌台前严厉禁止打开开台界面修改客人人数的开关 默认是false
        /// </summary>
        public bool PreSettleDisabledAmountChange { get; set; }

        /// <summary>
        /// 登出关台使用
        /// </summary>
        public bool OrderAfterLogout { get; set; }


        /// <summary>
        /// 点菜界面，取消挂单信息自动导入
        /// </summary>
        public bool NotAutoImportHangOrder { get; set; }


        /// <summary>
        /// 门店点菜方式的做法界面模式，PC和平板不用，专门用在只配置了消费机的店铺的模式下
        /// </summary>
        public bool CookingAllwaysShow { get; set; }

        /// <summary>
        /// 点菜界面大类按钮中，用流水点菜模式下的每一行一个大类的分列方式显示
        /// </summary>
        public bool OrderDishShowMoreMenu { get; set; }

        /// <summary>
        /// UI解锁时使用当前解锁用户登陆
        /// </summary>
        public bool UnLockUseCurrentUser { get; set; } = true;


        /// <summary>
        /// UI解锁后是否需要验证用户
        /// </summary>
        public bool UnLockCheckUser { get; set; }

        /// <summary>
        /// UI倒计时锁屏时间
        /// </summary>
        public int UILockTime { get; set; }

        /// <summary>
        /// 点菜界面键盘类型
        /// </summary>
        public int OrderDishKeyBoardType { get; set; }

        /// <summary>
        /// 点菜界面按钮模式
        /// </summary>
        public int SnackUIMode { get; set; } = 1;

        /// <summary>
        /// 点菜界面菜品大小类按钮的字体大小
        /// </summary>
        public int OrderDishFontSize { get; set; } = 1;

        /// <summary>
        /// 只有一个楼层的时候不可用楼层切换按钮
        /// </summary>
        public int HideFloorForOne { get; set; } = 1;

        /// <summary>
        /// 是否分两列显示特殊菜的大类
        /// </summary>
        public bool OrderDishShowSpecialBigType { get; set; } = true;
        /// <summary>
        /// 转台时是否转到空台，合并时是否合并到空台(只获取用餐台)
        /// </summary>
        public bool TransferOrderAndMerge { get; set; }

        /// <summary>
        /// 台账上是否打印最近一次的菜品信息 如果需要打印促单菜品应该是从creator为restaurant的消息日志表中获取消息，过滤掉status为05(促单)的菜品
        /// </summary>
        public bool PrintTableBillByOrderLog { get; set; }

        /// <summary>
        /// 自动打印开台单，不弹出
        /// </summary>
        public bool AutoPrintOpenTableBill { get; set; }

        /// <summary>
        /// 门店前显点菜主界面不显示台位搜索
        /// </summary>
        public bool RestaurantHideTableSearch { get; set; }

        /// <summary>
        /// 快餐点菜模式下大类列表展示方式 
        /// </summary>
        public int OrderDishCategoryShowMode { get; set; }

        /// <summary>
        /// UI类型
        /// </summary>
        public int UIStyle { get; set; }

        /// <summary>
        /// 结账分页后不重置大类索引
        /// </summary>
        public bool SnackSettleNoResetCategory { get; set; }

        /// <summary>
        /// 门前显点菜时日的编号模式
        /// </summary>
        public int DiningTableIndexMode { get; set; }

        /// <summary>
        /// 菜品估清后查询哪个价钱(有且只有后厨端的估清代码10请处理此属性)
        /// </summary>
        public int DishCookingSaleoutSelectPriceType { get; set; }

        /// <summary>
        /// 下单成功后统一NO单全打印的情况下直接关闭界面，不等待打印和收银售出
        /// </summary>
        public bool ClosePageForOrderNoPrint { get; set; }


        /// <summary>
        /// 打开点菜界面后不过账
        /// </summary>
        public bool NotCrossOrderNotPrintDish { get; set; }

        /// <summary>
        /// 显示称重台状态
        /// </summary>
        public bool ShowWeightTableStatus { get; set; }

        /// <summary>
        /// 快捷开台界面显示游客桌码信息
        /// </summary>
        public bool IsRoomEatSelectShowTableCardNo { get; set; }

        /// <summary>
        /// 快捷开台界面显示游客代签账人信息
        /// </summary>
        public bool IsTableShowPreSettleUser { get; set; }
        public bool EnableSFAIPlugin { get; set; } = false;
        public bool SaleOutDishShowLast { get; set; } = false;


        /// <summary>
        /// 显示快捷方式栏菜品快捷按钮按钮数量，只有当分类栏显示快捷按钮的情况下生效，默认3个
        /// </summary>
        public int TitleShortcutMenuCount { get; set; } = 3;

        /// <summary>
        /// 允许设置用户多少分钟自动结账
        /// </summary>
        public bool EnableAutoSettleAfterPaySomeMinutes { get; set; } = false;
        /// <summary>
        /// 允许设置用户支付成功后多少分钟自动结账
        /// </summary>
        public int AutoSettleAfterPayMinutes { get; set; }


        public bool EnableOpenTableBanquetNum { get; set; }


        /// <summary>
        /// 售出提醒报表字体大小
        /// </summary>
        public int SaleReportFontSize { get; set; } = 1;

        /// <summary>
        /// 会员充值模式
        /// </summary>
        public int MemberRechargeMode { get; set; } = 1;
        /// <summary>
        /// 启用微瞬小程序预下单
        /// </summary>
        public bool EnableWxPreOrderRemind { get; set; } = false;


        /// <summary>
        ///扫码支付异常时是否提示,每日需要提示N次，自动清除不提示这里的时间要存储下来，比较是不是超过了设置的当月时间
        /// </summary>
        public DateTime ScanOnlinePayExceptionRemindNotShowDeadline { get; set; }
        /// <summary>
        /// Starts as an empty list. FixOtherConfig copies only simple values, so this list survives
        /// a load only when the JSON or the XML deserializes as a whole.
        /// </summary>
        public List<int> NoSettleStatDishIds { get; set; } = new List<int>();



        /// <summary>
        /// 构造函数
        /// </summary>
        public DeviceConfig()
        {
            // Kitchen printing starts switched off (type 0), so Printer returns null until a type
            // is chosen. Printer, cash box and customer display serial settings all start at COM1
            // and 9600 baud.
            this.PrintType = 0;
            this.PrintWay = 1;
            this.PrintDriveName = string.Empty;
            this.PrintPort = "COM1";
            this.PrintBaudRate = 9600;

            this.CashBoxType = 0;
            this.CashBoxPort = "COM1";
            this.CashBoxBaudRate = 9600;
            // Takes the value that the public static OPEN_CASHBOX_CMD holds when this object is
            // built.
            this.CashBoxOpenCmd = OPEN_CASHBOX_CMD;

            // The customer display starts disabled (0), and its model name starts empty.
            this.CustDisplayEnable = 0;
            this.CustDisplayModel = string.Empty;
            this.CustDisplayPort = "COM1";
            this.CustDisplayBautRate = 9600;

            // Cash-ticket fonts start at a ratio of 100, and the floor setting starts at 0,
            // meaning none is chosen.
            this.CashTicketFontPercent = 100;
            this.FloorSettingId = 0;

            // Copy counts are set to 1 again here, matching the property initializers, so a
            // default object prints one copy of each of these bills.
            this.CashPrintNum = 1;
            this.SendBillPrintNum = 1;
            this.ReadyPayPrintNum = 1;
            this.TableBillPrintNum = 1;
            // Table bills start out printed locally rather than by the print center.
            this.TableBillForPrintCenter = false;//默认不由打印中心打印台账单
            this.BookOrderPrintNum = 1;
            this.SettlementShiftPrintNum = 1;
            this.DailySummaryPrintNum = 1;
            this.TagBillPrintNum = 1;

            this.StartBlank = 0;
            // By default cash tickets leave two lines at the end and tag prints none, and auto-cut
            // is on. Printer and TagPrinter pass these on as FooterLine and CutPaper.
            this.EndBlank = 2;
            this.EndBlankForTag = 0;
            this.EnableAutoCut = true;

            this.ShiftExchangePrintPaperType = 1;

            this.PrintPayCreditBill = true;
            this.PrintLocalTotalBill = false;
            this.PrintLocalSingleBill = false;

            this.ScreenPixel = "自适应(推荐)";

            this.AutoPopKeyboard = true;

            // Starts with the same virtual-card setting that the CurrentReaderMachine getter falls
            // back to. XmlSerializer and SetCurrentReaderMachine then overlay loaded values onto
            // this object.
            this.CurrentReaderMachine = new ReadCardSettingDTO()
            {
                ReaderName = "电子卡",
                ReaderType = "VirtualCard",
                ReadCardType = ReadCardType.VirtualCard,
                ReaderPort = 0,
                ReaderBaud = 0,
                IsCardSelected = false,
                MagcardMask = "",
                IsDefaultSelected = true,
            };
            // Starts empty. Load seeds default readers whenever the list is still empty after
            // loading, so a loaded configuration normally has at least one reader.
            this.ReaderMachineInfos = new List<ReadCardSettingDTO>();

            // LoginWayType.None is the starting login way. FixOtherConfig only replaces it when a
            // LoginWay element is found.
            this.LoginWay = LoginWayType.None;

            this.DefaultKeyboardType = 1;
            this.SaleOutFormRefeshInterval = 30;
            this.CharacterShiftType = 1;

            // Single-instance mode starts on, and the order delay starts at 400.
            this.OnlySingleApp = true;

            this.OrderDishDelayTime = 400;

            this.RunMode = 1;

            // The table list refresh interval starts at 10, matching the ten seconds named in the
            // property description.
            this.AutoRefreshTableInterval = 10;

            this.IsServiceLoginModel = false;

            this.PrintCheckStatu = true;

            // Created here so that a default object carries a voice reminder configuration instead
            // of null.
            this.VoiceReminderConfig = new VoiceReminderConfig();
            this.TakeoutBillPrintForKitCenter = false;

            // Each member and credit bill starts with format 0, an empty format name and one copy.
            this.MemberAmountExchangeBillFormat = 0;
            this.MemberAmountExchangeBillName = string.Empty;
            this.MemberAmountExchangeBillNum = 1;

            this.MemberCardAdjustScoreBillFormat = 0;
            this.MemberCardAdjustScoreBillName = string.Empty;
            this.MemberCardAdjustScoreBillNum = 1;

            this.MemberCardChangeBillFormat = 0;
            this.MemberCardChangeBillName = string.Empty;
            this.MemberCardChangeBillNum = 1;

            this.MemberCardRechargeBillFormat = 0;
            this.MemberCardRechargeBillName = string.Empty;
            this.MemberCardRechargeBillNum = 1;

            this.MemberCardRepairBillFormat = 0;
            this.MemberCardRepairBillName = string.Empty;
            this.MemberCardRepairBillNum = 1;

            this.MemberCardReturnBillFormat = 0;
            this.MemberCardReturnBillName = string.Empty;
            this.MemberCardReturnBillNum = 1;

            this.CreditPayBillFormat = 0;
            this.CreditPayBillName = string.Empty;
            this.CreditPayBillNum = 1;

            this.MemberCardSendBillFormat = 0;
            this.MemberCardSendBillName = string.Empty;
            this.MemberCardSendBillNum = 1;

            this.MemberDishExchangeBillFormat = 0;
            this.MemberDishExchangeBillName = string.Empty;
            this.MemberDishExchangeBillNum = 1;

            this.MemberCardCardAdjustBalanceBillFormat = 0;
            this.MemberCardCardAdjustBalanceBillName = string.Empty;
            this.MemberCardCardAdjustBalanceBillNum = 1;

            // RFID type and port start as empty text, unlike the other serial ports, which default
            // to COM1.
            this.RfidType = String.Empty;
            this.RfidCom = String.Empty;
        }


        /// <summary>
        /// 修复非关键配置参数 
        /// </summary>
        /// <param name="xmlContent">xml字符串</param>
        /// <param name="config">配置对象</param>
        private static void FixOtherConfig(string xmlContent, DeviceConfig config)
        {
            // Any outer failure is swallowed and leaves config with the values it already had.
            // Such failures include empty or malformed XML text, which LoadXml rejects, or an
            // error in the reader helpers. The caller still gets a usable object.
            try
            {
                // Property names put in this list are skipped by the reflection copy below.
                List<string> lstSpecialNode = new List<string>()
                {
                    
                };

                XmlDocument xml = new XmlDocument();
                xml.LoadXml(xmlContent);
                XmlNode node = null;
                string value = null;

                Type type = config.GetType();
                // GetProperties returns only public properties, so private fields such as the
                // reader backing field are never touched.
                PropertyInfo[] proArrary = type.GetProperties();
                foreach (PropertyInfo pro in proArrary)
                {
                    // Computed or read-only properties such as Printer, TagPrinter and Default
                    // fail this test and are skipped.
                    if (pro.CanRead && pro.CanWrite)
                    {
                        // Only simple values are copied. Lists and nested objects such as
                        // ReaderMachineInfos, VoiceReminderConfig and DoubleScreenConfig keep what
                        // the constructor gave them, except that the reader settings are handled
                        // by the two helpers called after the loop.
                        if (pro.PropertyType.IsValueType || pro.PropertyType == typeof(string) || pro.PropertyType == typeof(DateTime))
                        {
                            //跳过特殊节点
                            if (lstSpecialNode.Exists(p => p == pro.Name))
                            {
                                continue;
                            }

                            // Each property has its own catch, so one value that fails to convert
                            // or to be set does not stop the rest from being copied.
                            try
                            {
                                // The pattern //Name matches the first element with that name at
                                // any depth, not only the direct children of the root.
                                node = xml.SelectSingleNode(string.Format("//{0}", pro.Name));
                                if (node != null)
                                {
                                    value = node.InnerText;
                                    // Booleans are trimmed and lower-cased before comparison, so "
                                    // True " becomes true and any other text, including "1",
                                    // becomes false.
                                    if (pro.PropertyType == typeof(bool))
                                    {
                                        type.InvokeMember(pro.Name, BindingFlags.SetProperty, null, config, new object[] { (value.Trim().ToLower()).Equals("true") });
                                    }
                                    if (pro.PropertyType == typeof(int))
                                    {
                                        // Integer text is trimmed and converted by
                                        // TryConvertUtil.ToInt, with 0 passed as the fallback
                                        // argument.
                                        type.InvokeMember(pro.Name, BindingFlags.SetProperty, null, config, new object[] { TryConvertUtil.ToInt(value.Trim(), 0) });
                                    }
                                    if (pro.PropertyType == typeof(string))
                                    {
                                        // Strings are copied as the element's inner text, without
                                        // trimming, so spaces and line breaks inside the element
                                        // are kept.
                                        type.InvokeMember(pro.Name, BindingFlags.SetProperty, null, config, new object[] { value });
                                    }
                                    if (pro.PropertyType == typeof(decimal))
                                    {
                                        // Decimals go through TryConvertUtil.ToDecimal with
                                        // decimal.Zero as the fallback, so properties such as
                                        // AutoOrderDishWeight can be recovered.
                                        type.InvokeMember(pro.Name, BindingFlags.SetProperty, null, config, new object[] { TryConvertUtil.ToDecimal(value.Trim(), decimal.Zero) });
                                    }
                                    if (pro.PropertyType == typeof(DateTime))
                                    {
                                        // DateTime text is converted by TryConvertUtil.ToDateTime
                                        // without a fallback argument being passed.
                                        type.InvokeMember(pro.Name, BindingFlags.SetProperty, null, config, new object[] { TryConvertUtil.ToDateTime(value.Trim()) });
                                    }

                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                // LoginWay is an enum. It passes the value-type filter, but none of the branches
                // above sets it, so it is read here: the trimmed text is converted with fallback 0
                // and cast to LoginWayType.
                node = xml.SelectSingleNode("//LoginWay");
                if (node != null)
                {
                    value = node.InnerText;
                    config.LoginWay = (LoginWayType)TryConvertUtil.ToInt(value.Trim(), 0);
                }
                // The current reader is filled before the reader list. Both helpers read only from
                // fixed paths under the DeviceConfig root element.
                SetCurrentReaderMachine(config, xml);
                SetReaderMachineInfos(config, xml);

            }
            catch
            {
            }
        }
        /// <summary>
        /// 获取读卡器列表
        /// </summary>
        /// <param name="config"></param>
        /// <param name="xml"></param>
        private static void SetReaderMachineInfos(DeviceConfig config, XmlDocument xml)
        {

            // Reader entries are matched only under /DeviceConfig/ReaderMachineInfos. When none
            // are found the list is left unchanged, and Load later seeds its default reader.
            XmlNodeList nodeList = xml.SelectNodes("/DeviceConfig/ReaderMachineInfos/ReadCardSettingDTO");
            if (nodeList != null && nodeList.Count > 0)
            {
                ReadCardSettingDTO dto = new ReadCardSettingDTO();
                foreach (XmlNode item in nodeList)
                {
                    XmlNode node = null;
                    string value = null;

                    node = item.SelectSingleNode("//CardInitPwd");
                    if (node != null)
                    {
                        value = node.InnerText;
                        dto.CardInitPwd = value;
                    }
                    node = item.SelectSingleNode("//CardOperateSector");
                    if (node != null)
                    {
                        value = node.InnerText;
                        dto.CardOperateSector = TryConvertUtil.ToInt(value.Trim(), 0);
                    }
                    node = item.SelectSingleNode("//EnabledIdBuildCard");
                    if (node != null)
                    {
                        value = node.InnerText;
                        // Booleans in reader entries use the same rule as the main copy: trimmed,
                        // lower-cased text equal to "true", anything else false.
                        dto.EnabledIdBuildCard = (value.Trim().ToLower()).Equals("true");
                    }
                    node = item.SelectSingleNode("//IsCardSelected");
                    if (node != null)
                    {
                        value = node.InnerText;
                        dto.IsCardSelected = (value.Trim().ToLower()).Equals("true");
                    }
                    node = item.SelectSingleNode("//IsDefaultSelected");
                    if (node != null)
                    {
                        value = node.InnerText;
                        dto.IsDefaultSelected = (value.Trim().ToLower()).Equals("true");
                    }
                    node = item.SelectSingleNode("//IsVisualCardSingle");
                    if (node != null)
                    {
                        value = node.InnerText;
                        dto.IsVisualCardSingle = (value.Trim().ToLower()).Equals("true");
                    }
                    node = item.SelectSingleNode("//MagcardMask");
                    if (node != null)
                    {
                        value = node.InnerText;
                        dto.MagcardMask = value;
                    }

                    node = item.SelectSingleNode("//ReadCardType");
                    if (node != null)
                    {
                        value = node.InnerText;
                        // The reader type is stored as a number and cast to ReadCardType. The cast
                        // accepts any integer, including ones that name no member.
                        dto.ReadCardType = (ReadCardType)TryConvertUtil.ToInt(value.Trim(), 0);
                    }

                    node = item.SelectSingleNode("//ReaderBaud");
                    if (node != null)
                    {
                        value = node.InnerText;
                        dto.ReaderBaud = TryConvertUtil.ToInt(value.Trim(), 0);
                    }

                    node = item.SelectSingleNode("//ReaderName");
                    if (node != null)
                    {
                        value = node.InnerText;
                        dto.ReaderName = value;
                    }

                    node = item.SelectSingleNode("//ReaderPort");
                    if (node != null)
                    {
                        value = node.InnerText;
                        dto.ReaderPort = TryConvertUtil.ToInt(value.Trim(), 0);
                    }

                    node = item.SelectSingleNode("//ReaderType");
                    if (node != null)
                    {
                        value = node.InnerText;
                        dto.ReaderType = value;
                    }

                }
                config.ReaderMachineInfos.Add(dto);

            }
        }

        /// <summary>
        /// 获取当前启用的读卡器
        /// </summary>
        /// <param name="config"></param>
        /// <param name="xml"></param>
        private static void SetCurrentReaderMachine(DeviceConfig config, XmlDocument xml)
        {
            // Every value is written into the object returned by CurrentReaderMachine, which the
            // constructor has filled. Values found in the XML overlay the virtual-card defaults,
            // and missing elements leave them unchanged.
            XmlNode node = null;
            string value = null;

            node = xml.SelectSingleNode("/DeviceConfig/CurrentReaderMachine/CardInitPwd");
            if (node != null)
            {
                value = node.InnerText;
                // The card password text is copied unchanged, without trimming.
                config.CurrentReaderMachine.CardInitPwd = value;
            }
            node = xml.SelectSingleNode("/DeviceConfig/CurrentReaderMachine/CardOperateSector");
            if (node != null)
            {
                value = node.InnerText;
                config.CurrentReaderMachine.CardOperateSector = TryConvertUtil.ToInt(value.Trim(), 0);
            }
            node = xml.SelectSingleNode("/DeviceConfig/CurrentReaderMachine/EnabledIdBuildCard");
            if (node != null)
            {
                value = node.InnerText;
                // Text such as " TRUE " gives true; an empty element gives false.
                config.CurrentReaderMachine.EnabledIdBuildCard = (value.Trim().ToLower()).Equals("true");
            }
            node = xml.SelectSingleNode("/DeviceConfig/CurrentReaderMachine/IsCardSelected");
            if (node != null)
            {
                value = node.InnerText;
                config.CurrentReaderMachine.IsCardSelected = (value.Trim().ToLower()).Equals("true");
            }
            node = xml.SelectSingleNode("/DeviceConfig/CurrentReaderMachine/IsDefaultSelected");
            if (node != null)
            {
                value = node.InnerText;
                config.CurrentReaderMachine.IsDefaultSelected = (value.Trim().ToLower()).Equals("true");
            }
            node = xml.SelectSingleNode("/DeviceConfig/CurrentReaderMachine/IsVisualCardSingle");
            if (node != null)
            {
                value = node.InnerText;
                config.CurrentReaderMachine.IsVisualCardSingle = (value.Trim().ToLower()).Equals("true");
            }
            node = xml.SelectSingleNode("/DeviceConfig/CurrentReaderMachine/MagcardMask");
            if (node != null)
            {
                value = node.InnerText;
                config.CurrentReaderMachine.MagcardMask = value;
            }

            node = xml.SelectSingleNode("/DeviceConfig/CurrentReaderMachine/ReadCardType");
            if (node != null)
            {
                value = node.InnerText;
                // The integer text is cast to ReadCardType, with fallback 0 when conversion fails
                // through TryConvertUtil; the cast itself accepts any number.
                config.CurrentReaderMachine.ReadCardType = (ReadCardType)TryConvertUtil.ToInt(value.Trim(), 0);
            }

            node = xml.SelectSingleNode("/DeviceConfig/CurrentReaderMachine/ReaderBaud");
            if (node != null)
            {
                value = node.InnerText;
                // Numeric reader fields use TryConvertUtil.ToInt with fallback 0, so a missing
                // baud rate and an unreadable one end in the same call result.
                config.CurrentReaderMachine.ReaderBaud = TryConvertUtil.ToInt(value.Trim(), 0);
            }

            node = xml.SelectSingleNode("/DeviceConfig/CurrentReaderMachine/ReaderName");
            if (node != null)
            {
                value = node.InnerText;
                config.CurrentReaderMachine.ReaderName = value;
            }

            node = xml.SelectSingleNode("/DeviceConfig/CurrentReaderMachine/ReaderPort");
            if (node != null)
            {
                value = node.InnerText;
                config.CurrentReaderMachine.ReaderPort = TryConvertUtil.ToInt(value.Trim(), 0);
            }

            node = xml.SelectSingleNode("/DeviceConfig/CurrentReaderMachine/ReaderType");
            if (node != null)
            {
                value = node.InnerText;
                config.CurrentReaderMachine.ReaderType = value;
            }
        }


        /// <summary>
        /// Optional hook for the rescue path in Load. It receives the raw XML text and the default
        /// object being filled, and it runs before FixOtherConfig. For any property that
        /// FixOtherConfig also finds in the XML, FixOtherConfig's value replaces the hook's.
        /// </summary>
        static Action<string, DeviceConfig> FixPrintFormat;
        public static void SetFixPrintFormat(Action<string, DeviceConfig> act)
        {
            // Only the first non-null registration is kept, and later calls are ignored. It must
            // be registered before Default is first read or Reload runs, because Load is the only
            // place that calls it.
            if (FixPrintFormat == null)
            {
                FixPrintFormat = act;
            }
        }

        /// <summary>
        /// Factory used only on the missing-XML path, when no JSON object was loaded. Its result
        /// replaces the constructor-built object entirely.
        /// </summary>
        static Func<DeviceConfig> InitDeviceConfigEvent;
        public static void SetInitDeviceConfigEvent(Func<DeviceConfig> func)
        {
            // First non-null registration wins, as with SetFixPrintFormat. Registering after the
            // first Load has no effect on the cached Default until Reload.
            if (InitDeviceConfigEvent == null)
            {
                InitDeviceConfigEvent = func;
            }
        }

        /// <summary>
        /// 从配置文件加载
        /// </summary>
        /// <returns></returns>
        private static DeviceConfig Load(string configPath = "")
        {
            // 配置文件路径
            string path = configPath;
            // An empty or blank argument means the default XML location. The default JSON file is
            // consulted only when no path was passed.
            if (string.IsNullOrWhiteSpace(path))
            {
                // Resolving the default path also creates the Data folder if it does not exist.
                path = GetConfigFilePath();
            }
            // The JSON path is always resolved, but it is read only when configPath was blank.
            string configJsonFile = GetJsonConfigFilePath();
            string xmlContent = string.Empty;
            DeviceConfig cfg = null;

            // There is no XML at the resolved path. The code tries JSON for the default location
            // only, or else builds defaults, and this branch returns without reading any XML.
            if (!File.Exists(path))
            {
                // For an explicit configPath that does not exist, the JSON fallback is skipped and
                // defaults are returned.
                if (string.IsNullOrWhiteSpace(configPath) && File.Exists(configJsonFile))
                {
                    try
                    {
                        // The JSON is read as UTF-8, the same encoding Save writes with.
                        string configJson = File.ReadAllText(configJsonFile, System.Text.Encoding.UTF8);
                        cfg = SerializerUtil.DeserializeWithJSON<DeviceConfig>(configJson);
                        if (cfg != null)
                        {
                            //将json的内容保存到XML文件中去
                            //代码兼容20210612的版本（未来xml文件不会使用的）
                            try
                            {
                                // The object read from JSON is also written to the XML path, so
                                // both files exist afterwards. A write failure is only logged, and
                                // the JSON object is still returned.
                                using (FileStream fs = new FileStream(path, FileMode.Create))
                                {
                                    using (StreamWriter writer = new StreamWriter(fs))
                                    {
                                        // FromTypes with a single type yields an array whose first
                                        // entry serializes DeviceConfig. Save and the XML read
                                        // below use the same call.
                                        XmlSerializer serializer = XmlSerializer.FromTypes(new[] { typeof(DeviceConfig) })[0];
                                        serializer.Serialize(writer, cfg);
                                        writer.Flush();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("保存本机配置参数发生异常", ex);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A JSON read or parse failure is only logged; cfg stays null, and
                        // defaults are built below.
                        LogUtil.Error("读取DeviceConfigJson文件异常", ex);
                    }
                }

                // Reached when the JSON file is missing, cannot be read or gives null, and always
                // for an explicit configPath that does not exist.
                if (cfg == null)
                {
                    cfg = new DeviceConfig();
                    if (InitDeviceConfigEvent != null)
                    {
                        // When a factory is registered, its object is used instead of the
                        // constructor-built one, along with whatever reader list the factory gave
                        // it.
                        cfg = InitDeviceConfigEvent();
                    }
                }

                // 增加默认读卡器配置
                if (cfg.ReaderMachineInfos.Count <= 0)
                {
                    cfg.ReaderMachineInfos.Add(new ReadCardSettingDTO()
                    {
                        ReaderName = "明泰URF-R330",
                        ReaderType = "URF-R330",
                        ReadCardType = ReadCardType.IC,
                        ReaderPort = 0,
                        ReaderBaud = 9600,
                        IsCardSelected = true,
                        MagcardMask = "11111",
                        IsDefaultSelected = true,
                    });
                    cfg.ReaderMachineInfos.Add(new ReadCardSettingDTO()
                    {
                        ReaderName = "电子卡",
                        ReaderType = "VirtualCard",
                        ReadCardType = ReadCardType.VirtualCard,
                        ReaderPort = 0,
                        ReaderBaud = 0,
                        IsCardSelected = true,
                        MagcardMask = "",
                        IsDefaultSelected = false,
                    });


                }

                return cfg;
            }

            // The XML file exists here, but for the default path JSON still wins: when it loads, it
            // is returned at once without the reader-list defaults that are applied further down.
            if (string.IsNullOrWhiteSpace(configPath) && File.Exists(configJsonFile))
            {
                // The XML file exists, but for the default location the JSON file still takes
                // priority. When it loads, it is returned at once, and the XML file is not read at
                // all.
                try
                {
                    string configJson = File.ReadAllText(configJsonFile, System.Text.Encoding.UTF8);
                    cfg = SerializerUtil.DeserializeWithJSON<DeviceConfig>(configJson);
                    // A null JSON result or a read error falls through to the XML file below
                    // instead of returning.
                    if (cfg != null)
                    {
                        return cfg;
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("读取DeviceConfig文件异常", ex);
                }
            }

            //读取XML文件内容，并且反序列化文件
            try
            {
                // The raw text is kept only for the rescue step below. A read failure leaves it
                // empty, and FixOtherConfig then cannot parse it and keeps the defaults.
                xmlContent = File.ReadAllText(path);
            }
            catch
            {

            }

            //为了兼容以前的配置文件有DoubleScreenSwitch属性，这个属性int类型，现在转成bool类型反序列化会报错，引用新建文件
            try
            {
                // An exception from opening the file or from a value that no longer fits its
                // property is only logged, and cfg stays null for the rescue step.
                XmlSerializer xs = XmlSerializer.FromTypes(new[] { typeof(DeviceConfig) }).FirstOrDefault();
                using (StreamReader sr = new StreamReader(path))
                {
                    cfg = (xs.Deserialize(sr) as DeviceConfig);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("加载本机配置文件失败", ex);
            }

            // Rescue path: start from constructor defaults and copy in whatever single elements
            // can still be read. The print-format hook runs first, then the reflection copy.
            if (cfg == null)
            {
                cfg = new DeviceConfig();

                //修复note中的打印格式字符串
                if (FixPrintFormat != null)
                {
                    FixPrintFormat(xmlContent, cfg);
                }
                //修复非关键配置项
                FixOtherConfig(xmlContent, cfg);
            }

            // 增加默认读卡器配置
            if (cfg.ReaderMachineInfos.Count <= 0)
            {
                // Unlike the missing-XML path, only the IC reader is seeded here. This happens
                // only when deserialization or the rescue step left the list empty.
                cfg.ReaderMachineInfos.Add(new ReadCardSettingDTO()
                {
                    ReaderName = "明泰URF-R330",
                    ReaderType = "URF-R330",
                    ReadCardType = ReadCardType.IC,
                    ReaderPort = 0,
                    ReaderBaud = 9600,
                    IsCardSelected = true,
                    MagcardMask = "11111",
                    IsDefaultSelected = true,
                });
            }

            return cfg;
        }

        /// <summary>
        /// Public lock taken by Save, so that two saves in this process do not interleave their
        /// writes to the two files.
        /// </summary>
        public static object _saveLockObject = new object();

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="config">设备配置数据</param>
        public static void Save(DeviceConfig config)
        {
            // 配置文件路径
            string path = GetConfigFilePath();
            // Save always writes to the default locations, whatever path the object was loaded
            // from. It does not replace Default, so the shared instance sees the saved values only
            // if it is the object passed in or after Reload.
            string configJsonFile = GetJsonConfigFilePath();
            lock (_saveLockObject)
            {
                try
                {
                    // JSON is written first, and it is the file that Load prefers for the default
                    // location. A failure is only logged and the XML is still written, so the two
                    // files can then hold different values.
                    File.WriteAllText(configJsonFile, JsonConvert.SerializeObject(config), System.Text.Encoding.UTF8);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("保存本机配置参数发生异常", ex);
                }

                try
                {
                    // FileMode.Create replaces any existing XML file at the default path.
                    using (FileStream fs = new FileStream(path, FileMode.Create))
                    {
                        using (StreamWriter writer = new StreamWriter(fs))
                        {
                            XmlSerializer serializer = XmlSerializer.FromTypes(new[] { typeof(DeviceConfig) })[0];
                            serializer.Serialize(writer, config);
                            writer.Flush();
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("保存本机配置参数发生异常", ex);
                }
            }
        }
        /// <summary>
        /// 获取配置文件路径
        /// </summary>
        /// <returns></returns>
        private static string GetConfigFilePath()
        {
            // Both files live in the Data folder under the application base directory. The folder
            // is created on first use, so the writes and existence checks never meet a missing
            // directory.
            string dir = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return System.IO.Path.Combine(dir, SETTING_FILE_NAME);
        }

        private const string SETTING_FILE_NAME = "Device.config";
        private const string SETTING_FILE_DIR = "Data";
        /// <summary>
        /// Public and changeable. The constructor copies its current value into CashBoxOpenCmd, so
        /// a later change affects only objects built afterwards, not ones already loaded.
        /// </summary>
        public static string OPEN_CASHBOX_CMD = "27,112,0,60,225";

        private const string SETTING_JSON_FILE_NAME = "Device.config.json";

        private static string GetJsonConfigFilePath()
        {
            // Same folder rule as GetConfigFilePath, so the JSON and XML files always sit side by
            // side.
            string dir = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return System.IO.Path.Combine(dir, SETTING_JSON_FILE_NAME);
        }

        /// <summary>
        /// 重新加载
        /// </summary>
        public void Reload()
        {
            // Although this is an instance method, it replaces the shared Default instance no
            // matter which object it is called on. Code that still holds the previous Default
            // keeps the old object, and this assignment takes no lock.
            _instanse = DeviceConfig.Load();
        }

        /// <summary>
        /// 从配置文件加载
        /// </summary>
        /// <returns></returns>
        public static DeviceConfig LoadFromConfig(string configPath)
        {
            // Only the given XML file is read; the default JSON file is not consulted. The result
            // is not stored in Default.
            return DeviceConfig.Load(configPath);
        }

        /// <summary>
        /// These copy counts start at 1 through their initializers. The constructor does not set
        /// them again, so XML or JSON values decide them after loading.
        /// </summary>
        public int DepositNum { get; set; } = 1;
        public int PreOrderDishPrintNum { get; set; } = 1;
        public int InvoicePrintNum { get; set; } = 1;
        public int OpenTablePrintNum { get; set; } = 1;
        public int HuangOrderNum { get; set; } = 1;
        public int WineStoreFetchNum { get; set; } = 1;
        public int WineStoreSaveNum { get; set; } = 1;
        public int TagBillPrintNum { get; set; } = 1;

        public int MemberCardSendBillNum { get; set; } = 1;
        public int MemberCardRechargeBillNum { get; set; } = 1;
        public int MemberCardAdjustScoreBillNum { get; set; } = 1;
        public int MemberDishExchangeBillNum { get; set; } = 1;
        public int MemberAmountExchangeBillNum { get; set; } = 1;
        public int MemberCardRepairBillNum { get; set; } = 1;
        public int MemberCardChangeBillNum { get; set; } = 1;
        public int MemberCardReturnBillNum { get; set; } = 1;
        public int CreditPayBillNum { get; set; } = 1;
        public int MemberCardCardAdjustBalanceBillNum { get; set; } = 1;
        /// <summary>
        /// CashPrintNum is also set to 1 again in the constructor. RePrintCashPrintNum below has
        /// only its initializer.
        /// </summary>
        public int CashPrintNum { get; set; } = 1;
        /// <summary>
        /// 重印结账单的份数
        /// </summary>
        public int RePrintCashPrintNum { get; set; } = 1;
        public int SendBillPrintNum { get; set; } = 1;
        public int ReadyPayPrintNum { get; set; } = 1;
        public int TableBillPrintNum { get; set; } = 1;
        public int BookOrderPrintNum { get; set; } = 1;
        public int SettlementShiftPrintNum { get; set; } = 1;
        public int DailySummaryPrintNum { get; set; } = 1;


        /// <summary>
        /// LDT磁卡串口
        /// </summary>
        public string LDTComPort { get; set; } = "COM1";

        /// <summary>
        /// LDT磁卡波特率
        /// </summary>
        public string LDTBaudRate { get; set; } = "9600";

        /// <summary>
        /// 手动操作做法时是否自动选择菜品状态（point针对点过的菜品 jump针对跳过操作的菜品）
        /// 1.未操作的菜品自动添加选中的操作至末尾 2.applyToAll (point)针对点过的菜品跳过的菜品均添加至末尾 applytoPoint3.针对点过的菜品 4.针对跳过的菜品
        /// </summary>
        public int DCBEnabledDishStatus { get; set; } = 1;

        /// <summary>
        /// 移动餐桌里菜品是否需要移除
        /// </summary>
        public int DCBHideTempDish { get; set; } = 0;

        /// <summary>
        /// 消费机蓝牙串口设置
        /// </summary>
        public int RfidBaudRate { get; set; }
        /// <summary>
        /// Set to empty text in the constructor, unlike the COM1 default of the other serial ports.
        /// A loaded string value replaces it.
        /// </summary>
        public string RfidCom { get; set; }


        /// <summary>
        /// 台位的展示方式 1 图片方式 2 文字方式 3 横向列表样式
        /// </summary>
        public int DCBPrintBillType { get; set; }

        /// <summary>
        /// Rfid通信指令类型 日本松田BF-PC92
        /// </summary>
        public string RfidType { get; set; }

        /// <summary>
        /// 是否设置键盘高度
        /// </summary>
        public bool IsSetKeyboardSize { get; set; }
        /// <summary>
        /// 设置键盘宽度
        /// </summary>
        public int KeyboardWidth { get; set; }
        /// <summary>
        /// 设置键盘高度
        /// </summary>
        public int KeyboardHeight { get; set; }


        /// <summary>
        /// 桌台列表大小类型 1 大 2 中 3 小
        /// </summary>
        public int TableListSizeType { get; set; } = 2;

        /// <summary>
        /// 历史通知显示方式 0不显示 1显示
        /// </summary>
        public int ReserveShowMode { get; set; } = 1;

        /// <summary>
        /// 点菜单界面列表大小类型 1 大 2 中 3 小
        /// </summary>
        public int OrderDishListSizeType { get; set; } = 2;

        /// <summary>
        /// 打印机字体
        /// </summary>
        public string PrintDriveFont { get; set; } = "黑体";

        /// <summary>
        /// 标签打印机字体
        /// </summary>
        public string TagPrintDriveFont { get; set; } = "黑体";

        /// <summary>
        /// 主页面桌牌设置
        /// </summary>
        public DoubleScreenConfig DoubleScreenConfig { get; set; } = new DoubleScreenConfig();

        /// <summary>
        /// 外卖桌台占用逻辑2.0 是否使用可营业台
        /// </summary>
        public TableTakeupDishConfig TableTakeupDishConfig { get; set; } = new TableTakeupDishConfig();


    }
}
