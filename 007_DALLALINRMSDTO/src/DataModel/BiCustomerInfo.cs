using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 客户信息
    /// </summary>
    [TableMapping(TableName = "bi_customer")]
    public class BiCustomerInfo : Model
    {

        /// <summary>
        /// customer_id
        /// </summary>		
        [TableMapping(FieldName = "customer_id", PrimaryKey = true)]
        public uint CustomerId { get; set; }

        /// <summary>
        /// serial_number
        /// </summary>		
        [TableMapping(FieldName = "serial_number")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// customer_name
        /// </summary>		
        [TableMapping(FieldName = "customer_name")]
        public string CustomerName { get; set; }

        /// <summary>
        /// mnemonic_code
        /// </summary>		
        [TableMapping(FieldName = "mnemonic_code")]
        public string MnemonicCode { get; set; }

        /// <summary>
        /// customer_grade_id
        /// </summary>		
        [TableMapping(FieldName = "customer_grade_id")]
        public uint CustomerGradeId { get; set; }

        /// <summary>
        /// member_nature
        /// </summary>		
        [TableMapping(FieldName = "member_nature")]
        public sbyte MemberNature { get; set; }

        /// <summary>
        /// sex
        /// </summary>		
        [TableMapping(FieldName = "sex")]
        public sbyte? Sex { get; set; }

        /// <summary>
        /// birthday
        /// </summary>		
        [TableMapping(FieldName = "birthday")]
        public DateTime? Birthday { get; set; }

        /// <summary>
        /// education_id
        /// </summary>		
        [TableMapping(FieldName = "education_id")]
        public uint? EducationId { get; set; }

        /// <summary>
        /// nation_id
        /// </summary>		
        [TableMapping(FieldName = "nation_id")]
        public uint? NationId { get; set; }

        /// <summary>
        /// position_id
        /// </summary>		
        [TableMapping(FieldName = "position_id")]
        public uint? PositionId { get; set; }

        /// <summary>
        /// native_place_id
        /// </summary>		
        [TableMapping(FieldName = "native_place_id")]
        public uint? NativePlaceId { get; set; }

        /// <summary>
        /// regtime
        /// </summary>		
        [TableMapping(FieldName = "regtime")]
        public DateTime? Regtime { get; set; }

        /// <summary>
        /// year_sale_id
        /// </summary>		
        [TableMapping(FieldName = "year_sale_id")]
        public uint? YearSaleId { get; set; }

        /// <summary>
        /// registered_capital_id
        /// </summary>		
        [TableMapping(FieldName = "registered_capital_id")]
        public uint? RegisteredCapitalId { get; set; }

        /// <summary>
        /// staff_count_id
        /// </summary>		
        [TableMapping(FieldName = "staff_count_id")]
        public uint? StaffCountId { get; set; }

        /// <summary>
        /// bank_id
        /// </summary>		
        [TableMapping(FieldName = "bank_id")]
        public uint? BankId { get; set; }

        /// <summary>
        /// bank_info
        /// </summary>		
        [TableMapping(FieldName = "bank_info")]
        public string BankInfo { get; set; }

        /// <summary>
        /// industry_id
        /// </summary>		
        [TableMapping(FieldName = "industry_id")]
        public uint? IndustryId { get; set; }

        /// <summary>
        /// ownership_id
        /// </summary>		
        [TableMapping(FieldName = "ownership_id")]
        public uint? OwnershipId { get; set; }

        /// <summary>
        /// memo
        /// </summary>		
        [TableMapping(FieldName = "memo")]
        public string Memo { get; set; }

        /// <summary>
        /// postcode
        /// </summary>		
        [TableMapping(FieldName = "postcode")]
        public string Postcode { get; set; }

        /// <summary>
        /// address
        /// </summary>		
        [TableMapping(FieldName = "address")]
        public string Address { get; set; }

        /// <summary>
        /// contact_name
        /// </summary>		
        [TableMapping(FieldName = "contact_name")]
        public string ContactName { get; set; }

        /// <summary>
        /// phone
        /// </summary>		
        [TableMapping(FieldName = "phone")]
        public string Phone { get; set; }

        /// <summary>
        /// salesman_id
        /// </summary>		
        [TableMapping(FieldName = "salesman_id")]
        public uint? SalesmanId { get; set; }

        /// <summary>
        /// guarantor_id
        /// </summary>		
        [TableMapping(FieldName = "guarantor_id")]
        public uint? GuarantorId { get; set; }

        /// <summary>
        /// image_id
        /// </summary>		
        [TableMapping(FieldName = "image_id")]
        public uint? ImageId { get; set; }

        /// <summary>
        /// favor
        /// </summary>		
        [TableMapping(FieldName = "favor")]
        public string Favor { get; set; }

        /// <summary>
        /// created_org
        /// </summary>		
        [TableMapping(FieldName = "created_org")]
        public uint CreatedOrg { get; set; }

        /// <summary>
        /// created_by
        /// </summary>		
        [TableMapping(FieldName = "created_by")]
        public uint CreatedBy { get; set; }

        /// <summary>
        /// created_on
        /// </summary>		
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// modified_by
        /// </summary>		
        [TableMapping(FieldName = "modified_by")]
        public uint ModifiedBy { get; set; }

        /// <summary>
        /// modified_on
        /// </summary>		
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// status_code
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public sbyte StatusCode { get; set; }

        /// <summary>
        /// sync_status
        /// </summary>		
        [TableMapping(FieldName = "sync_status")]
        public sbyte SyncStatus { get; set; }
    }
}
