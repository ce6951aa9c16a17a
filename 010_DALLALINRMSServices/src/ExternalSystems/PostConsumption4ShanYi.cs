/*
 * Exports the current business day's dish list, dish sales and dish categories as three XML files
 * into a folder for that day, then zips the folder and uploads the archive as a multipart HTTP
 * post. The archive is deleted only after a successful upload, so one that fails stays on disk and
 * can be sent again. ResetDisopsed loads the sale rows and re-arms the exporter. The next
 * PostConsumption call writes the files once, and later calls do nothing until the next reset.
 * Zipping and uploading run on a background task, and only when the config enables the
 * integration. PostShanYiData allows one upload at a time across all instances, and
 * RePostShanYiData resends every archive that is still present.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.ExternalSystems;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using static DALLALIN.RMS.Infrastructure.WebUtil;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class PostConsumption4ShanYi : BasePostConsumption2ExternalSystem
    {
        /// <summary>
        /// Returned by PostEndHandle; the constructor sets it, and CreateHandle replaces it with a
        /// new instance.
        /// </summary>
        PostEndHandle4ExternalSys4ShanYi _postEndHandle;
        public override IPostStaus2ExternalSystem PostEndHandle
        {
            get { return _postEndHandle; }
        }

        /// <summary>
        /// Fixed key that tells this external system apart from the other
        /// BasePostConsumption2ExternalSystem implementations.
        /// </summary>
        public override string ExternalSystemFlag
        {
            get { return "ShanYi"; }
        }

        IExternalSysCodeCreator _codeCreator;
        public override IExternalSysCodeCreator CodeCreator
        {
            get
            {
                return _codeCreator;
            }
        }

        /// <summary>
        /// Works as a once-per-reset flag. PostConsumption sets it to true, and only ResetDisopsed
        /// clears it again.
        /// </summary>
        bool _isDisposed = false;
        /// <summary>
        /// Read from the config on every access. ZipPostConsumption checks it, so the XML files are
        /// still written when it is false, but nothing is zipped or uploaded.
        /// </summary>
        public override bool Enabled
        {
            get { return ShanYiConfig.Intance.isenable; }
        }

        /// <summary>
        /// Sale rows for the current business date. They stay null until ResetDisopsed runs, so
        /// ResetDisopsed must be called before PostConsumption.
        /// </summary>
        DataTable _consumptionData = null;
        string _dataPath = string.Empty;

        /// <summary>
        /// SaveUploadData sets these on every export, and the background task in ZipPostConsumption
        /// reads _shanyiPath and _zipFileName.
        /// </summary>
        string _shanyiPath = string.Empty;
        string _dishCateFileName = string.Empty;
        string _dishFileName = string.Empty;
        string _saleFileName = string.Empty;
        string _zipFileName = string.Empty;

        /// <summary>
        /// Shared by all instances, so only one upload can run at a time in the process;
        /// PostShanYiData sets it and clears it.
        /// </summary>
        static bool _isStarted_Static = false;
        private static readonly object _lockerStatic = new object();

        public PostConsumption4ShanYi()
            : base()
        {
            _postEndHandle = new PostEndHandle4ExternalSys4ShanYi();
            _codeCreator = new ShanYiExternalSysCodeCreator();
        }

        /// <summary>
        /// Swaps in a new end handle, which PostEndHandle returns from then on.
        /// </summary>
        public override IPostStaus2ExternalSystem CreateHandle()
        {
            _postEndHandle = new PostEndHandle4ExternalSys4ShanYi();
            return _postEndHandle;
        }

        /// <summary>
        /// Reloads the current business date's consumption rows and re-arms PostConsumption so the
        /// next call exports again.
        /// </summary>
        public void ResetDisopsed()
        {
            _consumptionData = new ExternalSystemBiz().GetCurrentBusinessDateConsumption4Sys();
            _isDisposed = false;
        }

        /// <summary>
        /// Always returns an empty map info. The business date of the settlement only picks the
        /// folder and file names; the sale lines come from the rows loaded by ResetDisopsed.
        /// </summary>
        public override ConsumptionExternalSysMapInfo PostConsumption(ConsumptionSettlement consumption)
        {
            if (_isDisposed)
            {
                return new ConsumptionExternalSysMapInfo();
            }
            lock (this)
            {
                _isDisposed = true;
            }
            SaveUploadData(consumption.BusinessDate);
            return new ConsumptionExternalSysMapInfo();
        }

        void SaveUploadData(DateTime date)
        {
            // One folder per business day under the application base directory, named yyyyMMdd.
            // RePostShanYiData later reads the zip name back from this folder name.
            _shanyiPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"Transactions\\ShanYi\\{date.Date:yyyyMMdd}");
            _dishCateFileName = $"{ShanYiConfig.Intance.storecode}-I-eatigrp.xml";
            _dishFileName = $"{ShanYiConfig.Intance.storecode}-C-eatcode.xml";
            _saleFileName = $"{ShanYiConfig.Intance.storecode}-XD-{ShanYiConfig.Intance.shopcode}-{date.Date:yyyyMMdd}.xml";
            // The zip name uses the same date pattern as the folder, so the folder for yyyyMMdd
            // holds storecode-yyyyMMdd.zip.
            _zipFileName = $"{ShanYiConfig.Intance.storecode}-{date:yyyyMMdd}.zip";

            if (!Directory.Exists(_shanyiPath))
            {
                Directory.CreateDirectory(_shanyiPath);
            }

            List<DishTypeInfo> dishTypeList = DishCategoryBiz.Instance.FindDishTypesList();

            // 出品部门
            var dept = new BiDepartmentArchivesInfo()
            {
                DepartmentArchivesId = 0,
                DepartmentName = "未设置出品部",
                DepartmentCode = "0"
            };
            List<BiDepartmentArchivesInfo> deptList = new List<BiDepartmentArchivesInfo>();

            XDocument xdoc = new XDocument();
            List<XElement> elementslst = new List<XElement>();
            string fileName = "";
            string rootName = "";

            #region 菜品
            // Only enabled dishes that are not packages are written. The sale section searches
            // this same list, so sale rows for other dishes are left out of the export.
            fileName = _dishFileName;
            List<BaseDishView> dishList = new BaseDishBiz().FindDishList(true)
                .FindAll(a => a.Dish.IsEnable == 1 && a.Dish.PackageCategory == (int)PackageCategoryType.None);
            rootName = "eatcode";

            foreach (var dish in dishList)
            {
                foreach (var p in dish.PortionsList)
                {
                    XElement element = new XElement("eat");
                    // Each portion of a dish gets its own entry. For example, DishSerial "A12"
                    // with portion serial "2" gives code "A12_2", the same code the sale file uses
                    // as xfbmcode.
                    element.SetAttributeValue("code", dish.Dish.DishSerial + "_" + p.SerialNumber);
                    element.SetAttributeValue("desc", dish.Dish.DishName + "(" + p.DishPortionsName + ")");
                    element.SetAttributeValue("unit", p.DishPortionsName);
                    var _dishPortionsMapping = DishBiz.Instance.GetDishPortionsMapping(dish.Dish.DishId).Find(t => t.DishPortionsId == p.DishPortionsId);
                    // Uses the price mapped to this portion; if no mapping exists, it falls back
                    // to the dish's default price.
                    element.SetAttributeValue("price", _dishPortionsMapping == null ? dish.DefaultDishExtended.Price : _dishPortionsMapping.Price);
                    element.SetAttributeValue("igrpcode", dish.DishCategory.DishTypeSerial);
                    element.SetAttributeValue("del", "0");

                    elementslst.Add(element);
                }
            }

            XElement item = new XElement(rootName);
            //添加节点
            xdoc.AddFirst(item);
            item.Add(elementslst);
            //将节点信息添加到xml文件中    
            xdoc.Save(Path.Combine(_shanyiPath, fileName));
            #endregion 菜品

            #region 菜品销售
            // Builds one item per consumption row, skipping rows whose dish or portion is not in
            // the exported dish list.
            fileName = _saleFileName;
            rootName = "eatxfbmitem";
            xdoc = new XDocument();
            elementslst = new List<XElement>();
            List<int> updateDishTypes = new List<int>();
            foreach (DataRow row in _consumptionData.Rows)
            {
                var unitId = TryConvertUtil.ToInt(row["UnitId"]);
                var dish = dishList.Find(o => o.Dish.DishId == TryConvertUtil.ToInt(row["DishId"]));
                if (dish == null)
                {
                    continue;
                }
                var unit = dish.PortionsList.Find(o => o.DishPortionsId == unitId);

                if (unit == null)
                {
                    continue;
                }

                BiDepartmentArchivesInfo dishDept = new BiDepartmentArchivesInfo();
                dishDept = DishDepartmentBiz.Instance.GetDishDepartment(dish.Dish);

                // Dishes with no department are reported under the placeholder department with
                // code "0".
                if (dishDept == null)
                {
                    dishDept = dept;
                }

                if (!updateDishTypes.Contains(dish.Dish.DishTypeId))
                {
                    updateDishTypes.Add(dish.Dish.DishTypeId);
                }

                XElement element = new XElement("item");
                element.SetAttributeValue("chhroom", dishDept.DepartmentName);
                element.SetAttributeValue("begintime", "");
                element.SetAttributeValue("xfbmcode", dish.Dish.DishSerial + "_" + unit.SerialNumber);
                element.SetAttributeValue("xfbmname", dish.Dish.DishName + "(" + unit.DishPortionsName + ")");
                decimal dishActualPrice = 0;
                decimal dishNum = 0;
                decimal actuallyAmount = 0;
                // If DishNum fails to parse, ActuallyAmount is not parsed, so both stay 0 and the
                // price stays 0.
                if (decimal.TryParse(row["DishNum"].ToString(), out dishNum) && decimal.TryParse(row["ActuallyAmount"].ToString(), out actuallyAmount))
                {
                    // Unit price is the actual amount divided by the quantity, rounded to two
                    // places. For example, amount 10 for 3 items gives 3.33, and a quantity of 0
                    // gives 0 instead of a divide-by-zero error.
                    dishActualPrice = dishNum == 0 ? 0 : Math.Round(actuallyAmount / dishNum, 2);
                }
                element.SetAttributeValue("NUM", dishNum);
                element.SetAttributeValue("price", dishActualPrice);
                // The total amount is written as its raw string, while itemmonty holds the parsed
                // actual amount.
                element.SetAttributeValue("amt", row["TotalAmount"].ToString());
                element.SetAttributeValue("itemmonty", actuallyAmount);
                element.SetAttributeValue("Remark", "");

                elementslst.Add(element);
            }

            item = new XElement(rootName);
            //添加节点
            xdoc.AddFirst(item);
            item.Add(elementslst);
            //将节点信息添加到xml文件中    
            xdoc.Save(Path.Combine(_shanyiPath, fileName));
            #endregion 菜品销售

            #region 菜品分类
            fileName = _dishCateFileName;
            rootName = "eatigrp";
            xdoc = new XDocument();
            elementslst = new List<XElement>();

            // Only two levels are written. Each top-level type (ParentId 0) has an empty lastcode
            // and is followed by its direct children, whose lastcode is the parent's serial.
            foreach (var bigInfo in dishTypeList.FindAll(o => o.ParentId == 0))
            {
                XElement bigTypeElement = new XElement("eat");
                bigTypeElement.SetAttributeValue("code", bigInfo.DishTypeSerial);
                bigTypeElement.SetAttributeValue("desc", bigInfo.DishTypeName);
                bigTypeElement.SetAttributeValue("lastcode", "");
                elementslst.Add(bigTypeElement);

                var xList = dishTypeList.FindAll(o => o.ParentId == bigInfo.DishTypeId);
                foreach (var smallInfo in xList)
                {
                    XElement smallTypeElement = new XElement("eat");
                    smallTypeElement.SetAttributeValue("code", smallInfo.DishTypeSerial);
                    smallTypeElement.SetAttributeValue("desc", smallInfo.DishTypeName);
                    smallTypeElement.SetAttributeValue("lastcode", bigInfo.DishTypeSerial);

                    elementslst.Add(smallTypeElement);
                }
            }

            item = new XElement(rootName);
            //添加节点
            xdoc.AddFirst(item);
            item.Add(elementslst);
            //将节点信息添加到xml文件中    
            xdoc.Save(Path.Combine(_shanyiPath, fileName));
            #endregion 菜品分类

            // Runs only after all three XML files are saved, so the archive contains all of them.
            ZipPostConsumption();
        }

        void ZipPostConsumption()
        {
            if (!Enabled)
            {
                return;
            }

            // Runs in the background so the export returns right away; any error there is only
            // logged.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    string zipFileNamePath = Path.Combine(_shanyiPath, _zipFileName);
                    ZipHelper.ZipFileDirectory(_shanyiPath, zipFileNamePath, zipFileNamePath);
                    PostShanYiData(zipFileNamePath);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("膳易食品商场对接接口调用失败。", ex);
                }
            });
        }

        /// <summary>
        /// The check before the lock returns quickly when an upload is already running, and the
        /// check inside the lock stops two callers from both starting. A call that is turned away
        /// leaves its zip in place for RePostShanYiData.
        /// </summary>
        public static void PostShanYiData(string _zipFileNamePath)
        {
            if (_isStarted_Static)
            {
                return;
            }
            lock (_lockerStatic)
            {
                if (_isStarted_Static)
                {
                    return;
                }
                _isStarted_Static = true;
            }

            try
            {
                UploadFile file = new UploadFile(_zipFileNamePath);

                // The service's JSON reply is read into ShanYiResult. A returnValue of "9" is the
                // only value the code treats as success.
                var result = SerializerUtil.DeserializeWithJSON<ShanYiResult>(
                HttpUploadFileUtil.PostMultipart(ShanYiConfig.Intance.url,
                file, "1"));

                string faultinfo = string.Format("向膳易食品接口提交数据完毕,传输文件：{0}，返回结果：{1}，返回信息：{2}", _zipFileNamePath, result.returnValue == "9" ? "成功" : "失败", result.Error);

                // The archive is deleted only on success, so zips still on disk are exactly the
                // ones that need resending.
                if (result.returnValue == "9" && File.Exists(_zipFileNamePath))
                {
                    File.Delete(_zipFileNamePath);
                }

                LogUtil.Info(faultinfo);
            }
            catch (Exception ex)
            {
                LogUtil.Error(string.Format("向膳易食品接口提交数据完毕, 传输文件：{0}, 失败", _zipFileNamePath), ex);
            }
            finally
            {
                // Cleared in finally so that a failed upload does not block all later uploads.
                _isStarted_Static = false;
            }
        }

        /// <summary>
        /// Does nothing unless the config file exists and enables the integration.
        /// </summary>
        public static void RePostShanYiData()
        {
            if (ShanYiConfig.ExistsConfigFile && ShanYiConfig.Intance.isenable)
            {
                var directoryInfo = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions", "ShanYi"));
                if (!directoryInfo.Exists)
                {
                    return;
                }
                var fileInfos = directoryInfo.GetDirectories();
                foreach (DirectoryInfo item in fileInfos)
                {
                    var itemName = item.FullName;
                    // Rebuilds the zip name from the folder name the same way SaveUploadData does.
                    // A folder named yyyyMMdd gives storecode-yyyyMMdd.zip.
                    var zipName = $"{ShanYiConfig.Intance.storecode}-{itemName.Substring(itemName.LastIndexOf('\\') + 1)}.zip";
                    var localZipFilePath = Path.Combine(itemName, zipName);
                    // Folders without a zip were already uploaded successfully, so they are
                    // skipped.
                    if (File.Exists(localZipFilePath))
                    {
                        PostShanYiData(localZipFilePath);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shape of the JSON reply to an upload: returnValue decides success, and Error is written to
    /// the log.
    /// </summary>
    public class ShanYiResult
    {
        public string returnValue { get; set; }

        public string Error { get; set; }

        public string ErrCode { get; set; }
    }
}
