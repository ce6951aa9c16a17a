// Replacement for the maker's Garlavex.Framework.DataAccess (the Evt.Framework.DataAccess entity base, so one ORM reads both).
using System;

namespace Garlavex.Framework.DataAccess
{
    /// <summary>
    /// 实体基类，映射见TableMappingAttribute
    /// </summary>
    [Serializable]
    public class Model : Evt.Framework.DataAccess.Model
    {
    }
}
