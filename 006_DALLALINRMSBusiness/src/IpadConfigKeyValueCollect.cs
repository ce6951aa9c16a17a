/*
 * Binds the configuration collection to the iPad data type, with its allowed keys taken from
 * IpadConfigKeys, so its indexer reads and writes only those iPad dictionary entries.
 */
using DALLALIN.RMS.DTO;
using System;
using System.Collections.Generic;
using static DALLALIN.RMS.DTO.DictionaryDataKeys;

namespace DALLALIN.RMS.Business
{
    [Serializable]
    public class IpadConfigKeyValueCollect : ConfigKeyValueCollect
    {
        public IpadConfigKeyValueCollect() : base() { }
        public override DictionaryDataTypeEnums DataType
        {
            get
            {
                return DictionaryDataTypeEnums.iPad;
            }
        }

        protected override void SetListKey()
        {
            listKey.AddRange(new IpadConfigKeys().Keys);
        }
    }
}
