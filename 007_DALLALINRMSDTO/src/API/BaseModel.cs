namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 传入数据的基类
    /// </summary>
    public class BaseModel {
        /// <summary>
        /// Request models derive from this base; the empty constructor keeps it creatable with no
        /// arguments.
        /// </summary>
        public BaseModel() { }
    }
}
