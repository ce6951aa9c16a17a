using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 打印机型号表
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "printer_model")]
    public class PrinterModelInfo : Model
    {

        /// <summary>
        /// printer_model_id
        /// </summary>		
        [TableMapping(FieldName = "printer_model_id", PrimaryKey = true)]
        public int PrinterModelId { get; set; }

        /// <summary>
        /// brand_id
        /// </summary>		
        [TableMapping(FieldName = "brand_id")]
        public int BrandId { get; set; }

        /// <summary>
        /// model_name
        /// </summary>		
        [TableMapping(FieldName = "model_name")]
        public string ModelName { get; set; }

        /// <summary>
        /// status_code
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// sort_index
        /// </summary>		
        [TableMapping(FieldName = "sort_index")]
        public int SortIndex { get; set; }

        /// <summary>
        /// 控制方式
        /// </summary>		
        [TableMapping(FieldName = "control_type")]
        public int ControlType { get; set; }


		/// <summary>
		/// 小票头开始行
		/// </summary>		
		[TableMapping(FieldName = "check_print_start")]
		public int CheckPrintStart { get; set; }

		/// <summary>
		/// 小票尾开始行
		/// </summary>		
		[TableMapping(FieldName = "check_print_end")]
		public int CheckPrintEnd { get; set; }

        /// <summary>
        /// memo
        /// </summary>		
        [TableMapping(FieldName = "memo")]
        public string Memo { get; set; }

        /// <summary>
        /// header_line
        /// </summary>		
        [TableMapping(FieldName = "header_line")]
        public int HeaderLine { get; set; }

        /// <summary>
        /// footer_line
        /// </summary>		
        [TableMapping(FieldName = "footer_line")]
        public int FooterLine { get; set; }

        /// <summary>
        /// enable_deepen
        /// </summary>		
        [TableMapping(FieldName = "enable_deepen")]
        public int EnableDeepen { get; set; }

        /// <summary>
        /// enable_buzzing
        /// </summary>		
        [TableMapping(FieldName = "enable_buzzing")]
        public int EnableBuzzing { get; set; }

        /// <summary>
        /// printer_way
        /// </summary>		
        [TableMapping(FieldName = "printer_way")]
        public int PrinterWay { get; set; }
    }
}
