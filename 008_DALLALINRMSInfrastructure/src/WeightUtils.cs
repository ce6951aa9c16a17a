/*
 * Drives one connected electronic scale at a time and exposes its latest reading as Weight and
 * Status, whose setters broadcast every assignment through MsgEvent. StartEngine picks a transport
 * from _steelyardParam.Name: either a SerialPortExtension whose brand-specific receive handler
 * gathers byte chunks in a buffer and parses complete frames, or WeightApi calls whose text result
 * is parsed on each timer tick. On a successful start of any brand but the two Cas values, a
 * System.Timers.Timer runs TimerQueryWeight, which sends query bytes and counts ticks without a
 * reply in ps1xQueryTimes. Every serial receive handler except CasReceiveDataEvent resets that
 * count, and in the cases that check it, reaching the limit sets the reading to 0 with status 异常.
 * ClearZero, PeelSkin and OpenCashBox pause the timer around brand-specific command sequences,
 * whose replies come back through the same receive handlers. StartingFlag means CloseEngine must
 * run before StartEngine can start again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// Keeps a single active connection: serialPort, timer, serialBytes and ps1xQueryTimes are
    /// reused by whichever brand _steelyardParam names, so switching brand means CloseEngine
    /// followed by StartEngine with the new setting. Instance gives the shared object; the public
    /// constructor still allows others, but _isQuerying and _lock are static and so are shared by
    /// all of them.
    /// </summary>
    public class WeightUtils
    {
        /// <summary>
        /// Tick limit for the serial brands polled by TimerQueryWeight. The check runs before the
        /// increment, so after the last reply a silent scale is reported on the sixth tick: the
        /// counter reads 0 to 4 on ticks one to five and 5 on the sixth. The reset to 0 is followed
        /// by the increment, so later reports come every five ticks.
        /// </summary>
        private readonly int ps1xMaxErrorTimes = 5;
        /// <summary>
        /// Limit for the cases that read through WeightApi.GetAllValue and count empty or short
        /// results. With 3, three bad reads in a row only log the running count 1, 2, 3, and the
        /// fourth reports 异常 with weight 0; the counter is then reset and incremented to 1, so
        /// later reports come every three bad reads.
        /// </summary>
        private readonly int lfMaxErrorTimes = 3;


        /// <summary>
        /// Taken only by Instance, around the second null check.
        /// </summary>
        private static object _lock = new object();

        /// <summary>
        /// Stays set for the length of a TimerQueryWeight tick. System.Timers.Timer raises Elapsed
        /// on pool threads and starts the next tick even if the last one is still running, so a
        /// slow WeightApi read would otherwise overlap itself; while the flag is set, an
        /// overlapping tick returns at once and is skipped.
        /// </summary>
        private static bool _isQuerying = false;

        /// <summary>
        /// Created by StartEngine only for brands that talk over this class's own serial
        /// connection; it is not created for the WeightApi brands or the three-value polled case,
        /// and the command methods test it for null before use. CloseEngine sets it back to null.
        /// </summary>
        private SerialPortExtension serialPort;

        /// <summary>
        /// Shared between the command methods, which reset and then return it, and the reply
        /// parsers on the receive event, which set it when the scale answers. Its final value
        /// therefore depends on whether the reply is parsed before the command method returns.
        /// </summary>
        private bool _clearZeroResult = false;

        /// <summary>
        /// Same pattern as _clearZeroResult, for the 去皮 commands sent by PeelSkin.
        /// </summary>
        private bool _peelSkinResult = false;

        /// <summary>
        /// Same pattern for OpenCashBox; only ParseADSPReceiveOpenCashBoxData sets it from a reply,
        /// while OpenCashBoxFreshWay returns its result directly.
        /// </summary>
        private bool _openCashBoxResult = false;

        /// <summary>
        /// Reads the stored field, so a clear-zero reply parsed after ClearZero returned can still
        /// change this value.
        /// </summary>
        public bool ClearZeroResult
        {
            get { return _clearZeroResult; }
        }

        /// <summary>
        /// Same for _peelSkinResult, which ParseADSPReceivePeelSkinData and
        /// ParsePBXReceivePeelSkinData can set after PeelSkin returns.
        /// </summary>
        public bool PeelSkinResult
        {
            get { return _peelSkinResult; }
        }

        /// <summary>
        /// Same for _openCashBoxResult, set from a reply only by ParseADSPReceiveOpenCashBoxData.
        /// </summary>
        public bool OpenCashBoxResult
        {
            get { return _openCashBoxResult; }
        }

        /// <summary>
        /// Polls the scale every _steelyardParam.Rate milliseconds. StartEngine builds a new one on
        /// each successful start, and CloseEngine stops and drops it. ClearZero, PeelSkin and
        /// OpenCashBox stop and restart it so that tick queries are not written between repeated
        /// command frames.
        /// </summary>
        private System.Timers.Timer timer;

        /// <summary>
        /// 称类型设置
        /// </summary>
        private SteelyardParam _steelyardParam;
        /// <summary>
        /// 未获取到重量时的累计查询次数
        /// </summary>
        private int ps1xQueryTimes = 0;


        /// <summary>
        /// Frame buffer for ADSPReceiveDataEvent only, kept apart from serialBytes; after each call
        /// it holds at most 26 bytes.
        /// </summary>
        private byte[] adspSerialBytes = new byte[0];

        StringBuilder ps1xDataStr = new StringBuilder();

        /// <summary>
        /// Reassembly buffer for every serial receive handler except the ADSP one. Handlers append
        /// each chunk, test for their brand's frame markers, and empty the buffer after a parse or
        /// once their size limit is passed. A serial read can deliver a frame split over several
        /// chunks, or several frames in one chunk.
        /// </summary>
        private byte[] serialBytes = new byte[0];

        public WeightUtils()
        {

        }

        private static bool _weightResult2UnitJin = false;

        /// <summary>
        /// 单例对象
        /// </summary>
        private static WeightUtils _instance = null;

        /// <summary>
        /// Double-checked lazy creation: the outer test skips the lock once the object exists, and
        /// the inner test stops a second thread that passed the outer test at the same moment from
        /// creating another object.
        /// </summary>
        public static WeightUtils Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new WeightUtils();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// StartEngine sets this before opening anything, and only the end of CloseEngine clears
        /// it. After a failed open the flag is still true, so further StartEngine calls return
        /// false until CloseEngine has run.
        /// </summary>
        public bool StartingFlag { get; set; }

        /// <summary>
        /// 使用秤
        /// </summary> 
        public bool StartEngine(SteelyardParam steelyardParam = null)
        {
            // Stays false for a repeated start, a null setting, a failed open and a brand the
            // switch does not list. It is true after a successful open, and for the three-value
            // case once its timer has started.
            var result = false;
            try
            {
                // Without this check, a second start without CloseEngine would create another port
                // object and another timer while the first ones keep running.
                if (this.StartingFlag)
                {
                    LogUtil.Error("秤已经启动过了，不能重复启动");
                    return false;
                }

                // A null setting means no scale is configured: Status becomes 未启用 and StartingFlag
                // stays false, so a later call with a setting can still start. _steelyardParam
                // keeps whatever an earlier start stored.
                if (steelyardParam == null)
                {
                    this.Status = WeightStatusEnum.未启用;
                    LogUtil.Error("电子秤设置未启用，放弃启动");
                    return false;
                }

                // The flag and 待称重 are set before the port opens; the failure branches below
                // overwrite Status with 异常 but leave the flag set.
                this.StartingFlag = true;
                this.Status = WeightStatusEnum.待称重;
                // Stored for the timer callback, the receive handlers, the command methods and
                // CloseEngine, all of which switch on _steelyardParam.Name.
                _steelyardParam = steelyardParam;
                //查询频率
                int checkRate = _steelyardParam.Rate;

                // Each case chooses one transport, either a SerialPortExtension with its own
                // receive handler or WeightApi.OpenPort, and the matching case in CloseEngine
                // undoes it. A brand added here needs a case there as well and, if it is polled,
                // one in TimerQueryWeight.
                switch (_steelyardParam.Name)
                {

                    case SteelyardBrandEnum.顶尖PS1X:
                        serialPort = new SerialPortExtension();
                        // Removing before adding keeps the handler attached once even if this runs
                        // against an existing port; on the object just created, the removal has
                        // nothing to remove. The same pair appears in every serial case.
                        serialPort.ReceiveDataEvent -= new SerialPortEventHandler(PS1XReceiveDataEvent);
                        serialPort.ReceiveDataEvent += new SerialPortEventHandler(PS1XReceiveDataEvent);
                        // Port and baud come from the setting, and the remaining arguments are the
                        // fixed strings "8", "1", "0", "None". Every serial case and every reopen
                        // in the command methods passes this same list, so a change to the line
                        // settings has to be made in all of them.
                        result = serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                        // The timer is created only after a successful open, so this call does not
                        // start sending queries to a port that failed to open.
                        if (result)
                        {
                            //查询线程                        
                            timer = new System.Timers.Timer();
                            // System.Timers.Timer takes Interval in milliseconds and throws for
                            // zero or negative values, so a Rate below 1 ends in the catch below
                            // with Status 异常.
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            LogUtil.Info("打开顶尖PS1X端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开顶尖PS1X端口失败");
                        }
                        break;
                    // Both values share CasReceiveDataEvent and get no timer. Nothing is sent to
                    // the scale, readings arrive only when it transmits, and no no-reply count is
                    // kept for these values.
                    case SteelyardBrandEnum.凯士PRPLUS404:
                    case SteelyardBrandEnum.凯士PRPLUS216:
                        serialPort = new SerialPortExtension();
                        serialPort.ReceiveDataEvent -= new SerialPortEventHandler(CasReceiveDataEvent);
                        serialPort.ReceiveDataEvent += new SerialPortEventHandler(CasReceiveDataEvent);
                        result = serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                        if (result)
                        { 
                            LogUtil.Info("打开凯士PRPLUS端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开凯士PRPLUS端口失败");
                        }
                        break; 
                    // WeightApi.OpenPort owns this connection, so no serialPort is created. Each
                    // tick reads text through GetAllValue and hands it to ACSS373ReceiveDataEvent.
                    case SteelyardBrandEnum.中科英泰S373:
                        result = WeightApi.OpenPort(_steelyardParam);
                        if (result)
                        {
                            //查询线程                        
                            timer = new System.Timers.Timer();
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            result = true;
                            LogUtil.Info("启动中科英泰S373端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开中科英泰S373端口失败");
                        }
                        break;

                    // Same WeightApi pattern; each tick passes non-empty text to
                    // FreshWayDataEvent.
                    case SteelyardBrandEnum.托利多iSmart或FreshWayPC秤:
                        result = WeightApi.OpenPort(_steelyardParam);
                        if (result)
                        {
                            //查询线程                        
                            timer = new System.Timers.Timer();
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            result = true;
                            LogUtil.Info("启动托利多iSmart或FreshWayPC秤成功");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("启动托利多iSmart或FreshWayPC秤失败");
                        }
                        break;

                    // Same WeightApi pattern; YijiayiReceiveDataEvent parses the text of each
                    // non-empty tick.
                    case SteelyardBrandEnum.壹佳一:
                        result = WeightApi.OpenPort(_steelyardParam);
                        if (result)
                        {
                            //查询线程                        
                            timer = new System.Timers.Timer();
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            result = true;
                            LogUtil.Info("启动壹佳一端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开壹佳一端口失败");
                        }
                        break;

                    // Same WeightApi pattern; RongDaPcReceiveDataEvent parses each tick's text.
                    case SteelyardBrandEnum.容大PC秤:
                        result = WeightApi.OpenPort(_steelyardParam);
                        if (result)
                        {
                            //查询线程                        
                            timer = new System.Timers.Timer();
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            result = true;
                            LogUtil.Info("启动容大PC秤端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开容大PC秤端口失败");
                        }
                        break;
                    // Nothing is opened here, and result is set true without contacting the scale.
                    // Each tick reads through WeightApi.GetAllValue and parses the text inside
                    // TimerQueryWeight, so a missing scale shows up only as bad reads counted
                    // against lfMaxErrorTimes.
                    case SteelyardBrandEnum.龙飞C2:
                    case SteelyardBrandEnum.龙飞C3:
                    case SteelyardBrandEnum.龙飞C6:
                        //还是轮询获取
                        timer = new System.Timers.Timer();
                        timer.Interval = checkRate;
                        timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                        timer.Start();
                        result = true;
                        LogUtil.Info("打开龙飞C2、龙飞C3、龙飞C6端口");
                        break;
                    // Shares PBXReceiveDataEvent with the polled PBX values, but sends no start
                    // command, and TimerQueryWeight sends it no query. The timer only counts
                    // ticks, and each received chunk resets the count.
                    case SteelyardBrandEnum.顶尖PBX一秤主动发:
                        serialPort = new SerialPortExtension();
                        serialPort.ReceiveDataEvent -= new SerialPortEventHandler(PBXReceiveDataEvent);
                        serialPort.ReceiveDataEvent += new SerialPortEventHandler(PBXReceiveDataEvent);
                        result = serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                        if (result)
                        {
                            timer = new System.Timers.Timer();
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            LogUtil.Info("打开顶尖PBX一秤主动发端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开顶尖PBX一秤主动发端口失败");
                        }
                        break;
                    case SteelyardBrandEnum.顶尖PBX:
                    case SteelyardBrandEnum.顶尖OS2:
                        serialPort = new SerialPortExtension();
                        serialPort.ReceiveDataEvent -= new SerialPortEventHandler(PBXReceiveDataEvent);
                        serialPort.ReceiveDataEvent += new SerialPortEventHandler(PBXReceiveDataEvent);
                        result = serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                        if (result)
                        {
                            // A fixed five-byte command is sent once before polling starts; after
                            // that, each tick sends the one-byte query 17 instead.
                            serialPort.Send(new byte[] { 60, 65, 76, 62, 9 });

                            //查询线程                        
                            timer = new System.Timers.Timer();
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            LogUtil.Info("打开顶尖PBX端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开顶尖PBX端口失败");
                        }
                        break;

                    case SteelyardBrandEnum.大华ACS:
                        serialPort = new SerialPortExtension();
                        serialPort.ReceiveDataEvent -= new SerialPortEventHandler(DHACSReceiveDataEvent);
                        serialPort.ReceiveDataEvent += new SerialPortEventHandler(DHACSReceiveDataEvent);
                        result = serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                        if (result)
                        {
                            // The one-byte query goes out immediately, so a reading can arrive
                            // before the first tick; TimerQueryWeight repeats the same byte.
                            serialPort.Send(new byte[] { 80 });
                            //查询线程                        
                            timer = new System.Timers.Timer();
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            LogUtil.Info("打开大华ACS端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开大华ACS端口失败");
                        }
                        break;

                    // No query is sent, either here or on ticks. The timer only counts ticks, and
                    // DHACSAReceiveDataEvent resets the count on each chunk.
                    case SteelyardBrandEnum.大华ACS一A系列:
                        serialPort = new SerialPortExtension();
                        serialPort.ReceiveDataEvent -= new SerialPortEventHandler(DHACSAReceiveDataEvent);
                        serialPort.ReceiveDataEvent += new SerialPortEventHandler(DHACSAReceiveDataEvent);
                        result = serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                        if (result)
                        {
                            //查询线程                        
                            timer = new System.Timers.Timer();
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            LogUtil.Info("打开大华ACS-A系列端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开大华ACS-A系列端口失败");
                        }
                        break;

                    // As in the case above, the scale is not queried, and DHDBReceiveDataEvent
                    // resets the tick count.
                    case SteelyardBrandEnum.大华地磅:
                        serialPort = new SerialPortExtension();
                        serialPort.ReceiveDataEvent -= new SerialPortEventHandler(DHDBReceiveDataEvent);
                        serialPort.ReceiveDataEvent += new SerialPortEventHandler(DHDBReceiveDataEvent);
                        result = serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                        if (result)
                        {
                            //查询线程                        
                            timer = new System.Timers.Timer();
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            LogUtil.Info("打开大华地磅端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开大华ACS-A系列端口失败");
                        }
                        break;
                    // No query here or on ticks; DHACS30AbReceiveDataEvent resets the tick count.
                    case SteelyardBrandEnum.大华ACS一30Ab:
                        serialPort = new SerialPortExtension();
                        serialPort.ReceiveDataEvent -= new SerialPortEventHandler(DHACS30AbReceiveDataEvent);
                        serialPort.ReceiveDataEvent += new SerialPortEventHandler(DHACS30AbReceiveDataEvent);
                        result = serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                        if (result)
                        {
                            //查询线程                        
                            timer = new System.Timers.Timer();
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            LogUtil.Info("打开大华ACS一30Ab系列端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开大华ACS一30Ab系列端口失败");
                        }
                        break;
                    // No query here or on ticks; DHTCS300AbReceiveDataEvent resets the tick count.
                    case SteelyardBrandEnum.大华TCS一300Ab:
                        serialPort = new SerialPortExtension();
                        serialPort.ReceiveDataEvent -= new SerialPortEventHandler(DHTCS300AbReceiveDataEvent);
                        serialPort.ReceiveDataEvent += new SerialPortEventHandler(DHTCS300AbReceiveDataEvent);
                        result = serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                        if (result)
                        {
                            //查询线程                        
                            timer = new System.Timers.Timer();
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            LogUtil.Info("打开大华TCS一300Ab系列端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开大华TCS一300Ab系列端口失败");
                        }
                        break;

                    // Byte 19 is sent once after opening and again on each tick.
                    // ADSPReceiveDataEvent handles both weight frames and the replies to the
                    // clear, 去皮 and cash box commands, since they all come back on this one port.
                    case SteelyardBrandEnum.耐克斯ADSP:
                        serialPort = new SerialPortExtension();
                        serialPort.ReceiveDataEvent -= new SerialPortEventHandler(ADSPReceiveDataEvent);
                        serialPort.ReceiveDataEvent += new SerialPortEventHandler(ADSPReceiveDataEvent);
                        result = serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                        if (result)
                        {
                            //char<DC3(1byte)>
                            serialPort.Send(new byte[] { 19 });
                            //查询线程                        
                            timer = new System.Timers.Timer();
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            LogUtil.Info("打开耐克斯ADSP端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开耐克斯ADSP端口失败");
                        }
                        break;

                    case SteelyardBrandEnum.映拓:
                        serialPort = new SerialPortExtension();
                        serialPort.ReceiveDataEvent -= new SerialPortEventHandler(YTReceiveDataEvent);
                        serialPort.ReceiveDataEvent += new SerialPortEventHandler(YTReceiveDataEvent);
                        result = serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                        if (result)
                        {
                            // This fixed five-byte command differs from the per-tick query, which
                            // is a frame starting 0x55 0xAA, the same header YTReceiveDataEvent
                            // waits for in replies.
                            serialPort.Send(new byte[] { 60, 89, 84, 62, 9 });
                            //查询线程                        
                            timer = new System.Timers.Timer();
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            LogUtil.Info("打开映拓端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开映拓端口失败");
                        }
                        break;
                    // No query here or on ticks; JYTCSReceiveDataEvent resets the tick count.
                    case SteelyardBrandEnum.建宇tcs一15:
                        serialPort = new SerialPortExtension();
                        serialPort.ReceiveDataEvent -= new SerialPortEventHandler(JYTCSReceiveDataEvent);
                        serialPort.ReceiveDataEvent += new SerialPortEventHandler(JYTCSReceiveDataEvent);
                        result = serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                        if (result)
                        { 
                            //查询线程                        
                            timer = new System.Timers.Timer();
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            LogUtil.Info("打开建宇tcs一15系列端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开建宇tcs一15系列端口失败");
                        }
                        break;
                    // Sends the query once on open, as each tick does later, so the first reading
                    // does not have to wait for the timer.
                    case SteelyardBrandEnum.迪宝G系列:
                        serialPort = new SerialPortExtension();
                        serialPort.ReceiveDataEvent -= new SerialPortEventHandler(DBACSGReceiveDataEvent);
                        serialPort.ReceiveDataEvent += new SerialPortEventHandler(DBACSGReceiveDataEvent);
                        result = serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                        if (result)
                        {
                            //一般的查询
                            serialPort.Send(new byte[] { 0x24  });//$

                            //查询线程                        
                            timer = new System.Timers.Timer();
                            timer.Interval = checkRate;
                            timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                            timer.Start();
                            LogUtil.Info("打开迪宝G系列端口");
                        }
                        else
                        {
                            this.Status = WeightStatusEnum.异常;
                            LogUtil.Info("打开迪宝G系列端口失败");
                        }
                        break; 
                    // An unlisted brand opens nothing and returns false, while StartingFlag stays
                    // true and Status stays 待称重 from above.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception during setup is logged and sets 异常; result keeps the value it had
                // when the exception was thrown.
                LogUtil.Error("打开电子秤端口失败", ex);
                this.Status = WeightStatusEnum.异常;
            }

            return result;
        }

        public void CloseEngine()
        {
            try
            {
                // StartEngine stores the setting only after its null check, so this returns early
                // when no start has stored one.
                if (_steelyardParam == null)
                {
                    LogUtil.Error("关闭秤，未配置秤，不需关闭");
                    return;
                }
                // Each case stops the timer before closing the port, so no new tick sends on it. A
                // tick already running can still finish, because System.Timers.Timer.Stop does not
                // wait for it. Serial ports are then detached and closed, and WeightApi ports are
                // closed through WeightApi.ClosePort.
                switch (_steelyardParam.Name)
                {
                    case SteelyardBrandEnum.顶尖PS1X:
                        if (timer != null)
                        {
                            timer.Stop();
                            timer = null;
                        }
                        if (serialPort != null)
                        {
                            serialPort.Close();
                            serialPort = null;
                        }
                        break;
                    // These values have no timer to stop, only the port and CasReceiveDataEvent.
                    case SteelyardBrandEnum.凯士PRPLUS404:
                    case SteelyardBrandEnum.凯士PRPLUS216:
                        if (serialPort != null)
                        {
                            serialPort.ReceiveDataEvent -= new SerialPortEventHandler(CasReceiveDataEvent);
                            serialPort.Close();
                            serialPort = null;
                        }
                        break; 
                    // Only the timer exists for these values, because StartEngine opened nothing
                    // for them.
                    case SteelyardBrandEnum.龙飞C2:
                    case SteelyardBrandEnum.龙飞C3:
                    case SteelyardBrandEnum.龙飞C6:
                        if (timer != null)
                        {
                            timer.Stop();
                            timer = null;
                        }
                        break;
                    // The WeightApi brands stop polling first and then close the library port, so
                    // no new tick calls GetAllValue on a closed port.
                    case SteelyardBrandEnum.中科英泰S373:
                        if (timer != null)
                        {
                            timer.Stop();
                            timer = null;
                        }
                        WeightApi.ClosePort(_steelyardParam);
                        break;
                    case SteelyardBrandEnum.壹佳一:
                        if (timer != null)
                        {
                            timer.Stop();
                            timer = null;
                        }
                        WeightApi.ClosePort(_steelyardParam);
                        break;
                    case SteelyardBrandEnum.托利多iSmart或FreshWayPC秤:
                    case SteelyardBrandEnum.容大PC秤:
                        if (timer != null)
                        {
                            timer.Stop();
                            timer = null;
                        }
                        WeightApi.ClosePort(_steelyardParam);
                        break;                   
                    case SteelyardBrandEnum.顶尖PBX:
                    case SteelyardBrandEnum.顶尖OS2:
                        if (timer != null)
                        {
                            timer.Stop();
                            timer = null;
                        }
                        if (serialPort != null)
                        {
                            serialPort.ReceiveDataEvent -= new SerialPortEventHandler(PBXReceiveDataEvent);
                            serialPort.Close();
                            serialPort = null;
                        }
                        break;
                    case SteelyardBrandEnum.顶尖PBX一秤主动发:
                    case SteelyardBrandEnum.映拓:
                        if (timer != null)
                        {
                            timer.Stop();
                            timer = null;
                        }
                        if (serialPort != null)
                        {
                            serialPort.ReceiveDataEvent -= new SerialPortEventHandler(PBXReceiveDataEvent);
                            serialPort.Close();
                            serialPort = null;
                        }
                        break;
                    case SteelyardBrandEnum.大华地磅:
                        if (timer != null)
                        {
                            timer.Stop();
                            timer = null;
                        }
                        if (serialPort != null)
                        {
                            serialPort.ReceiveDataEvent -= new SerialPortEventHandler(DHDBReceiveDataEvent);
                            serialPort.Close();
                            serialPort = null;
                        }
                        break;
                    case SteelyardBrandEnum.大华ACS:
                        if (timer != null)
                        {
                            timer.Stop();
                            timer = null;
                        }
                        if (serialPort != null)
                        {
                            serialPort.ReceiveDataEvent -= new SerialPortEventHandler(DHACSReceiveDataEvent);
                            serialPort.Close();
                            serialPort = null;
                        }
                        break;
                    case SteelyardBrandEnum.大华ACS一30Ab:
                        if (timer != null)
                        {
                            timer.Stop();
                            timer = null;
                        }
                        if (serialPort != null)
                        {
                            serialPort.ReceiveDataEvent -= new SerialPortEventHandler(DHACS30AbReceiveDataEvent);
                            serialPort.Close();
                            serialPort = null;
                        }
                        break;
                    case SteelyardBrandEnum.大华TCS一300Ab:
                        if (timer != null)
                        {
                            timer.Stop();
                            timer = null;
                        }
                        if (serialPort != null)
                        {
                            serialPort.ReceiveDataEvent -= new SerialPortEventHandler(DHTCS300AbReceiveDataEvent);
                            serialPort.Close();
                            serialPort = null;
                        }
                        break;
                    case SteelyardBrandEnum.大华ACS一A系列:
                        if (timer != null)
                        {
                            timer.Stop();
                            timer = null;
                        }
                        if (serialPort != null)
                        {
                            serialPort.ReceiveDataEvent -= new SerialPortEventHandler(DHACSAReceiveDataEvent);
                            serialPort.Close();
                            serialPort = null;
                        }
                        break;
                    case SteelyardBrandEnum.建宇tcs一15:
                        if (timer != null)
                        {
                            timer.Stop();
                            timer = null;
                        }
                        if (serialPort != null)
                        {
                            serialPort.ReceiveDataEvent -= new SerialPortEventHandler(JYTCSReceiveDataEvent);
                            serialPort.Close();
                            serialPort = null;
                        }
                        break;
                    case SteelyardBrandEnum.迪宝G系列:
                        if (timer != null)
                        {
                            timer.Stop();
                            timer = null;
                        }
                        if (serialPort != null)
                        {
                            serialPort.ReceiveDataEvent -= new SerialPortEventHandler(DBACSGReceiveDataEvent);
                            serialPort.Close();
                            serialPort = null;
                        }
                        break;
                    case SteelyardBrandEnum.耐克斯ADSP:
                        if (timer != null)
                        {
                            timer.Stop();
                            timer = null;
                        }
                        if (serialPort != null)
                        {
                            serialPort.ReceiveDataEvent -= new SerialPortEventHandler(ADSPReceiveDataEvent);
                            serialPort.Close();
                            serialPort = null;
                        }
                        break;
                    // Unlisted brands have nothing to close, but StartingFlag is still cleared
                    // below.
                    default:
                        break;
                }
                // Reached only when the switch finishes without an exception. If closing throws,
                // the catch leaves the flag true, and StartEngine keeps refusing until a later
                // CloseEngine completes.
                this.StartingFlag = false;
            }
            catch (Exception ex)
            {
                LogUtil.Error("关闭秤异常", ex);
            }
        }


        #region  DBACSG数据接收和解析


        /// <summary>
        /// Chunks gather in serialBytes until the buffer holds a 0x0D and at least 16 bytes. The
        /// buffer is then split at each 0x0D, and every piece of exactly seven bytes is read as a
        /// weight; bytes after the last 0x0D are kept as the start of the next reading.
        /// </summary>
        private void DBACSGReceiveDataEvent(object sender, SerialPortEventArgs e)
        {
            if (e.ReceivedBytes == null || e.ReceivedBytes.Length == 0)
            {
                return;
            }
            // Any non-empty chunk counts as a reply and resets the timer's no-reply count, whether
            // or not it completes a reading.
            ps1xQueryTimes = 0;
            byte[] receiveBytes = e.ReceivedBytes;

            //数据处理、组装，切割      
            if (receiveBytes.Length == 0)
            {
                return;
            }

            // The test is on the bytes gathered so far, not on this chunk, so parsing waits for a
            // chunk after the one that brought the 0x0D.
            if (serialBytes.Contains((byte)0x0d))
            {
                //收到完整数据包,拼接数据结束
                if (serialBytes.Length >= 16)
                {
                    // temp collects the bytes of one piece between terminators.
                    List<byte> temp = new List<byte>();
                    foreach (var serialByte in serialBytes)
                    {
                        if (serialByte == 0x0d)
                        {
                            try
                            {   
                                //数据长度为7位
                                if (temp.Count !=7)
                                {
                                    // Pieces of other lengths, such as a partial reading at the
                                    // start of the buffer, are dropped; the finally block still
                                    // clears temp before continue moves on to the next byte.
                                    continue;
                                }

                                // Encoding.Default is the system code page on .NET Framework and
                                // UTF-8 on .NET Core; for ASCII digits, sign and dot, both give
                                // the same text.
                                string strWeight = Encoding.Default.GetString(temp.ToArray());

                                decimal weight = TryConvertUtil.ToDecimal(strWeight);
                                Console.WriteLine("weight=======>" + strWeight);
                                // Only sign and zero decide the status, because no motion flag is
                                // read for this brand, so any positive value is reported as 稳定.
                                // Example: a piece read as 1.25 gives Weight 1.250 and 稳定, and one
                                // read as 0 gives 待称重.
                                if (weight == 0)
                                {
                                    Status = WeightStatusEnum.待称重;
                                }
                                else if (weight < 0)
                                {
                                    Status = WeightStatusEnum.负载;
                                }
                                else
                                {
                                    Status = WeightStatusEnum.稳定;
                                }

                                // decimal.Round uses banker's rounding, so a value of exactly
                                // 0.0125 becomes 0.012.
                                Weight = decimal.Round(weight, 3);
                            }
                            catch(Exception ex) 
                            {
                                LogUtil.Error("迪宝G系列称重异常", ex);
                            }
                            finally
                            {
                                temp = new List<byte>();
                            }
                            continue;
                        }

                        temp.Add(serialByte);
                    }

                    // Everything up to the last 0x0D has been used, and the leftover piece in temp
                    // becomes the new buffer.
                    serialBytes = null;
                    serialBytes = new byte[0];
                    if (temp.Count > 0)
                    {
                        serialBytes = serialBytes.Concat(temp).ToArray();
                    }
                }
                else
                {
                    // A terminator is present but there are fewer than 16 bytes, so gathering
                    // continues.
                    serialBytes = serialBytes.Concat(receiveBytes).ToArray();
                }

            }
            else
            {
                //拼接数据
                serialBytes = serialBytes.Concat(receiveBytes).ToArray();
            }

            //防止数据堆积
            if (serialBytes.Length > 44)
            {
                // More than 44 bytes, for example from a stream that never sends 0x0D, empties the
                // buffer, including any kept tail, so it cannot grow without bound.
                serialBytes = null;
                serialBytes = new byte[0];

            }


        }
    #endregion


        /// <summary>
        /// 通过定时查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerQueryWeight(object sender, System.Timers.ElapsedEventArgs e)
        {
            // A tick that starts while the previous one is still running is skipped rather than
            // queued.
            if (_isQuerying)
            {
                return;
            }

            _isQuerying = true;

            // The whole tick is timed, including blocking WeightApi reads; ticks over 300 ms are
            // logged in finally.
            var sw = Stopwatch.StartNew();
            try
            {

                // The two Cas values have no case here and do nothing, and StartEngine gives them
                // no timer anyway. The counter used below, ps1xQueryTimes, is one field shared by
                // all brands.
                var brand = _steelyardParam.Name;
                switch (brand)
                {
                    // Query first, then count. PS1XReceiveDataEvent resets the counter to 0 on any
                    // reply, so with a reply between ticks the check below sees 0 each time.
                    case SteelyardBrandEnum.顶尖PS1X:
                        if (serialPort != null)
                        {
                            //向PS1X发送查询数据命令
                            serialPort.Send(new byte[] { 5 });
                            // Example: the scale stops replying right after a reset. Ticks one to
                            // five see 0 to 4 and only increment; the sixth sees 5, reports 异常
                            // with weight 0 and resets, and the increment below leaves the counter
                            // at 1.
                            if (ps1xQueryTimes >= ps1xMaxErrorTimes)
                            {
                                Status = WeightStatusEnum.异常;

                                Weight = 0.000M;
                                LogUtil.Error("顶尖PS1X超时5次未获取到重量，上报异常");
                                ps1xQueryTimes = 0;
                            }
                            ps1xQueryTimes++;
                        }

                        break;
                    case SteelyardBrandEnum.耐克斯ADSP:
                        if (serialPort != null)
                        {
                            //向ADSP发送查询数据命令
                            serialPort.Send(new byte[] { 19 });
                            if (ps1xQueryTimes >= ps1xMaxErrorTimes)
                            {
                                Status = WeightStatusEnum.异常;

                                Weight = 0.000M;
                                LogUtil.Error("耐克斯ADSP超过5次未获取到重量，上报异常");
                                ps1xQueryTimes = 0;
                            }
                            ps1xQueryTimes++;
                        }
                        break;

                    case SteelyardBrandEnum.顶尖PBX:
                    case SteelyardBrandEnum.顶尖OS2:
                        if (serialPort != null)
                        {
                            //向PBX发送查询数据命令
                            serialPort.Send(new byte[] { 17 });
                            if (ps1xQueryTimes >= ps1xMaxErrorTimes)
                            {
                                Status = WeightStatusEnum.异常;

                                Weight = 0.000M;
                                LogUtil.Error("顶尖PBX超过5次未获取到重量，上报异常");
                                ps1xQueryTimes = 0;
                            }
                            ps1xQueryTimes++;
                        }
                        break;
                    // Nothing is sent for this value, so readings come only as the scale transmits
                    // them; the tick just advances the count that PBXReceiveDataEvent resets.
                    case SteelyardBrandEnum.顶尖PBX一秤主动发:
                        if (ps1xQueryTimes >= ps1xMaxErrorTimes)
                        {
                            Status = WeightStatusEnum.异常;

                            Weight = 0.000M;
                            LogUtil.Error("顶尖PBX一秤主动发超过5次未获取到重量，上报异常");
                            ps1xQueryTimes = 0;
                        }
                        ps1xQueryTimes++;

                        break;
                    // Sends the same one-byte query that StartEngine sent on open.
                    case SteelyardBrandEnum.大华ACS:
                        if (serialPort != null)
                        {
                            //发送一个字节的查询命令
                            serialPort.Send(new byte[] { 80 });

                            if (ps1xQueryTimes >= ps1xMaxErrorTimes)
                            {
                                Status = WeightStatusEnum.异常;

                                Weight = 0.000M;
                                LogUtil.Error("大华ACS15Ab超过5次未获取到重量，上报异常");
                                ps1xQueryTimes = 0;
                            }
                            ps1xQueryTimes++;
                        }
                        break;

                    // Two brands share this count-only case and its log text;
                    // DHACSAReceiveDataEvent or JYTCSReceiveDataEvent resets the count.
                    case SteelyardBrandEnum.大华ACS一A系列:
                    case SteelyardBrandEnum.建宇tcs一15:
                        if (ps1xQueryTimes >= ps1xMaxErrorTimes)
                        {
                            Status = WeightStatusEnum.异常;

                            Weight = 0.000M;
                            LogUtil.Error("大华ACS一A系列超过5次未获取到重量，上报异常");
                            ps1xQueryTimes = 0;
                        }
                        ps1xQueryTimes++;

                        break;
                    //迪宝G系列
                    case SteelyardBrandEnum.迪宝G系列:
                        if (serialPort != null)
                        {
                            //字符	<$> 	十六进制代码	0x24
                            serialPort.Send(new byte[] { 0x24 });

                            if (ps1xQueryTimes >= ps1xMaxErrorTimes)
                            {
                                Status = WeightStatusEnum.异常;
                                 
                                Weight = 0.000M;
                                LogUtil.Error("迪宝G系列超过5次未获取到重量，上报异常");
                                ps1xQueryTimes = 0;
                            }
                            ps1xQueryTimes++;
                        }
                        break;
                    case SteelyardBrandEnum.大华地磅:
                        if (ps1xQueryTimes >= ps1xMaxErrorTimes)
                        {
                            Status = WeightStatusEnum.异常;

                            Weight = 0.000M;
                            LogUtil.Error("大华地磅超过5次未获取到重量，上报异常");
                            ps1xQueryTimes = 0;
                        }
                        ps1xQueryTimes++;

                        break;


                    case SteelyardBrandEnum.大华ACS一30Ab:
                        if (ps1xQueryTimes >= ps1xMaxErrorTimes)
                        {
                            Status = WeightStatusEnum.异常;

                            Weight = 0.000M;
                            LogUtil.Error("大华ACS一30Ab超过5次未获取到重量，上报异常");
                            ps1xQueryTimes = 0;
                        }
                        ps1xQueryTimes++;

                        break;

                    case SteelyardBrandEnum.大华TCS一300Ab:
                        if (ps1xQueryTimes >= ps1xMaxErrorTimes)
                        {
                            Status = WeightStatusEnum.异常;

                            Weight = 0.000M;
                            LogUtil.Error("大华TCS一300Ab超过5次未获取到重量，上报异常");
                            ps1xQueryTimes = 0;
                        }
                        ps1xQueryTimes++;
                        break;
                    // The text goes straight to ACSS373ReceiveDataEvent, which returns on empty
                    // text, so with no reply Weight and Status keep their last values. This case
                    // and the next neither read nor change the count.
                    case SteelyardBrandEnum.中科英泰S373:
                        var s373Data = GetAllValue();
                        ACSS373ReceiveDataEvent(s373Data);
                        break;
                    // RongDaPcReceiveDataEvent only logs empty text, and nothing here counts
                    // failed reads.
                    case SteelyardBrandEnum.容大PC秤:
                        var rdData = GetAllValue();
                        RongDaPcReceiveDataEvent(rdData);

                        break;
                    // Empty text counts against lfMaxErrorTimes. Any non-empty text resets the
                    // count, even if YijiayiReceiveDataEvent then rejects it as malformed.
                    case SteelyardBrandEnum.壹佳一:
                        var allvalue = GetAllValue();
                        if (string.IsNullOrEmpty(allvalue))
                        {
                            if (ps1xQueryTimes >= lfMaxErrorTimes)
                            {
                                Status = WeightStatusEnum.异常;

                                Weight = 0.000M;
                                LogUtil.Error($"壹佳一秤超过{lfMaxErrorTimes}次未获取到重量，上报异常");
                                ps1xQueryTimes = 0;
                            }
                            else
                            {
                                // The logged count is the value after this read, hence the +1
                                // before the increment below.
                                LogUtil.Error($"壹佳一秤状态异常,获取重量内容为空，累计次数<{(ps1xQueryTimes + 1)}>");
                            }
                            ps1xQueryTimes++;
                        }
                        else
                        {
                            ps1xQueryTimes = 0;
                            YijiayiReceiveDataEvent(allvalue);
                        }

                        break;

                    // Same counting as the case above, with FreshWayDataEvent as the parser.
                    case SteelyardBrandEnum.托利多iSmart或FreshWayPC秤:
                        var fresData = GetAllValue();
                        if (string.IsNullOrEmpty(fresData))
                        {
                            if (ps1xQueryTimes >= lfMaxErrorTimes)
                            {
                                Status = WeightStatusEnum.异常;

                                Weight = 0.000M;
                                LogUtil.Error($"托利多iSmart或FreshWayPC秤超过{lfMaxErrorTimes}次未获取到重量，上报异常");
                                ps1xQueryTimes = 0;
                            }
                            else
                            {
                                LogUtil.Error($"托利多iSmart或FreshWayPC秤状态异常,获取重量内容为空，累计次数<{(ps1xQueryTimes + 1)}>");
                            }
                            ps1xQueryTimes++;
                        }
                        else
                        {
                            ps1xQueryTimes = 0;
                            FreshWayDataEvent(fresData);
                        }

                        break;
                    case SteelyardBrandEnum.龙飞C2:
                    case SteelyardBrandEnum.龙飞C3:
                    case SteelyardBrandEnum.龙飞C6:
                        // Parsed here rather than in a separate handler. The checks run in this
                        // order: empty text, the two marker strings, text of at least 16
                        // characters, then anything shorter. Only the empty branch and the last
                        // branch count against lfMaxErrorTimes.
                        var ldAllvalue = GetAllValue();
                        //此秤没有异常，判断无数据即返回异常
                        if (string.IsNullOrEmpty(ldAllvalue))
                        {
                            if (ps1xQueryTimes >= lfMaxErrorTimes)
                            {
                                Status = WeightStatusEnum.异常;
                                Weight = 0.000M;
                                LogUtil.Error("龙飞秤超过3次未获取到重量，上报异常");
                                ps1xQueryTimes = 0;
                            }
                            else
                            {
                                LogUtil.Error($"龙飞秤状态异常,获取重量内容为空，累计次数<{(ps1xQueryTimes + 1)}>");
                            }
                            ps1xQueryTimes++;
                        }
                        else if (ldAllvalue.Contains("┗━┛"))
                        {
                            // The marker strings are tested before the length, so marker text of
                            // any length gives weight 0 with 负载 or 超载 and counts as a good read.
                            ps1xQueryTimes = 0;
                            Status = WeightStatusEnum.负载;
                            Weight = 0.000M;
                        }
                        else if (ldAllvalue.Contains("┏━┓"))
                        {
                            ps1xQueryTimes = 0;
                            Status = WeightStatusEnum.超载;
                            Weight = 0.000M;
                        }
                        else if (ldAllvalue.Length >= 16)
                        {
                            ps1xQueryTimes = 0;
                            // The first character is the state digit, and the weight is the text
                            // from index 1 up to the first 'P'. Example: with 'P' at index 8,
                            // Substring(1, 7) takes indexes 1 to 7. Text with no 'P' makes IndexOf
                            // return -1 and Substring throw; the outer catch logs it, after the
                            // count has already been reset.
                            int stableFlag = TryConvertUtil.ToInt(ldAllvalue.Substring(0, 1));

                            //解析数据
                            decimal weight = TryConvertUtil.ToRound(
                                TryConvertUtil.ToDecimal(ldAllvalue.Substring(1, ldAllvalue.IndexOf('P') - 1)), 3);
                            // Weight is written before Status here, the reverse of most parsers,
                            // so the WEIGHT_CHANGED message goes out while Status still holds the
                            // previous reading's value.
                            Weight = weight;

                            //状态
                            switch (stableFlag)
                            {
                                //0	X	X*Kg*Piece	Inquiry command response, Motion, No recall;
                                //查询值为非稳定状态，暂视为称重中
                                case 0:
                                    Status = WeightStatusEnum.称重中;
                                    break;
                                //1	X	X*Kg*Piece	Inquiry command response, stable, No recall;
                                case 1:
                                    Status = WeightStatusEnum.稳定;
                                    break;
                                //2	X	X*Kg*Piece	Inquiry command response, Zero, No recall;
                                case 2:
                                    Status = WeightStatusEnum.待称重;
                                    break;
                                //3	X	X*Kg*Piece	Inquiry command response, Negative value, No recall;
                                case 3:
                                    Status = WeightStatusEnum.待称重;
                                    break;
                                //4	X	X*Kg*Piece	Inquiry command response, Motion, Recall;
                                case 4:
                                    Status = WeightStatusEnum.称重中;
                                    break;
                                //5	X	X*Kg*Piece	Inquiry command response, stable, Recall;
                                case 5:
                                    Status = WeightStatusEnum.稳定;
                                    break;
                                //6	X	X*Kg*Piece	Inquiry command response, Zero, Recall;
                                case 6:
                                    Status = WeightStatusEnum.待称重;
                                    break;
                                //7	X	X*Kg*Piece	Inquiry command response, Negative value, Recall;
                                case 7:
                                    Status = WeightStatusEnum.待称重;
                                    break;
                            }

                            //解析负数
                            if (weight < 0)
                            {
                                // A negative weight overrides whatever the digit chose. This
                                // includes a digit outside 0 to 7, which matches no case above and
                                // would otherwise leave Status from the previous reading.
                                Status = WeightStatusEnum.负载;
                            }
                        }
                        else
                        {
                            // Non-empty text under 16 characters without either marker counts as a
                            // bad read, with the same limit and logging as empty text.
                            if (ps1xQueryTimes >= lfMaxErrorTimes)
                            {
                                Status = WeightStatusEnum.异常;
                                Weight = 0.000M;
                                LogUtil.Error("龙飞秤超过3次未获取到重量，上报异常");
                                ps1xQueryTimes = 0;
                            }
                            else
                            {
                                LogUtil.Error($"龙飞秤状态异常,获取重量长度小于16，累计次数<{(ps1xQueryTimes + 1)}>");
                            }
                            ps1xQueryTimes++;
                        }
                        break;
                    // The frame starts 0x55 0xAA, the header YTReceiveDataEvent uses to restart
                    // its buffer.
                    case SteelyardBrandEnum.映拓:
                        if (serialPort != null)
                        {
                            //字节序含校验位  55 aa 02 67 69
                            serialPort.Send(new byte[] { 0x55, 0xaa, 0x02, 0x67, 0x69 });
                            if (ps1xQueryTimes >= ps1xMaxErrorTimes)
                            {
                                Status = WeightStatusEnum.异常;

                                Weight = 0.000M;
                                LogUtil.Error("映拓超时5次未获取到重量，上报异常");
                                ps1xQueryTimes = 0;
                            }
                            ps1xQueryTimes++;
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                // An exception in any case, including from a parser that throws, is logged here,
                // and the count is left as it was.
                LogUtil.Error("轮询获取allvalue异常", ex);
            }
            finally
            {
                sw.Stop();
                if (sw.ElapsedMilliseconds > 300)
                {
                    LogUtil.Error($"称重获取重量执行耗时<{sw.ElapsedMilliseconds}>");
                }
                // Cleared in finally so an exception cannot leave the flag set and block every
                // later tick.
                _isQuerying = false;
            }

        }

        #region  容大PC秤
        /// <summary>
        /// Parses six comma-separated integers from WeightApi. Field 0 is the state code, field 1
        /// the weight in grams and field 3 a stability value; the remaining fields do not affect
        /// the result.
        /// </summary>
        private void RongDaPcReceiveDataEvent(string param)
        {
            try
            {
                if (string.IsNullOrEmpty(param))
                {
                    LogUtil.Error($"容大PC秤获取重量为空");
                    return;
                }
                string[] dataStr = param.Split(',');
                // Any other field count is logged and ignored, leaving the previous reading in
                // place.
                if (dataStr.Length != 6)
                {
                    LogUtil.Error($"容大PC秤获取重量非法:" + param);
                    return;
                }

                //status	称重重量状态标识	Int	1-3	1：正常 3：超载
                //weight	称重重量	Int	-/+
                //localoid	地磅说明器ID	Int	0-7
                //isstable	放料地磅称重状态	Int	0	0：更新，1：稳定
                //reserve	保留位	Int	0
                //reserve2	保留位	Int	0
                int status = TryConvertUtil.ToInt(dataStr[0]);
                int weight = TryConvertUtil.ToInt(dataStr[1]);
                int localoid = TryConvertUtil.ToInt(dataStr[2]);
                int isstable = TryConvertUtil.ToInt(dataStr[3]);
                int reserve = TryConvertUtil.ToInt(dataStr[4]);
                int resrver2 = TryConvertUtil.ToInt(dataStr[5]);

                var overweighted = false;

                // State 1 is a normal reading and 3 an overload; any other code sets 异常 with
                // weight 0.
                if (status == 1)
                {
                    overweighted = false;
                }
                else if (status == 3)
                {
                    overweighted = true;
                }
                else
                {
                    Status = WeightStatusEnum.异常;
                    Weight = 0.000M;
                    return;
                }

                //原始单位传送值为克
                var unit = weight / 1000;
                // C# integer division and remainder truncate toward zero, so -1234 gives -1 and
                // -234. Both parts are made positive and the sign is written back as a prefix,
                // which keeps readings between -999 and -1 gram negative: -56 gives unit 0 and the
                // text "-0.056".
                if (unit < 0)
                {
                    unit = 0 - unit;
                }
                var des = weight % 1000;

                if (des < 0)
                {
                    des = 0 - des;
                }
                // The three gram digits are split out one by one so that leading zeros survive.
                // Example: 1234 gives unit 1, digits 2, 3, 4 and the text "1.234"; 56 gives
                // "0.056".
                var firstFlag = des / 100;
                var secondFlag = des % 100;
                secondFlag = secondFlag / 10;

                var threeFlag = des % 10;

                //超载
                if (overweighted)
                {
                    // On overload only Status changes, and Weight keeps its last value.
                    Status = WeightStatusEnum.超载;
                }
                else
                {
                    if (weight < 0)
                    {
                        Weight = TryConvertUtil.ToDecimal(string.Format("{0}{1}.{2}{3}{4}", "-", unit, firstFlag, secondFlag, threeFlag));
                    }
                    else
                    {
                        Weight = TryConvertUtil.ToDecimal(string.Format("{0}{1}.{2}{3}{4}", "", unit, firstFlag, secondFlag, threeFlag));
                    }
                    if (Weight < 0)
                    {
                        Status = WeightStatusEnum.负载;
                    }
                    else if (Weight > 0)
                    {
                        // Stability is read only for a positive weight; a negative weight is 负载
                        // and zero is 待称重, whatever field 3 says.
                        if (isstable > 0)
                        {
                            Status = WeightStatusEnum.稳定;
                        }
                        else
                        {
                            Status = WeightStatusEnum.称重中;
                        }
                    }
                    else
                    {
                        //去皮当做待称重
                        Status = WeightStatusEnum.待称重;
                    }
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error("容大PC秤数据处理异常", ex);
            }
        }

        #endregion

        #region  FreshWay/iSmart/iBalancePC/

        /// <summary>
        /// Splits the WeightApi text at '!' into a state code and a data field. Codes -1, -2 and
        /// 240 need the data field, and 255 sets 异常 with weight 0; any other code is ignored and
        /// leaves the previous reading.
        /// </summary>
        private void FreshWayDataEvent(string param)
        {
            try
            {
                if (string.IsNullOrEmpty(param))
                {
                    LogUtil.Error($"托利多iSmart或FreshWayPC秤数据获取重量为空");
                    return;
                }
                // Split returns at least one element for a non-null string, so dataStr[0] exists
                // here.
                string[] dataStr = param.Split('!');
                if (dataStr.Length == 0)
                {
                    LogUtil.Error($"托利多iSmart或FreshWayPC秤获取重量非法:" + param);
                    return;
                }
                var stausFlag = dataStr[0];
                switch (stausFlag)
                {
                    case "-1":
                    case "-2":
                    case "240":
                        if (dataStr.Length > 1)
                        {
                            ParseFreshWayData(stausFlag, dataStr[1]);
                        }
                        else
                        {
                            Status = WeightStatusEnum.异常;
                            Weight = 0.000M;
                        }
                        break;
                    case "255":
                        Status = WeightStatusEnum.异常;
                        Weight = 0.000M;
                        break;
                    default: break;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error($"托利多iSmart或FreshWayPC秤数据处理异常", ex);
            }
        }

        /// <summary>
        /// Reads the data field as a status byte followed by seven ASCII weight characters; fewer
        /// than 16 characters sets 异常 with weight 0.
        /// </summary>
        private void ParseFreshWayData(string status, string data)
        {
            try
            {
                if (data.Length < 16)
                {
                    Status = WeightStatusEnum.异常;
                    Weight = 0.000M;
                    return;
                }
                // The status byte is written as eight binary digits, most significant first, so
                // index 7 is the bit of value 1 and index 6 the bit of value 2. Example: 0x23
                // gives "00100011", so both tested flags are "1".
                var dataBytes = Encoding.Default.GetBytes(data);
                //状态位
                var statusBit = Convert.ToString(dataBytes[0], 2).PadLeft(8, '0');
                //小数定位，不需要
                var posDecFlag = statusBit.Substring(5, 1);
                //稳定性
                var stableFlag = statusBit.Substring(6, 1);
                //符号位
                var signFlag = statusBit.Substring(7, 1);

                //---------------------数据解析
                var dataDetail = Encoding.ASCII.GetString(dataBytes.Skip(1).Take(7).ToArray());
                // Bytes 1 to 7 hold the weight text; the status bits do not scale it.
                decimal weight = TryConvertUtil.ToDecimal(dataDetail);

                // Order matters. A negative 240 reading is 负载 before any bit is tested, and -1 is
                // 负载 and -2 is 超载 whatever the bits say. For other 240 readings, the bit of value
                // 2 gives 待称重; otherwise the bit of value 1 gives 稳定, and if neither is set the
                // result is 称重中.
                if (status == "240" && weight < 0)
                {
                    Status = WeightStatusEnum.负载;
                }
                else if (status == "-1")
                {
                    Status = WeightStatusEnum.负载;
                }
                else if (status == "-2")
                {
                    //超载
                    Status = WeightStatusEnum.超载;
                }
                else if (status == "240")
                {
                    if (stableFlag == "1")
                    {
                        Status = WeightStatusEnum.待称重;
                    }
                    else if (signFlag == "1")
                    {
                        Status = WeightStatusEnum.稳定;
                    }
                    else
                    {
                        Status = WeightStatusEnum.称重中;
                    }
                }
                //负数也要上报，前台判断过滤
                Weight = weight;
            }
            catch (Exception ex)
            {
                LogUtil.Error($"解析托利多iSmart或FreshWayPC秤数据异常", ex);
                // A parse failure sets 异常 but keeps the previous Weight.
                Status = WeightStatusEnum.异常;
            }

        }

        #endregion

        #region  FreshWay/iSmart/iBalancePC/打开钱箱

        /// <summary>
        /// 托利多iSmart或FreshWayPc开钱箱返回值
        /// </summary>
        /// <returns></returns>
        private bool OpenCashBoxFreshWay()
        {
            var result = false;
            try
            {
                // Success only when the native call returns 240; any other value, or an exception
                // from the call, gives false.
                result = Pos_ad_dll.OpenCashDrawerEx_stdcall() == 240;
            }
            catch (Exception ex)
            {
                LogUtil.Error($"托利多iSmart或FreshWayPC秤打开钱箱异常", ex);
            }
            return result;
        }

        #endregion

        #region  壹佳一 数据解析
        /// <summary>
        /// Parses seven comma-separated fields from WeightApi. The letter flag comes from field 1
        /// and the numeric weight from field 4, and the other fields do not affect the result.
        /// </summary>
        private void YijiayiReceiveDataEvent(string param)
        {
            try
            {
                if (string.IsNullOrEmpty(param))
                {
                    LogUtil.Error($"壹佳一获取重量为空");
                    return;
                }
                string[] dataStr = param.Split(',');
                if (dataStr.Length != 7)
                {
                    LogUtil.Error($"壹佳一获取重量非法:" + param);
                    return;
                }

                var stableflag = dataStr[0];
                var gross = dataStr[1];
                var tara = dataStr[2];
                var net = dataStr[3];
                var weight = TryConvertUtil.ToDecimal(dataStr[4]);
                var dotwt = dataStr[5];
                var dotnet = dataStr[6];
                // F is an out-of-range reading: a positive weight means overload, and zero or
                // negative means 负载. S is stable, with zero treated as 待称重; U is in motion; any
                // other flag is 异常. In every case Weight is still set from field 4.
                switch (gross)
                {
                    case "F":
                        if (weight > 0)
                        {
                            Status = WeightStatusEnum.超载;
                        }
                        else
                        {
                            Status = WeightStatusEnum.负载;
                        }
                        break;
                    case "S"://重量值稳定
                        if (weight == 0)
                        {
                            Status = WeightStatusEnum.待称重;
                        }
                        else
                        {
                            Status = WeightStatusEnum.稳定;
                        }
                        break;
                    case "U":
                        Status = WeightStatusEnum.称重中;
                        break;
                    default:
                        Status = WeightStatusEnum.异常;
                        break;
                }

                Weight = weight;
            }
            catch (Exception ex)
            {
                LogUtil.Error($"壹佳一数据处理异常", ex);
            }
        }
        #endregion

        #region  中科英泰S373

        /// <summary>
        /// Same split and state codes as FreshWayDataEvent, except that empty text returns without
        /// logging.
        /// </summary>
        private void ACSS373ReceiveDataEvent(string param)
        {
            try
            {
                if (string.IsNullOrEmpty(param))
                {
                    return;
                }
                string[] dataStr = param.Split('!');
                if (dataStr.Length == 0)
                {
                    return;
                }
                var stausFlag = dataStr[0];
                switch (stausFlag)
                {
                    case "-1":
                    case "-2":
                    case "240":
                        if (dataStr.Length > 1)
                        {
                            ParseACSS373Data(stausFlag, dataStr[1]);
                        }
                        else
                        {
                            Status = WeightStatusEnum.异常;
                            Weight = 0.000M;
                        }
                        break;
                    case "255":
                        Status = WeightStatusEnum.异常;
                        Weight = 0.000M;
                        break;
                    default: break;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error($"中科英泰S373数据处理异常", ex);
            }
        }

        /// <summary>
        /// Same bit layout and status order as ParseFreshWayData, which has the worked example.
        /// </summary>
        private void ParseACSS373Data(string status, string data)
        {
            try
            {
                if (data.Length < 16)
                {
                    Status = WeightStatusEnum.异常;
                    Weight = 0.000M;
                    return;
                }
                var dataBytes = Encoding.Default.GetBytes(data);
                //状态位
                var statusBit = Convert.ToString(dataBytes[0], 2).PadLeft(8, '0');
                //小数定位，不需要
                var posDecFlag = statusBit.Substring(5, 1);
                //稳定性
                var stableFlag = statusBit.Substring(6, 1);
                //符号位
                var signFlag = statusBit.Substring(7, 1);

                //---------------------数据解析
                var dataDetail = Encoding.ASCII.GetString(dataBytes.Skip(1).Take(7).ToArray());
                decimal weight = TryConvertUtil.ToDecimal(dataDetail);
                if (status == "240" && weight < 0)
                {
                    Status = WeightStatusEnum.负载;
                }
                else if (status == "-1")
                {
                    Status = WeightStatusEnum.负载;
                }
                else if (status == "-2")
                {
                    //超载
                    Status = WeightStatusEnum.超载;
                }
                else if (status == "240")
                {
                    if (stableFlag == "1")
                    {
                        Status = WeightStatusEnum.待称重;
                    }
                    else if (signFlag == "1")
                    {
                        Status = WeightStatusEnum.稳定;
                    }
                    else
                    {
                        Status = WeightStatusEnum.称重中;
                    }
                }
                //负数也要上报，前台判断过滤
                Weight = weight;
            }
            catch (Exception ex)
            {
                LogUtil.Error($"解析ACSS373数据异常", ex);
                Status = WeightStatusEnum.异常;
            }
        }

        #endregion

        #region  耐克斯ADSP

        /// <summary>
        /// A chunk containing 0x7E is taken as a command reply and routed by its third byte. Other
        /// chunks build a 26-byte weight frame in adspSerialBytes that starts with 1 and ends with
        /// 4.
        /// </summary>
        private void ADSPReceiveDataEvent(object sender, SerialPortEventArgs e)
        {
            // Reset before anything else, so any chunk, even a command reply, counts as contact
            // with the scale.
            ps1xQueryTimes = 0;
            try
            {
                byte[] recvdata = e.ReceivedBytes;

                if (recvdata.Length > 0)
                {
                    // 126 is 0x7E, the first byte of the command frames sent by ClearZeroADSP,
                    // PeelSkinADSP and OpenCashBoxADSP.
                    if (recvdata.Contains((byte)126))
                    {
                        //找到126头，开始切割
                        byte[] headdata = recvdata.Skip(Array.FindIndex(recvdata, x => x == 0x7E)).ToArray();

                        // At least four bytes are needed so that index 2 and the result byte at
                        // index 3 exist.
                        if (headdata.Length > 3)
                        {
                            // The routing byte matches the third byte of the command that was
                            // sent: 228 (0xE4) for clear, 229 (0xE5) for 去皮, 232 (0xE8) for the
                            // cash box. 0x13 also goes to the clear parser, while 0xE6 and 0xE7
                            // are accepted and ignored.
                            switch (headdata[2])
                            {
                                case 0xE6:
                                    break;
                                case 0xE7:
                                    break;
                                case 0xE8:
                                    ParseADSPReceiveOpenCashBoxData(headdata);
                                    break;
                                case 0x13:
                                case 0xE4:
                                    ParseADSPReceiveClearZeroData(headdata);
                                    break;
                                case 0xE5:
                                    ParseADSPReceivePeelSkinData(headdata);
                                    break;
                                default:
                                    break;
                            }
                        }

                        // The whole chunk is used up as a reply and is not added to the frame
                        // buffer.
                        return;
                    }
                    else if (recvdata.Length == 1 && recvdata[0] ==  6)
                    {
                        // A single byte 6 empties the frame buffer, but processing continues, so
                        // that byte is then appended below as a one-byte buffer that the next
                        // chunk starting with 1 replaces.
                        adspSerialBytes = new byte[0];
                    }

                    //1+24 数据长度为26   
                    if (recvdata.Length != 0 && recvdata[0]==1)
                    {
                        // A chunk whose first byte is 1 starts a new frame and drops any partial
                        // one.
                        adspSerialBytes = new byte[0];
                        adspSerialBytes = adspSerialBytes.Concat(recvdata).ToArray();
                    }
                    else
                    {
                        adspSerialBytes = adspSerialBytes.Concat(recvdata).ToArray();
                    }

                    // A frame is parsed only at exactly 26 bytes with 1 first and 4 last, and it
                    // is not cleared afterwards. The next chunk either starts with 1 and replaces
                    // it, or is appended and pushes the length past 26, which empties the buffer.
                    if (adspSerialBytes.Length == 26 && adspSerialBytes[0] == 1&&adspSerialBytes[25] == 4)
                    {
                        byte[] data = (byte[])adspSerialBytes.Clone();
                        ParseADSPData(data);
                    }
                    else if (adspSerialBytes.Length > 26)
                    {

                       LogUtil.Info($"秤堆积长度超过26");
                        adspSerialBytes = new byte[0];
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("耐克斯ADSP接收数据处理异常", ex);
            }
        }

        /// <summary>
        /// 解析称重数据
        /// </summary>
        /// <param name="data"></param>
        private void ParseADSPData(byte[] data)
        {
            // Only these bytes affect the result: index 13 is the status byte, index 14 the sign
            // character and indexes 15 to 20 the six weight characters.
            if(data.Length == 26 && data[0] == 1 && data[25] == 4)
            {
                var grossWeight = TryConvertUtil.ToDecimal(Encoding.ASCII.GetString(data.Skip(3).Take(7).ToArray()));
                var statusBytes = data.Skip(13).Take(1).ToArray();
                //符号
                var weightSymbol = Encoding.ASCII.GetString(data.Skip(14).Take(1).ToArray());
                var weightData = Encoding.ASCII.GetString(data.Skip(15).Take(6).ToArray());
                var underword = Encoding.ASCII.GetString(data.Skip(21).Take(2).ToArray());

                //转化成数据
                decimal weight = TryConvertUtil.ToDecimal(weightData);

                //状态位
                var statusBit = Convert.ToString(statusBytes[0], 2).PadLeft(8, '0');
                //超载
                var overFlag = statusBit.Substring(6, 1);
                //稳定性
                var stableFlag = statusBit.Substring(7, 1);

                // A '-' sign takes precedence over every status bit. Otherwise, in order: the bit
                // of value 2 gives 超载, a zero weight gives 待称重, and the bit of value 1 chooses 稳定
                // over 称重中. Example: status byte 0x01 with weight 1.25 gives 稳定, and 0x03 gives
                // 超载.
                if (weightSymbol == "-")
                {
                    Status = WeightStatusEnum.负载;
                }
                else
                {
                    var needCheck = true;
                    if (overFlag == "1")
                    {
                        Status = WeightStatusEnum.超载;
                        needCheck = false;
                    }
                    if (needCheck && weight == 0)
                    {
                        Status = WeightStatusEnum.待称重;
                        needCheck = false;
                    }
                    if (needCheck)
                    {
                        if (stableFlag == "1")
                        {
                            Status = WeightStatusEnum.稳定;
                        }
                        else
                        {
                            Status = WeightStatusEnum.称重中;
                        }
                    }
                }

                //负数也要上报，前台判断过滤
                if (weightSymbol == "-")
                {
                    // The weight characters carry no sign, so it is applied here: six characters
                    // read as 1.25 with sign '-' give Weight -1.25. Unlike most parsers, this
                    // value is not rounded.
                    Weight = decimal.Zero - weight;
                    return;
                }
                Weight = weight;
            }
            else
            {
                Status = WeightStatusEnum.异常;
            }
        }

        /// <summary>
        /// 清零
        /// </summary>
        /// <returns></returns>
        private bool ClearZeroADSP()
        {
            // Reset here so that only a reply parsed while this method runs can make it return
            // true.
            _clearZeroResult = false;
            try
            {
                if (serialPort != null)
                {
                    //判断
                    if (!serialPort.IsOpen)
                    {
                        // Reopens the port if it is closed; if the reopen fails, the log below is
                        // reached.
                        serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                    }

                    if (serialPort.IsOpen)
                    {
                        // Drops bytes still waiting to go out, such as a query written before the
                        // timer stopped, so they are not sent ahead of the command.
                        serialPort.DiscardOutBuffer();
                        // The same five-byte frame is sent up to three times, 100 ms apart, and
                        // each repeat only when the previous send reported success. The sleeps
                        // also give ADSPReceiveDataEvent about 200 ms in total to parse a reply
                        // before the result is read.
                        var sendResult = serialPort.Send(new byte[] { 126, 0, 228, 154, 127 });
                        if (sendResult)
                        {
                            System.Threading.Thread.Sleep(100);
                            sendResult = serialPort.Send(new byte[] { 126, 0, 228, 154, 127 });
                            {
                                if (sendResult)
                                {
                                    System.Threading.Thread.Sleep(100);
                                    serialPort.Send(new byte[] { 126, 0, 228, 154, 127 });
                                }
                            }
                        }
                    }
                    else
                    {
                        LogUtil.Error($"清零失败：未打开端口");
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error($"清零异常", ex);
            }
            finally
            {
                // Reopens the port if anything above left it closed, so polling can resume when
                // ClearZero restarts the timer.
                if (serialPort != null && !serialPort.IsOpen)
                {
                    serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                }
            }
            // ClearZero calls this without using the return value, but it returns the same field,
            // so the outcome is the same.
            return _clearZeroResult;
        }

        /// <summary>
        /// 解析ADSP清零返回数据
        /// </summary>
        /// <param name="data"></param>
        private void ParseADSPReceiveClearZeroData(byte[] data)
        {
            // Only a reply of exactly six bytes from 0x7E is accepted. Because headdata runs to
            // the end of the chunk, a reply that arrived together with other bytes fails the
            // length test and sets false.
            if (data.Length == 6 && data[0] == 126)
            {
                //第4位为执行状态（“0”表示成功，“1”表示失败） 
                if (data[3] == 0)
                {
                    _clearZeroResult = true;
                }
                else
                {
                    _clearZeroResult = false;
                }
            }
            else
            {
                _clearZeroResult = false;
            }
        }


        /// <summary>
        /// 去皮
        /// </summary>
        /// <returns></returns>
        private bool PeelSkinADSP()
        {
            _peelSkinResult = false;
            try
            {
                if (serialPort != null)
                {
                    //判断
                    if (!serialPort.IsOpen)
                    {
                        serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                    }

                    if (serialPort.IsOpen)
                    {
                        // Unlike ClearZeroADSP, the output buffer is not discarded first; the
                        // result again comes only from ParseADSPReceivePeelSkinData running during
                        // the sleeps.
                        var sendResult = serialPort.Send(new byte[] { 126, 0, 229, 155, 127 });
                        if (sendResult)
                        {
                            System.Threading.Thread.Sleep(100);
                            sendResult = serialPort.Send(new byte[] { 126, 0, 229, 155, 127 });

                            if (sendResult)
                            {
                                System.Threading.Thread.Sleep(100);
                                serialPort.Send(new byte[] { 126, 0, 229, 155, 127 });
                            }
                        }
                    }
                    else
                    {
                        LogUtil.Error($"去皮失败：未打开端口");
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error($"去皮异常", ex);
            }
            finally
            {
                if (serialPort != null && !serialPort.IsOpen)
                {
                    serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                }
            }
            return _peelSkinResult;
        }

        /// <summary>
        /// 解析ADSP去皮返回数据
        /// </summary>
        /// <param name="data"></param>
        private void ParseADSPReceivePeelSkinData(byte[] data)
        {
            // Looser than the clear and cash box parsers: any reply longer than four bytes from
            // 0x7E is accepted, so trailing bytes in the same chunk do not make it fail.
            if (data.Length > 4 && data[0] == 126)
            {
                //第4位为执行状态（“0”表示成功，“1”表示失败） 
                if (data[3] == 0)
                {
                    _peelSkinResult = true;
                }
                else
                {
                    _peelSkinResult = false;
                }
            }
            else
            {
                _peelSkinResult = false;
            }
        }


        /// <summary>
        /// 开钱箱
        /// </summary>
        /// <returns></returns>
        private bool OpenCashBoxADSP()
        {
            _openCashBoxResult = false;
            try
            {
                if (serialPort != null)
                {
                    //判断
                    if (!serialPort.IsOpen)
                    {
                        serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                    }

                    if (serialPort.IsOpen)
                    {
                        // Same three-send pattern as the other ADSP commands; OpenCashBox assigns
                        // this method's return value.
                        var sendResult = serialPort.Send(new byte[] { 126, 0, 232, 150, 127 });
                        if (sendResult)
                        {
                            System.Threading.Thread.Sleep(100);
                            sendResult = serialPort.Send(new byte[] { 126, 0, 232, 150, 127 });

                            if (sendResult)
                            {
                                System.Threading.Thread.Sleep(100);
                                serialPort.Send(new byte[] { 126, 0, 232, 150, 127 });
                            }
                        }
                    }
                    else
                    {
                        LogUtil.Error($"开钱箱失败：未打开端口");
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error($"打开钱箱异常", ex);
            }
            finally
            {
                if (serialPort != null && !serialPort.IsOpen)
                {
                    serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                }
            }
            return _openCashBoxResult;
        }


        /// <summary>
        /// 解析ADSP开钱箱返回数据
        /// </summary>
        /// <param name="data"></param>
        private void ParseADSPReceiveOpenCashBoxData(byte[] data)
        {
            // Same six-byte rule as ParseADSPReceiveClearZeroData.
            if (data.Length == 6 && data[0] == 126)
            {
                //第4位为执行状态（“0”表示成功，“1”表示失败） 
                if (data[3] == 0)
                {
                    _openCashBoxResult = true;
                }
                else
                {
                    _openCashBoxResult = false;
                }
            }
            else
            {
                _openCashBoxResult = false;
            }
        }

        #endregion

        #region 大华地磅

        /// <summary>
        /// Builds 13-byte frames that start with 0x77 and have 0x0A at index 12, parses them and
        /// empties the buffer.
        /// </summary>
        private void DHDBReceiveDataEvent(object sender, SerialPortEventArgs e)
        {
            // Reset before the length check, so even an empty chunk counts as a reply.
            ps1xQueryTimes = 0;
            byte[] recvdata = e.ReceivedBytes;
            
            if (recvdata.Length > 0)
            {
                serialBytes = serialBytes.Concat(recvdata).ToArray();

                //以0x0a结尾，处理粘包数据
                if (serialBytes.Length >= 13 && serialBytes[0] == 0x77 && serialBytes[12] == 0x0a)
                {
                      
                    // A frame is recognised only when it starts at index 0. Bytes before 0x77
                    // block it until the size check below empties the buffer, and the handler
                    // falls back in step when a later chunk begins with 0x77.
                    try
                    {
                        ParseDHDBData(serialBytes);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("大华地磅重异常", ex);

                    }
                    finally
                    {
                        serialBytes = new byte[0];
                    }
                }

                // Anything over 13 bytes that did not parse is dropped.
                if (serialBytes.Length > 13)
                {
                    serialBytes = new byte[0];
                }
            }
        }

        //77	30	30.024        	20	0a
        private void ParseDHDBData(byte[] data)
        {
            if (serialBytes.Length >= 13 && serialBytes[0] == 0x77 && serialBytes[12] == 0x0a)
            {

                // Only bytes 2 to 7, six weight characters, and the sign character at index 8
                // affect the result.
                var symbol = Encoding.Default.GetString(data.Take(2).ToArray());
                var weightstr = Encoding.Default.GetString(data.Skip(2).Take(6).ToArray());
                //符号位
                var sympol2 = Encoding.Default.GetString(data.Skip(8).Take(1).ToArray());
                var weightstr2 = Encoding.Default.GetString(data.Skip(9).Take(2).ToArray());
                decimal weight = TryConvertUtil.ToDecimal(weightstr);
                // The sign arrives in its own byte after the digits. Example: weight characters
                // read as 1.5 with '-' at index 8 give -1.5 and 负载.
                if (sympol2 == "-")
                {
                    weight = 0 - weight;
                }
                // No motion flag is read, so every positive weight is reported as 稳定.
                if (weight == 0)
                {
                    Status = WeightStatusEnum.待称重;
                }
                else if (weight < 0)
                {
                    Status = WeightStatusEnum.负载;
                }
                else
                {
                    Status = WeightStatusEnum.稳定;
                }


                //负数也要返回
                Weight = decimal.Round(weight, 3);
            }
        }
        #endregion

        #region 大华ACS

        /// <summary>
        /// Reassembles frames that start with 0x02 and carry fixed bytes at indexes 8 to 10, parses
        /// the five weight characters, then empties the buffer.
        /// </summary>
        private void DHACSReceiveDataEvent(object sender, SerialPortEventArgs e)
        {
            ps1xQueryTimes = 0;
            byte[] receiveBytes = e.ReceivedBytes;

            if (receiveBytes.Length == 0)
            {
                return;
            }

            // Any chunk containing 0x02 restarts the buffer from that byte, dropping both earlier
            // buffered bytes and those before 0x02 in the chunk.
            if (receiveBytes.Contains((byte)0x02))
            {
                //找到开始位置，清空之前的数据，之前的数据大概率不完整，无法解析
                serialBytes = new byte[0];

                var validbytes = receiveBytes.Skip(Array.FindIndex(receiveBytes, x => x == 0x02)).ToArray();

                //重新拼接，目的拼接重量数据，防止分包
                serialBytes = serialBytes.Concat(validbytes).ToArray();

            }
            else
            {
                //重新拼接，目的拼接重量数据，防止分包
                serialBytes = serialBytes.Concat(receiveBytes).ToArray();

            }
            // Needs at least 11 bytes with the start byte and the three fixed bytes in place. A
            // frame offset by even one byte never matches and is dropped by the size check below.
            if (serialBytes.Length >= 11 && serialBytes[0] == 0x02 && serialBytes[8] == 0x20 && serialBytes[9] == 0x4B && serialBytes[10] == 0x47)
            {
                try
                {
                    ParseDHACSData(serialBytes);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("大华ACS称重异常", ex);

                }
                finally
                {
                    serialBytes = new byte[0];
                }
            }


            //防止错误数据堆积
            if (serialBytes.Length > 33)
            {
                // More than 33 bytes without a match are dropped.
                serialBytes = new byte[0];
            }


        }

        //02	20	23.27921	20	4B 47	20
        private void ParseDHACSData(byte[] data)
        {
            if (serialBytes.Length >= 11 && serialBytes[0] == 0x02 && serialBytes[8] == 0x20 && serialBytes[9] == 0x4B && serialBytes[10] == 0x47)
            {
                // Only indexes 3 to 7 are read as the weight, and the status comes from sign and
                // zero alone.
                var weightstr = Encoding.Default.GetString(data.Skip(3).Take(5).ToArray());
                decimal weight = TryConvertUtil.ToDecimal(weightstr);
                if (weight == 0)
                {
                    Status = WeightStatusEnum.待称重;
                }
                else if (weight < 0)
                {
                    Status = WeightStatusEnum.负载;
                }
                else
                {
                    Status = WeightStatusEnum.稳定;
                }

                //负数也要返回
                Weight = decimal.Round(weight, 3);

            }
        }
        #endregion

        #region 大华ACS一A系列

        /// <summary>
        /// Same scheme as DHACSReceiveDataEvent, but with 0x0A as the start byte and 0x0D right
        /// after it, a 22-byte minimum and a 44-byte cap.
        /// </summary>
        private void DHACSAReceiveDataEvent(object sender, SerialPortEventArgs e)
        {
            ps1xQueryTimes = 0;
            byte[] receiveBytes = e.ReceivedBytes;

            if (receiveBytes.Length == 0)
            {
                return;
            }

            if (receiveBytes.Contains((byte)0x0A))
            {
                //找到开始位置，清空之前的数据，之前的数据大概率不完整，无法解析
                serialBytes = new byte[0];

                var validbytes = receiveBytes.Skip(Array.FindIndex(receiveBytes, x => x == 0x0A)).ToArray();

                //重新拼接，目的拼接重量数据，防止分包
                serialBytes = serialBytes.Concat(validbytes).ToArray();
            }
            else
            {
                //重新拼接，目的拼接重量数据，防止分包
                serialBytes = serialBytes.Concat(receiveBytes).ToArray();

            }

            if (serialBytes.Length >= 22 && serialBytes[0] == 0x0A && serialBytes[1] == 0x0D)
            {
                try
                {
                    ParseDHACSAData(serialBytes);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("大华ACS-A系列称重异常", ex);
                }
                finally
                {
                    serialBytes = new byte[0];
                }
            }

            //防止错误数据堆积
            if (serialBytes.Length > 44)
            {
                serialBytes = new byte[0];
            }
        }

        //0A	0D	20	30 30 30 30 30 2E 30 30 30 20	4B 47	20 30 30 30 30 30 2E 30 30 30 20
        private void ParseDHACSAData(byte[] data)
        {
            if (serialBytes.Length >= 22 && serialBytes[0] == 0x0A && serialBytes[1] == 0x0D)
            {
                // Five characters from index 2 are read as the weight, and the status comes from
                // sign and zero alone.
                var weightstr = Encoding.Default.GetString(data.Skip(2).Take(5).ToArray());
                decimal weight = TryConvertUtil.ToDecimal(weightstr);
                if (weight == 0)
                {
                    Status = WeightStatusEnum.待称重;
                }
                else if (weight < 0)
                {
                    Status = WeightStatusEnum.负载;
                }
                else
                {
                    Status = WeightStatusEnum.稳定;
                }


                //负数也要返回
                Weight = decimal.Round(weight, 3);

            }
        }
        #endregion

        #region 建宇 tcs一15和大华ACS一A系列相同
        /// <summary>
        /// Same framing as DHACSAReceiveDataEvent; only the weight parsing in ParseJYTCSData
        /// differs.
        /// </summary>
        private void JYTCSReceiveDataEvent(object sender, SerialPortEventArgs e)
        {
            ps1xQueryTimes = 0;
            byte[] receiveBytes = e.ReceivedBytes;

            if (receiveBytes.Length == 0)
            {
                return;
            }

            if (receiveBytes.Contains((byte)0x0A))
            {
                //找到开始位置，清空之前的数据，之前的数据大概率不完整，无法解析
                serialBytes = new byte[0];

                var validbytes = receiveBytes.Skip(Array.FindIndex(receiveBytes, x => x == 0x0A)).ToArray();

                //重新拼接，目的拼接重量数据，防止分包
                serialBytes = serialBytes.Concat(validbytes).ToArray();
            }
            else
            {
                //重新拼接，目的拼接重量数据，防止分包
                serialBytes = serialBytes.Concat(receiveBytes).ToArray();

            }

            if (serialBytes.Length >= 22 && serialBytes[0] == 0x0A && serialBytes[1] == 0x0D)
            {
                try
                {
                    ParseJYTCSData(serialBytes);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("大华ACS-A系列称重异常", ex);
                }
                finally
                {
                    serialBytes = new byte[0];
                }
            }

            //防止错误数据堆积
            if (serialBytes.Length > 44)
            {
                serialBytes = new byte[0];
            }
        }

        //0A	0D	20	30 30 30 30 30 2E 30 30 30 20	4B 47	20 30 30 30 30 30 2E 30 30 30 20
        private void ParseJYTCSData(byte[] data)
        {
            if (serialBytes.Length >= 22 && serialBytes[0] == 0x0A && serialBytes[1] == 0x0D)
            {
                var weigthValue = "0";
                // The integer part is one or two characters: if index 2 is a space (0x20) only
                // index 3 is used, otherwise indexes 2 and 3. The fraction is always indexes 4 to
                // 6, so the two texts are joined with a dot rather than parsed as one field.
                if (serialBytes[2] == 0x20)
                {
                    weigthValue = Encoding.Default.GetString(data.Skip(3).Take(1).ToArray()).Trim();

                }
                else
                {
                    weigthValue = Encoding.Default.GetString(data.Skip(2).Take(2).ToArray()).Trim();
                }

                var weigthValue2 = Encoding.Default.GetString(data.Skip(4).Take(3).ToArray()).Trim();

                //小数位为空
                if (string.IsNullOrEmpty(weigthValue2))
                {
                    weigthValue2 = "0";
                }
                // Example: integer text "5" and fraction "25" after Trim give "5.25"; an all-space
                // fraction becomes "0", giving "5.0".
                decimal weight = TryConvertUtil.ToDecimal($"{weigthValue}.{weigthValue2}");
                if (weight == 0)
                {
                    Status = WeightStatusEnum.待称重;
                }
                else if (weight < 0)
                {
                    Status = WeightStatusEnum.负载;
                }
                else
                {
                    Status = WeightStatusEnum.稳定;
                }

                //负数也要返回
                Weight = decimal.Round(weight, 3);
                 

            }
        }
        #endregion

        #region 大华 300系列，ACS-30Ab
        /// <summary>
        /// Gathers chunks with no start marker and parses once bytes 20 and 21 are 0x0A and 0x0D.
        /// </summary>
        private void DHACS30AbReceiveDataEvent(object sender, SerialPortEventArgs e)
        {
            ps1xQueryTimes = 0;
            byte[] receiveBytes = e.ReceivedBytes;

            if (receiveBytes.Length == 0)
            {
                return;
            }

            //重新拼接，目的拼接重量数据，防止分包
            serialBytes = serialBytes.Concat(receiveBytes).ToArray();

            // Fixed positions, so the frame must begin at index 0 of the buffer.
            if (serialBytes.Length >= 22 && serialBytes[20] == 0x0A && serialBytes[21] == 0x0D)
            {
                try
                {
                    ParseDHACS30AbData(serialBytes);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("大华ACS-30Ab系列称重异常", ex);
                }
                finally
                {
                    serialBytes = new byte[0];
                }
            }

            //防止错误数据堆积
            if (serialBytes.Contains((byte)0x0D))
            {
                // Any 0x0D left in the buffer empties it. After a frame that was out of step, the
                // next chunk starts a fresh buffer, so the handler falls back in step once a chunk
                // begins at a frame start.
                serialBytes = new byte[0];
            }
        }

        //0A	20	30 30 30 30 30 2E 30 30 30 20	4B 47	20 30 30 30 30 30 2E 30 30 30 20	0A	0D
        private void ParseDHACS30AbData(byte[] data)
        {
            if (serialBytes.Length >= 22 && serialBytes[20] == 0x0A && serialBytes[21] == 0x0D)
            {
                // The integer part is indexes 0 and 1 and the fraction indexes 2 to 4, each
                // trimmed, with an empty part read as "0". Example: "12" and "345" give 12.345; "
                // 1" and "5  " give "1.5".
                var weigthValue = Encoding.Default.GetString(data.Take(2).ToArray()).Trim();
                if (string.IsNullOrEmpty(weigthValue))
                {
                    weigthValue = "0";
                }
                var weigthValue2 = Encoding.Default.GetString(data.Skip(2).Take(3).ToArray()).Trim();
                //小数位为空
                if (string.IsNullOrEmpty(weigthValue2))
                {
                    weigthValue2 = "0";
                }

                decimal weight = TryConvertUtil.ToDecimal($"{weigthValue}.{weigthValue2}");
                if (weight == 0)
                {
                    Status = WeightStatusEnum.待称重;
                }
                else if (weight < 0)
                {
                    Status = WeightStatusEnum.负载;
                }
                else
                {
                    Status = WeightStatusEnum.稳定;
                }
                //负数也要返回
                Weight = decimal.Round(weight, 3);

            }
        }

        #endregion

        #region 大华TCS一300Ab-30Ab

        /// <summary>
        /// Same framing as DHACS30AbReceiveDataEvent; ParseDHTCS300AbReceiveData differs only in
        /// how it joins the digits.
        /// </summary>
        private void DHTCS300AbReceiveDataEvent(object sender, SerialPortEventArgs e)
        {
            ps1xQueryTimes = 0;
            byte[] receiveBytes = e.ReceivedBytes;

            if (receiveBytes.Length == 0)
            {
                return;
            }
            var tt = BitConverter.ToString(receiveBytes, 0);

            //重新拼接，目的拼接重量数据，防止分包
            serialBytes = serialBytes.Concat(receiveBytes).ToArray();

            if (serialBytes.Length >= 22 && serialBytes[20] == 0x0A && serialBytes[21] == 0x0D)
            {
                try
                {
                    ParseDHTCS300AbReceiveData(serialBytes);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("大华TCS-300Ab系列称重异常", ex);
                }
                finally
                {
                    serialBytes = new byte[0];
                }
            }

            //防止错误数据堆积
            if (serialBytes.Contains((byte)0x0D))
            {
                serialBytes = new byte[0];
            }
        }

        /// <summary>
        /// 0A	20	30 30 30 30 30 2E 30 30 30 20	4B 47	20 30 30 30 30 30 2E 30 30 30 20	0A	0D
        /// </summary>
        /// <param name="data"></param>
        private void ParseDHTCS300AbReceiveData(byte[] data)
        {
            if (serialBytes.Length >= 22 && serialBytes[20] == 0x0A && serialBytes[21] == 0x0D)
            {
                var weigthValue = Encoding.Default.GetString(data.Take(2).ToArray()).Trim();
                if (string.IsNullOrEmpty(weigthValue))
                {
                    weigthValue = "0";
                }
                var weigthValue2 = Encoding.Default.GetString(data.Skip(2).Take(3).ToArray()).Trim();
                //小数位为空
                if (string.IsNullOrEmpty(weigthValue2))
                {
                    weigthValue2 = "0";
                }

                // The two parts are joined without a dot and divided by 100. Example: "12" and
                // "345" give 12345 / 100 = 123.45, where ParseDHACS30AbData would give 12.345; "
                // 1" and "234" give 1234 / 100 = 12.34.
                decimal weight = TryConvertUtil.ToDecimal($"{weigthValue}{weigthValue2}")/100;
                if (weight == 0)
                {
                    Status = WeightStatusEnum.待称重;
                }
                else if (weight < 0)
                {
                    Status = WeightStatusEnum.负载;
                }
                else
                {
                    Status = WeightStatusEnum.稳定;
                }
                //负数也要返回
                Weight = decimal.Round(weight, 3);

            }
        }
        #endregion

        #region 顶尖PBX

        /// <summary>
        /// Chunks containing 60 (0x3C) are treated as command replies. Everything else builds
        /// 15-byte weight frames that begin with 1, 2 and end with 3, 4.
        /// </summary>
        private void PBXReceiveDataEvent(object sender, SerialPortEventArgs e)
        {
            ps1xQueryTimes = 0;
            byte[] receiveBytes = e.ReceivedBytes;
            var tt = BitConverter.ToString(receiveBytes, 0);

            if (receiveBytes.Length == 0)
            {
                return;
            }
            //清零和去皮的返回
            if (receiveBytes.Contains((byte)60))
            {
                // Bytes before the first 60 in the chunk are discarded, so the reply is read from
                // its own first byte.
                byte[] validbytes = receiveBytes.Skip(Array.FindIndex(receiveBytes, x => x == 0x3C)).ToArray();
                // A reply needs eight bytes so that the result byte at index 6 exists. Its second
                // byte repeats the second byte of the command sent by PeelSkinPBX (84) or
                // ClearZeroPBX (90).
                if (validbytes.Length >= 8)
                {
                    //(84:T去皮),(90:Z清零)

                    switch (validbytes[1])
                    {
                        case 84:
                            //去皮
                            ParsePBXReceivePeelSkinData(validbytes);
                            break;
                        case 90:
                            //清零
                            ParsePBXReceiveClearZeroData(validbytes);
                            break;
                    }
                    // After a full reply the buffer is emptied, which also drops any partial
                    // weight frame.
                    serialBytes = new byte[0];
                }
                else
                {
                    //接收到后续数据拼接
                    serialBytes = serialBytes.Concat(receiveBytes).ToArray();
                }


                // The reply path returns here either way, and it reads only the current chunk.
                return;
            }


            //新的数据开头，丢掉上一次不完整的数据
            if (receiveBytes[0] == 1 && serialBytes != null && serialBytes.Length>0)
            {
                // A chunk that starts with 1 begins a new weight frame, so an unfinished earlier
                // frame is dropped.
                serialBytes = new byte[0];
            }
            //拼接数据
            serialBytes = serialBytes.Concat(receiveBytes).ToArray();

            // Frame check: 1 and 2 at indexes 0 and 1, and 3 and 4 at indexes 13 and 14.
            if (serialBytes.Length >= 15 && serialBytes[0] == 1 && serialBytes[1] == 2 && serialBytes[13] == 3 && serialBytes[14] == 4)
            {
                try
                {
                    ParsePbxData(serialBytes);
                }
                catch (Exception ex)
                {

                    LogUtil.Error("顶尖PBX称重异常", ex);

                }
            }

            // This sits outside the match, so any buffer of 15 bytes or more is emptied, parsed or
            // not; a frame that does not start at index 0 is dropped here.
            if (serialBytes.Length >= 15)
            {
                serialBytes = new byte[0];
            }

        }
        /// <summary>
        /// 01	02	状态(1)	重量(7)	单位(2)	...	03	04
        /// 状态：S(稳定)U(称重中)F(超载)
        /// </summary>
        /// <param name="data"></param>
        private void ParsePbxData(byte[] data)
        {
            try
            {

                if (data.Length >= 15 && data[0] == 1 && data[1] == 2 && data[13] == 3 && data[14] == 4)
                {
                    // Index 2 is the state letter, indexes 3 to 9 the seven weight characters, and
                    // indexes 10 and 11 the unit.
                    var stableflag = Encoding.Default.GetString(data.Skip(2).Take(1).ToArray());
                    var unit = Encoding.Default.GetString(data.Skip(10).Take(2).ToArray());
                    // Spaces are removed and a comma becomes a dot, so a padded value such as "
                    // 1,250" is read as 1.250.
                    decimal weight = TryConvertUtil.ToDecimal(Encoding.Default.GetString(data.Skip(3).Take(7).ToArray()).Replace(" ", string.Empty).Replace(",", "."));
                    decimal weightKg = 0.000M;
                    // Unit text is trimmed and upper-cased, so "kg", "Kg" and " g" all match.
                    // Worked conversions: 1250 g gives 1.25, 2 Tj gives 1.2, 100 Tl gives 100 ×
                    // 37.5 / 500 = 7.5, 3 Sj gives 1.5, and 2 Lb gives 0.908.
                    switch (unit.Trim().ToUpper())
                    {
                        case "G":
                            //单位g，换算为公斤
                            weightKg = weight / 1000;
                            break;
                        case "KG":
                            weightKg = weight;
                            break;
                        case "TJ":
                            //单位Tj，数值1=0.6公斤
                            weightKg = weight * 0.6M;
                            break;
                        case "TL":
                            //单位Tl
                            weightKg = weight * 37.5M / 500;
                            break;
                        case "SJ":
                            //单位Sj，数值1=0.5公斤
                            weightKg = weight / 2;
                            break;
                        case "LB":
                            //单位Lb，数值1=0.454公斤
                            weightKg = weight * 0.454M;
                            break;
                        // An unknown unit is taken as kilograms here, while ParsePs1xData has no
                        // default and leaves weightKg at 0 for it.
                        default:
                            weightKg = weight;
                            break;
                    }
                    // Zero and negative are decided from the converted value before the letter is
                    // read, so an F letter with a zero or negative value is reported as 待称重 or 负载.
                    if (weightKg == 0)
                    {
                        Status = WeightStatusEnum.待称重;
                    }
                    else if (weightKg < 0)
                    {
                        Status = WeightStatusEnum.负载;
                    }
                    else
                    {
                        switch (stableflag)
                        {
                            //稳定
                            case "S":
                                Status = WeightStatusEnum.稳定;
                                break;
                            //称重中
                            case "U":
                                Status = WeightStatusEnum.称重中;
                                break;
                            //超载
                            case "F":
                                Status = WeightStatusEnum.超载;
                                break;
                            default:
                                Status = WeightStatusEnum.异常;
                                break;
                        }
                    }

                    // Rounded to three places with banker's rounding: 0.0125 becomes 0.012 and
                    // 0.0135 becomes 0.014.
                    Weight = decimal.Round(weightKg, 3);
                }
            }
            catch (Exception ex)
            {

                LogUtil.Error("pbx接收数据处理异常", ex);

            }
        }

        /// <summary>
        /// 清零
        /// </summary>
        /// <returns></returns>
        private bool ClearZeroPBX()
        {
            // Reset so that only ParsePBXReceiveClearZeroData, running on the receive event during
            // the sleeps below, can turn it true.
            _clearZeroResult = false;
            try
            {
                if (serialPort != null)
                {
                    //判断
                    if (!serialPort.IsOpen)
                    {
                        serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                    }

                    if (serialPort.IsOpen)
                    {
                        //清空缓冲区  上次查询指令可能还没发送
                        serialPort.DiscardOutBuffer();

                        // Sent up to three times, 100 ms apart, and each repeat only after a
                        // successful send; the bytes are the same ones ClearZeroPs1x sends.
                        var sendResult = serialPort.Send(new byte[] { 60, 90, 75, 62, 9 });
                        if (sendResult)
                        {
                            System.Threading.Thread.Sleep(100);
                            sendResult = serialPort.Send(new byte[] { 60, 90, 75, 62, 9 });
                            {
                                if (sendResult)
                                {
                                    System.Threading.Thread.Sleep(100);
                                    serialPort.Send(new byte[] { 60, 90, 75, 62, 9 });
                                }
                            }
                        }
                    }
                    else
                    {
                        LogUtil.Error($"清零失败：未打开端口");
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error($"清零异常", ex);
            }
            finally
            {
                if (serialPort != null && !serialPort.IsOpen)
                {
                    serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                }
            }
            // ClearZero does not use this return value, but it returns the same field.
            return _clearZeroResult;
        }

        /// <summary>
        /// 解析PBX清零返回数据
        /// </summary>
        /// <param name="data"></param>
        private void ParsePBXReceiveClearZeroData(byte[] data)
        {
            //<Z>代表了清零操作
            if (data.Length >= 8 && data[0] == 60 && data[1] == 90)
            {
                // Success when the reply's byte at index 6 is 14 or 13; any other value, or a
                // reply shorter than eight bytes, is failure.
                if (data[6] == 14 || data[6] == 13)
                {
                    _clearZeroResult = true;
                }
                else
                {
                    _clearZeroResult = false;
                }
            }
            else
            {
                _clearZeroResult = false;
            }
        }

        /// <summary>
        /// pbx去皮
        /// </summary>
        /// <returns></returns>
        private bool PeelSkinPBX()
        {
            _peelSkinResult = false;
            try
            {
                if (serialPort != null)
                {
                    //判断
                    if (!serialPort.IsOpen)
                    {
                        serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                    }

                    if (serialPort.IsOpen)
                    {
                        // Same three-send pattern, without discarding the output buffer first;
                        // PeelSkin assigns the returned field.
                        var sendResult = serialPort.Send(new byte[] { 60, 84, 75, 62, 9 });
                        if (sendResult)
                        {
                            System.Threading.Thread.Sleep(100);
                            sendResult = serialPort.Send(new byte[] { 60, 84, 75, 62, 9 });
                            if (sendResult)
                            {
                                System.Threading.Thread.Sleep(100);
                                serialPort.Send(new byte[] { 60, 84, 75, 62, 9 });
                            }
                        }
                    }
                    else
                    {
                        LogUtil.Error($"去皮失败：未打开端口");
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error($"去皮异常", ex);
            }
            finally
            {
                if (serialPort != null && !serialPort.IsOpen)
                {
                    serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                }
            }
            return _peelSkinResult;
        }

        /// <summary>
        /// 解析PBX去皮返回数据
        /// </summary>
        /// <param name="data"></param>
        private void ParsePBXReceivePeelSkinData(byte[] data)
        {
            //<T>代表了去皮操作
            if (data.Length >= 8 && data[0] == 60 && data[1] == 84)
            {
                // Same result-byte rule as ParsePBXReceiveClearZeroData.
                if (data[6] == 14 || data[6] == 13)
                {
                    _peelSkinResult = true;
                }
                else
                {
                    _peelSkinResult = false;
                }
            }
            else
            {
                _peelSkinResult = false;
            }
        }



        #endregion


        #region 顶尖PS1X相关协议

        /// <summary>
        /// Single-byte chunks are control answers, and longer chunks are cut at the first 0x01 and
        /// appended. A buffer holding the 1, 2 … 3, 4 frame is parsed and emptied.
        /// </summary>
        private void PS1XReceiveDataEvent(object sender, SerialPortEventArgs e)
        {
            ps1xQueryTimes = 0;
            byte[] receiveBytes = e.ReceivedBytes;
            var tt = BitConverter.ToString(receiveBytes, 0);
            var dataString = BitConverter.ToString(receiveBytes).Replace("-", string.Empty);

            if (receiveBytes.Length == 0)
            {
                return;
            }

            //清空设计
            if (receiveBytes.Length == 1)
            {
                // Bytes 6 and 21 both empty the buffer, so either answer drops a partial frame;
                // any other single byte is appended as frame data.
                if (receiveBytes[0] == 6)
                {
                    //收到返回代表收到了秤的正常返回，可以清掉之前的缓存了
                    serialBytes = new byte[0];
                }
                else if (receiveBytes[0] == 21)
                {
                    //设备传输命令错误
                    serialBytes = new byte[0];
                }
                else
                {
                    //拼接数据                                        
                    serialBytes = serialBytes.Concat(receiveBytes).ToArray();
                }
            }
            else
            {
                //数据要从1开始截取
                byte[] validbytes = receiveBytes.Skip(Array.FindIndex(receiveBytes, x => x == 0x01)).ToArray();
                //拼接数据
                serialBytes = serialBytes.Concat(validbytes).ToArray();
            }

            // For a chunk without 0x01, Array.FindIndex returns -1 and Skip(-1) keeps every byte,
            // so the chunk is appended whole as the rest of a frame. The frame layout checked here
            // is the same as in PBXReceiveDataEvent.
            if (serialBytes.Length >= 15 && serialBytes[0] == 0x01 && serialBytes[1] == 0x02 && serialBytes[13] == 0x03 && serialBytes[14] == 0x04)
            {
                try
                {
                    ParsePs1xData(serialBytes);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("顶尖PS1X称重异常", ex);

                }
                finally
                {
                    serialBytes = new byte[0];
                }

            }

            //防止数据堆积
            if (serialBytes.Length > 45)
            {
                // More than 45 bytes without a match are dropped.
                serialBytes = new byte[0];
            }
        }

        private void ParsePs1xData(byte[] data)
        {
            if (data.Length >= 15 && data[0] == 0x01 && data[1] == 0x02 && data[13] == 0x03 && data[14] == 0x04)
            {

                var stableflag = Encoding.Default.GetString(data.Skip(2).Take(1).ToArray());

                var unit = Encoding.Default.GetString(data.Skip(10).Take(2).ToArray());
                decimal weight = TryConvertUtil.ToDecimal(Encoding.Default.GetString(data.Skip(3).Take(7).ToArray()).Replace(" ", string.Empty).Replace(",", "."));
                decimal weightKg = 0.000M;
                // Units are converted the same way as in ParsePbxData. An unlisted unit matches no
                // case here, so weightKg stays 0 and the reading shows as 待称重.
                switch (unit.Trim().ToUpper())
                {
                    case "G":
                        //单位g，换算为公斤
                        weightKg = weight / 1000;
                        break;
                    case "KG":
                        weightKg = weight;
                        break;
                    case "TJ":
                        //单位Tj，数值1=0.6公斤
                        weightKg = weight * 0.6M;
                        break;
                    case "TL":
                        //单位Tl
                        weightKg = weight * 37.5M / 500;
                        break;
                    case "SJ":
                        //单位Sj，数值1=0.5公斤
                        weightKg = weight / 2;
                        break;
                    case "LB":
                        //单位Lb，数值1=0.454公斤
                        weightKg = weight * 0.454M;
                        break;
                }
                // Same order as ParsePbxData, but without an F case: for a positive value, any
                // letter other than S or U gives 异常.
                if (weightKg == 0)
                {
                    Status = WeightStatusEnum.待称重;
                }
                else if (weightKg < 0)
                {
                    Status = WeightStatusEnum.负载;
                }
                else
                {
                    switch (stableflag)
                    {
                        //稳定
                        case "S":
                            Status = WeightStatusEnum.稳定;
                            break;
                        //称重中
                        case "U":
                            Status = WeightStatusEnum.称重中;
                            break;
                        default:
                            Status = WeightStatusEnum.异常;
                            break;
                    }
                }

                Weight = decimal.Round(weightKg, 3);
            }
        }

        /// <summary>
        /// PS1X清零
        /// </summary>
        /// <returns></returns>
        private bool ClearZeroPs1x()
        {
            // Preset to true. Nothing in this method or in PS1XReceiveDataEvent changes it
            // afterwards, so ClearZero returns true for this brand.
            _clearZeroResult = true;
            try
            {
                if (serialPort != null)
                {
                    //判断
                    if (!serialPort.IsOpen)
                    {
                        serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                    }

                    if (serialPort.IsOpen)
                    {
                        serialPort.DiscardOutBuffer();

                        // Same command bytes and three-send pattern as ClearZeroPBX.
                        var sendResult = serialPort.Send(new byte[] { 60, 90, 75, 62, 9 });
                        if (sendResult)
                        {
                            System.Threading.Thread.Sleep(100);
                            sendResult = serialPort.Send(new byte[] { 60, 90, 75, 62, 9 });
                            if (sendResult)
                            {
                                System.Threading.Thread.Sleep(100);
                                serialPort.Send(new byte[] { 60, 90, 75, 62, 9 });
                            }
                        }
                    }
                    else
                    {
                        LogUtil.Error($"清零失败：未打开端口");
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error($"清零异常", ex);
            }
            finally
            {
                if (serialPort != null && !serialPort.IsOpen)
                {
                    serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                }
            }
            return _clearZeroResult;
        }

        /// <summary>
        /// PS1X去皮
        /// </summary>
        /// <returns></returns>
        private bool PeelSkinPs1x()
        {
            // Preset to true, as in ClearZeroPs1x; the bytes match those of PeelSkinPBX.
            _peelSkinResult = true;
            try
            {
                if (serialPort != null)
                {
                    //判断
                    if (!serialPort.IsOpen)
                    {
                        serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                    }

                    if (serialPort.IsOpen)
                    {
                        var sendResult = serialPort.Send(new byte[] { 60, 84, 75, 62, 9 });
                        if (sendResult)
                        {
                            System.Threading.Thread.Sleep(100);
                            sendResult = serialPort.Send(new byte[] { 60, 84, 75, 62, 9 });
                            if (sendResult)
                            {
                                System.Threading.Thread.Sleep(100);
                                serialPort.Send(new byte[] { 60, 84, 75, 62, 9 });
                            }
                        }
                    }
                    else
                    {
                        LogUtil.Error($"去皮失败：未打开端口");
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error($"去皮异常", ex);
            }
            finally
            {
                if (serialPort != null && !serialPort.IsOpen)
                {
                    serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                }
            }
            return _peelSkinResult;
        }
        #endregion

        #region 凯士数据解析
        /// <summary>
        /// Handles the two Cas values, which are not polled. A chunk starting 0x0A 0x0D restarts
        /// the buffer, and the buffer is parsed when its length is exactly 25 for one value or 7
        /// for the other. The buffer is not cleared after a parse, so later chunks are appended
        /// until the next start pair resets it.
        /// </summary>
        private void CasReceiveDataEvent(object sender, SerialPortEventArgs e)
        {
            byte[] receiveBytes = e.ReceivedBytes;
            var tt = BitConverter.ToString(receiveBytes, 0);

            if (receiveBytes.Length == 0)
            {
                return;
            }
            if (receiveBytes.Length > 1 && receiveBytes[0] == 0x0A && receiveBytes[1] == 0x0D)
            {
                serialBytes = new byte[0];

                //拼接数据
                serialBytes = serialBytes.Concat(receiveBytes).ToArray();
            }
            else
            {
                //拼接数据
                serialBytes = serialBytes.Concat(receiveBytes).ToArray();
            }

            switch (_steelyardParam.Name)
            {
                case SteelyardBrandEnum.凯士PRPLUS404:
                    // Exact length: a buffer that passes 25 bytes without a new start pair is not
                    // parsed again until a chunk beginning 0x0A 0x0D restarts it.
                    if (serialBytes.Length != 25)
                    {
                        return;
                    }
                    ParseCas404Data(serialBytes);
                    break;
                case SteelyardBrandEnum.凯士PRPLUS216:
                    if (serialBytes.Length == 7)
                    {
                        ParseCas216Data(serialBytes);
                    }
                    break;
            }
        }


        /// <summary>
        /// 解析凯士216称重数据
        /// </summary> 
        private void ParseCas216Data(byte[] data)
        {
            if (data.Length == 7 && data[0] == 0x0A && data[1] == 0x0D)
            {
                // On a seven-byte frame, Skip(2).Take(6) yields the five bytes at indexes 2 to 6,
                // which are read as grams. Example: text read as 1250 gives 1.25, and 1 gives
                // 0.001.
                decimal weight = TryConvertUtil.ToDecimal(Encoding.Default.GetString(data.Skip(2).Take(6).ToArray()));
                //换算为公斤
                weight = decimal.Round(weight / 1000, 3);
                if (weight == 0)
                {
                    Status = WeightStatusEnum.待称重;
                }
                else if (weight < 0)
                {
                    Status = WeightStatusEnum.负载;
                }
                else
                {
                    Status = WeightStatusEnum.稳定;
                }
                //负数也要返回
                Weight = weight;
            }
        }


        /// <summary>
        /// 解析凯士404称重数据
        /// </summary>
        /// <param name="data"></param>
        private void ParseCas404Data(byte[] data)
        {
            if (data.Length == 25 && data[0] == 0x0A && data[1] == 0x0D)
            {
                // Only indexes 2 to 7 affect the result, and the value is neither converted nor
                // rounded.
                var weightData = Encoding.Default.GetString(data.Skip(2).Take(6).ToArray());
                var unit = Encoding.Default.GetString(data.Skip(10).Take(6).ToArray());
                var stableFlag = Encoding.Default.GetString(data.Skip(18).ToArray());
                decimal weight = TryConvertUtil.ToDecimal(weightData);
                if (weight == 0)
                {
                    Status = WeightStatusEnum.待称重;
                }
                else if (weight < 0)
                {
                    Status = WeightStatusEnum.负载;
                }
                else
                {
                    Status = WeightStatusEnum.稳定;
                }

                //负数也要返回
                Weight = weight;
            }
        }
        #endregion

        #region 映拓相关协议

        /// <summary>
        /// A chunk starting 0x55 0xAA restarts the buffer, and a buffer of exactly 10 or 18 bytes
        /// with that header is parsed as hex text and emptied.
        /// </summary>
        private void YTReceiveDataEvent(object sender, SerialPortEventArgs e)
        {
            ps1xQueryTimes = 0;
            byte[] receiveBytes = e.ReceivedBytes;
            var hex = BitConverter.ToString(receiveBytes, 0);

            if (receiveBytes.Length == 0)
            {
                return;
            }

            //清空异常数据
            if (receiveBytes.Length > 1 && receiveBytes[0] == 0x55 && receiveBytes[1] == 0xAA)
            {
                serialBytes = new byte[0];

                //拼接数据
                serialBytes = serialBytes.Concat(receiveBytes).ToArray();
            }
            else
            {
                //拼接数据
                serialBytes = serialBytes.Concat(receiveBytes).ToArray();
            }


            // Exact lengths only, so a buffer of any other length keeps growing until a chunk with
            // the header restarts it.
            if (serialBytes.Length == 10 || serialBytes.Length == 18)
            {
                if (serialBytes[0] == 0x55 && serialBytes[1] == 0xAA)
                {
                    try
                    {
                        // The frame is passed as hex text of the form "55-AA-…", and ParseYTData
                        // reads the byte values back out of that text.
                        string hex2 = BitConverter.ToString(serialBytes, 0);
                        ParseYTData(serialBytes, hex2);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("映拓系列称重异常", ex);
                    }
                    finally
                    {
                        serialBytes = new byte[0];
                    }
                }
            }

        }

        private void ParseYTData(byte[] data, string hex2)
        {
            try
            {
                if (data.Length == 10 || data.Length == 18)
                {
                    if (serialBytes[0] == 0x55 && serialBytes[1] == 0xAA)
                    {
                        // Splitting the hex text at '-' gives one two-digit string per byte, so
                        // strs[4] is byte 4, the flag byte.
                        string[] strs = hex2.Split('-');
                        //标志位字节，转成2进制字符串
                        string mark = Convert.ToString(Convert.ToInt32(strs[4], 16), 2).PadLeft(8, '0');
                        //0 表示稳定1表示不稳定或动态2表示超载
                        string status = mark.Substring(mark.Length - 1);

                        // mark is the flag byte as eight binary digits. Its last digit, the bit of
                        // value 1, is the motion flag, and a set bit of value 2 overrides it with
                        // "2" for overload. Example: flag byte 0x05 is "00000101", which gives
                        // status "1" and unit "001".
                        if (mark.Substring(mark.Length - 2, 1) == "1")
                        {
                            status = "2";
                        }
                        //单位位
                        string unit = mark.Substring(mark.Length - 5, 3);
                        // Bytes 5 to 8 joined give eight hex digits; in the 18-byte form the later
                        // bytes are ignored.
                        var vl = string.Join("", strs.Skip(5).Take(4).ToArray());

                        decimal controlResult = 0;

                        // A first byte of 0x80 marks a negative value held in the remaining three
                        // bytes. Example: 00 00 04 E2 gives 1250 / 1000 = 1.25, and 80 00 04 E2
                        // gives -1.25. int.Parse with HexNumber reads eight digits as a 32-bit
                        // two's-complement value, so a first byte from 0x81 up also gives a
                        // negative number.
                        if (vl.Substring(0, 2) == "80")
                        {
                            //负数
                            controlResult = -(decimal)int.Parse(vl.Substring(2), NumberStyles.HexNumber) / 1000;
                        }
                        else
                        {
                            controlResult = (decimal)int.Parse(vl, NumberStyles.HexNumber) / 1000;
                        }
                        decimal weight = 0.000M;
                        // Unit bits 000 leave the value as kilograms, 001 halve it, 010 multiply
                        // it by 0.454 and 100 by 0.028; any other pattern is taken as kilograms.
                        // Example: 1.25 under 001 becomes 0.625.
                        switch (unit)
                        {
                            case "000":
                                //kg
                                weight = controlResult;
                                break;
                            case "001":
                                weight = controlResult / 2;
                                break;
                            case "010":
                                //磅
                                weight = controlResult * 0.454M;
                                break;
                            case "100":
                                //盎司
                                weight = controlResult * 0.028M;
                                break;
                            default:
                                weight = controlResult;
                                break;
                        }
                        //0 表示稳定
                        //1表示称重中
                        //2表示超载
                        if (weight == 0)
                        {
                            Status = WeightStatusEnum.待称重;
                        }
                        else if (weight < 0)
                        {
                            Status = WeightStatusEnum.负载;
                        }
                        else
                        {
                            // The flags are consulted only for a positive weight, because zero and
                            // negative are decided by value first.
                            switch (status)
                            {
                                case "0":
                                    Status = WeightStatusEnum.稳定;
                                    break;
                                case "1":
                                    Status = WeightStatusEnum.称重中;
                                    break;
                                case "2":
                                    Status = WeightStatusEnum.超载;
                                    break;                                                              
                                default:
                                    Status = WeightStatusEnum.异常;
                                    break;
                            }
                        }

                        Weight = decimal.Round(weight, 3);
                    }
                }
            }
            catch (Exception ex)
            {

                LogUtil.Error("映拓接收数据处理异常", ex);

            }

        }


        /// <summary>
        /// 映拓清零
        /// </summary>
        /// <returns></returns>
        private bool ClearZeroYT()
        {
            _clearZeroResult = false;
            try
            {
                if (serialPort != null)
                {
                    //判断
                    if (!serialPort.IsOpen)
                    {
                        serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                    }

                    if (serialPort.IsOpen)
                    {
                        serialPort.DiscardOutBuffer();

                        // The result is the send result, not a reply from the scale, since
                        // YTReceiveDataEvent parses no command replies.
                        _clearZeroResult = serialPort.Send(new byte[] { 0x55, 0xAA, 0x02, 0X04, 0X06 });
                    }
                    else
                    {
                        LogUtil.Error($"清零失败：未打开端口");
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error($"清零异常", ex);
            }
            finally
            {
                if (serialPort != null && !serialPort.IsOpen)
                {
                    serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                }
            }
            return _clearZeroResult;
        }

        /// <summary>
        /// 解析映拓清零返回数据
        /// </summary>
        /// <param name="data"></param>
        private void ParseYTReceiveClearZeroData(byte[] data)
        {
            //<Z>代表了清零操作
            if (data.Length >= 8 && data[0] == 60 && data[1] == 90)
            {
                if (data[6] == 14 || data[6] == 13)
                {
                    _clearZeroResult = true;
                }
                else
                {
                    _clearZeroResult = false;
                }
            }
            else
            {
                _clearZeroResult = false;
            }
        }

        /// <summary>
        /// 映拓去皮
        /// </summary>
        /// <returns></returns>
        private bool PeelSkinYT()
        {
            _peelSkinResult = false;
            try
            {
                if (serialPort != null)
                {
                    //判断
                    if (!serialPort.IsOpen)
                    {
                        serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                    }

                    if (serialPort.IsOpen)
                    {
                        // Likewise, success here means only that the bytes were written.
                        _peelSkinResult = serialPort.Send(new byte[] { 0x55, 0xAA, 0x02, 0X03, 0X05 });
                    }
                    else
                    {
                        LogUtil.Error($"去皮失败：未打开端口");
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error($"去皮异常", ex);
            }
            finally
            {
                if (serialPort != null && !serialPort.IsOpen)
                {
                    serialPort.Open(_steelyardParam.Port, _steelyardParam.Baud.ToString(), "8", "1", "0", "None");
                }
            }
            return _peelSkinResult;
        }

        /// <summary>
        /// 映拓去皮返回数据
        /// </summary>
        /// <param name="data"></param>
        private void ParseYTReceivePeelSkinData(byte[] data)
        {
            //<T>代表了去皮操作
            if (data.Length >= 8 && data[0] == 60 && data[1] == 84)
            {
                if (data[6] == 14 || data[6] == 13)
                {
                    _peelSkinResult = true;
                }
                else
                {
                    _peelSkinResult = false;
                }
            }
            else
            {
                _peelSkinResult = false;
            }
        }


        #endregion



        /// <summary>
        /// 清零
        /// </summary>
        /// <returns></returns>
        public bool ClearZero()
        {
            // Reset first so that paths which never reach a command, such as a missing setting,
            // report false.
            _clearZeroResult = false;
            try
            {
                if (_steelyardParam != null)
                {
                    // Each brand's command runs with the timer stopped, so no query goes out
                    // between the repeated command frames, and the timer is restarted afterwards.
                    // The ADSP, PBX and YT helpers are called without using their return value,
                    // because they store the outcome in the same field this method returns.
                    switch (_steelyardParam.Name)
                    {
                        case SteelyardBrandEnum.顶尖PS1X:
                            timer.Stop();
                            _clearZeroResult = ClearZeroPs1x();
                            timer.Start();
                            break;
                        case SteelyardBrandEnum.耐克斯ADSP:
                            timer.Stop();
                            ClearZeroADSP();
                            timer.Start();
                            break;
                        case SteelyardBrandEnum.顶尖PBX:
                        case SteelyardBrandEnum.顶尖PBX一秤主动发:
                        case SteelyardBrandEnum.顶尖OS2:
                            timer.Stop();
                            ClearZeroPBX();
                            timer.Start();
                            break;
                        case SteelyardBrandEnum.中科英泰S373:
                            timer.Stop();
                            _clearZeroResult = WeightApi.ClearZero(_steelyardParam);
                            timer.Start();
                            break;
                        case SteelyardBrandEnum.壹佳一:
                            timer.Stop();
                            _clearZeroResult = WeightApi.ClearZero(_steelyardParam);
                            timer.Start();
                            break;

                        case SteelyardBrandEnum.托利多iSmart或FreshWayPC秤:
                            timer.Stop();
                            _clearZeroResult = WeightApi.ClearZero(_steelyardParam);
                            timer.Start();
                            break;

                        case SteelyardBrandEnum.容大PC秤:
                            timer.Stop();
                            _clearZeroResult = WeightApi.ClearZero(_steelyardParam);
                            timer.Start();
                            break;

                        // These brands have no clear command here and report false without
                        // contacting the scale.
                        case SteelyardBrandEnum.大华ACS:
                            //不支持
                            _clearZeroResult = false;
                            break;
                        case SteelyardBrandEnum.大华地磅:
                        case SteelyardBrandEnum.大华ACS一30Ab:
                        case SteelyardBrandEnum.建宇tcs一15:
                        case SteelyardBrandEnum.大华TCS一300Ab:
                        case SteelyardBrandEnum.迪宝G系列:
                            _clearZeroResult = false;
                            break;
                        case SteelyardBrandEnum.映拓:
                            timer.Stop();
                            ClearZeroYT();
                            timer.Start();
                            break;
                        default:
                            // Brands not listed above restart completely: CloseEngine, a 500 ms
                            // pause, WeightApi.ClearZero, then StartEngine with the stored
                            // setting, which reopens any port and timer. These include the two Cas
                            // values, the three-value polled case and the brand handled by
                            // DHACSAReceiveDataEvent.
                            CloseEngine();
                            System.Threading.Thread.Sleep(500);
                            _clearZeroResult = WeightApi.ClearZero(_steelyardParam);
                            StartEngine(_steelyardParam);
                            break;
                    }
                }
                else
                {
                    _clearZeroResult = false;
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error("清零异常", ex);
            }
            return _clearZeroResult;
        }

        /// <summary>
        /// 去皮
        /// </summary>
        /// <returns></returns>
        public bool PeelSkin()
        {
            _peelSkinResult = false;
            try
            {
                if (_steelyardParam != null)
                {
                    // Same structure as ClearZero, except that the helper results are assigned
                    // here; the same unlisted brands go through the full close, WeightApi.PeelSkin
                    // and restart in default.
                    switch (_steelyardParam.Name)
                    {
                        case SteelyardBrandEnum.顶尖PS1X:
                            timer.Stop();
                            _peelSkinResult = PeelSkinPs1x();
                            timer.Start();
                            break;
                        case SteelyardBrandEnum.耐克斯ADSP:
                            timer.Stop();
                            _peelSkinResult = PeelSkinADSP();
                            timer.Start();
                            break;
                        case SteelyardBrandEnum.顶尖PBX:
                        case SteelyardBrandEnum.顶尖PBX一秤主动发:
                        case SteelyardBrandEnum.顶尖OS2:
                            timer.Stop();
                            _peelSkinResult = PeelSkinPBX();
                            timer.Start();
                            break;
                        case SteelyardBrandEnum.中科英泰S373:
                            timer.Stop();
                            _peelSkinResult = WeightApi.PeelSkin(_steelyardParam);
                            timer.Start();
                            break;
                        case SteelyardBrandEnum.壹佳一:
                            timer.Stop();
                            _peelSkinResult = WeightApi.PeelSkin(_steelyardParam);
                            timer.Start();
                            break;

                        case SteelyardBrandEnum.托利多iSmart或FreshWayPC秤:
                            timer.Stop();
                            _peelSkinResult = WeightApi.PeelSkin(_steelyardParam);
                            timer.Start();
                            break;

                        case SteelyardBrandEnum.容大PC秤:
                            timer.Stop();
                            _peelSkinResult = WeightApi.PeelSkin(_steelyardParam);
                            timer.Start();
                            break;

                        case SteelyardBrandEnum.大华ACS:
                            //不支持
                            _peelSkinResult = false;
                            break;
                        case SteelyardBrandEnum.大华地磅:
                        case SteelyardBrandEnum.大华ACS一30Ab:
                        case SteelyardBrandEnum.建宇tcs一15:
                        case SteelyardBrandEnum.大华TCS一300Ab:
                        case SteelyardBrandEnum.迪宝G系列:
                            _peelSkinResult = false;
                            break;

                        case SteelyardBrandEnum.映拓:
                            timer.Stop();
                            _peelSkinResult = PeelSkinYT();
                            timer.Start();
                            break;
                        default:
                            CloseEngine();
                            System.Threading.Thread.Sleep(500);
                            _peelSkinResult = WeightApi.PeelSkin(_steelyardParam);
                            StartEngine(_steelyardParam);
                            break;
                    }
                }
                else
                {
                    _peelSkinResult = false;
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error("去皮异常", ex);
            }
            return _peelSkinResult;
        }

        /// <summary>
        /// 开钱箱
        /// </summary>
        /// <returns></returns>
        public bool OpenCashBox()
        {
            _openCashBoxResult = false;
            try
            {
                if (_steelyardParam != null)
                {
                    // Only two brands have a cash box command, and every other brand returns
                    // false.
                    switch (_steelyardParam.Name)
                    {
                        case SteelyardBrandEnum.耐克斯ADSP:
                            // The inner finally restarts the timer even when the ADSP command
                            // throws, so polling resumes; it also logs at error level on every
                            // call.
                            try
                            {
                                timer.Stop();
                                _openCashBoxResult = OpenCashBoxADSP();
                            }
                            catch (Exception ex)
                            {

                                LogUtil.Error("耐克斯ADSP开钱箱异常", ex);
                            }
                            finally
                            {
                                timer.Start();
                                LogUtil.Error("耐克斯ADSP开钱箱打开timer");
                            }
                            break;
                        // No timer pause here, because the command is a single native call.
                        case SteelyardBrandEnum.托利多iSmart或FreshWayPC秤:
                            _openCashBoxResult = OpenCashBoxFreshWay();
                            break;
                        default:
                            _openCashBoxResult = false;
                            break;
                    }
                }
                else
                {
                    _openCashBoxResult = false;
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error("开钱箱异常", ex);
            }
            return _openCashBoxResult;
        }


        /// <summary>
        /// 获取数据
        /// </summary> 
        public string GetAllValue()
        {
            // Returns an empty string when no setting is stored or the read throws, and
            // TimerQueryWeight's cases treat empty text as a failed read.
            var allvalue = string.Empty;

            try
            {
                if (_steelyardParam != null)
                {
                    // For this model the serial engine is stopped so that the library can use the
                    // port, then restarted. StartEngine is passed the current settings here.
                    if (_steelyardParam.Name == SteelyardBrandEnum.顶尖PS1X)
                    {


                        CloseEngine();
                        allvalue = WeightApi.GetAllValue(_steelyardParam);
                        StartEngine(_steelyardParam);
                    }
                    else
                    {
                        // Other brands read directly. This is the call TimerQueryWeight makes on
                        // each tick for the WeightApi brands and the three-value case.
                        allvalue = WeightApi.GetAllValue(_steelyardParam);
                    }
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error("获取秤数据异常", ex);
            }
            return allvalue;
        }

        /// <summary>
        /// Holds 未启用 until StartEngine assigns a status.
        /// </summary>
        WeightStatusEnum _status = WeightStatusEnum.未启用;
        public WeightStatusEnum Status
        {
            get
            {
                return _status;
            }
            set
            {
                // Every assignment sends WEIGHT_STATUS_CHANGE, even when the value is unchanged,
                // so handlers that parse a frame on every chunk send one message per frame. Most
                // parsers set Status before Weight.
                _status = value;
                MsgEvent.Send("WEIGHT_STATUS_CHANGE", _status);
            }
        }

        decimal _weight = 0.000M;

        public decimal Weight
        {
            get
            {
                return _weight;
            }
            set
            {
                // Every assignment sends WEIGHT_CHANGED with the new value, changed or not.
                // Negative values are passed on as they are, and the error paths assign 0.000.
                _weight = value;
                MsgEvent.Send("WEIGHT_CHANGED", _weight);
            }
        }


    }

}
