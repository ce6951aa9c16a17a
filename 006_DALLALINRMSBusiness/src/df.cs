/*
 * Holds an id, a remaining quantity and a stored quantity of three generic types, set once by the
 * constructor and read-only to other code.
 */
namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 存酒单的数量行：单据 Id、剩余数量、寄存数量（按构造参数的顺序）
    /// </summary>
    public class df<TId, TLeft, TSave>
    {
        public df(TId id, TLeft leftNum, TSave saveNum)
        {
            Id = id;
            LeftNum = leftNum;
            SaveNum = saveNum;
        }

        public TId Id { get; private set; }

        public TLeft LeftNum { get; private set; }

        public TSave SaveNum { get; private set; }
    }
}
