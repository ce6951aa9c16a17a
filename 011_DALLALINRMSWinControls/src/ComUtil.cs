/*
 * Static helpers for a Windows Forms front end. Most of the code drives a card reader: public
 * read, write and reset calls fill the default reader's settings from configuration and pass them
 * to private ReadCard or WriteCard. Under one lock, these rebuild a shared reader object through
 * CreateReadCardInstance and call it with a table of card passwords keyed by password id. Written
 * data is encoded by OnDataEncoderBody and read data is decoded with the matching password's data
 * key. The rest covers visual-card status dialogs, a printable card layout, printer listing,
 * amount limits, key names, combo box selection, connection-string dialogs and a click-interval
 * check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.Member;
using DALLALIN.RMS.DTO.Member.Enums;
using DALLALIN.RMS.Services;
using System.Drawing.Printing;
using DALLALIN.RMS.Infrastructure.Print;
using System.Reflection;
using DALLALIN.RMS.WinControls.BM;
using DALLALIN.RMS.WinControls.POS.Forms;
using DALLALIN.RMS.Infrastructure;
using Garlavex.Framework.Common;
namespace DALLALIN.RMS.WinControls
{
    public class ComUtil
    {
        /// <summary>
        /// 最大输入金额
        /// </summary>
        public const decimal MaxAmount = 999999999.99m;

        /// <summary>
        /// 读卡器操作对象
        /// </summary>
        private static ReadCardBase _readCardBase = null;

        /// <summary>
        /// 提供锁
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// Status dialog used when IsPOSRun is false. It is created once and then shown and hidden
        /// again for each status change.
        /// </summary>
        private static InformationMsg _dlgTCP = new InformationMsg();
        /// <summary>
        /// Status dialog used when IsPOSRun is true. A new one is created for each modal status and
        /// disposed when ShowDialog returns, so a later hide reaches only the latest instance.
        /// </summary>
        private static InformationPOSMsg _dlgPOSTCP = null;
        /// <summary>
        /// POS是否已经启动
        /// </summary>
        public static bool IsPOSRun = false;

        /// <summary>
        /// CreateReadCardInstance checks this: RunMode.Quick rejects the Star-TCP450 visual-card
        /// reader.
        /// </summary>
        public static RunMode CurrentRunMode = RunMode.Normal;


        #region 读写卡

        /// <summary>
        /// 系统密码信息
        /// </summary>
        private static List<SystemPasswordInfo> _lstSystemPassword = new List<SystemPasswordInfo>();

        public static string DefaultPrinter { get { return fPrintDocument.PrinterSettings.PrinterName; } }
        /// <summary>
        /// Used only to learn the name of the system's default printer through its PrinterSettings.
        /// </summary>
        private static PrintDocument fPrintDocument = new PrintDocument();

        public static List<string> GetLocalPrinters()
        {
            // The default printer comes first, followed by every installed printer not already in
            // the list. If reading the drivers throws, the error is logged and the names collected
            // so far are returned.
            List<string> list = new List<string>();
            try
            {

                list.Add(DefaultPrinter);
                foreach (String str in PrinterSettings.InstalledPrinters)
                {
                    if (!list.Contains(str)) list.Add(str);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("打印机驱动读取异常：" + ex.Message, ex);
            }
            return list;
        }

        public static void VerifyAmount<T>(T amount)
        {
            // Any input type is accepted and converted to decimal first. The valid range is 0 to
            // MaxAmount inclusive: for example, -0.01 and 1000000000 both throw BusinessException,
            // while 0 and 999999999.99 pass.
            decimal temp = TryConvertUtil.ToDecimal(amount);
            if (temp < 0.00M)
            {
                throw new BusinessException("当前金额不允许输入负数！");
            }
            if (temp > MaxAmount)
            {
                throw new BusinessException(string.Format("最大金额输入不允许大于{0}！", MaxAmount));
            }
        }

        /// <summary>
        /// 获取系统密码信息
        /// </summary>
        /// <returns></returns>
        public static List<SystemPasswordInfo> GetSystemPasswordInfos()
        {
            // Queries the service only while the cache is empty. Once a non-empty list is stored,
            // later calls return that same list.
            if (_lstSystemPassword.Count <= 0)
            {
                _lstSystemPassword = SystemService.Instance.FindSystemPasswordInfos();
            }
            return _lstSystemPassword;
        }

        /// <summary>
        /// 获取当前使用的读卡器设备
        /// </summary>
        /// <returns></returns>
        public static ReadCardSettingDTO GetCurrentReaderMachine()
        {
            // Picks the first configured reader with IsDefaultSelected set. Throws
            // MessageException if there is none, so callers never get null.
            var machine = DeviceConfig.Default.ReaderMachineInfos.Find(d => d.IsDefaultSelected);
            if( machine == null)
            {
                throw new MessageException("未找到默认读卡器！");
            }
            return machine;
        }
        /// <summary>
        /// 创建读卡操作实例
        /// </summary>
        /// <param name="machine">读卡器实例</param>
        /// <returns></returns>
        public static Dictionary<int, string> CreateReadCardInstance(ReadCardSettingDTO machine, bool isResetPwd = false)
        {  //初始化默认密码列表
            // Before returning the password table, it sets _readCardBase by reader model.
            // URF-R330, RF-EYE-U010 and MRF-35 get ICCardUtil, URD-R310 gets ICTouchCardUtil, and
            // Star-TCP450 gets VisualCardUtil. Any other model leaves the existing reader object
            // as it is.
            if (machine.ReadCardType == 0)
            {
                throw new MessageException("卡介质不能为空");
            }
            if (machine.ReadCardType == ReadCardType.Contact)
            {
                if (machine.ReaderType == "URF-R330" || machine.ReaderType == "RF-EYE-U010" || machine.ReaderType == "MRF-35")
                {
                    //接触卡读卡器
                    if (_readCardBase != null)
                        _readCardBase.Close();
                    // Each contact reader build closes the previous reader object first. Contact
                    // readers are therefore rebuilt on every call, whatever isResetPwd says.
                    _readCardBase = new ICCardUtil(false);
                    _readCardBase.ReadCardParam = new ReadCardParam()
                    {
                        Baud = 9600,
                        Port = (short)machine.ReaderPort,
                        InitPwd = machine.CardInitPwd,
                        OperateSector = (short)machine.CardOperateSector,
                    };
                }
                else if (machine.ReaderType == "URD-R310")
                {
                    //接触卡读卡器
                    if (_readCardBase != null)
                        _readCardBase.Close();
                    _readCardBase = new ICTouchCardUtil(false);
                    _readCardBase.ReadCardParam = new ReadCardParam()
                    {
                        Baud = 9600,
                        Port = (short)machine.ReaderPort,
                        InitPwd = machine.CardInitPwd,
                        OperateSector = (short)machine.CardOperateSector,
                    };
                }

            }
            else if (machine.ReaderType == "Star-TCP450")
            {
                if (CurrentRunMode == RunMode.Quick)
                {
                    throw new MessageException("快餐模式不允许使用可视卡！");
                }
                if (!isResetPwd)
                {
                    // A new visual-card reader is always created here. The old one is closed first
                    // only when IsVisualCardSingle is true, which is the case for the
                    // single-operation calls.
                    if (_readCardBase != null && machine.IsVisualCardSingle)
                        _readCardBase.Close();
                    // The visual-card reader reports status codes through OnTCPStatusRecviceBody,
                    // which shows or hides the prompt dialogs.
                    _readCardBase = new VisualCardUtil();
                    _readCardBase.ReadCardParam = new ReadCardParam()
                    {
                        Baud = 9600,
                        Port = (short)machine.ReaderPort,
                        InitPwd = machine.CardInitPwd,
                    };
                    (_readCardBase as VisualCardUtil).OnTCPStatusRecviceBody = OnTCPStatusRecviceBody;

                }
                else
                {
                    // During a password reset, an existing reader object is kept as it is and a
                    // new one is built only if none exists yet.
                    if (_readCardBase == null)
                    {
                        _readCardBase = new VisualCardUtil();
                        _readCardBase.ReadCardParam = new ReadCardParam()
                        {
                            Baud = 9600,
                            Port = (short)machine.ReaderPort,
                            InitPwd = machine.CardInitPwd,
                        };
                        (_readCardBase as VisualCardUtil).OnTCPStatusRecviceBody = OnTCPStatusRecviceBody;
                    }
                }
            }
            // Maps SystemPasswordId to card password. If two entries share an id, the later one
            // wins. When IsFromRomRead is set the table is left empty.
            Dictionary<int, string> _readCardPwd = new Dictionary<int, string>();
            if (!machine.IsFromRomRead)
            {
                foreach (SystemPasswordInfo pwd in machine.SystemPasswordInfos)
                {
                    _readCardPwd[pwd.SystemPasswordId] = pwd.CardPassword;
                }
            }
            return _readCardPwd;
        }


        /// <summary>
        /// 检查卡状态是否正常
        /// </summary>
        /// <param name="memberNumber">会员卡号</param>
        /// <returns>是否</returns>
        public static bool CheckICCardStatus(String memberNumber)
        {
            // Only contact readers are checked. For other readers the method returns true without
            // reading. A read passes single=false, so a visual-card reader is not closed before it
            // is replaced.
            if (GetCurrentReaderMachine().ReadCardType == ReadCardType.Contact)
            {
                string cardNumber = string.Empty;
                ReadICCard(ref cardNumber, false);
                if (cardNumber != memberNumber)
                {
                    throw new MessageException("设备获得的卡号与当前卡号不一致！");
                }
            }
            return true;
        }



        /// <summary>
        /// 读卡（使用当前选中的读卡器）
        /// </summary>
        /// <param name="data">返回读取的数据</param>
        /// <param name="single"></param>
        /// <returns>正常</returns>
        public static bool ReadICCard(ref String data, bool single = true)
        {
            // Loads per-call settings onto the default reader object: the init password and sector
            // from ConfigUtil, the cached password list, and the id-based card-building flag. The
            // read then goes to the overload below.
            var machine = GetCurrentReaderMachine();
            machine.ReadCardType = machine.ReadCardType;
            machine.IsVisualCardSingle = single;
            machine.CardInitPwd = ConfigUtil.CardInitPwd;
            machine.CardOperateSector = ConfigUtil.CardOperateSector;
            machine.SystemPasswordInfos = GetSystemPasswordInfos();
            machine.EnabledIdBuildCard = ConfigUtil.EnabledIdBuildCard;

            return ReadICCard(machine, ref data);
        }
        /// <summary>
        /// 读卡（指定读卡器）
        /// </summary>
        /// <param name="machine">读卡器</param>
        /// <param name="data">返回读取的数据</param>
        /// <returns>正常？</returns>
        public static bool ReadICCard(ReadCardSettingDTO machine, ref String data)
        {
            try
            {
                // Reads the BlankSector area. On success, data holds the decoded text, or the chip
                // id when the read falls back to the id.
                return ReadCard(machine, ref data, CardDataType.BlankSector);
            }
            catch (MessageException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 读取IC卡金额
        /// </summary>
        /// <param name="machine">读卡器</param>
        /// <param name="money">返回金额</param>
        /// <param name="presentMoney">返回赠送金额</param>
        /// <returns>正常？</returns>
        public static bool ReadICMoney(ReadCardSettingDTO machine, ref decimal money, ref decimal presentMoney)
        {
            string data = "";
            // Both reads share the same reader and the same data variable. A 'D' in the card text
            // stands for the decimal point, so "12D50" becomes 12.50. If the first read succeeds
            // and the second fails, money is already set, presentMoney is unchanged, and false is
            // returned.
            bool result = ReadCard(machine, ref data, CardDataType.Money);
            if (result)
            {
                money = TryConvertUtil.ToDecimal(data.Replace("D", "."));
                result = ReadCard(machine, ref data, CardDataType.PresentMoney);
                if (result)
                {
                    presentMoney = TryConvertUtil.ToDecimal(data.Replace("D", "."));
                }
            }
            return result;
        }

        /// <summary>
        /// 读取IC卡信息
        /// </summary>
        /// <param name="machine"></param>
        /// <param name="data"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private static bool ReadCard(ReadCardSettingDTO machine, ref String data, CardDataType dataType)
        {
            if (machine == null)
            {
                throw new MessageException("当前读卡器不存在，请重新选择读卡器!");
            }
            // With no card medium configured, the method returns true and leaves data untouched.
            if (machine.ReadCardType == ReadCardType.None)
            {
                return true;
            }
            int systemPasswordId = 0;
            Dictionary<int, string> _readCardPwd = new Dictionary<int, string>();
            try
            {
                lock (locker)
                {
                    // Building the reader and reading the card happen under one lock. The value
                    // returned by the reader's ReadCard is the id of the password that opened the
                    // card, and 0 means none did.
                    _readCardPwd = CreateReadCardInstance(machine);

                    if (_readCardBase.ReadCardDiviceType == ReadCardDiviceType.DeviceType_Contact ||
                        _readCardBase.ReadCardDiviceType == ReadCardDiviceType.DeviceType_NonContact ||
                        _readCardBase.ReadCardDiviceType == ReadCardDiviceType.DeviceType_Star)
                    {
                        systemPasswordId = _readCardBase.ReadCard(ref data, _readCardPwd, dataType);
                    }
                }
                // Returns false when the id matches no password, or when the matching card
                // password is still the configured init password.
                var pwdModel = machine.SystemPasswordInfos.Find(d => d.SystemPasswordId == systemPasswordId);
                if (pwdModel == null || pwdModel.CardPassword == ConfigUtil.CardInitPwd)
                {
                    return false;
                }
                // Decodes data in place with the matched password's data key. It then removes
                // every 'F' character, which strips the 'F' padding that OnDataEncoderBody adds
                // before encoding.
                SecurityUtil.MathHexDecoder(ref data, pwdModel.DataPassword);
                data = data.Replace("F", string.Empty);
                // For contact cards with EncodeType 2, the VCard area must decode to the same
                // marker text that WriteICCard writes. Anything else is rejected as foreign data.
                if (_readCardBase.ReadCardDiviceType == ReadCardDiviceType.DeviceType_Contact && pwdModel.EncodeType == 2 && dataType == CardDataType.VCard && !data.Equals("504457"))
                {
                    throw new MessageException("卡数据不是本系统数据!");
                }
                // If a contact card's BlankSector was opened by a password other than the first
                // key in the table, the decoded data is written back through WriteICCard. This
                // happens after the lock is released, and WriteCard takes the lock again.
                if (_readCardBase.ReadCardDiviceType == ReadCardDiviceType.DeviceType_Contact && dataType == CardDataType.BlankSector && systemPasswordId != _readCardPwd.Keys.FirstOrDefault())
                {
                    WriteICCard(machine, data);
                }
                return systemPasswordId > 0;
            }
            catch
            {
                // Any failure in the read closes the reader. A failure after a password opened the
                // card is passed on to the caller. Otherwise, for contact and non-contact readers
                // it then falls back to the chip's id and returns it as the data with success. A
                // Star reader falls through and returns false because systemPasswordId is still 0.
                if (systemPasswordId > 0)
                {
                    _readCardBase.Close();
                    throw;
                }
                try
                {
                    _readCardBase.Close();
                    if (_readCardBase.ReadCardDiviceType == ReadCardDiviceType.DeviceType_Contact || _readCardBase.ReadCardDiviceType == ReadCardDiviceType.DeviceType_NonContact)
                    {
                        ulong cardId = 0;
                        _readCardBase.ReadCardId(ref cardId);
                        data = cardId.ToString();
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    _readCardBase.Close();
                    throw ex;
                }
            }
            // Reached only when the catch block neither returns nor throws, for example after a
            // Star reader fails before any password matched. In that case it yields false.
            return systemPasswordId > 0;
        }

        /// <summary>
        /// 写卡（使用当前选中的读卡器）
        /// </summary>
        /// <param name="data">写入的数据</param>
        /// <returns>正常</returns>
        public static bool WriteICCard(String data)
        {
            // Fills the default reader's settings the same way as the single-read ReadICCard, then
            // writes through the overload that takes a machine.
            var machine = GetCurrentReaderMachine();

            machine.ReadCardType = machine.ReadCardType;
            machine.IsVisualCardSingle = true;
            machine.CardInitPwd = ConfigUtil.CardInitPwd;
            machine.CardOperateSector = ConfigUtil.CardOperateSector;
            machine.SystemPasswordInfos = GetSystemPasswordInfos();
            machine.EnabledIdBuildCard = ConfigUtil.EnabledIdBuildCard;
            return WriteICCard(machine, data);
        }

        /// <summary>
        /// 写卡（指定读卡器）
        /// </summary>
        /// <param name="machine">读卡器</param>
        /// <param name="data">写入的数据</param>
        /// <returns>正常？</returns>
        public static bool WriteICCard(ReadCardSettingDTO machine, String data)
        {
            try
            {
                // The marker must be written first. The data goes into the BlankSector area only
                // if the marker write reports success, and the result of the last write performed
                // is returned.
                bool result = WriteCard(machine, "504457", CardDataType.VCard); //写入标识数据，作为标识会员卡
                if (result)
                {
                    result = WriteCard(machine, data, CardDataType.BlankSector);
                }

                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 写入金额
        /// </summary>
        /// <param name="money">金额</param>
        /// <param name="presentMoney">赠送金额</param>
        /// <returns>正常？</returns>
        [Obsolete("金额变动暂不支持写金额，由于金额没有后续的作用")]
        public static bool WriteICMoney(decimal money, decimal presentMoney)
        {
            return true;
        }



        /// <summary>
        /// 写卡
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="dataType">数据类型</param>
        /// <returns>正常</returns>
        private static bool WriteCard(ReadCardSettingDTO machine, String data, CardDataType dataType)
        {
            // With no card medium configured, a write reports success without touching any device.
            if (machine.ReadCardType == ReadCardType.None)
            {
                return true;
            }
            int systemPasswordId = 0;
            lock (locker)
            {
                var _readCardPwd = CreateReadCardInstance(machine);
                if (_readCardBase == null)
                {
                    throw new Exception("制卡失败");
                }
                // With id-based card building enabled, contact and non-contact readers write
                // nothing and just report whether the chip id could be read. A Star reader in this
                // mode skips both branches and returns false.
                if (machine.EnabledIdBuildCard)
                {
                    if (_readCardBase.ReadCardDiviceType == ReadCardDiviceType.DeviceType_Contact || _readCardBase.ReadCardDiviceType == ReadCardDiviceType.DeviceType_NonContact)
                    {
                        ulong cardId = 0;
                        return _readCardBase.ReadCardId(ref cardId);
                    }
                }
                else if (_readCardBase.ReadCardDiviceType == ReadCardDiviceType.DeviceType_Contact ||
                    _readCardBase.ReadCardDiviceType == ReadCardDiviceType.DeviceType_NonContact ||
                    _readCardBase.ReadCardDiviceType == ReadCardDiviceType.DeviceType_Star)
                {
                    // The reader gets OnDataEncoderBody as a callback and the password list as its
                    // context, so each block is encoded with the data key of the password it is
                    // written under. A positive returned id means success.
                    systemPasswordId = _readCardBase.WriteCard(data, _readCardPwd, OnDataEncoderBody, machine.SystemPasswordInfos, dataType);
                }

            }
            return systemPasswordId > 0;
        }

        /// <summary>
        /// Callback for the reader's WriteCard, where context must be the
        /// List&lt;SystemPasswordInfo&gt; passed in. An unknown password id returns the data
        /// unencoded. Otherwise data shorter than 32 characters, such as "12345", is brought to 32
        /// with 'F' through PadBLeft and then hex-encoded with the data key.
        /// </summary>
        public static string OnDataEncoderBody(string data, int systemPasswordId, object context)
        {
            var pwdModel = ((List<SystemPasswordInfo>)context).Find(d => d.SystemPasswordId == systemPasswordId);

            if (pwdModel == null)
            {
                return data;
            }
            if (data.Length < 32)
            {
                data = data.PadBLeft(32, 'F');
            }
            SecurityUtil.MathHexEncoder(ref data, pwdModel.DataPassword);
            return data;
        }
        /// <summary>
        /// TCP状态事件
        /// </summary>
        /// <param name="param"></param>
        public static void OnTCPStatusRecviceBody(Object param, bool useThread)
        {
            // With useThread, the handling is queued on the thread pool, so the reader's own
            // thread is not blocked by the modal dialogs that statuses 2 and 3 open.
            if (useThread)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(OnTCPStatusThreadBody), param);
            }
            else
            {
                OnTCPStatusThreadBody(param);
            }
        }

        public static void OnTCPStatusThreadBody(Object param)
        {
            // param must be a boxed int, or the cast throws. Status 2 and 3 show a modal prompt
            // that blocks this thread until it is hidden. Status 1 and every other value hide the
            // current prompt.
            int st = (int)param;
            switch (st)
            {
                case 1:
                    if (IsPOSRun)
                    {
                        if (_dlgPOSTCP != null)
                        {
                            _dlgPOSTCP.Hide();
                        }
                    }
                    else
                    {
                        _dlgTCP.Hide();
                    }
                    break;
                case 2:
                    if (IsPOSRun)
                    {
                        // A new POS dialog is built for each prompt and stored in _dlgPOSTCP
                        // before ShowDialog, so that a later status 1 can call Hide on it from
                        // another call.
                        using (_dlgPOSTCP = new InformationPOSMsg())
                        {
                            _dlgPOSTCP.SetParams("请放入可视卡...");
                            _dlgPOSTCP.TopMost = true;
                            _dlgPOSTCP.IsVisualCard = true;
                            _dlgPOSTCP.ShowDialog();
                        }
                    }
                    else
                    {
                        _dlgTCP.SetParams("请放入可视卡...");
                        _dlgTCP.TopMost = true;
                        _dlgTCP.IsVisualCard = true;
                        _dlgTCP.ShowDialog();
                    }
                    break;
                case 3:
                    if (IsPOSRun)
                    {
                        using (_dlgPOSTCP = new InformationPOSMsg())
                        {
                            _dlgPOSTCP.SetParams("正在重写卡，请稍后...");
                            _dlgPOSTCP.TopMost = true;
                            _dlgPOSTCP.IsVisualCard = true;
                            _dlgPOSTCP.ShowDialog();
                        }
                    }
                    else
                    {
                        _dlgTCP.SetParams("正在重写卡，请稍后...");
                        _dlgTCP.TopMost = true;
                        _dlgTCP.IsVisualCard = true;
                        _dlgTCP.ShowDialog();
                    }
                    break;
                default:
                    if (IsPOSRun)
                    {
                        if (_dlgPOSTCP != null)
                        {
                            _dlgPOSTCP.Hide();
                        }
                    }
                    else
                    {
                        _dlgTCP.Hide();
                    }
                    break;
            }
        }

        public static int ResetPwd()
        {
            // Unlike the read and write wrappers, this does not load SystemPasswordInfos. The
            // password table comes from whatever list the machine object already holds, unless
            // IsFromRomRead leaves it empty.
            var machine = GetCurrentReaderMachine();
            machine.ReadCardType = machine.ReadCardType;
            machine.IsVisualCardSingle = true;
            machine.CardInitPwd = ConfigUtil.CardInitPwd;
            machine.CardOperateSector = ConfigUtil.CardOperateSector;
            machine.EnabledIdBuildCard = ConfigUtil.EnabledIdBuildCard;
            return ResetPwd(machine);//重置密码
        }

        /// <summary>
        /// 重置IC卡密码
        /// </summary>
        /// <returns></returns>

        public static int ResetPwd(ReadCardSettingDTO machine)
        {
            lock (locker)
            {
                // isResetPwd=true lets a Star reader keep an existing reader object. Id-based card
                // building returns 0 without touching the card.
                var pswdinfo = CreateReadCardInstance(machine, true);
                if (machine.EnabledIdBuildCard)
                {
                    return 0;
                }
                else if (_readCardBase.ReadCardDiviceType == ReadCardDiviceType.DeviceType_Contact ||
                _readCardBase.ReadCardDiviceType == ReadCardDiviceType.DeviceType_NonContact ||
                _readCardBase.ReadCardDiviceType == ReadCardDiviceType.DeviceType_Star)
                {
                    // The VCard area is reset first and its result is discarded. The method
                    // returns the BlankSector reset result, or 0 when the reader type matches none
                    // of the three device types.
                    _readCardBase.ResetPwd(pswdinfo, CardDataType.VCard);
                    return _readCardBase.ResetPwd(pswdinfo, CardDataType.BlankSector);
                }
            }
            return 0;
        }

        /// <summary>
        /// 打印写卡数据
        /// </summary>
        /// <param name="grid"></param>
        private static void PrintWithDriver(VisualCardGrid grid)
        {
            // Prints the grid on the default printer, with PrintPerPage drawing each page.
            var printInstance = new DriverPrint<VisualCardGrid>(PrintPerPage, false, string.Empty);
            printInstance.Print(DefaultPrinter, grid, "");
        }

        private static bool PrintPerPage(Graphics g, float pageHeight, VisualCardGrid printGrid, string fontName = "黑体")
        {
            // Each row is drawn at a fixed 30 units high from the top of the page. With pageHeight
            // 100, rows go at y 0, 30 and 60, and the fourth would end at 120, so drawing stops
            // there. A null Rows returns false before anything is drawn.
            float y = 0;
            if (printGrid.Rows == null)
            {
                return false;
            }
            foreach (var row in printGrid.Rows)
            {
                var rowHeight = 30;
                if (y + rowHeight > pageHeight)
                {
                    return true;
                }
                float x = 0;
                foreach (var cell in row.Cells)
                {
                    using (var cFont = new Font(fontName, (float)cell.FontSize, FontStyle.Regular))
                    {
                        SolidBrush brush = new SolidBrush(Color.Black);
                        g.DrawString(cell.Text, cFont, brush, x, y);
                        // Cells sit side by side, each moving x right by its measured width.
                        // Trailing spaces are counted, so the space padding from GetVisualCardGrid
                        // keeps the columns lined up.
                        x += g.MeasureString(cell.Text, cFont, new PointF(x, y), new StringFormat(StringFormatFlags.MeasureTrailingSpaces)).Width;
                    }
                }
                y += rowHeight;
            }
            return true;
        }

        /// <summary>
        /// Character width of a full line on the visual card. GetVisualCardGrid halves it for value
        /// cells in OneFormat and doubles it in other formats.
        /// </summary>
        private static int VisaulWidth = 34;
        /// <summary>
        /// 生成打印模板
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        public static VisualCardGrid GetVisualCardGrid(MemberFormatDataSource ds)
        {
            // If no print format is configured, this logs and returns null. Callers must handle a
            // null grid.
            var format = MemberService.Instance.GetCurrentMemeberFormatMaster();
            if (format == null)
            {
                LogUtil.Error("可视卡打印格式为空");
                return null;
            }
            var grid = new VisualCardGrid();
            var formatType = (MemberFormatType)format.MasterModel.FormatType;
            grid.MemberFormatType = format.MasterModel.FormatType;
            List<VisualCardCell> listCell = new List<VisualCardCell>();
            format.ListDetail.ForEach(d =>
            {
                var itemCode = (MemberFormatItemType)d.ItemCode;
                var content = string.Empty;
                int width = VisaulWidth;

                // Hidden items still produce a cell, padded to width with spaces. Visible value
                // items join the title with the value taken from ds.
                if (d.IsVisible == 1)
                {
                    if (itemCode == MemberFormatItemType.None)
                    {
                        content = d.Title;
                    }
                    else
                    {
                        content = d.Title + ds.GetMemberFormatItemTypeValue(itemCode);
                    }
                }
                // In OneFormat, a title-only item spans the full 34 characters and a value item
                // takes 17, so two value items fill one 34-character row. Every other format type
                // uses 68 per cell.
                if (formatType == MemberFormatType.OneFormat) //双栏
                {
                    if (itemCode == MemberFormatItemType.None)
                    {
                        width = VisaulWidth;
                    }
                    else
                    {
                        width = VisaulWidth / 2;
                    }

                }
                else
                {
                    width = VisaulWidth * 2;
                }
                // Pads with spaces and then cuts with CutBRightString, so each cell has the chosen
                // width before its row is built.
                content = content.PadRight(width, ' ').CutBRightString(width);

                listCell.Add(VisualCardCell.NewCell(content, d.FontSize));
                // A title-only item or a TwoFormat item closes the row at once. In OneFormat a row
                // closes after two cells, and an odd last value item gets its own row after the loop.
                if (itemCode == MemberFormatItemType.None || formatType == MemberFormatType.TwoFormat) //单栏
                {
                    grid.Rows.Add(new VisualCardRow(listCell));
                    listCell.Clear();
                }
                else
                {
                    // A pending value cell also closes with a following title-only item, because
                    // the title makes the count 2 and the first branch adds the row.
                    if (formatType == MemberFormatType.OneFormat && listCell.Count == 2)
                    {
                        grid.Rows.Add(new VisualCardRow(listCell));
                        listCell.Clear();
                    }
                }

            });
            // Adds the last unpaired OneFormat value cell as a row of its own.
            if (listCell.Count > 0)
            {
                grid.Rows.Add(new VisualCardRow(listCell));
            }
            return grid;
        }

        #endregion



        public static string GetKeyValueStr(int keyValue)
        {
            string keyStr = string.Empty;
            // Both the Keys.Control modifier flag and key code 17 give "Ctrl". Alt is checked with
            // 18 and Shift with 16 in the same way.
            if (keyValue == (int)Keys.Control || keyValue == 17)
            {
                keyStr = "Ctrl";
            }
            else if (keyValue == (int)Keys.Alt || keyValue == 18)
            {
                keyStr = "Alt";
            }
            else if (keyValue == (int)Keys.Shift || keyValue == 16)
            {
                keyStr = "Shift";
            }
            else if (keyValue < 48 || keyValue > 90)
            {//根据keys枚举查询
                // For codes outside 48 to 90, the public fields of Keys are scanned and the first
                // one whose value matches is named, so 112 gives "F1". An unmatched code returns
                // an empty string.
                FieldInfo[] Fields = typeof(Keys).GetFields(BindingFlags.Public | BindingFlags.Static);
                foreach (FieldInfo field in Fields)
                {
                    object constantValue = field.GetValue(null);
                    Keys key = (Keys)constantValue;
                    if (keyValue == (int)key)
                    {
                        keyStr = constantValue.ToString();
                        break;
                    }
                }
            }
            else
            {
                // Codes 48 to 90 become their character directly, so 65 gives "A" and 55 gives
                // "7".
                keyStr = ((Char)keyValue).ToString().ToUpper();
            }
            return keyStr;
        }


        public static void SetComBoxSelect(ExComboBox control, string value)
        {
            var count = control.Items.Count;
            // Every item is checked, so the last item whose Tag text equals value ends up
            // selected. If nothing matches, the selection stays as it was.
            for (int i = 0; i < count; i++)
            {
                if ((control.Items[i] as ListItem).Tag.ToString() == value)
                {
                    control.SelectedIndex = i;
                }
            }
        }

        public static void SetComBoxSelect(ExComboBox control, int value)
        {
            var count = control.Items.Count;
            for (int i = 0; i < count; i++)
            {
                // Same as the string overload, but each Tag is converted to int before comparing,
                // and the last match still wins.
                if (TryConvertUtil.ToInt((control.Items[i] as ListItem).Tag) == value)
                {
                    control.SelectedIndex = i;
                }
            }
        }


        public static string SelectConnectionMsg(List<string> cons)
        {
            // A null or empty list returns an empty string without showing the selector.
            // Cancelling the dialog also returns an empty string.
            if (cons != null && cons.Count > 0)
            {
                ServiceSelectorMsg frm = new ServiceSelectorMsg();
                frm.SetParam(cons);
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    return frm.ConnectionString;
                }
            }
            return string.Empty;
        }
        public static string InputConnectionMsg(Func<string, bool> checkDBConnection, string oldConStr)
        {
            var conStr = string.Empty;
            using (ConfigConFrm frm = new ConfigConFrm())
            {
                frm.Init(oldConStr);
                frm.CheckDBConnection = checkDBConnection;
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    // After OK, the string is read from Settings.Intance rather than from the
                    // form, and Settings is saved. Cancelling returns an empty string and saves
                    // nothing.
                    conStr = Settings.Intance.DBConnectionString;
                    Settings.Save();
                }
            }
            return conStr;
        }

        /// <summary>
        /// 是否是正常点击
        /// </summary>
        /// <param name="lastClickTick">上次点击时间</param>
        /// <returns>是单击？</returns>
        public static bool IsNormalSingleClick(ref long lastClickTick)
        {
            // Uses the millisecond tick count and always stores the current tick, even when it
            // rejects the click. For example, with lastClickTick 1000 and a click at 1200, the gap
            // of 200 is under 300, so it returns false.
            long tickCount = Environment.TickCount - lastClickTick;
            lastClickTick = Environment.TickCount;
            if (tickCount < 300)//防止双击填写金额有问题
            {
                return false;
            }
            return true;
        }
    }
}
