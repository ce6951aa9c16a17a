/*
 * Exposes template, format-detail, custom-item and bill-printing operations through one
 * process-wide instance. Most methods pass their arguments unchanged to PrintBizROM.Instance, and
 * the two bill builders pass theirs to PrtEngineROM.Instance. Results come back as those layers
 * return them, so validation, storage and any exceptions are handled there. SetCurrentUser writes
 * caller identity onto the object returned by ServiceContext.Current. GetDisplayBillType computes
 * its result here by walking the PrtBillType enum.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.Entities.BussinesModel;
using DALLALIN.RMS.Print.PrintEngine;
using DALLALIN.RMS.PrintModel.ROM;
using PrtBillType = DALLALIN.RMS.PrintModel.ROM.PrtBillType;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;

namespace DALLALIN.ROM.PrintEngine.Services
{
    /// <summary>
    /// 打印接口类
    /// </summary>
    public class PrintServiceROM
    {
        /// <summary>
        /// Created by the static field initializer, so the instance exists before Instance is first
        /// read. The private constructor below prevents any other instance from being made.
        /// </summary>
        private static PrintServiceROM _instance = new PrintServiceROM();
        public static PrintServiceROM Instance
        {
            get { return _instance; }
        }

        private PrintServiceROM()
        {

        }

        #region 业务上下文
        /// <summary>
        /// Copies User, LastOperateAuthorizer and RequestTerminal from tempContext onto
        /// ServiceContext.Current, overwriting what was there. Shop and any other context members
        /// are left alone. A null tempContext throws NullReferenceException at the first copy,
        /// before any member has been changed.
        /// </summary>
        public void SetCurrentUser(TempServiceContext tempContext)
        {
            ShopConfig shop = ServiceContext.Current.Shop;

            ServiceContext.Current.User = tempContext.User;
            ServiceContext.Current.LastOperateAuthorizer = tempContext.LastOperateAuthorizer;
            ServiceContext.Current.RequestTerminal = tempContext.RequestTerminal;
        }
        #endregion

        #region 小票模板设置
        /// <summary>
        /// 新增小票模板对象
        /// </summary>
        /// <param name="model"></param>
        /// <param name="copyModel"></param>
        /// <returns></returns>
        public bool AddFormatMasterWithCopy(PrintFormatMasterModel model, PrintFormatMasterModel copyModel)
        {
            // Passes both the new template and the one to copy from. The bool returned is whatever
            // PrintBizROM reports.
            return PrintBizROM.Instance.AddFormatMasterWithCopy(model, copyModel);
        }
        /// <summary>
        /// 指定小票模板对象是否系统内小票模板
        /// </summary>
        /// <param name="printFormatMasterId"></param>
        /// <returns></returns>
        public bool CheckIsSystem(int printFormatMasterId)
        {
            // Takes only the template id, unlike the update and delete calls below, which take the
            // whole model.
            return PrintBizROM.Instance.CheckIsSystem(printFormatMasterId);
        }
        /// <summary>
        /// 更改小票模板对象
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpadetFormatMaster(PrintFormatMasterModel model)
        {
            // The method name uses the same spelling as the PrintBizROM method it calls, so
            // callers must use this exact spelling.
            return PrintBizROM.Instance.UpadetFormatMaster(model);
        }
        /// <summary>
        /// 删除小票模板对象
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool DelFormat(PrintFormatMasterModel model)
        {
            return PrintBizROM.Instance.DelFormat(model);
        }

        #endregion

        #region 小票格式设置
        /// <summary>
        /// Returns the format-detail rows of one template. TestMemberCardDataSource reads the same
        /// list straight from PrintBizROM to fill its test values.
        /// </summary>
        public List<PrintFormatDetailModel> FindPrintFormatDetailList(int masterId)
        {
            return PrintBizROM.Instance.FindPrintFormatDetailList(masterId);
        }
        public bool AddPrintFormatDetail(PrintFormatDetailModel item)
        {
            return PrintBizROM.Instance.AddPrintFormatDetail(item);
        }
        public bool UpdatePrintFormatDetail(PrintFormatDetailModel item)
        {
            return PrintBizROM.Instance.UpdatePrintFormatDetail(item);
        }
        public bool DelPrintFormatDetail(PrintFormatDetailModel item)
        {
            return PrintBizROM.Instance.DelPrintFormatDetail(item);
        }
        /// <summary>
        /// Move up and move down take the whole detail row. The ordering rule, and what happens at
        /// the first or last row, are decided in PrintBizROM.
        /// </summary>
        public bool MoveUpPrtFormatDetail(PrintFormatDetailModel item)
        {
            return PrintBizROM.Instance.MoveUpPrtFormatDetail(item);
        }
        public bool MoveDownPrtFormatDetail(PrintFormatDetailModel item)
        {
            return PrintBizROM.Instance.MoveDownPrtFormatDetail(item);
        }
        
        /// <summary>
        /// Export, duplicate check and import all use PrintFomatDetailImportExportInfo, so a model
        /// returned by the export has the type the other two methods accept.
        /// </summary>
        public PrintFomatDetailImportExportInfo FindPrintFormatExportDetailList(int masterId)
        {
            return PrintBizROM.Instance.FindPrintFormatExportDetailList(masterId);
        }

        public void ImportPrintFormatExportDetail(PrintFomatDetailImportExportInfo model)
        {
            PrintBizROM.Instance.ImportPrintFormatExportDetail(model);
        }

        /// <summary>
        /// Import returns nothing, so a failure there shows up only as an exception. This check
        /// returns a List&lt;int&gt; from the business layer.
        /// </summary>
        public List<int> ExistsImportPrintFomatData(PrintFomatDetailImportExportInfo model)
        {
            return PrintBizROM.Instance.ExistsImportPrintFomatData(model);
        }
        /// <summary>
        /// Returns areas for one bill type only. The parameterless overload below returns the areas
        /// of all types.
        /// </summary>
        public List<PrintBillAreaModel> FindPrintBillAreaList(PrtBillType prtBillType) 
        {
            return PrintBizROM.Instance.FindPrintBillAreaList(prtBillType);
        }
        /// <summary>
        /// 获取所有打印区域
        /// </summary>
        /// <returns></returns>
        public List<PrintBillAreaModel> FindPrintBillAreaList()
        {
            return PrintBizROM.Instance.FindPrintBillAreaList();
        }
        /// <summary>
        /// billAreaNo is an int here, while FindCustomPrintItem and FindPrintItem take the area as
        /// a string. Callers must pass the matching form to each.
        /// </summary>
        public List<PrintFormatItemModel> FindPrintFormatItemList(PrtBillType prtBillType, int billAreaNo)
        {
            return PrintBizROM.Instance.FindPrintFormatItemList(prtBillType, billAreaNo);
        }
        public PrintFormatItemModel FindPrintFormatItem(int itemId)
        {
            return PrintBizROM.Instance.FindPrintFormatItem(itemId);
        }
        public bool HasCustomPrintItemUsed(string name, int billType)
        {
            return PrintBizROM.Instance.HasCustomPrintItemUsed(name, billType);
        }
        public bool HasCustomNameUsed(string name, int billType)
        {
            return PrintBizROM.Instance.HasCustomNameUsed(name, billType);
        }
        public List<PrtCustomItemViewModel> FindCustomPrintItem(int billType, string billArea, string name)
        {
            return PrintBizROM.Instance.FindCustomPrintItem(billType, billArea, name);
        }
        public List<PrtCustomItemDetailViewModel> FindCustomPrintItemDetail(int itemId)
        {
            return PrintBizROM.Instance.FindCustomPrintItemDetail(itemId);
        }


        /// <summary>
        /// 字典为key对应value，key为打印模块对应字符串 value为此模版打印区域枚举对用的字符串描述列表
        /// </summary>
        public Dictionary<string, string> FindBillArea(PrtBillType billType)
        {
            return PrintBizROM.Instance.FindBillArea(billType);
        }
        /// <summary>
        /// 根据打印模块和对应区域获取该打印模块和区域储存的可打印属性值对列表
        /// </summary>
        /// <param name="billType">打印模块</param>
        /// <param name="billArea">打印模块对应区域</param>
        /// <returns></returns>
        public List<PrtItemViewModel> FindPrintItem(int billType, string billArea)
        {
            return PrintBizROM.Instance.FindPrintItem(billType, billArea);
        }
        public PrtCustomItemViewModel GetCustomItem(int billType, string name)
        {
            return PrintBizROM.Instance.GetCustomItem(billType, name);
        }
        /// <summary>
        /// Add and Update pass the whole view model, while Delete needs only the item id. None of
        /// the three returns a status, so failures show up only as exceptions.
        /// </summary>
        public void AddCustomItem(PrtCustomItemViewModel customItem)
        {
            PrintBizROM.Instance.AddCustomItem(customItem);
        }
        public void UpdateCustomItem(PrtCustomItemViewModel customItem)
        {
            PrintBizROM.Instance.UpdateCustomItem(customItem);
        }
        public void DeleteCustomItem(int itemId)
        {
            PrintBizROM.Instance.DeleteCustomItem(itemId);
        }
        
        /// <summary>
        /// 获取字体大小下拉数据
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, decimal> GetFontSizeDic()
        {
            // The font-size, decimal, date, split and display-format lists all come from
            // PrintBizROM. Only the split formats depend on page width, and only GetDisplayFormat
            // depends on the data type.
            return PrintBizROM.Instance.GetFontSizeDic();
        }
        /// <summary>
        /// 获取小数格式
        /// </summary>
        /// <returns></returns>
        public string[] GetDecimalFormatArray()
        {
            return PrintBizROM.Instance.GetDecimalFormatArray();
        }
        /// <summary>
        /// 获取日期格式
        /// </summary>
        /// <returns></returns>
        public string[] GetDateFormatArray()
        {
            return PrintBizROM.Instance.GetDateFormatArray();
        }
        /// <summary>
        /// 获取截取格式
        /// </summary>
        /// <returns></returns>
        public string[] GetSpliteFormatArray(PageWidthType pageWidthType)
        {
            return PrintBizROM.Instance.GetSpliteFormatArray(pageWidthType);
        }
        
        /// <summary>
        /// 根据数据类型获取格式
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public string[] GetDisplayFormat(DataFormatType dataType)
        {
            return PrintBizROM.Instance.GetDisplayFormat(dataType);
        }
        #endregion

        #region 小票模板设置
        /// <summary>
        /// 获取小票模板对象列表
        /// </summary>
        /// <returns></returns>
        public List<PrintFormatMasterModel> FindPrintFormatMasterList()
        {
            return PrintBizROM.Instance.FindPrintFormatMasterList();
        }

        /// <summary>
        /// 新增小票模板对象
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddFormatMaster(PrintFormatMasterModel model)
        {
            return PrintBizROM.Instance.AddFormatMaster(model);
        }
        #endregion

        #region 打印功能
        /// <summary>
        /// 获取测试小票Pgrid对象
        /// </summary>
        /// <param name="prtBillType">打印类型</param>
        /// <param name="formatMasterId">小票模板ID</param>
        /// <returns></returns>
        public PGrid GetTestBill(PrtBillType prtBillType, int formatMasterId)
        {
            // Test and real bills are built by PrtEngineROM, not PrintBizROM. The test bill needs
            // only the bill type and template id, while the real one needs a filled
            // BaseDataSource.
            return PrtEngineROM.Instance.GetTestBill(prtBillType, formatMasterId);
        }
        /// <summary>
        /// 获取小票Pgrid对象
        /// </summary>
        /// <param name="dataSource">打印数据源</param>
        /// <param name="formatMasterId">小票模板ID</param>
        /// <returns></returns>
        public PGrid GetPrintBill(BaseDataSource dataSource, int formatMasterId)
        {
            return PrtEngineROM.Instance.GetPrintBill(dataSource, formatMasterId);
        }
        /// <summary>
        /// 获取打印类型列表
        /// </summary>
        /// <returns></returns>
        public Dictionary<int,string> GetDisplayBillType()
        {
            // Maps each PrtBillType value to its description. The foreach unboxes each enum value
            // to int, which works only while PrtBillType's underlying type is int. Enum.GetValues
            // lists values in ascending unsigned order, so the dictionary is filled in that order.
            // If two members shared one value, it would appear twice and Add would throw
            // ArgumentException.
            Dictionary<int, string> bills = new Dictionary<int, string>();
            foreach (int item in Enum.GetValues(typeof(PrtBillType)))
            {
                string description = ((PrtBillType)item).GetDescription();
                bills.Add(item, description); 
            }
            return bills;
        }
        #endregion
    }
}
