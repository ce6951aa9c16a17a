/*
 * Holds a fixed, in-code catalogue of print-bill layout areas, each pairing an area number with
 * its bill type number, a display name and a LoopType code. The catalogue is built on demand: a
 * read of PrintAreas that finds the cache field null takes a lock, calls LoadAreas, stores the
 * returned list and hands it out, and later reads return the stored list without locking.
 * LoadAreas takes no input and does no I/O, so the catalogue's content changes only by editing its
 * Add calls. Callers share one list instance and see the entries in the order they were added.
 */
using System.Collections.Generic;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// Static holder with no instances; all of its state is the cached list and the lock object
    /// below, and PrintAreas is its only public member. Code that needs area definitions reads
    /// PrintAreas rather than calling LoadAreas, which is private. Since nothing here clears or
    /// replaces the cache once it is set, the catalogue stays fixed for the life of the process.
    /// Any change to the areas therefore means editing LoadAreas and restarting, not calling
    /// something at run time.
    /// </summary>
    public static class PrintBillAreaHelper
    {

        /// <summary>
        /// Cache for the built catalogue. It starts as null, which the getter treats as "not loaded
        /// yet". The getter is the only place that assigns it, and it never sets it back to null,
        /// so after the first successful load it keeps pointing at one list. Because this field
        /// holds a plain List, the getter returns the list itself rather than a copy. Adding,
        /// removing or editing entries through PrintAreas changes what every later reader sees.
        /// </summary>
        private static List<PrintBillAreaVModel> _printAreas = null;
        /// <summary>
        /// Private lock object used only by the getter around the call to LoadAreas. Being
        /// readonly, its identity cannot change, so every thread that reaches the lock waits on the
        /// same monitor. Keeping it private means code outside this class cannot take the same
        /// lock.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// Entry point for reading the catalogue. The result is a List, not a read-only view, and
        /// each entry is one PrintBillAreaVModel with four values set in LoadAreas:
        /// PrintBillAreaNo, PrintBillTypeNo, AreaName and LoopType. Callers that need one bill
        /// type's areas filter on PrintBillTypeNo. For example, type 1301 yields 1301100, 1301200
        /// and 1301300, in that order, because that is the order of their Add calls.
        /// </summary>
        public static List<PrintBillAreaVModel> PrintAreas
        {
            // Builds the catalogue the first time it is needed and returns the cached list. The
            // first read pays the cost of constructing every entry, and later reads are a null
            // check plus a field read.
            get
            {
                // The test runs before the lock, so once the field has been set, readers skip
                // locking entirely. Only readers that find the field still null go on to take the
                // lock and load.
                if (_printAreas == null)
                {
                    // Holding locker while loading means two threads that both found the field
                    // null run LoadAreas one after the other, not at the same time. Inside the
                    // lock the field is assigned without being tested again.
                    lock (locker)
                    {
                       // LoadAreas fills a local list completely and returns it, and only then is
                       // the reference stored here. The field therefore goes straight from null to
                       // a fully populated list in a single reference assignment, and never holds
                       // a list that is still being filled. If LoadAreas threw, the field would
                       // stay null and the next read would attempt the load again.
                       _printAreas = LoadAreas();
                    }
                }
                // Returns the cached list itself. On the first call this is the list just built
                // under the lock, and on later calls it is the same instance, since nothing shown
                // replaces it.
                return _printAreas;
            }
        }

        /// <summary>
        /// Builds the whole catalogue as a new list on each call, from literal values only, with no
        /// parameters, configuration or database reads. From bill type 100 onward, each area number
        /// is the bill type number times 1000 plus a three-digit offset, for example 1200213 = 1200
        /// × 1000 + 213 and 999210 = 999 × 1000 + 210. The two entries for types -100 and -150 use
        /// area numbers 0 and 1 instead. Within each type, the entries are added in increasing
        /// area-number order, so following this pattern keeps a new area readable alongside its
        /// neighbours.
        /// </summary>
        private static List<PrintBillAreaVModel> LoadAreas()
        {
            // Entries are appended in source order, and the list keeps that order for every caller
            // of PrintAreas. The groups run by bill type: -100 and -150 first, then 100, 150, 200
            // and so on up to 1306. The list is not sorted after loading, so the order of the Add
            // calls below is the order callers get. A new area placed among its type's existing
            // Add calls stays next to them in the result, while one appended at the end appears
            // after type 1306. Type 1306 has a single entry, 1306100, under the name "默认区域" with
            // LoopType 0, and it is the last one added before the list is returned.
            List<PrintBillAreaVModel> area = new List<PrintBillAreaVModel>();

            /******************充值单******************/
			//收款区0
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 0, PrintBillTypeNo = -100, AreaName = "票券区", LoopType = 3 });
			//收款区1
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1, PrintBillTypeNo = -150, AreaName = "票券区", LoopType = 3 });
            /******************充值单******************/

            /******************销售单 PrintType=100******************/
			//单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 100100, PrintBillTypeNo = 100, AreaName = "单头区", LoopType = 0 });
			//消费区，菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 100200, PrintBillTypeNo = 100, AreaName = "消费区", LoopType = 1 });
			//分割
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 100240, PrintBillTypeNo = 100, AreaName = "分割", LoopType = 0 });
			//计时区,输出计时菜品不循环菜品
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 100250, PrintBillTypeNo = 100, AreaName = "计时区", LoopType = 41 });
			//费用区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 100300, PrintBillTypeNo = 100, AreaName = "费用区", LoopType = 0 });
			//付款区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 100400, PrintBillTypeNo = 100, AreaName = "付款区", LoopType = 2 });
			//单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 100500, PrintBillTypeNo = 100, AreaName = "单尾区", LoopType = 0 });
            /******************销售单******************/

            /******************结账前退款单 PrintType=150******************/
			//单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 150100, PrintBillTypeNo = 150, AreaName = "单头区", LoopType = 0 });
			//消费区，菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 150200, PrintBillTypeNo = 150, AreaName = "消费区", LoopType = 1 });
			//费用区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 150300, PrintBillTypeNo = 150, AreaName = "费用区", LoopType = 0 });
			//付款区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 150400, PrintBillTypeNo = 150, AreaName = "付款区", LoopType = 2 });
			//单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 150500, PrintBillTypeNo = 150, AreaName = "单尾区", LoopType = 0 });
            /******************结账前退款单******************/

            /******************账单 PrintType=200******************/
			//单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 200100, PrintBillTypeNo = 200, AreaName = "单头区", LoopType = 0 });
			//消费区，菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 200200, PrintBillTypeNo = 200, AreaName = "消费区", LoopType = 1 });
			//分割
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 200240, PrintBillTypeNo = 200, AreaName = "分割", LoopType = 0 });
			//计时区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 200250, PrintBillTypeNo = 200, AreaName = "计时区", LoopType = 41 });
			//费用区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 200300, PrintBillTypeNo = 200, AreaName = "费用区", LoopType = 0 });
			//预付款
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 200350, PrintBillTypeNo = 200, AreaName = "预付款区", LoopType = 30 });
			//单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 200400, PrintBillTypeNo = 200, AreaName = "单尾区", LoopType = 0 });
            /******************账单******************/

            /*****************结账后退菜 PrintType=300**********************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 300100, PrintBillTypeNo = 300, AreaName = "单头区", LoopType = 0 });
            //费用区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 300200, PrintBillTypeNo = 300, AreaName = "费用区", LoopType = 0 });
            //付款区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 300300, PrintBillTypeNo = 300, AreaName = "付款区", LoopType = 2 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 300400, PrintBillTypeNo = 300, AreaName = "单尾区", LoopType = 0 });

            /*****************点单 PrintType=400**********************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 400100, PrintBillTypeNo = 400, AreaName = "单头区", LoopType = 0 });
            //点单区,菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 400200, PrintBillTypeNo = 400, AreaName = "点单区", LoopType = 1 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 400300, PrintBillTypeNo = 400, AreaName = "单尾区", LoopType = 0 });

            /*****************退菜 PrintType=500**********************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 500100, PrintBillTypeNo = 500, AreaName = "单头区", LoopType = 0 });
            //点单区,菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 500200, PrintBillTypeNo = 500, AreaName = "点单区", LoopType = 1 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 500300, PrintBillTypeNo = 500, AreaName = "单尾区", LoopType = 0 });

            /*****************赠送退菜 PrintType=550**********************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 550100, PrintBillTypeNo = 550, AreaName = "单头区", LoopType = 0 });
            //点单区,菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 550200, PrintBillTypeNo = 550, AreaName = "点单区", LoopType = 1 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 550300, PrintBillTypeNo = 550, AreaName = "单尾区", LoopType = 0 });

            /*****************划菜单 PrintType=600**********************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 600100, PrintBillTypeNo = 600, AreaName = "单头区", LoopType = 0 });
            //点单区,菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 600200, PrintBillTypeNo = 600, AreaName = "点单区", LoopType = 1 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 600300, PrintBillTypeNo = 600, AreaName = "单尾区", LoopType = 0 });

            /*****************改单 PrintType=700**********************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 700100, PrintBillTypeNo = 700, AreaName = "单头区", LoopType = 0 });
            //点单区,菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 700200, PrintBillTypeNo = 700, AreaName = "点单区", LoopType = 1 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 700300, PrintBillTypeNo = 700, AreaName = "单尾区", LoopType = 0 });

            /*****************加菜单 PrintType=800**********************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 800100, PrintBillTypeNo = 800, AreaName = "单头区", LoopType = 0 });
            //点单区,菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 800200, PrintBillTypeNo = 800, AreaName = "点单区", LoopType = 1 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 800300, PrintBillTypeNo = 800, AreaName = "单尾区", LoopType = 0 });

            /*****************沽清单 PrintType=900**********************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 900100, PrintBillTypeNo = 900, AreaName = "单头区", LoopType = 0 });
            //点单区,菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 900200, PrintBillTypeNo = 900, AreaName = "点单区", LoopType = 1 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 900300, PrintBillTypeNo = 900, AreaName = "单尾区", LoopType = 0 });

            /*****************口味要求 PrintType=910**********************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 910100, PrintBillTypeNo = 910, AreaName = "单头区", LoopType = 0 });
            //点单区,菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 910200, PrintBillTypeNo = 910, AreaName = "点单区", LoopType = 1 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 910300, PrintBillTypeNo = 910, AreaName = "单尾区", LoopType = 0 });

            /*****************收银签到单 PrintType=920**********************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 920100, PrintBillTypeNo = 920, AreaName = "单头区", LoopType = 0 });
            //点单区,菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 920200, PrintBillTypeNo = 920, AreaName = "点单区", LoopType = 1 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 920300, PrintBillTypeNo = 920, AreaName = "单尾区", LoopType = 0 });

            /*****************厨房退菜通知 PrintType=930**********************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 930100, PrintBillTypeNo = 930, AreaName = "单头区", LoopType = 0 });
            //点单区,菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 930200, PrintBillTypeNo = 930, AreaName = "点单区", LoopType = 1 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 930300, PrintBillTypeNo = 930, AreaName = "单尾区", LoopType = 0 });

            /*****************任意打印单 PrintType=999**********************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 999100, PrintBillTypeNo = 999, AreaName = "单头区", LoopType = 0 });
            //消费区，菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 999200, PrintBillTypeNo = 999, AreaName = "消费区", LoopType = 1 });
            //费用区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 999210, PrintBillTypeNo = 999, AreaName = "费用区", LoopType = 0 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 999300, PrintBillTypeNo = 999, AreaName = "单尾区", LoopType = 0 });

            /*****************预打账单 PrintType=1100**********************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1100100, PrintBillTypeNo = 1100, AreaName = "单头区", LoopType = 0 });
            //消费区，菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1100200, PrintBillTypeNo = 1100, AreaName = "消费区", LoopType = 1 });
            //费用区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1100210, PrintBillTypeNo = 1100, AreaName = "费用区", LoopType = 0 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1100300, PrintBillTypeNo = 1100, AreaName = "单尾区", LoopType = 0 });

            /***************交班对账 PrintType=1200*******************/
            //交班对账单，头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200100, PrintBillTypeNo = 1200, AreaName = "单头区", LoopType = 0 });
            //交班对账收银统计区，请勿修改收银统计区LoopType的值
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200200, PrintBillTypeNo = 1200, AreaName = "收银统计区", LoopType = 20 });
            //交班对账收银统计汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200210, PrintBillTypeNo = 1200, AreaName = "收银统计汇总", LoopType = 0 });
            //交班对账收银统计营收11213,营收12214内容会时而出现时而不出现，请勿写入的打印机区域，
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200213, PrintBillTypeNo = 1200, AreaName = "营收收银统计头区", LoopType = 0 });
            //交班对账营收收银统计区，请勿修改收银统计区12214LoopType的值
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200214, PrintBillTypeNo = 1200, AreaName = "营收收银统计区", LoopType = 36 });
            //交班对账营收收银统计汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200215, PrintBillTypeNo = 1200, AreaName = "营收收银统计汇总", LoopType = 0 });
            //交班对账收银统计非营收11216,非营收12216内容会时而出现时而不出现，请勿写入的打印机区域，
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200216, PrintBillTypeNo = 1200, AreaName = "非营收收银统计头区", LoopType = 0 });
            //交班对账营收收银统计区，请勿修改收银统计区12217LoopType的值
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200217, PrintBillTypeNo = 1200, AreaName = "非营收收银统计区", LoopType = 37 });
            //交班对账非营收收银统计汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200218, PrintBillTypeNo = 1200, AreaName = "非营收收银统计汇总", LoopType = 0 });
            //交班对账收银统计营收消费
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200220, PrintBillTypeNo = 1200, AreaName = "消费收银区", LoopType = 26 });
            //交班对账营收收银统计汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200221, PrintBillTypeNo = 1200, AreaName = "消费收银汇总", LoopType = 0 });
            //交班对账营收收银统计营收11223,营收12223内容会时而出现时而不出现，请勿写入的打印机区域，
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200223, PrintBillTypeNo = 1200, AreaName = "消费收银营收头区", LoopType = 0 });
            //交班对账营收收银统计区，请勿修改收银统计区12224LoopType的值
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200224, PrintBillTypeNo = 1200, AreaName = "消费收银营收区", LoopType = 38 });
            //交班对账消费收银统计营收汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200225, PrintBillTypeNo = 1200, AreaName = "消费收银营收汇总", LoopType = 0 });
            //交班对账营收收银统计营收11226,营收12226内容会时而出现时而不出现，请勿写入的打印机区域，
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200226, PrintBillTypeNo = 1200, AreaName = "消费收银非营收头区", LoopType = 0 });
            //交班对账营收收银统计区，请勿修改收银统计区12227LoopType的值
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200227, PrintBillTypeNo = 1200, AreaName = "消费收银非营收区", LoopType = 39 });
            //交班对账消费收银统计非营收汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200228, PrintBillTypeNo = 1200, AreaName = "消费收银非营收汇总", LoopType = 0 });
            //交班对账收银统计充值
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200230, PrintBillTypeNo = 1200, AreaName = "充值收银区", LoopType = 27 });
            //交班对账充值收银区，请勿修改收银统计区12231LoopType的值
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200231, PrintBillTypeNo = 1200, AreaName = "充值收银汇总", LoopType = 0 });
            //交班对账收银统计还款
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200240, PrintBillTypeNo = 1200, AreaName = "还款收银区", LoopType = 28 });
            //交班对账还款收银区，请勿修改收银统计区12240LoopType的值
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200241, PrintBillTypeNo = 1200, AreaName = "还款收银汇总", LoopType = 0 });
            //交班对账收银统计预订
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200250, PrintBillTypeNo = 1200, AreaName = "预订收银区", LoopType = 29 });
            //交班对账预订收银区，请勿修改收银统计区12250LoopType的值
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200251, PrintBillTypeNo = 1200, AreaName = "预订收银汇总", LoopType = 0 });
            //交班对账消费统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200300, PrintBillTypeNo = 1200, AreaName = "消费统计区", LoopType = 0 });
            //交班对账折扣统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200320, PrintBillTypeNo = 1200, AreaName = "折扣方案统计区", LoopType = 44 });
            //交班对账折扣统计汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200321, PrintBillTypeNo = 1200, AreaName = "折扣方案统计汇总", LoopType = 0 });
            //出品部统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200400, PrintBillTypeNo = 1200, AreaName = "出品部统计区", LoopType = 21 });
            //酒水类统计头部区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200440, PrintBillTypeNo = 1200, AreaName = "酒水统计头部区", LoopType = 0 });
            //酒水类统计头部区,酒水循环区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200450, PrintBillTypeNo = 1200, AreaName = "酒水统计区", LoopType = 31 });
            //外卖统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200451, PrintBillTypeNo = 1200, AreaName = "美团外卖统计", LoopType = 0 });
            //饿了么外卖统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200452, PrintBillTypeNo = 1200, AreaName = "饿了么外卖统计", LoopType = 0 });
            //电话外卖统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200453, PrintBillTypeNo = 1200, AreaName = "电话外卖统计", LoopType = 0 });
            //微外卖统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200454, PrintBillTypeNo = 1200, AreaName = "微外卖统计", LoopType = 0 });
            //挂账客户统计
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200455, PrintBillTypeNo = 1200, AreaName = "挂账客户统计区", LoopType = 42 });
            //挂账客户统计
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200456, PrintBillTypeNo = 1200, AreaName = "挂账客户统计汇总", LoopType = 0 });
            //挂账会员统计
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200457, PrintBillTypeNo = 1200, AreaName = "挂账会员统计区", LoopType = 43 });
            //挂账会员统计
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200458, PrintBillTypeNo = 1200, AreaName = "挂账会员统计汇总", LoopType = 0 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1200500, PrintBillTypeNo = 1200, AreaName = "单尾区", LoopType = 0 });
			/***************交班对账 PrintType=1210 外部区域号整个添加，勿分别写入*******************/
			//交班统计单
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210100, PrintBillTypeNo = 1210, AreaName = "单头区", LoopType = 0 });
            //收银统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210110, PrintBillTypeNo = 1210, AreaName = "收银统计区", LoopType = 20 });
            //收银统计汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210111, PrintBillTypeNo = 1210, AreaName = "收银统计汇总", LoopType = 0 });
            //营收统计头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210112, PrintBillTypeNo = 1210, AreaName = "营收收银统计头区", LoopType = 0 });
            //营收统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210113, PrintBillTypeNo = 1210, AreaName = "营收收银统计区", LoopType = 36 });
            //营收统计汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210114, PrintBillTypeNo = 1210, AreaName = "营收收银统计汇总", LoopType = 0 });
            //非营收统计头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210115, PrintBillTypeNo = 1210, AreaName = "非营收收银统计头区", LoopType = 0 });
            //非营收统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210116, PrintBillTypeNo = 1210, AreaName = "非营收收银统计区", LoopType = 37 });
            //非营收统计汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210117, PrintBillTypeNo = 1210, AreaName = "非营收收银统计汇总", LoopType = 0 });
            //消费统计区头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210118, PrintBillTypeNo = 1210, AreaName = "消费收银区", LoopType = 26 });
            //消费统计区汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210119, PrintBillTypeNo = 1210, AreaName = "消费收银汇总", LoopType = 0 });
            //消费统计区营收头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210120, PrintBillTypeNo = 1210, AreaName = "消费收银营收头区", LoopType = 0 });
            //消费统计区营收
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210121, PrintBillTypeNo = 1210, AreaName = "消费收银营收区", LoopType = 38 });
            //消费统计区营收汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210122, PrintBillTypeNo = 1210, AreaName = "消费收银营收汇总", LoopType = 0 });
            //消费统计区非营收头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210123, PrintBillTypeNo = 1210, AreaName = "消费收银非营收头区", LoopType = 0 });
            //消费统计区非营收
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210124, PrintBillTypeNo = 1210, AreaName = "消费收银非营收区", LoopType = 39 });
            //消费统计区非营收汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210125, PrintBillTypeNo = 1210, AreaName = "消费收银非营收汇总", LoopType = 0 });
            //充值统计区头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210127, PrintBillTypeNo = 1210, AreaName = "卡操作收银区", LoopType = 27 });
            //充值统计区汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210128, PrintBillTypeNo = 1210, AreaName = "卡操作收银汇总", LoopType = 0 });
            //卡类型充值统计
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210131, PrintBillTypeNo = 1210, AreaName = "卡类型充值统计头区", LoopType = 0 });
            //卡类型充值统计
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210132, PrintBillTypeNo = 1210, AreaName = "卡类型充值统计区", LoopType = 35 });
            //还款统计区头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210133, PrintBillTypeNo = 1210, AreaName = "还款收银区", LoopType = 28 });
            //还款统计区汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210134, PrintBillTypeNo = 1210, AreaName = "还款收银汇总", LoopType = 0 });
            //预订统计区头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210137, PrintBillTypeNo = 1210, AreaName = "预订收银区", LoopType = 29 });
            //预订统计区汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210138, PrintBillTypeNo = 1210, AreaName = "预订收银汇总", LoopType = 0 });
            //消费统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210141, PrintBillTypeNo = 1210, AreaName = "营业统计区", LoopType = 0 });
            //折扣统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210142, PrintBillTypeNo = 1210, AreaName = "折扣方案统计区", LoopType = 44 });
            //折扣统计区汇总
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210143, PrintBillTypeNo = 1210, AreaName = "折扣方案统计汇总", LoopType = 0 });
            //出品部统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210144, PrintBillTypeNo = 1210, AreaName = "出品部统计区", LoopType = 21 });
            //大类类统计头部区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210147, PrintBillTypeNo = 1210, AreaName = "大类统计头区", LoopType = 0 });
            //大类类统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210150, PrintBillTypeNo = 1210, AreaName = "大类统计区", LoopType = 22 });
            //小类类统计头部区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210151, PrintBillTypeNo = 1210, AreaName = "小类统计头区", LoopType = 0 });
            //小类类统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210152, PrintBillTypeNo = 1210, AreaName = "小类统计区", LoopType = 32 });
            //退菜统计头部区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210160, PrintBillTypeNo = 1210, AreaName = "退货统计头区", LoopType = 0 });
            //退菜统计头部区,退菜循环区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210170, PrintBillTypeNo = 1210, AreaName = "退货统计区", LoopType = 23 });
            //赠送统计头部区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210180, PrintBillTypeNo = 1210, AreaName = "赠送统计头区", LoopType = 0 });
            //赠送统计区,赠送循环区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210190, PrintBillTypeNo = 1210, AreaName = "赠送统计区", LoopType = 24 });
            //外卖统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210191, PrintBillTypeNo = 1210, AreaName = "美团外卖统计", LoopType = 0 });
            //饿了么外卖统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210192, PrintBillTypeNo = 1210, AreaName = "饿了么外卖统计", LoopType = 0 });
            //电话外卖统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210193, PrintBillTypeNo = 1210, AreaName = "电话外卖统计", LoopType = 0 });
            //微外卖统计区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210194, PrintBillTypeNo = 1210, AreaName = "微外卖统计", LoopType = 0 });
            //挂账客户统计
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210195, PrintBillTypeNo = 1210, AreaName = "挂账客户统计区", LoopType = 42 });
            //挂账客户统计
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210196, PrintBillTypeNo = 1210, AreaName = "挂账客户统计汇总", LoopType = 0 });
            //挂账会员统计
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210197, PrintBillTypeNo = 1210, AreaName = "挂账会员统计区", LoopType = 43 });
            //挂账会员统计
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210198, PrintBillTypeNo = 1210, AreaName = "挂账会员统计汇总", LoopType = 0 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1210200, PrintBillTypeNo = 1210, AreaName = "单尾区", LoopType = 0 });
            /***************菜品出品单 PrintType=1300*******************/
            //菜品出品单，头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1300100, PrintBillTypeNo = 1300, AreaName = "单头区", LoopType = 0 });
            //消费区，菜品循环，输出结账菜品
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1300200, PrintBillTypeNo = 1300, AreaName = "点单区", LoopType = 1 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1300300, PrintBillTypeNo = 1300, AreaName = "单尾区", LoopType = 0 });
            /***************酒水出品单 PrintType=1301*******************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1301100, PrintBillTypeNo = 1301, AreaName = "单头区", LoopType = 0 });
            //酒水循环区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1301200, PrintBillTypeNo = 1301, AreaName = "酒水区", LoopType = 33 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1301300, PrintBillTypeNo = 1301, AreaName = "单尾区", LoopType = 0 });
            /***************非酒水出品单 PrintType=1302*******************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1302100, PrintBillTypeNo = 1302, AreaName = "单头区", LoopType = 0 });
            //非酒水循环区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1302200, PrintBillTypeNo = 1302, AreaName = "酒水区", LoopType = 34 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1302300, PrintBillTypeNo = 1302, AreaName = "单尾区", LoopType = 0 });
            /***************付款单 PrintType=1303*******************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1303100, PrintBillTypeNo = 1303, AreaName = "单头区", LoopType = 0 });
            //付款区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1303200, PrintBillTypeNo = 1303, AreaName = "付款区", LoopType = 40 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1303300, PrintBillTypeNo = 1303, AreaName = "单尾区", LoopType = 0 });
            /*****************预充值 PrintType=1304**********************/
            //单头区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1304100, PrintBillTypeNo = 1304, AreaName = "单头区", LoopType = 0 });
            //消费区，菜品循环
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1304200, PrintBillTypeNo = 1304, AreaName = "消费区", LoopType = 1 });
            //费用区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1304210, PrintBillTypeNo = 1304, AreaName = "费用区", LoopType = 0 });
            //单尾区
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1304300, PrintBillTypeNo = 1304, AreaName = "单尾区", LoopType = 0 });
            /*****************耗材退货通知单 PrintType=1306**********************/
            //单头区 输出退货通知单信息
            area.Add(new PrintBillAreaVModel() { PrintBillAreaNo = 1306100, PrintBillTypeNo = 1306, AreaName = "默认区域", LoopType = 0 });
            /**********************************************************/

            return area;
        }
    }
}
