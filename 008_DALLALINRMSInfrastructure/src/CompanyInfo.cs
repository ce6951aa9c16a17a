/*
 * Holds branding and contact strings as public static fields rather than constants, so any code
 * can overwrite them at run time and every later reader sees the replaced value.
 */
using System;

namespace DALLALIN.RMS.Infrastructure
{
    public static class CompanyInfo
    {
        public static String OEM_SOFT_BRAN = "聚食汇";
        public static String OEM_COMPANY_NAME = "示例网络技术有限公司";
        public static String OEM_COMPANY_ADDRESS = "示例网络技术有限公司";
        public static String OEM_COMPANY_PHONE = "";
        public static String OEM_COMPANY_FAX = "";
        public static String OEM_COMPANY_POSTCODE = "000000";
        public static String OEM_COMPANY_EMAIL = "support@vendor.example";
        public static String OEM_COMPANY_WEBSITE = "http://www.vendor.example";
        public static String OEM_COMPANY_SEVICE_P = "";
    }
}
