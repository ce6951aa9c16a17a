/*
 * Plain data record with an integer Id, strings ON and SC, and a DateTime D; it has no behavior.
 */
using DALLALIN.RMS.DTO.DataModel;
using System.ComponentModel.DataAnnotations;
using System;

namespace DALLALIN.RMS.DTO.DataDTO
{
    public class BackupDataResultDTO
    {
        //表编号
        public int Id { get; set; }
        //表名
        public string ON { get; set; }
        //服务器最后一次同步时间
        public DateTime D { get; set; }
        //使用的同步表达式
        public string SC { get; set; }
    }
}
