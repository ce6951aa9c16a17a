using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 抽象类，从单个店铺数据字典中筛选出的数据，集合
    /// </summary> 
    public interface IDataDictionCollect
    {
        /// <summary>
        /// 类别
        /// </summary> 
        DictionaryDataTypeEnums DataType { get; }

        /// <summary>
        /// 取值[ConstantType 的 Key]
        /// </summary> 
        string this[string key] { get; set; }
    }
}
