using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.SMS
{
    // 会员短信用到的参数
    public class BaseMemberSmsDTO:BaseSmsDTO
    {
        // 会员类型
        public string MemberType { get; set; }  
        // 卡号
        public string MemberCardNum { get; set; }   
        // 姓名
        public string Name { get; set; }    
        // 性别
        public string Gender { get; set; }  
        // 联系电话
        public string PhoneNum { get; set; }    
        //生日
        public string Birthday { get; set; }    
        // 有效期
        public string EfectiveDate { get; set; }    
        // 开卡时间
        public string SendCardDate { get; set; }    
        // 会员卡状态
        public string Status { get; set; }      
        // 当前会员卡余额
        public string CardBalance { get; set; } 
        // 充值金额
        public string RechargeMoney { get; set; }   
        // 赠送金额
        public string PresentMoney { get; set; }    
        // 付款方式
        public string PayPattern { get; set; }  
        // 累计充值金额
        public string TotalRechargeMoney { get; set; }  
        // 业务员
        public string SalesMan { get; set; }    
        // 开票金额
        public string InvoiceMoney { get; set; }    
        // 扣款金额
        public string DeductMoney { get; set; }     
        // 累计消费金额
        public string TotalConsumptionMoney { get; set; }   
        // 本次消费积分（累计）
        public string CurrentScore { get; set; }    
        // 累计积分
        public string TotalScore { get; set; }  
        // 已使用积分
        public string UsedScore { get; set; }   
        // 当前可用积分
        public string UsableScore { get; set; } 
        // 扣除积分
        public string DumpScore { get; set; }   
        // 扣除积分折合金额
        public string DumpMoney { get; set; }   
        // 备注
        public string Remark { get; set; }  
        // 兑换商品
        public string ExchangeItem { get; set; }   
        // 兑换需要积分
        public string ExchangeNeededScore { get; set; } 
        // 兑换数量
        public string ExchangeNum { get; set; }  
        // 使用积分
        public string SpendScore { get; set; }    
        // 积分变动
        public string ScoreVariation { get; set; }   
        // 调整后积分
        public string AdjustedScore { get; set; }  
    }
}
