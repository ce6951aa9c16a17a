/*
 * Maps a printer brand, a print way (thermal or needle) and a darker-print flag to a set of
 * ESC/POS command strings, and turns such strings into bytes. A static constructor fills a shared
 * dictionary once, with four command sets per brand built by two factory methods, then overwrites
 * two commands for one brand. GetCommandByPrinterBrand reads that dictionary and returns one of
 * the four EscPosCommand objects, and ParseEscPosCommand turns any of its strings into the bytes
 * it lists. Command strings are comma-separated decimal byte values, and some carry a letter such
 * as n, m or d that must be replaced with a number before parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Print
{
    /// <summary>
    /// Holds the brand table in static state. Each call to GetCommandByPrinterBrand returns the
    /// same stored EscPosCommand instance, so any property a caller sets on it shows up in every
    /// later call for that brand and mode.
    /// </summary>
    public static class EscPosCommandHelper
    {
        /// <summary>
        /// 热敏打印方式
        /// </summary>
        private const int ThermalPrintWay = 0;
        /// <summary>
        /// 针式打印方式
        /// </summary>
        private const int NeedlePrintWay = 1;

        /// <summary>
        /// Filled only in the static constructor and only read afterwards in this class. Keys are
        /// brands, and each value owns its four EscPosCommand objects, none shared with another
        /// brand.
        /// </summary>
        private static Dictionary<PrintBrandType, EscPosCommands> commandMaps;

        /// <summary>
        /// Runs once, before the class is first used. Each brand gets its own call to a factory, so
        /// the later overrides for one brand change only that brand's objects; if two brands shared
        /// one EscPosCommands, the overrides would reach both.
        /// </summary>
        static EscPosCommandHelper()
        {
            commandMaps = new Dictionary<PrintBrandType, EscPosCommands>();
            // Add throws on a duplicate key, and a throw here leaves the whole class unusable,
            // because later uses raise TypeInitializationException. A PrintBrandType value left
            // out of this list makes the lookup in GetCommandByPrinterBrand throw
            // KeyNotFoundException.
            commandMaps.Add(PrintBrandType.爱普生, CreateNormalCommand());
            commandMaps.Add(PrintBrandType.佳博, CreateNormalCommand());
            commandMaps.Add(PrintBrandType.通用, CreateNormalCommand());
            commandMaps.Add(PrintBrandType.容大, CreateNormalCommand());
            commandMaps.Add(PrintBrandType.思普瑞特, CreateNormalCommand());
            // The only brand built by CreateXBYCommand; its sets differ from the normal ones only
            // in BeepCommand.
            commandMaps.Add(PrintBrandType.新北洋, CreateXBYCommand());
            commandMaps.Add(PrintBrandType.芯烨, CreateNormalCommand());

            // Chained assignment: each = yields the value on its right, so all four variants of
            // this brand get the same cash drawer string, replacing the factory value
            // 27,112,48,100,100.
            commandMaps[PrintBrandType.容大].ThermalDeepCommand.CashboxCommand
                = commandMaps[PrintBrandType.容大].ThermalNormalCommand.CashboxCommand
                = commandMaps[PrintBrandType.容大].NeedleNormalCommand.CashboxCommand
                = commandMaps[PrintBrandType.容大].NeedleDeepCommand.CashboxCommand = "27,112,0,100,100";

            // Same chaining for NormalCommand. After this, the brand loses the thermal/needle
            // difference the factory sets up (last byte 2 for thermal, 0 for needle), since all
            // four variants share one string.
            commandMaps[PrintBrandType.容大].ThermalDeepCommand.NormalCommand
                = commandMaps[PrintBrandType.容大].ThermalNormalCommand.NormalCommand
                = commandMaps[PrintBrandType.容大].NeedleNormalCommand.NormalCommand
                = commandMaps[PrintBrandType.容大].NeedleDeepCommand.NormalCommand = "27,33,0,28,33,2";

        }

        /// <summary>
        /// Picks one of four command sets. brand is matched to a PrintBrandType name ignoring case,
        /// and null, blank or unmatched text falls back to the 通用 set. printerWay 1 means needle
        /// and 0 thermal; any other number is treated as 0. Example: (null, 7, true) takes the 通用
        /// set, turns 7 into 0 and returns ThermalDeepCommand.
        /// </summary>
        public static EscPosCommand GetCommandByPrinterBrand(string brand, int printerWay, bool isDeepen)
        {
            EscPosCommands commands;
            PrintBrandType type;
            // The blank check runs first, so empty or whitespace input skips parsing and goes
            // straight to the fallback.
            if (!string.IsNullOrWhiteSpace(brand) && Enum.TryParse(brand, true, out type))
            {
                // Indexer, not TryGetValue: a parsed value with no entry in commandMaps throws
                // KeyNotFoundException.
                commands = commandMaps[type];
            }
            else
            {
                // 通用 must stay in commandMaps, since this fallback reads it without a check.
                commands = commandMaps[PrintBrandType.通用];
            }
            // Normalises printerWay so the branches below match one of the two known ways; for
            // example 2 or -1 becomes 0 (thermal).
            if (printerWay != NeedlePrintWay && printerWay != ThermalPrintWay)
            {
                printerWay = ThermalPrintWay;
            }
            // Within one way, the deep and normal variants differ only in DeepenCommand (third
            // byte 8 vs 1 for thermal, 9 vs 1 for needle), so isDeepen changes just that one
            // string.
            if (printerWay == ThermalPrintWay && isDeepen)
            {
                return commands.ThermalDeepCommand;
            }
            else if (printerWay == ThermalPrintWay && !isDeepen)
            {
                return commands.ThermalNormalCommand;
            }
            else if (printerWay == NeedlePrintWay && isDeepen)
            {
                return commands.NeedleDeepCommand;
            }
            else if (printerWay == NeedlePrintWay && !isDeepen)
            {
                return commands.NeedleNormalCommand;
            }
            return commands.ThermalNormalCommand;
        }

        // 将逗号分隔的指令字符串（如 27,64）转为字节数组
        public static byte[] ParseEscPosCommand(string command)
        {
            // Split keeps empty pieces, so " 27, 64," gives " 27", " 64" and ""; the empty piece
            // is dropped below and the result is {27, 64}. A null command throws
            // NullReferenceException here.
            var commands = command.Split(',');
            List<byte> list = new List<byte>();
            foreach (var c in commands)
            {
                // Trim removes spaces around each piece, so "27, 64" parses; a piece of only
                // spaces counts as empty and is skipped.
                if (!string.IsNullOrEmpty(c.Trim()))
                {
                    // Convert.ToByte accepts decimal text from 0 to 255. "256" throws
                    // OverflowException and a placeholder such as "n" throws FormatException, so
                    // any letter in a template must be replaced first; on a throw nothing partial
                    // is returned.
                    list.Add(Convert.ToByte(c.Trim()));
                }
            }
            // An empty or all-comma string yields a zero-length array, not null.
            return list.ToArray();
        }

        /// <summary>
        /// Builds a fresh set of four EscPosCommand objects on every call. Properties left out of
        /// each initializer (barcode, QR code, encoding and settings strings) keep the
        /// EscPosCommand constructor values, because an object initializer runs after the
        /// constructor. Thermal and needle differ in the last byte of NormalCommand (2 vs 0) and in
        /// the deep DeepenCommand (8 vs 9).
        /// </summary>
        private static EscPosCommands CreateNormalCommand()
        {
            return new EscPosCommands
            {
                ThermalDeepCommand = new EscPosCommand
                {
                    InitCommand = "27,64",
                    CutPageCommand = "29,86,66",
                    DoubleWidthCommand = "27,33,32,28,33,4",
                    DoubleHeightCommand = "27,33,16,28,33,8",
                    NormalCommand = "27,33,2,28,33,2",
                    DoubleWidthHeightCommand = "27,33,48,28,33,12",
                    CashboxCommand = "27,112,48,100,100",
                    AlignLeftCommand = "27,97,48",
                    AlignCenterCommand = "27,97,49",
                    AlignRightCommand = "27,97,50",
                    FeedBackCommand = "27,101,n",
                    BeepCommand = "27,66,3,1",
                    DeepenCommand = "27,33,8",
                    BlackFontCommand = "27,114,0",
                    RedFontCommand = "27,114,1",
                    LineSpacingCommand = "27,50,d,27,51,0",
                    ThreeHeightCommand = "29,33,2",
                    ThreeWidthCommand = "29,33,32",
                    ThreeHeightWidthCommand = "29,33,34",
                    FourHeightWidthCommand = "29,33,51",
                    LineHeightCommand = "27,74,n"
                },
                ThermalNormalCommand = new EscPosCommand
                {
                    InitCommand = "27,64",
                    CutPageCommand = "29,86,66",
                    DoubleWidthCommand = "27,33,32,28,33,4",
                    DoubleHeightCommand = "27,33,16,28,33,8",
                    NormalCommand = "27,33,2,28,33,2",
                    DoubleWidthHeightCommand = "27,33,48,28,33,12",
                    CashboxCommand = "27,112,48,100,100",
                    AlignLeftCommand = "27,97,48",
                    AlignCenterCommand = "27,97,49",
                    AlignRightCommand = "27,97,50",
                    FeedBackCommand = "27,101,n",
                    BeepCommand = "27,66,3,1",
                    DeepenCommand = "27,33,1",
                    BlackFontCommand = "27,114,0",
                    RedFontCommand = "27,114,1",
                    LineSpacingCommand = "27,50,d,27,51,0",
                    ThreeHeightCommand = "29,33,2",
                    ThreeWidthCommand = "29,33,32",
                    ThreeHeightWidthCommand = "29,33,34",
                    FourHeightWidthCommand = "29,33,51",
                    LineHeightCommand = "27,74,n"
                },
                NeedleDeepCommand = new EscPosCommand
                {
                    InitCommand = "27,64",
                    CutPageCommand = "29,86,66",
                    DoubleWidthCommand = "27,33,32,28,33,4",
                    DoubleHeightCommand = "27,33,16,28,33,8",
                    NormalCommand = "27,33,2,28,33,0",
                    DoubleWidthHeightCommand = "27,33,48,28,33,12",
                    CashboxCommand = "27,112,48,100,100",
                    AlignLeftCommand = "27,97,48",
                    AlignCenterCommand = "27,97,49",
                    AlignRightCommand = "27,97,50",
                    FeedBackCommand = "27,101,n",
                    BeepCommand = "27,66,3,1",
                    DeepenCommand = "27,33,9",
                    BlackFontCommand = "27,114,0",
                    RedFontCommand = "27,114,1",
                    LineSpacingCommand = "27,50,d,27,51,0",
                    ThreeHeightCommand = "29,33,2",
                    ThreeWidthCommand = "29,33,32",
                    ThreeHeightWidthCommand = "29,33,34",
                    FourHeightWidthCommand = "29,33,51",
                    LineHeightCommand = "27,74,n"
                },
                NeedleNormalCommand = new EscPosCommand
                {
                    InitCommand = "27,64",
                    CutPageCommand = "29,86,66",
                    DoubleWidthCommand = "27,33,32,28,33,4",
                    DoubleHeightCommand = "27,33,16,28,33,8",
                    NormalCommand = "27,33,2,28,33,0",
                    DoubleWidthHeightCommand = "27,33,48,28,33,12",
                    CashboxCommand = "27,112,48,100,100",
                    AlignLeftCommand = "27,97,48",
                    AlignCenterCommand = "27,97,49",
                    AlignRightCommand = "27,97,50",
                    FeedBackCommand = "27,101,n",
                    BeepCommand = "27,66,3,1",
                    DeepenCommand = "27,33,1",
                    BlackFontCommand = "27,114,0",
                    RedFontCommand = "27,114,1",
                    LineSpacingCommand = "27,50,d,27,51,0",
                    ThreeHeightCommand = "29,33,2",
                    ThreeWidthCommand = "29,33,32",
                    ThreeHeightWidthCommand = "29,33,34",
                    FourHeightWidthCommand = "29,33,51",
                    LineHeightCommand = "27,74,n"
                }
            };
        }

        /// <summary>
        /// Same shape as CreateNormalCommand, with every field equal except BeepCommand, which is
        /// 27,7 in all four variants instead of 27,66,3,1.
        /// </summary>
        private static EscPosCommands CreateXBYCommand()
        {
            return new EscPosCommands
            {
                ThermalDeepCommand = new EscPosCommand
                {
                    InitCommand = "27,64",
                    CutPageCommand = "29,86,66",
                    DoubleWidthCommand = "27,33,32,28,33,4",
                    DoubleHeightCommand = "27,33,16,28,33,8",
                    NormalCommand = "27,33,2,28,33,2",
                    DoubleWidthHeightCommand = "27,33,48,28,33,12",
                    CashboxCommand = "27,112,48,100,100",
                    AlignLeftCommand = "27,97,48",
                    AlignCenterCommand = "27,97,49",
                    AlignRightCommand = "27,97,50",
                    FeedBackCommand = "27,101,n",
                    BeepCommand = "27,7",
                    DeepenCommand = "27,33,8",
                    BlackFontCommand = "27,114,0",
                    RedFontCommand = "27,114,1",
                    LineSpacingCommand = "27,50,d,27,51,0",
                    ThreeHeightCommand = "29,33,2",
                    ThreeWidthCommand = "29,33,32",
                    ThreeHeightWidthCommand = "29,33,34",
                    FourHeightWidthCommand = "29,33,51",
                    LineHeightCommand = "27,74,n"
                },
                ThermalNormalCommand = new EscPosCommand
                {
                    InitCommand = "27,64",
                    CutPageCommand = "29,86,66",
                    DoubleWidthCommand = "27,33,32,28,33,4",
                    DoubleHeightCommand = "27,33,16,28,33,8",
                    NormalCommand = "27,33,2,28,33,2",
                    DoubleWidthHeightCommand = "27,33,48,28,33,12",
                    CashboxCommand = "27,112,48,100,100",
                    AlignLeftCommand = "27,97,48",
                    AlignCenterCommand = "27,97,49",
                    AlignRightCommand = "27,97,50",
                    FeedBackCommand = "27,101,n",
                    BeepCommand = "27,7",
                    DeepenCommand = "27,33,1",
                    BlackFontCommand = "27,114,0",
                    RedFontCommand = "27,114,1",
                    LineSpacingCommand = "27,50,d,27,51,0",
                    ThreeHeightCommand = "29,33,2",
                    ThreeWidthCommand = "29,33,32",
                    ThreeHeightWidthCommand = "29,33,34",
                    FourHeightWidthCommand = "29,33,51",
                    LineHeightCommand = "27,74,n"
                },
                NeedleDeepCommand = new EscPosCommand
                {
                    InitCommand = "27,64",
                    CutPageCommand = "29,86,66",
                    DoubleWidthCommand = "27,33,32,28,33,4",
                    DoubleHeightCommand = "27,33,16,28,33,8",
                    NormalCommand = "27,33,2,28,33,0",
                    DoubleWidthHeightCommand = "27,33,48,28,33,12",
                    CashboxCommand = "27,112,48,100,100",
                    AlignLeftCommand = "27,97,48",
                    AlignCenterCommand = "27,97,49",
                    AlignRightCommand = "27,97,50",
                    FeedBackCommand = "27,101,n",
                    BeepCommand = "27,7",
                    DeepenCommand = "27,33,9",
                    BlackFontCommand = "27,114,0",
                    RedFontCommand = "27,114,1",
                    LineSpacingCommand = "27,50,d,27,51,0",
                    ThreeHeightCommand = "29,33,2",
                    ThreeWidthCommand = "29,33,32",
                    ThreeHeightWidthCommand = "29,33,34",
                    FourHeightWidthCommand = "29,33,51",
                    LineHeightCommand = "27,74,n"
                },
                NeedleNormalCommand = new EscPosCommand
                {
                    InitCommand = "27,64",
                    CutPageCommand = "29,86,66",
                    DoubleWidthCommand = "27,33,32,28,33,4",
                    DoubleHeightCommand = "27,33,16,28,33,8",
                    NormalCommand = "27,33,2,28,33,0",
                    DoubleWidthHeightCommand = "27,33,48,28,33,12",
                    CashboxCommand = "27,112,48,100,100",
                    AlignLeftCommand = "27,97,48",
                    AlignCenterCommand = "27,97,49",
                    AlignRightCommand = "27,97,50",
                    FeedBackCommand = "27,101,n",
                    BeepCommand = "27,7",
                    DeepenCommand = "27,33,1",
                    BlackFontCommand = "27,114,0",
                    RedFontCommand = "27,114,1",
                    LineSpacingCommand = "27,50,d,27,51,0",
                    ThreeHeightCommand = "29,33,2",
                    ThreeWidthCommand = "29,33,32",
                    ThreeHeightWidthCommand = "29,33,34",
                    FourHeightWidthCommand = "29,33,51",
                    LineHeightCommand = "27,74,n"
                }
            };
        }
    }


    /// <summary>
    /// Groups the four variants a brand needs, one for each pair of print way and deep flag;
    /// GetCommandByPrinterBrand returns exactly one of these properties.
    /// </summary>
    public class EscPosCommands
    {
        /// <summary>
        /// 热敏打印机是浓打指令
        /// </summary>
        public EscPosCommand ThermalDeepCommand { get; set; }
        /// <summary>
        /// 热敏打印机是淡打指令
        /// </summary>
        public EscPosCommand ThermalNormalCommand { get; set; }
        /// <summary>
        /// 针针打打印机是浓打指令
        /// </summary>
        public EscPosCommand NeedleDeepCommand { get; set; }
        /// <summary>
        /// 针针打打印机是淡打指令
        /// </summary>
        public EscPosCommand NeedleNormalCommand { get; set; }
    }

    /// <summary>
    /// A set of command templates, each a comma-separated list of decimal bytes for
    /// ParseEscPosCommand; the letters n, m and d mark values to fill in before parsing.
    /// </summary>
    public class EscPosCommand
    {
        /// <summary>
        /// Sets a default for every property. The factory initializers overwrite most of them, so
        /// these values matter only for the barcode, QR code, encoding and settings strings, and
        /// for any EscPosCommand made without an initializer.
        /// </summary>
        public EscPosCommand()
        {
            InitCommand = "27,64";
            NormalCommand = "27,33,2,28,33,2";
            DoubleWidthCommand = "27,33,32,28,33,4";
            DoubleHeightCommand = "27,33,16,28,33,8";
            DoubleWidthHeightCommand = "27,33,48,28,33,12";
            CutPageCommand = "29,86,66";
            // Differs from the 27,112,48,100,100 the factories set, so only an object built by
            // this constructor alone keeps this cash drawer string.
            CashboxCommand = "27,112,0,48,192";
            AlignLeftCommand = "27,97,48";
            AlignCenterCommand = "27,97,49";
            AlignRightCommand = "27,97,50";
            FeedBackCommand = "27,101,n";
            LineHeightCommand = "27,74,n";
            // BeepCommand also has a property initializer. That initializer runs before the
            // constructor body, so this assignment is the value that stays.
            BeepCommand = "27,66";
            // BarcodeCommand has two letters, m and n, and both must be replaced before parsing.
            // QrcodeStoreData has n as its fourth byte, while QrcodeSize and
            // QrcodeErrorCorrectionLevel end in n.
            BarcodeCommand = "29,107,m,n";
            BarcodeHeightCommand = "29,104,n";
            BarcodeLabelLocation = "29,72,n";
            QrcodeStoreData = "29,40,107,n,0,49,80,48";
            QrcodeSize = "29,40,107,3,0,49,67,n";
            QrcodeErrorCorrectionLevel = "29,40,107,3,0,49,69,n";
            QrcodePrint = "29,40,107,3,0,49,81,48";
            SettingCHCommand = "31,27,31,253,15";
            EncodeingTypeCommand = "28,0,48";
            DeepenCommand = "27,33,0";
            BlackFontCommand = "27,114,0";
            RedFontCommand = "27,114,1";
            // The placeholder here is d, not n, and it must be replaced too before the string is
            // parsed.
            LineSpacingCommand = "27,50,d,27,51,0";
            ThreeHeightCommand = "29,33,2";
            ThreeWidthCommand = "29,33,32";
            ThreeHeightWidthCommand = "29,33,34";
            FourHeightWidthCommand = "29,33,51";
        }
        /// <summary>
        /// 二维码印指令
        /// </summary>
        public string QrcodePrint { get; set; }
        /// <summary>
        /// 二维码容错率指令
        /// </summary>
        public string QrcodeErrorCorrectionLevel { get; set; }
        /// <summary>
        /// 二维码大小指令
        /// </summary>
        public string QrcodeSize { get; set; }
        /// <summary>
        /// 二维码存储数据的指令
        /// </summary>
        public string QrcodeStoreData { get; set; }
        /// <summary>
        /// 条码印查看字体所在位置指令
        /// </summary>
        public string BarcodeLabelLocation { get; set; }
        /// <summary>
        /// 条形码印指令
        /// </summary>
        public string BarcodeCommand { get; set; }
        /// <summary>
        /// 条形码印高度
        /// </summary>
        public string BarcodeHeightCommand { get; set; }
        /// <summary>
        /// 回退走纸指令
        /// </summary>
        public string FeedBackCommand { get; set; }
        /// <summary>
        /// 左置指令
        /// </summary>
        public string AlignLeftCommand { get; set; }
        /// <summary>
        /// 居中指令
        /// </summary>
        public string AlignCenterCommand { get; set; }
        /// <summary>
        /// 右置指令
        /// </summary>
        public string AlignRightCommand { get; set; }
        /// <summary>
        /// 初始化打印
        /// </summary>
        public string InitCommand { get; set; }
        /// <summary>
        /// 编码指令
        /// </summary>
        public string EncodeingTypeCommand { get; set; }
        /// <summary>
        /// 打印机设置指令
        /// </summary>
        public string SettingCHCommand { get; set; }
        /// <summary>
        /// 倍宽打印（2个ASCII占一个位置）
        /// </summary>
        public string DoubleWidthCommand { get; set; }
        /// <summary>
        /// 切纸指令
        /// </summary>
        public string CutPageCommand { get; set; }
        /// <summary>
        /// 倍高打印（纵向变大）
        /// </summary>
        public string DoubleHeightCommand { get; set; }
        /// <summary>
        /// 正常字体
        /// </summary>
        public string NormalCommand { get; set; }
        /// <summary>
        /// 倍宽倍高打印
        /// </summary>
        public string DoubleWidthHeightCommand { get; set; }
        /// <summary>
        /// 钱箱指令
        /// </summary>
        public string CashboxCommand { get; set; }

        /// <summary>
        /// 加粗指令
        /// </summary>
        public string DeepenCommand { get; set; }

        /// <summary>
        /// 黑色字体指令
        /// </summary>
        public string BlackFontCommand { get; set; }

        /// <summary>
        /// 红色字体指令
        /// </summary>
        public string RedFontCommand { get; set; }
        /// <summary>
        /// 行距指令
        /// </summary>
        public string LineSpacingCommand { get; set; }
        /// <summary>
        /// 三倍高打印
        /// </summary>
        public string ThreeHeightCommand { get; set; }
        /// <summary>
        /// 三倍宽打印
        /// </summary>
        public string ThreeWidthCommand { get; set; }
        /// <summary>
        /// 三倍宽、三倍高打印
        /// </summary>
        public string ThreeHeightWidthCommand { get; set; }
        /// <summary>
        /// 四倍宽、四倍高打印
        /// </summary>
        public string FourHeightWidthCommand { get; set; }
        /// <summary>
        /// 小票行高指令
        /// </summary>
        public string LineHeightCommand { get; set; }
        /// <summary>
        /// 蜂鸣器指令
        /// </summary>
        public string BeepCommand { get; set; } = "27,66";
    }

}
