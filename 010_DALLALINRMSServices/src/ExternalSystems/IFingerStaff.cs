/*
 * Reads the staff list from an attendance system, reporting progress as ints through a callback;
 * ExistsConfig tells whether that system is configured.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public interface IFingerStaff
    {
        /// <summary>
        /// 考勤系统中的所有人员
        /// </summary>
        /// <returns>返回人员列表</returns>
        List<FingerStaffModel> GetStaffs(Action<int> act);

        /// <summary>
        /// 是否有人脸识别系统
        /// </summary>
        bool ExistsConfig { get; }
    }
}
