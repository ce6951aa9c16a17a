/*
 * Gathers the application's shared settings: regular expressions for checking text-box input, date
 * and time format strings, numeric limits, session keys, status codes for the kitchen display
 * flow, order and print platform codes, and shared drawing objects and switches. Most patterns
 * bound length with {0,N} and so also accept an empty string. DATE_FIRST_TIME_FORMAT and
 * DATE_LAST_TIME_FORMAT copy the digits of their fixed time literally, so any DateTime formats to
 * the start or end of its day. OperationStatus, declared after the constants, pairs a success flag
 * with a message for returning an operation's outcome.
 */
using System;
using System.Drawing;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// Every const member is inlined into the assemblies that use it when they compile, so changing
    /// a value here needs those assemblies rebuilt; the static fields and properties near the end
    /// are instead read at run time.
    /// </summary>
    public static class Consts
    {
        public const string MONEY_ENCRYPT_SALT = "YOUR_MONEY_ENCRYPT_SALT"; // 钱密钥盐
        public const int DEFAULT_ZERO = 0;
        /// <summary>
        /// 加密密钥盐
        /// </summary>
        public const string ENCRYPT_SALT = "YOUR_ENCRYPT_SALT";
        /// <summary>
        /// 登录账号正则表达式
        /// </summary>
        public const string LOGINNAME_PATTERN = "^[0-9a-zA-Z_]{0,12}$";
        /// <summary>
        /// 针对一般输入文本框.0-24 非空
        /// </summary>
        public const string TXTINPUT_PATTERN_24 = @"^.{0,24}$";
        /// <summary>
        /// 针对数字输入文本框.小于等于9位、大于0
        /// </summary>
        public const string TXTNUMBER_PATTERN_9 = "^[1-9][0-9]{0,8}$";
        /// <summary>
        /// Accepts an integer from 1 to 999 with no leading zero; unlike TXTNUMBER_PATTERN_2 below,
        /// it rejects 0 and the empty string.
        /// </summary>
        public const string TXTNUMBER_PATTERN_3 = "^[1-9][0-9]{0,2}$";
        /// <summary>
        /// Accepts 1 to 99, exactly 100, 0 or empty: "100" matches the ^100$ branch, "101" fails
        /// because no branch takes other three-digit values, and "05" fails because only the bare
        /// ^0$ branch may start with zero.
        /// </summary>
        public const string TXTNUMBER_PATTERN_2 = @"^[1-9][0-9]{0,1}$|^100$|^0$|^$";
        /// <summary>
        /// 针对数字输入文本框.小于等于9位、大于等于0
        /// </summary>
        public const string TXTNUMBER_PATTERN_9_ISNULL = "^([1-9][0-9]{0,8}){0,1}$";
        /// <summary>
        /// The dot excludes a newline, so each of these any-character patterns rejects multi-line
        /// text even when it is under the length limit.
        /// </summary>
        public const string TXTINPUT_PATTERN_32 = @"^.{0,32}$";
        /// <summary>
        /// 针对 英文字实式密码 必填，长度为1-48位
        /// </summary>
        public const string TXTINPUT_PATTERN_48 = @"^.{0,48}$";
        /// <summary>
        /// Identical to TXTINPUT_PATTERN1_50 on the next line and to ANY_CHARACTER_50; each allows
        /// any text of up to 50 characters.
        /// </summary>
        public const string TXTINPUT_PATTERN_50 = @"^.{0,50}$";
        public const string TXTINPUT_PATTERN1_50 = @"^.{0,50}$";
        public const string TXTINPUT_PATTERN_64 = @"^.{0,64}$";
        /// <summary>
        /// 针对一般输入文本框 0-16
        /// </summary>
        public const string TXTINPUT_PATTERN_16 = @"^.{0,16}$";
        public const string TXTINPUT_PATTERN_200 = @"^.{0,200}$";
        public const string TXTINPUT_PATTERN_100 = @"^.{0,100}$";
        public const string TXTINPUT_PATTERN_20 = @"^.{0,20}$";
        /// <summary>
        /// 针对姓名输入文本框.小于等于18个中英文字符
        /// </summary>
        public const string TXTNAME_PATTERN_18 = "^[a-zA-Z\\u4e00-\\u9fa5_]{0,18}$";
        /// <summary>
        /// 针对文本输入文本框.小于等于50个中英文字符且符合正则表达式-字母数字中文,下划线
        /// </summary>
        public const string TXTSTR_PATTERN_50 = "^[0-9a-zA-Z\\u4e00-\\u9fa5_\\.@ _]{0,50}$";
        /// <summary>
        /// 用户名正则表达式
        /// </summary>
        public const string USERNAME_PATTERN = "^[0-9a-zA-Z\\u4e00-\\u9fa5_\\.]{0,16}$";

        //新增字段正则
        public const string USERNAME_PATTERN_20 = "^[0-9a-zA-Z\\u4e00-\\u9fa5_\\.]{0,20}$";
        public const string USERNAME_PATTERN_24 = "^[0-9a-zA-Z\\u4e00-\\u9fa5_\\.]{0,24}$";
        /// <summary>
        /// Only ASCII letters and digits, from none up to 10; NUMBER_CHAR_PATTERN10 holds the same
        /// expression.
        /// </summary>
        public const string Code_Pattren_10 = "^[0-9a-zA-Z]{0,10}$"; //可以为空+ 字母数据
        public const string Code_Pattren_30 = "^[0-9a-zA-Z]{0,30}$"; //可以为空+ 字母数据
        /// <summary>
        /// Unlike the [0-9] patterns, \d in .NET regular expressions also matches non-ASCII decimal
        /// digits such as full-width ones, unless RegexOptions.ECMAScript is used.
        /// </summary>
        public const string Num_Pattren_20 = "^\\d{0,20}$";//只能输入数字
        /// <summary>
        /// Both the {0,30} quantifier and the ^$ branch accept an empty string.
        /// </summary>
        public const string Num_Pattren_30 = @"^\d{0,30}$|^$";//只能输入数字
        /// <summary>
        /// Like USERNAME_PATTERN_20 with room for 50 characters: digits, letters, CJK ideographs,
        /// underscore and dot only.
        /// </summary>
        public const string MaterialNAME_PATTERN_50 = "^[0-9a-zA-Z\\u4e00-\\u9fa5_\\.]{0,50}$";

        /// <summary>
        /// The integer part has at most three digits and may start with zeros, so "999.99", "007.5"
        /// and "5." match, while "1000" fails every branch.
        /// </summary>
        public const string AMOUNT_PATTERN_3_2 = @"^[0-9]{0,3}\.[0-9]{0,2}$|^0\.[0-9]{0,2}$|^[0-9]{0,3}$";//最大为999.99

        //用户账号、用户姓名正则表达式
        public const string USERNAME_PATTERN_40 = @"^.{0,40}$";

        /// <summary>
        /// 用户姓名正则表达式,简化
        /// </summary>
        public const string USERNAME_PATTERN_SIMPLIFY = "^[0-9a-zA-Z\\u4e00-\\u9fa5]{0,16}$";
        /// <summary>
        /// 用户姓名正则表达式,简化16位
        /// </summary>
        public const string USERNAMEPOINTUNDERLINE_PATTERN_SIMPLIFY_16 = @"^[._0-9a-zA-Z\u4e00-\u9fa5]{0,16}$";
        /// <summary>
        /// 不能带有符号
        /// </summary>
        public const string NUM_ENGLISH_CHINESE = @"^[._0-9a-zA-Z\u4e00-\u9fa5]*$";
        /// <summary>
        /// 新用、菜品名称正则表达式,简化
        /// </summary>
        public const string DISHNAME_PATTERN_SIMPLIFY = "^[0-9a-zA-Z\\u4e00-\\u9fa5]{0,28}$";
        /// <summary>
        /// 用户姓名正则表达式,简化13位
        /// </summary>
        public const string USERNAME_PATTERN_SIMPLIFY_13 = "^[0-9a-zA-Z\\u4e00-\\u9fa5]{0,13}$";
        /// <summary>
        /// 用户姓名正则表达式,简化8位
        /// </summary>
        public const string USERNAME_PATTERN_SIMPLIFY_8 = "^[0-9a-zA-Z\\u4e00-\\u9fa5]{0,8}$";
        /// <summary>
        /// 用户姓名正则表达式,简化8位支持符号
        /// </summary>
        public const string USERNAME_PATTERN_8 = "^[0-9a-zA-Z\\u4e00-\\u9fa5_\\.]{0,8}$";
        /// <summary>
        /// 支持中英文数字,48个字符
        /// </summary>
        public const string USERNAME_PATTERN_SIMPLIFY_48 = "^[0-9a-zA-Z\\u4e00-\\u9fa5]{0,48}$";
        /// <summary>
        /// 支持任意字符,20个字符
        /// </summary>
        public const string ANY_CHARACTER_20 = "^.{0,20}$";

        /// <summary>
        /// 支持任意字符,8个字符
        /// </summary>
        public const string ANY_CHARACTER_8 = "^.{0,8}$";
        /// <summary>
        /// 支持任意字符,50个字符
        /// </summary>
        public const string ANY_CHARACTER_50 = "^.{0,50}$";

        /// <summary>
        /// 支持任意字符,100个字符
        /// </summary>
        public const string ANY_CHARACTER_100 = "^.{0,100}$";
       
        /// <summary>
        /// The * quantifier sets no length limit and allows the empty string; LetterDigital on the
        /// next line drops the underscore.
        /// </summary>
        public const string LetterDigitalUnderline = "^[0-9a-zA-Z_]*$";
        public const string LetterDigital = "^[0-9a-zA-Z]*$";
        /// <summary>
        /// 密码正则表达式
        /// </summary>
        public const string PASSWORD_PATTERN = "^[0-9a-zA-Z]{0,16}$";
        /// <summary>
        /// 电话号码正则表达式
        /// </summary>
        public const string PHONE_PATTERN = "^[0-9]{0,11}$";

        // 固定电话与手机号码共用.
        public const string TEL_PATTERN = "^[0-9]{0,12}$";

        /// <summary>
        /// 价格正则表达式
        /// </summary>
        public const string Price_PATTERN = "^[1-9][0-9]{0,8}\\.[0-9]{0,2}$|^0\\.[0-9]{0,2}$|^[1-9][0-9]{0,8}$";
        /// <summary>
        /// 重量正则表达式
        /// </summary>
        public const string WEIGHT_PATTERN = "^[1-9][0-9]{0,2}\\.[0-9]{0,2}$|^0$|^$|^[1-9][0-9]{0,2}$|^0\\.[0-9]{0,2}$";
        /// <summary>
        /// 菜品数量正则表达式
        /// </summary>
        public const string DISHNUM_PATTERN = "^[1-9][0-9]{0,3}\\.[0-9]{0,3}$|^0$|^$|^[1-9][0-9]{0,3}$|^0\\.[0-9]{0,3}$";
        /// <summary>
        /// 金额正则表达式
        /// </summary>
        public const string AMOUNT_PATTERN = @"^[1-9][0-9]{0,6}\.[0-9]{0,2}$|^0$|^$|^0\.[0-9]{0,2}$|^[1-9][0-9]{0,6}$";
        /// <summary>
        /// 负数金额正则表达式
        /// </summary>
        public const string AMOUNT_PATTERN1 = @"^[1-9][0-9]{0,7}\.[0-9]{0,2}$|^0$|^$|^0\.[0-9]{0,2}$|^[1-9][0-9]{0,7}$|^\-$|^\-[1-9][0-9]{0,7}\.[0-9]{0,2}$|^\-0$|^\-0\.[0-9]{0,2}$|^\-[1-9][0-9]{0,7}$";
        /// <summary>
        /// 金额正则表达式-小于100000000
        /// </summary>
        public const string AMOUNT_PATTERN_9 = "^[1-9][0-9]{0,8}\\.[0-9]{0,2}$|^0\\.[0-9]{0,2}$|^[1-9][0-9]{0,8}$";
        /// <summary>
        /// 金额正则表达式-小于100000000
        /// </summary>
        public const string AMOUNT_PATTERN_8 = "^[1-9][0-9]{0,7}\\.[0-9]{0,2}$|^1$|^$|^[1-9][0-9]{0,7}$";

        /// <summary>
        /// 金额正则表达式-小于100000000
        /// </summary>
        public const string AMOUNT_PATTERN_8_1 = @"^[1-9][0-9]{0,7}\.[0-9]{0,2}$|^0$|^$|^0\.[0-9]{0,2}$|^[1-9][0-9]{0,7}$";

        /// <summary>
        /// 金额正则表达式-小于100000000
        /// </summary>
        public const string AMOUNT_PATTERN_9_2 = @"^[1-9][0-9]{0,8}\.[0-9]{0,2}$|^0$|^$|^0\.[0-9]{0,2}$|^[1-9][0-9]{0,8}$";

        /// <summary>
        /// 金额正则表达式-小于100000000
        /// </summary>
        public const string AMOUNT_PATTERN_9_4 = @"^[1-9][0-9]{0,8}\.[0-9]{0,4}$|^0$|^$|^0\.[0-9]{0,4}$|^[1-9][0-9]{0,8}$";

        /// <summary>
        /// 金额正则表达式-小于1000
        /// </summary>
        public const string AMOUNT_PATTERN_4 = "^[1-9][0-9]{0,3}\\.[0-9]{0,2}$|^0$|^$|^0\\.[0-9]{0,2}$|^[1-9][0-9]{0,3}$";

        /// <summary>
        /// 整数正则表达式
        /// </summary>
        public const string Number_4 = @"^\d{0,4}$";
        /// <summary>
        /// 只能输入数字
        /// </summary>
        public const string AMOUNT_PATTERN_9_1 = @"^[1-9][0-9]{0,8}\.[0]{0,2}$|^0\.[0]{0,2}$|^[1-9][0-9]{0,8}$";
        /// <summary>
        ///金额正则表达式 不包含2位小数
        /// </summary>
        public const string AMOUNT_RATE_PATTERN_6 = "^[1-9][0-9]{0,5}\\.[0-9]{0,4}$|^0$|^$|^0\\.[0-9]{0,4}$|^[1-9][0-9]{0,5}$";
        /// <summary>
        /// 且符合正则表达式-字符串数字逗号
        /// </summary>
        public const string NOT_INCLUDE = @"^[0-9,]{0,40}$";
        /// <summary>
        /// Up to 20 ASCII digits, leading zeros included; MEMBERCARD_PATTERN uses the same
        /// expression.
        /// </summary>
        public const string NUM_PATTERN = @"^[0-9]{0,20}$";

        /// <summary>
        /// 01、16进制数
        /// </summary>
        public const string NUM_CARD_KEY = @"^[0-9a-fA-F]{0,12}$";
        /// <summary>
        /// An optional minus before a 1-to-9-digit integer without leading zero, or 0, empty or a
        /// lone minus: "-12" and "-" match, while "-0" and "007" fail.
        /// </summary>
        public const string NUMAndReduce_PATTERN = "^[-]{0,1}[1-9][0-9]{0,8}$|^0$|^$|^[-]$";
        /// <summary>
        /// 整型正则表达式-1位
        /// </summary>
        public const string NUM_PATTERN_1 = "^[0-9]{0,1}$";
        /// <summary>
        /// 整型正则表达式-2位
        /// </summary>
        public const string NUM_PATTERN_2 = "^[0-9]{0,2}$";
        /// <summary>
        /// 整型正则表达式-3位
        /// </summary>
        public const string NUM_PATTERN_3 = "^[0-9]{0,3}$";
        /// <summary>
        /// 整型正则表达式-4位
        /// </summary>
        public const string NUM_PATTERN_4 = "^[0-9]{0,4}$";
        /// <summary>
        /// 整型正则表达式-6位
        /// </summary>
        public const string NUM_PATTERN_6 = "^[0-9]{0,6}$";
        /// <summary>
        /// 整型正则表达式-5位
        /// </summary>
        public const string NUM_PATTERN_5 = "^[0-9]{0,5}$";
        /// <summary>
        /// 整型正则表达式-7位
        /// </summary>
        public const string NUM_PATTERN_7 = "^[0-9]{0,7}$";
        /// <summary>
        /// 整型正则表达式-8位
        /// </summary>
        public const string NUM_PATTERN_8 = "^[0-9]{0,8}$";
        /// <summary>
        /// 整型正则表达式-9位
        /// </summary>
        public const string NUM_PATTERN_9 = "^[0-9]{0,9}$";
        /// <summary>
        /// 整型正则表达式-10位
        /// </summary>
        public const string NUM_PATTERN_10 = "^[0-9]{0,10}$";
        /// <summary>
        /// 整型正则表达式-11位
        /// </summary>
        public const string NUM_PATTERN_11 = "^[0-9]{0,11}$";
        /// <summary>
        /// 整型正则表达式-30位
        /// </summary>
        public const string NUM_PATTERN_30 = "^[0-9]{0,30}$";
        /// <summary>
        /// 磁道正则表达式
        /// </summary>
        public const string MAGCARD_MASK_PATTERN = "^[0-1]{0,60}$";
        /// <summary>
        /// 中间值转出分享比例
        /// </summary>
        public const string NUM_PATTERN_BETWEEN_0_100 = "^[1-9]\\d$|^0$|^\\d$|^100$|^$";
        /// <summary>
        /// 推荐金额正则表达式
        /// </summary>
        public const string PUSHMONEY_PATTERN = "^[1-9]\\d\\.[0-9]{0,2}$|^0\\.[0-9]{0,2}$|^0$|^\\d\\.[0-9]{0,2}$|^100$|^[1-9][0-9]{0,1}$|^$";
        /// <summary>
        /// 身份证正则表达式
        /// </summary>
        public const string IDCARD_PATTERN = "^[0-9a-zA-Z]{0,20}$";
        /// <summary>
        /// 身份证正则表达式
        /// </summary>
        public const string NUMBER_CHAR_PATTERN28 = "^[0-9a-zA-Z]{0,28}$";
        /// <summary>
        /// 编码只能是16个字母和数字(保重客户码)
        /// </summary>
        public const string NUMBER_CHAR_PATTERN10 = "^[0-9a-zA-Z]{0,10}$";
        /// <summary>
        /// 会员卡正则表达式
        /// </summary>
        public const string MEMBERCARD_PATTERN = "^[0-9]{0,20}$";
        public const string EMAIL_PATTERN = "^[0-9a-zA-Z_.@-]{0,50}$";
        /// <summary>
        /// A space or any punctuation other than underscore and dot fails these remark and company
        /// patterns, whatever their length limit.
        /// </summary>
        public const string REMARKS_PATTERN = "^[0-9a-zA-Z\\u4e00-\\u9fa5_\\.]{0,500}$";
        public const string REMARKS_PATTERN_100 = "^[0-9a-zA-Z\\u4e00-\\u9fa5_\\.]{0,100}$";
        public const string REMARKS_PATTERN_200 = "^[0-9a-zA-Z\\u4e00-\\u9fa5_\\.]{0,200}$";
        /// <summary>
        /// The first alternative accepts up to five comma-separated groups of up to 11 digits each,
        /// such as "123,456" or an empty string.
        /// </summary>
        public const string MULTI_PHONE_200 = @"^([0-9]{0,11},){0,4}[0-9]{0,11}$|,$";
        /// <summary>
        /// Same character set as REMARKS_PATTERN, limited to 20 characters.
        /// </summary>
        public const string REMARKS_PATTERN_20 = "^[0-9a-zA-Z\\u4e00-\\u9fa5_\\.]{0,20}$";
        public const string COMPANY_NAME_PATTERN = "^[0-9a-zA-Z\\u4e00-\\u9fa5_\\.]{0,50}$";
        public const string COMPANY_ADDRESS_PATTERN = "^[0-9a-zA-Z\\u4e00-\\u9fa5_\\.]{0,100}$";
        public const string EMAIL_FORMAT_PATTERN = @"^[a-zA-Z0-9_-]+@[a-zA-Z0-9]+(\.[a-zA-Z]{2,4}){1,2}$";
        /// <summary>
        /// Exactly 16 digits whose ninth digit is 0 or 1: "1234567812345678" matches, and
        /// "1234567822345678" fails at the ninth position.
        /// </summary>
        public const string SERIAL_FORMAT_PATTERN = @"^[0-9]{8}[0-1][0-9]{7}$";
        /// <summary>
        /// 编号正则表达式 可输入小写或大写英文、数字
        /// </summary>
        public const string MEMBERNUMBER_PATTERN = "^[0-9a-zA-Z_.@-]{0,20}$";
        /// <summary>
        /// 会员查询字段限制20个字符
        /// </summary>
        public const string MEMBERSEARCH_PATTERN = @"^[0-9a-zA-Z\u4e00-\u9fa5_\.]{0,20}$";
        /// <summary>
        /// 兴趣
        /// </summary>
        public const string INSTEREST_PATTERN = @"^[0-9a-zA-Z\u4e00-\u9fa5_\.\，\,\、]{0,255}$";

        /// <summary>
        /// Holds the same text as LINE_HORIZONTAL.
        /// </summary>
        public const string STRING_HORIZONTAL_LINE = "-";  //共用字符--

        public const string DALLALIN_HEX_FLAG = "504457";  // 特定标识: "DALLALIN"的ASCII字符的十六进制
        /// <summary>
        /// Datetime格式
        /// </summary>
        public const string DATETIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// 日期(24:00)格式
        /// </summary>
        public const string DATE_LAST_TIME_FORMAT = "yyyy-MM-dd 23:59:59";
        /// <summary>
        /// 日期(00:00)格式
        /// </summary>
        public const string DATE_FIRST_TIME_FORMAT = "yyyy-MM-dd 00:00:00";
        /// <summary>
        /// 日期格式
        /// </summary>
        public const string SHORTDATE_FORMAT = "yyyy-MM-dd";
        /// <summary>
        /// Datetime格式
        /// </summary>
        public const string DATETIME_FORMAT_WITHOUT_SECOND = "yyyy-MM-dd HH:mm";
        /// <summary>
        /// Datetime格式
        /// </summary>
        public const string DATETIME_FORMAT_WITHOUT_YEAR_SECOND = "MM-dd HH:mm";
        /// <summary>
        /// 日期格式
        /// </summary>
        public const string TIME_FORMAT = "HH:mm:ss";
        /// <summary>
        /// 无秒时间格式
        /// </summary>
        public const string TIME_NO_SECOND_FORMAT = "HH:mm";
        /// <summary>
        /// Fourteen digits with no separators, so for four-digit years these strings sort in time
        /// order.
        /// </summary>
        public const string TIME_FORMAT_WITHOUT_FLAG = "yyyyMMddHHmmss";
        /// <summary>
        /// 时间格式正则表达式
        /// </summary>
        public const string TIMESPAN_PATTERN = "^[2][0-3]:[0-5][0-9]:[0-5][0-9]$|^[0-1][0-9]:[0-5][0-9]:[0-5][0-9]$";
        /// <summary>
        /// 时间格式正则表达式
        /// </summary>
        public const string TIMESPAN_PATTERN_MINUTE = "^[2][0-3]:[0-5][0-9]$|^[0-1][0-9]:[0-5][0-9]$";
        /// <summary>
        /// 时间格式正则表达式
        /// </summary>
        public const string TIMESPAN_PATTERN_MINUTE1 = @"^\d{1,4}-\d{1,2}-\d{1,2}\s{1}[2]{0,1}[0-3]{0,1}:[0-5]{0,1}[0-9]{0,1}$|^\d{1,4}-\d{1,2}-\d{1,2}\s{1}[0-1]{0,1}[0-9]{0,1}:[0-5]{0,1}[0-9]{0,1}$";
        /// <summary>
        /// 排号数量正则表达式
        /// </summary>
        public const string PAGERNUMBER_PATTERN = "^[0-9\\,|\\，|\\-]{0,255}$";
        /// <summary>
        /// 字符串正则表达式
        /// </summary>
        public const string STRING_PATTERN = "^[^ ^\\,\\，^\\|]*$";
        /// <summary>
        /// 14个中文字/28个英文字原则
        /// </summary>
        public const string INPUT_PATTERN_14CN_28EN = "^*$";
        /// <summary>
        /// 300个中文字，600个英文原则
        /// </summary>
        public const string INPUT_PATTERN_300CN_600EN = @"^.{0,600}$";

        /// <summary>
        /// 字符串正则表达式
        /// </summary>
        public const string STRING_PATTERN2 = "^[^\\s,|]*$";
        public const int WM_CONTROL_CLICK = 0X21;/*控件点击事件*/
        /// <summary>
        /// 10 × 1,048,576 = 10,485,760 bytes; the product is computed in int, which it fits, before
        /// widening to long.
        /// </summary>
        public const long MAX_UPLOAD_IMAGE_LENGTH = 1048576 * 10;/*上传图片最大大小*/
        public const string DISH_PUBLIC_PICTURE_PATH = "DishImages";/*菜品公共图片映射路径*/
        /// <summary>
        /// 70 × 1000 = 70,000 records.
        /// </summary>
        public const int MAX_IMPORT_RECORDS = 70 * 1000;/*导入最大记录数*/
        public const int MAX_BATCH_COUNT = 1000;/*批量操作*/
        /// <summary>
        /// Nine nines, the largest value TXTNUMBER_PATTERN_9 accepts and well below int.MaxValue.
        /// </summary>
        public const int MAX_INT = 999999999;
        /// <summary>
        /// Digit grouping plus exactly two decimals, with a zero placeholder before the point:
        /// 1234.5 formats as "1,234.50" and 0.5 as "0.50".
        /// </summary>
        public const string DECIMAL_TWO_POINT = "#,###0.00";

        /// <summary>
        /// This and the static bool switches further down are process-wide state; each starts from
        /// its initializer, or false, and changes only when some caller assigns it.
        /// </summary>
        public static bool EnableBaiduDaintinessVoice { get; set; }

        /// <summary>
        /// These brushes, like DEFAULT_FONT_SETTING, are single GDI+ objects created once and
        /// shared by every painter, so a caller must not dispose them; the fields are not readonly,
        /// so assigning one swaps it for all code.
        /// </summary>
        public static System.Drawing.SolidBrush GrayBrush = new SolidBrush(System.Drawing.Color.FromArgb(177, 177, 177));
        /// <summary>
        /// Its colour comes from TryConvertUtil.ToColor parsing the hex string when the class is
        /// first initialised.
        /// </summary>
        public static System.Drawing.SolidBrush NoRightBrush = new System.Drawing.SolidBrush(TryConvertUtil.ToColor("#CCCCCC"));
        public static System.Drawing.SolidBrush WhiteBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White);

        /// <summary>
        /// 已等桌菜品字体颜色
        /// </summary>
        public static SolidBrush YellowBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, 234, 0));

        /// <summary>
        /// 料单选择行颜色
        /// </summary>
        public static System.Drawing.Color DgvSelectionBackColor = System.Drawing.SystemColors.Highlight;
        /// <summary>
        /// 料单背景色
        /// </summary>
        public static System.Drawing.Color DgvBackColor = System.Drawing.Color.FromArgb(248, 248, 248);

        /// <summary>
        /// 料单行高
        /// </summary>
        public static int DgvRowHeight = 62;

        /// <summary>
        /// 应收
        /// </summary>
        public const string AFFIRM = "√";

        /// <summary>
        /// 不应收
        /// </summary>
        public const string FORK = "×";

        /// <summary>
        /// readonly stops reassignment, but this single 9.75-point Font is shared by all users, so
        /// none of them may dispose it.
        /// </summary>
        public static readonly System.Drawing.Font DEFAULT_FONT_SETTING = new System.Drawing.Font("宋体", 9.75f);

        //操作员最小时间
        public static DateTime RMS_MinDate = new DateTime(1900, 01, 01, 00, 00, 00);
        //操作员最大时间
        public static DateTime RMS_MaxDate = new DateTime(2099, 12, 31, 23, 59, 59);

        public const string UN_REPLACE_FLAG = "*#.";

        #region 厨显（KDS）划菜流程
        /// <summary>
        /// 记录有效（status_code）
        /// </summary>
        public const int RMS_StatusCode_Enable = 1;

        /// <summary>
        /// 看板记录状态：处理中（与有效相同）
        /// </summary>
        public const int RMS_KdsCrossDishFlowStatus_Doing = 1;

        /// <summary>
        /// 看板记录状态：不显示/作废（同划单记录的结单）
        /// </summary>
        public const int RMS_KdsCrossDishFlowStatus_NotShow_Cancel = 0;

        /// <summary>
        /// 当前阶段：备菜中（CrossDishFlowStatus.Prepare）
        /// </summary>
        public const int RMS_KdsCrossDishFlowStatus_Cooking = 1;

        /// <summary>
        /// 当前阶段：备菜完成，待制作（CrossDishFlowStatus.Maked）
        /// </summary>
        public const int RMS_KdsCrossDishFlowStatus_CookingDone_BeforeMake = 2;

        /// <summary>
        /// 当前阶段：制作完成，待传菜（CrossDishFlowStatus.Completed）
        /// </summary>
        public const int RMS_KdsCrossDishFlowStatus_CookingDone_BeforeServing = 4;

        /// <summary>
        /// 当前阶段：传菜完成
        /// </summary>
        public const int RMS_KdsCrossDishFlowStatus_ServingDone = 8;

        /// <summary>
        /// 阶段状态：待处理（新记录各阶段的初值，与库中默认值 0 相同）
        /// </summary>
        public const int RMS_KdsCrossDishFlowStatus_XQZB = 0;

        /// <summary>
        /// 阶段状态：未执行即完成（自动跳过的阶段）
        /// </summary>
        public const int RMS_KdsCrossDishFlowStatus_DoneUnexecute = 3;

        /// <summary>
        /// 划菜状态：已出厨（cross_status 1）
        /// </summary>
        public const int RMS_KdsCrossDishFlowStatus_Done1orWaiting = 1;
        #endregion

        #region 订单、菜品取值
        /// <summary>
        /// 套餐主菜（DishPropertyType.MealSetted），不生成看板记录
        /// </summary>
        public const int RMS_DishProperty_DISH_BendRec = 5;

        /// <summary>
        /// 按单品销售计数（非称重确认菜，is_confirm_weight 1）
        /// </summary>
        public const int RMS_OrderDish_IsConfirmWeight_By_BillSale = 1;

        /// <summary>
        /// 茶位商品（OrderDishTeaType.TeaWithSize）
        /// </summary>
        public const int RMS_OrderDish_TeaType_TeaProduct = 4;

        /// <summary>
        /// 快餐类型：外卖（SnackOrderType.Send）
        /// </summary>
        public const int RMS_Order_SnackType_Takeaway = 3;

        /// <summary>
        /// 订单来源（OrderSourceType）
        /// </summary>
        public const int RMS_Order_OrderSource_MeiTuan = 4;
        public const int RMS_Order_OrderSource_ELeMe = 5;
        public const int RMS_Order_OrderSource_DouYin = 9;
        public const int RMS_Order_OrderSource_JingDong = 10;

        /// <summary>
        /// 首次下单 / 加菜
        /// </summary>
        public const int RMS_Order_IsAddOrder_Origin = 0;
        public const int RMS_Order_IsAddOrder_AddOrder = 1;

        /// <summary>
        /// 线上订单来源平台：微信外卖
        /// </summary>
        public const int RMS_OL_DishOrigin_WM = 1;

        /// <summary>
        /// 外卖打印平台（DevliveryThirdTakeoutType）
        /// </summary>
        public const int RMS_PrintPlat_WaiMai = 1;
        /// <summary>
        /// MeiTuan and ELeme are 3 and 2 here but 4 and 5 as order sources, while DouYin and
        /// JingDong are 9 and 10 in both groups, so an order source code cannot be passed as a
        /// print platform without mapping.
        /// </summary>
        public const int RMS_PrintPlat_ELeme = 2;
        public const int RMS_PrintPlat_MeiTuan = 3;
        public const int RMS_PrintPlat_DouYin = 9;
        public const int RMS_PrintPlat_JingDong = 10;
        #endregion

        /// <summary>
        /// Char forms of the separators that SPLIT_COMMA and SPLIT_DOT hold as strings.
        /// </summary>
        public const char SPLIT_CHAR_VERTICAL = '|';
        public const char SPLIT_CHAR_COMMA = ',';
        public const char SPLIT_CHAR_DOT = '.';

        public const string SPLIT_COMMA = ",";
        public const string SPLIT_DOT = ".";

        public const string LINE_HORIZONTAL = "-";

        /// <summary>
        /// BANQUET_MIN_NUM and BANQUET_MAX_NUM give the 1 and 999 ends of a count range.
        /// </summary>
        public const int BANQUET_MAX_NUM = 999;
        public const int BANQUET_MIN_NUM = 1;

        /// <summary>
        /// Same value as RMS_MinDate; neither field is readonly, so an assignment anywhere changes
        /// what every later reader gets, though each read copies the DateTime value.
        /// </summary>
        public static DateTime NullDateTime = new DateTime(1900, 1, 1);

        /// <summary>
        /// LOGIN_USER_SESSION_KEY below holds the same "login_info" text, so both names address one
        /// session entry, and a write through either replaces the other's value.
        /// </summary>
        public const string LOGIN_INFO_SESSION_KEY = "login_info";
        public const string AUTHENTICATION_CODE = "validate_code";
        public const string GENERAL_VALIDATE_CODE = "YOUR_GENERAL_VALIDATE_CODE";/*同一功能的子系统或客户端之间的识别标识，同时必须是加密且长度和加密后的MD5字符一致*/

        /// <summary>
        /// Same text as DATETIME_FORMAT; the two lines below likewise repeat
        /// DATETIME_FORMAT_WITHOUT_SECOND and TIME_NO_SECOND_FORMAT.
        /// </summary>
        public const string LONG_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
        public const string LONG_TIME_FORMAT_NO_SECOND = "yyyy-MM-dd HH:mm";
        public const string TIME_FORMAT_ONLY_HOURS_MINUTS = "HH:mm";

        public const string IPAD_DISH_SORT_DIRECTION = "ipad_dish_sort_Direction";
        public const string IPAD_DISH_SORT_BY = "ipad_dish_sort_by";

        public const string LOGIN_USER_SESSION_KEY = "login_info";
        public const string CLIENT_INFO_SESSION_KEY = "client_info";
        public const string CLIENT_VERIFY_SESSION_KEY = "client_verify_session";
        /// <summary>
        /// 验证操作类型,这是未授权用户进行的操作,目前用于菜品管理
        /// </summary>
        public const string VERIFY_OPERATION = "verify_operation";
        /// <summary>
        /// 找零收银类型 的 收银方式code
        /// </summary>
        public const string CHANGE_MONEY_PAYMENT_TYPE_CODE = "01";
        /// <summary>
        /// 虚拟卡下，虚拟流水号前缀
        /// </summary>
        public const string NOT_IN_VISUAL_CARD = "NOT_IN_VISUAL_CARD";

        public const string LogUploadDirectory = "upload_log_file";

        public static bool IsEnabledOem = false;

        public const string SnackDepositQrCodePrefix = "008001";

        // 是否显示客户屏, 默认显示
        public static bool IsGuestShow = true;

        // 是否显示会员屏, 默认显示
        public static bool IsInternalOpenGuestShow = true;

        // 是否自带菜品管理县权
        public static bool AllowDishManager { get; set; } = false;

        /// <summary>
        /// 是否加密data.amt和设置data.ctl里cnttype
        /// </summary>
        public static bool EncodeAmt { get; set; } = false;

        /// <summary>
        /// 酒水借出单最大数量
        /// </summary>
        public const decimal MAX_DECIAML = 999999999.99m;
        /// <summary>
        /// The largest value DISHNUM_PATTERN accepts, four integer digits and three decimals,
        /// equals this maximum.
        /// </summary>
        public const decimal DISH_TAKING_ORDER_MAX_NUM = 9999.999m;
        /// <summary>
        /// Smallest positive order quantity, written with four decimals.
        /// </summary>
        public const decimal DISH_TAKING_ORDER_MIN_NUM = 0.0001m;
    }
    /// <summary>
    /// Pairs a success flag with a message; the three static factories fix Status to true or false.
    /// </summary>
    public class OperationStatus
    {
        public bool Status { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Leaves Status false and Message null, unlike Success(), whose message is an empty
        /// string.
        /// </summary>
        public OperationStatus()
        {

        }
        public OperationStatus(bool status, string msg)
        {
            this.Status = status;
            this.Message = msg;
        }

        /// <summary>
        /// Uses string.Empty rather than null, so Message can be read from this result without a
        /// null check.
        /// </summary>
        public static OperationStatus Success()
        {
            return new OperationStatus(true, string.Empty);
        }
        public static OperationStatus Success(string msg)
        {
            return new OperationStatus(true, msg);
        }
        /// <summary>
        /// Always sets Status to false; the message is stored as given, null included.
        /// </summary>
        public static OperationStatus Error(string msg)
        {
            return new OperationStatus(false, msg);
        }
    }
}
