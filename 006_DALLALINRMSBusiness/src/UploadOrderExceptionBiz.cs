/*
 * Writes upload-order exception records, either one at a time or as a list, through the generic
 * repository.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO.DataModel;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business
{
    public class UploadOrderExceptionBiz : BaseBiz
    {
        private static readonly object obj = new object();

        private static UploadOrderExceptionBiz _instance;
        public static UploadOrderExceptionBiz Instance
        {
            get
            {
                // Each read of Instance builds and returns a new object rather than reusing an
                // earlier one.
                return _instance = new UploadOrderExceptionBiz();
            }
        }
        private UploadOrderExceptionBiz()
        {
        }

        public void Create(List<UploadOrderExceptionInfo> models)
        {
            GetRepository<UploadOrderExceptionInfo>().Create(models, true);
        }

        public void Create(UploadOrderExceptionInfo model)
        {
            GetRepository<UploadOrderExceptionInfo>().Create(model);
        }
    }
}
