/*
 * Defines BMSystem.Operation, a catalogue of integer codes, one for each action a user can take on
 * a screen: membership cards and accounts, base data such as tables, floors and dishes, printers,
 * system administration, reports, POS settings, tickets, phone callback, credit accounts,
 * inventory and SMS. Member names follow an Area_Screen_Action pattern, for example Base_Dish_Add.
 * Each name carries an explicit integer, and the string passed to EnumDescription gives a short
 * Chinese label for the action. Because the same label recurs across many screens, the member name
 * (or its integer) is what identifies an action, and the label only names its kind. The source is
 * grouped by screen, not by number, so neighbouring members often hold distant codes.
 */
namespace DALLALIN.RMS.Infrastructure
{
	public partial class BMSystem
	{
		/// <summary>
		/// No underlying type is declared, so the enum is backed by int and casts to and from int
		/// keep these exact numbers. Every value is written out explicitly, so moving members
		/// around in the source does not change any code. A member added without an initializer is
		/// not given a free number, though: C# assigns it the previous member's value plus one. The
		/// compiler accepts two members with the same value without any warning.
		/// </summary>
		public enum Operation
		{
			/// <summary>
			/// The labels 新增, 修改 and 删除 mean add, edit and delete. Identical labels appear under
			/// dozens of other screens, so a display built from the label alone cannot tell
			/// Vip_MemberType_Add from Base_Floor_Add; the member name has to supply the screen.
			/// Member types use the consecutive codes 1021 to 1023.
			/// </summary>
			[EnumDescription("新增")]
			Vip_MemberType_Add = 1021,
			[EnumDescription("修改")]
			Vip_MemberType_Edit = 1022,
			[EnumDescription("删除")]
			Vip_MemberType_Del = 1023,
			/// <summary>
			/// Recharge rules take 1028 to 1030, even though in the source they sit between 1023
			/// and 1055. A member inserted directly below Vip_MemberType_Del without a value would
			/// become 1024, which is the value Vip_ImportMember_Import already has a few members
			/// further down. The compiler would accept both without complaint.
			/// </summary>
			[EnumDescription("新增")]
			Vip_RechargeRule_Add = 1028,
			[EnumDescription("修改")]
			Vip_RechargeRule_Edit = 1029,
			[EnumDescription("删除")]
			Vip_RechargeRule_Del = 1030,
			/// <summary>
			/// Score schemes use 1055 to 1057, which lie well above the rest of the Vip_ add, edit
			/// and delete triples in this block.
			/// </summary>
			[EnumDescription("新增")]
			Vip_ScoreScheme_Add = 1055,
			[EnumDescription("修改")]
			Vip_ScoreScheme_Edit = 1056,
			[EnumDescription("删除")]
			Vip_ScoreScheme_Del = 1057,
			/// <summary>
			/// These three single-action screens, 1024 to 1026, carry full phrases instead of a
			/// bare verb: batch import members, member parameter settings and card-reading
			/// settings. The Query suffix on the latter two still carries the label of a settings
			/// screen.
			/// </summary>
			[EnumDescription("批量导入会员")]
			Vip_ImportMember_Import = 1024,
			[EnumDescription("会员参数设置")]
			Vip_MemberSetting_Query = 1025,
			[EnumDescription("读卡设置")]
			Vip_ReadCardSetting_Query = 1026,
			/// <summary>
			/// In the card-building group the query code 1003 is listed first, ahead of build 1001
			/// and batch build 1002. Writing the card is 1009, which falls outside that run, so the
			/// four actions do not form a numeric range.
			/// </summary>
			[EnumDescription("查询")]
			Vip_BuildCard_Qyery = 1003,
			[EnumDescription("建卡")]
			Vip_BuildCard_Build = 1001,
			[EnumDescription("批量建卡")]
			Vip_BuildCard_BatchBuild = 1002,
			[EnumDescription("制卡")]
			Vip_BuildCard_WriteCard = 1009,
			/// <summary>
			/// 发卡 means issue card. At 1000 this is the lowest code in the Vip_ area; it sits just
			/// below the card-building codes 1001 to 1003.
			/// </summary>
			[EnumDescription("发卡")]
			Vip_Add_AddMember = 1000,
			/// <summary>
			/// The adjustment screen covers query, recharge, deduction and reprinting a receipt at
			/// 1031 to 1034. Entering a bonus amount by hand is 1052 instead of 1035, so any check
			/// written as a numeric range over 1031 to 1034 would miss it.
			/// </summary>
			[EnumDescription("查询")]
			Vip_AdjustmentMangage_Query = 1031,
			[EnumDescription("充值")]
			Vip_AdjustmentMangage_Recharge = 1032,
			[EnumDescription("扣款")]
			Vip_AdjustmentMangage_DeductMoney = 1033,
			[EnumDescription("补打小票")]
			Vip_AdjustmentMangage_Print = 1034,
			[EnumDescription("手输赠送金额")]
			Vip_AdjustmentMangage_InputPresentMoney = 1052,
			/// <summary>
			/// Member information uses 1035 to 1037 for query, edit and delete. The detail query at
			/// 1038 belongs to a differently named screen, Vip_DetailInfo, but it is wedged between
			/// those codes and the field-level edits that follow.
			/// </summary>
			[EnumDescription("查询")]
			Vip_Info_Query = 1035,
			[EnumDescription("修改")]
			Vip_Info_Edit = 1036,
			[EnumDescription("删除")]
			Vip_Info_Del = 1037,
			[EnumDescription("详细查询")]
			Vip_DetailInfo_Query = 1038,
			/// <summary>
			/// These members give separate codes, 1039 to 1042, for editing a single field of a
			/// member: validity date, member type and mobile number. Clearing the score is also
			/// among them. Export follows at 1043, so one action can be granted without granting
			/// the general edit code 1036.
			/// </summary>
			[EnumDescription("会员有效期")]
			Vip_Info_MemberValidaDate_Edit = 1039,
			[EnumDescription("会员类型")]
			Vip_Info_MemberType_Edit = 1040,
			[EnumDescription("会员手机号")]
			Vip_Info_MemberMobile_Edit = 1041,
			[EnumDescription("积分清零")]
			Vip_Info_MemberScore_Clear = 1042,
			[EnumDescription("导出")]
			Vip_Info_Export = 1043,
			/// <summary>
			/// 锁定/解锁 means lock/unlock and 挂失/解挂 means report lost/cancel loss. Each of these
			/// labels names both directions of a toggle, and the enum gives a single code for both.
			/// Card operations take 1005 to 1008, and 回收清零 (reclaim and clear) takes 1013.
			/// </summary>
			[EnumDescription("锁定/解锁")]
			Vip_Operate_Lock = 1005,
			[EnumDescription("挂失/解挂")]
			Vip_Operate_Loss = 1006,
			[EnumDescription("换卡")]
			Vip_Operate_ChangeCard = 1007,
			[EnumDescription("退卡")]
			Vip_Operate_ReturnCard = 1008,
			[EnumDescription("回收清零")]
			Vip_Operate_Clear = 1013,
			/// <summary>
			/// Resetting a password is 1011, and 确定 (confirm) on the change-password screen is
			/// 1012. These fall between the card-operation codes 1008 and 1013, which the source
			/// lists just above.
			/// </summary>
			[EnumDescription("重置密码")]
			Vip_ChangePassword_Reset = 1011,
			[EnumDescription("确定")]
			Vip_ChangePassword_Submit = 1012,
			/// <summary>
			/// Score exchange takes 1045 to 1047. No member in the enum holds 1044, so the member
			/// just above the gap, Vip_Info_Export, is 1043.
			/// </summary>
			[EnumDescription("新增")]
			Vip_ExchangeScore_Add = 1045,
			[EnumDescription("修改")]
			Vip_ExchangeScore_Edit = 1046,
			[EnumDescription("删除")]
			Vip_ExchangeScore_Del = 1047,
			/// <summary>
			/// 保存 means save and 重置格式 means reset format. They are the two actions of the member
			/// format screen, at 1050 and 1051.
			/// </summary>
			[EnumDescription("保存")]
			Vip_MemberFormat_Save = 1050,
			[EnumDescription("重置格式")]
			Vip_MemberFormat_Reset = 1051,
			/// <summary>
			/// 会员调整 means member adjustment. At 1014 it continues the card-operation run that ends
			/// with Vip_Operate_Clear at 1013, even though the source lists it last in the Vip_
			/// area.
			/// </summary>
			[EnumDescription("会员调整")]
			Vip_Adjust_Submit = 1014,
			/// <summary>
			/// The Base_ block starts here with table types at 1105 to 1108. Floors come next in
			/// the source but hold 1140 to 1143, and tables after them hold 1109 to 1112, which
			/// follows on numerically from table types. The source order follows the screens, not
			/// the numbers.
			/// </summary>
			[EnumDescription("查询")]
			Base_TableType_Query = 1105,
			[EnumDescription("新增")]
			Base_TableType_Add = 1106,
			[EnumDescription("修改")]
			Base_TableType_Edit = 1107,
			[EnumDescription("删除")]
			Base_TableType_Del = 1108,
			[EnumDescription("查询")]
			Base_Floor_Query = 1140,
			[EnumDescription("新增")]
			Base_Floor_Add = 1141,
			[EnumDescription("修改")]
			Base_Floor_Edit = 1142,
			[EnumDescription("删除")]
			Base_Floor_Del = 1143,
			[EnumDescription("查询")]
			Base_Table_Query = 1109,
			[EnumDescription("新增")]
			Base_Table_Add = 1110,
			[EnumDescription("修改")]
			Base_Table_Edit = 1111,
			[EnumDescription("删除")]
			Base_Table_Del = 1112,
			/// <summary>
			/// Time-based offers use 1290 to 1294. The fifth action, 方案测试, means scheme test and
			/// has no counterpart in the other add, edit and delete groups.
			/// </summary>
			[EnumDescription("查询")]
			Base_TimeOffer_Query = 1290,
			[EnumDescription("新增")]
			Base_TimeOffer_Add = 1291,
			[EnumDescription("修改")]
			Base_TimeOffer_Edit = 1292,
			[EnumDescription("删除")]
			Base_TimeOffer_Del = 1293,
			[EnumDescription("方案测试")]
			Base_TimeOffer_Test = 1294,
			/// <summary>
			/// Production departments hold 1171 to 1174, just above the package-dish codes 1167 to
			/// 1170 that appear much further down.
			/// </summary>
			[EnumDescription("查询")]
			Base_ProduceDepartment_Query = 1171,
			[EnumDescription("新增")]
			Base_ProduceDepartment_Add = 1172,
			[EnumDescription("修改")]
			Base_ProduceDepartment_Edit = 1173,
			[EnumDescription("删除")]
			Base_ProduceDepartment_Del = 1174,
			/// <summary>
			/// Dish types take 1113 to 1116. Together with table types and tables this forms a
			/// continuous run from 1105 to 1120 that ends with the dish codes.
			/// </summary>
			[EnumDescription("查询")]
			Base_DishType_Query = 1113,
			[EnumDescription("新增")]
			Base_DishType_Add = 1114,
			[EnumDescription("修改")]
			Base_DishType_Edit = 1115,
			[EnumDescription("删除")]
			Base_DishType_Del = 1116,
			/// <summary>
			/// Discount schemes use the full set of eight actions at 1850 to 1857: query, add,
			/// edit, delete, 审核 (audit), 反审核 (reverse audit), 打印 (print) and 导出 (export). The
			/// sales, special and member scheme groups below use the same labels, but not always
			/// consecutive codes.
			/// </summary>
			[EnumDescription("查询")]
			Base_DiscountSchemes_Query = 1850,
			[EnumDescription("新增")]
			Base_DiscountSchemes_Add = 1851,
			[EnumDescription("修改")]
			Base_DiscountSchemes_Edit = 1852,
			[EnumDescription("删除")]
			Base_DiscountSchemes_Del = 1853,
			[EnumDescription("审核")]
			Base_DiscountSchemes_Audit = 1854,
			[EnumDescription("反审核")]
			Base_DiscountSchemes_UnAudit = 1855,
			[EnumDescription("打印")]
			Base_DiscountSchemes_Print = 1856,
			[EnumDescription("导出")]
			Base_DiscountSchemes_Export = 1857,
			/// <summary>
			/// The dish screen keeps query, add, edit and delete at 1117 to 1120. Batch update,
			/// 导出格式 (export format) and 导入商品 (import goods) are 1380 to 1382, and plain export is
			/// 1329. Four separate numeric areas serve one screen.
			/// </summary>
			[EnumDescription("查询")]
			Base_Dish_Query = 1117,
			[EnumDescription("新增")]
			Base_Dish_Add = 1118,
			[EnumDescription("修改")]
			Base_Dish_Edit = 1119,
			[EnumDescription("删除")]
			Base_Dish_Del = 1120,
			[EnumDescription("批量修改")]
			Base_Dish_BatchUpdate = 1380,
			[EnumDescription("导出格式")]
			Base_Dish_BatchExport = 1381,
			[EnumDescription("导入商品")]
			Base_Dish_BatchImport = 1382,
			[EnumDescription("导出")]
			Base_Dish_Export = 1329,
			/// <summary>
			/// The code for setting a price is labelled 修改, the same edit label that other groups
			/// attach to Edit members, although this member's name ends in Set.
			/// </summary>
			[EnumDescription("查询")]
			Base_PriceDish_Query = 1121,
			[EnumDescription("修改")]
			Base_PriceDish_Set = 1122,
			/// <summary>
			/// Requests take 1185 to 1188, and their export is 1252. Several exports across Base_,
			/// PosMg_ and Sys_ sit in the run 1251 to 1256: package dishes 1251, requests 1252, the
			/// reason dictionary 1253, currency rates 1254, staff 1255 and role rights 1256.
			/// </summary>
			[EnumDescription("查询")]
			Base_Request_Query = 1185,
			[EnumDescription("新增")]
			Base_Request_Add = 1186,
			[EnumDescription("修改")]
			Base_Request_Edit = 1187,
			[EnumDescription("删除")]
			Base_Request_Del = 1188,
			[EnumDescription("导出")]
			Base_Request_Export = 1252,
			/// <summary>
			/// Request types continue the request codes at 1189 to 1192, so requests and request
			/// types together use 1185 to 1192.
			/// </summary>
			[EnumDescription("查询")]
			Base_RequestType_Query = 1189,
			[EnumDescription("新增")]
			Base_RequestType_Add = 1190,
			[EnumDescription("修改")]
			Base_RequestType_Edit = 1191,
			[EnumDescription("删除")]
			Base_RequestType_Del = 1192,
			/// <summary>
			/// Portions have add, edit and delete at 1136 to 1138 but no query member, unlike the
			/// neighbouring groups.
			/// </summary>
			[EnumDescription("新增")]
			Base_Portion_Add = 1136,
			[EnumDescription("修改")]
			Base_Portion_Edit = 1137,
			[EnumDescription("删除")]
			Base_Portion_Del = 1138,
			/// <summary>
			/// Sales schemes use the eight-action pattern at 1153 to 1160. Their codes are
			/// contiguous, and the labels are in the same order as for discount schemes.
			/// </summary>
			[EnumDescription("查询")]
			Base_SalesSchemes_Query = 1153,
			[EnumDescription("新增")]
			Base_SalesSchemes_Add = 1154,
			[EnumDescription("修改")]
			Base_SalesSchemes_Edit = 1155,
			[EnumDescription("删除")]
			Base_SalesSchemes_Del = 1156,
			[EnumDescription("审核")]
			Base_SalesSchemes_Audit = 1157,
			[EnumDescription("反审核")]
			Base_SalesSchemes_UnAudit = 1158,
			[EnumDescription("打印")]
			Base_SalesSchemes_Print = 1159,
			[EnumDescription("导出")]
			Base_SalesSchemes_Export = 1160,
			/// <summary>
			/// Special-price schemes also use eight contiguous codes, 1175 to 1182, in the same
			/// action order.
			/// </summary>
			[EnumDescription("查询")]
			Base_Special_Query = 1175,
			[EnumDescription("新增")]
			Base_Special_Add = 1176,
			[EnumDescription("修改")]
			Base_Special_Edit = 1177,
			[EnumDescription("删除")]
			Base_Special_Del = 1178,
			[EnumDescription("审核")]
			Base_Special_Audit = 1179,
			[EnumDescription("反审核")]
			Base_Special_UnAudit = 1180,
			[EnumDescription("打印")]
			Base_Special_Print = 1181,
			[EnumDescription("导出")]
			Base_Special_Export = 1182,
			/// <summary>
			/// Member schemes begin at 1183 and 1184, but 1185 to 1192 belong to the request and
			/// request-type groups. Edit through export therefore sit at 1383 to 1388, right after
			/// the dish batch codes 1380 to 1382.
			/// </summary>
			[EnumDescription("查询")]
			Base_MemberSchemes_Query = 1183,
			[EnumDescription("新增")]
			Base_MemberSchemes_Add = 1184,
			[EnumDescription("修改")]
			Base_MemberSchemes_Edit = 1383,
			[EnumDescription("删除")]
			Base_MemberSchemes_Del = 1384,
			[EnumDescription("审核")]
			Base_MemberSchemes_Audit = 1385,
			[EnumDescription("反审核")]
			Base_MemberSchemes_UnAudit = 1386,
			[EnumDescription("打印")]
			Base_MemberSchemes_Print = 1387,
			[EnumDescription("导出")]
			Base_MemberSchemes_Export = 1388,
			/// <summary>
			/// Coupon offers take 1280 to 1283, which falls below the time-offer codes 1290 to 1294
			/// listed earlier.
			/// </summary>
			[EnumDescription("查询")]
			Base_CouponOffer_Query = 1280,
			[EnumDescription("新增")]
			Base_CouponOffer_Add = 1281,
			[EnumDescription("修改")]
			Base_CouponOffer_Edit = 1282,
			[EnumDescription("删除")]
			Base_CouponOffer_Del = 1283,
			/// <summary>
			/// Push money and dish price are paired query and edit screens at 1161 and 1162, and
			/// 1163 and 1164. Both follow on directly from sales schemes, which end at 1160.
			/// </summary>
			[EnumDescription("查询")]
			Base_DishPushMoney_Query = 1161,
			[EnumDescription("修改")]
			Base_DishPushMoney_Edit = 1162,
			[EnumDescription("查询")]
			Base_DishPrice_Query = 1163,
			[EnumDescription("修改")]
			Base_DishPrice_Edit = 1164,
			/// <summary>
			/// The query for linked cooking methods is 1808, while its add and delete are 1165 and
			/// 1166. The query sits among the report codes that start at 1809.
			/// </summary>
			[EnumDescription("查询")]
			Base_ContactCooking_Query = 1808,
			[EnumDescription("新增")]
			Base_ContactCooking_Add = 1165,
			[EnumDescription("删除")]
			Base_ContactCooking_Del = 1166,
			/// <summary>
			/// Package dishes use 1167 to 1170, with their export at 1251 in the shared export run.
			/// </summary>
			[EnumDescription("查询")]
			Base_PackageDish_Query = 1167,
			[EnumDescription("新增")]
			Base_PackageDish_Add = 1168,
			[EnumDescription("修改")]
			Base_PackageDish_Edit = 1169,
			[EnumDescription("删除")]
			Base_PackageDish_Del = 1170,
			[EnumDescription("导出")]
			Base_PackageDish_Export = 1251,
			/// <summary>
			/// The multi-unit dish screen has query, add and delete at 1194 to 1196, and no edit
			/// action.
			/// </summary>
			[EnumDescription("查询")]
			Base_DishMulti_Query = 1194,
			[EnumDescription("新增")]
			Base_DishMulti_Add = 1195,
			[EnumDescription("删除")]
			Base_DishMulti_Del = 1196,
			/// <summary>
			/// The reason dictionary takes 1148 to 1151 and exports at 1253. 1152 falls between its
			/// delete and the sales-scheme query at 1153, and no member holds it.
			/// </summary>
			[EnumDescription("查询")]
			Base_ReasonDictionary_Query = 1148,
			[EnumDescription("新增")]
			Base_ReasonDictionary_Add = 1149,
			[EnumDescription("修改")]
			Base_ReasonDictionary_Edit = 1150,
			[EnumDescription("删除")]
			Base_ReasonDictionary_Del = 1151,
			[EnumDescription("导出")]
			Base_ReasonDictionary_Export = 1253,
			/// <summary>
			/// The Prt_ block covers printing. Printers use 1201 to 1204.
			/// </summary>
			[EnumDescription("查询")]
			Prt_Printer_Query = 1201,
			[EnumDescription("新增")]
			Prt_Printer_Add = 1202,
			[EnumDescription("修改")]
			Prt_Printer_Edit = 1203,
			[EnumDescription("删除")]
			Prt_Printer_Del = 1204,
			/// <summary>
			/// Kitchen printing offers use 1208 to 1211. 1205 to 1207 lie between them and the
			/// printer codes, and no member in the enum holds them.
			/// </summary>
			[EnumDescription("查询")]
			Prt_KitOffer_Query = 1208,
			[EnumDescription("新增")]
			Prt_KitOffer_Add = 1209,
			[EnumDescription("修改")]
			Prt_KitOffer_Edit = 1210,
			[EnumDescription("删除")]
			Prt_KitOffer_Del = 1211,
			/// <summary>
			/// The format-set screen has the widest action list in the Prt_ block. Besides query,
			/// add, edit and delete it has 复制 (copy), 参数设置 (parameter settings) and 修改打印项 (edit
			/// print item) at 1218 to 1224, plus 导入格式 and 导出格式 (import and export format) at 1235
			/// and 1236.
			/// </summary>
			[EnumDescription("查询")]
			Prt_FormatSet_Query = 1218,
			[EnumDescription("新增")]
			Prt_FormatSet_Add = 1219,
			[EnumDescription("修改")]
			Prt_FormatSet_Edit = 1220,
			[EnumDescription("删除")]
			Prt_FormatSet_Del = 1221,
			[EnumDescription("复制")]
			Prt_FormatSet_Copy = 1222,
			[EnumDescription("参数设置")]
			Prt_FormatSet_ParaSet = 1223,
			[EnumDescription("修改打印项")]
			Prt_FormatSet_EditItem = 1224,
			[EnumDescription("导入格式")]
			Prt_FormatSet_Import = 1235,
			[EnumDescription("导出格式")]
			Prt_FormatSet_Export = 1236,
			/// <summary>
			/// Custom print items continue from format sets at 1225 to 1228.
			/// </summary>
			[EnumDescription("查询")]
			Prt_CustItem_Query = 1225,
			[EnumDescription("新增")]
			Prt_CustItem_Add = 1226,
			[EnumDescription("修改")]
			Prt_CustItem_Edit = 1227,
			[EnumDescription("删除")]
			Prt_CustItem_Del = 1228,
			/// <summary>
			/// This group spells out Delete where most others use Del, but the label is still 删除.
			/// Its codes are 1230 to 1233.
			/// </summary>
			[EnumDescription("查询")]
			Prt_KitchenOfferExtend_Query = 1230,
			[EnumDescription("新增")]
			Prt_KitchenOfferExtend_Add = 1231,
			[EnumDescription("修改")]
			Prt_KitchenOfferExtend_Edit = 1232,
			[EnumDescription("删除")]
			Prt_KitchenOfferExtend_Delete = 1233,
			/// <summary>
			/// The member name ends in System rather than Query, but the label is 查询 (query). 1332
			/// follows on from the staff codes 1321 to 1324, which are listed below it.
			/// </summary>
			[EnumDescription("查询")]
			Sys_Log_System = 1332,
			/// <summary>
			/// Staff use 1321 to 1324 and export at 1255.
			/// </summary>
			[EnumDescription("查询")]
			Sys_Staff_Query = 1321,
			[EnumDescription("新增")]
			Sys_Staff_Add = 1322,
			[EnumDescription("修改")]
			Sys_Staff_Edit = 1323,
			[EnumDescription("删除")]
			Sys_Staff_Del = 1324,
			[EnumDescription("导出")]
			Sys_Staff_Export = 1255,
			/// <summary>
			/// The POS screen has query 1333, edit 1335 and delete 1336. There is no add action,
			/// and no member holds 1334.
			/// </summary>
			[EnumDescription("查询")]
			Sys_POS_Query = 1333,
			[EnumDescription("修改")]
			Sys_POS_Edit = 1335,
			[EnumDescription("删除")]
			Sys_POS_Del = 1336,
			/// <summary>
			/// 数据库备份 means database backup and 数据清除 means data clearing. The member names use Save
			/// and Delete for them, so the label, not the name, states what the action does.
			/// </summary>
			[EnumDescription("数据库备份")]
			Sys_Data_Save=1340,
			[EnumDescription("数据清除")]
			Sys_Data_Delete=1341,
			/// <summary>
			/// Auxiliary properties name their edit action Update rather than Edit, with the usual
			/// 修改 label, at 1350 to 1353.
			/// </summary>
			[EnumDescription("查询")]
			Sys_AuxiliaryProperty_Query=1350,
			[EnumDescription("新增")]
			Sys_AuxiliaryProperty_Add=1351,
			[EnumDescription("修改")]
			Sys_AuxiliaryProperty_Update=1352,
			[EnumDescription("删除")]
			Sys_AuxiliaryProperty_Del=1353,
			/// <summary>
			/// Organization query is 1360. The user screen follows at 1361 to 1367 and mixes role
			/// actions (增加角色, 修改角色, 删除角色: add, edit, delete role) with user actions (增加用户, 修改用户,
			/// 删除用户) under one Sys_User prefix.
			/// </summary>
			[EnumDescription("查询")]
			Sys_Organization_Query=1360,
			[EnumDescription("查询")]
			Sys_User_Query=1361,
			[EnumDescription("增加角色")]
			Sys_User_Role_Add=1362,
			[EnumDescription("修改角色")]
			Sys_User_Role_Update=1363,
			[EnumDescription("删除角色")]
			Sys_User_Role_Delete=1364,
			[EnumDescription("增加用户")]
			Sys_User_Add=1365,
			[EnumDescription("修改用户")]
			Sys_User_Update=1366,
			[EnumDescription("删除用户")]
			Sys_User_Delete=1367,
			/// <summary>
			/// Role rights take 1368 and 1369, with the export at 1256 in the shared export run.
			/// </summary>
			[EnumDescription("查询")]
			Sys_RoleRight_Query=1368,
			[EnumDescription("修改")]
			Sys_RoleRight_Update=1369,
			[EnumDescription("导出")]
			Sys_RoleRight_Export = 1256,
			#region 销售营业统计
			/// <summary>
			/// Most report groups use the same five actions: 查询 (query), 过滤 (filter), 设置
			/// (settings), 导出 (export) and 打印 (print). Here they are 1900 to 1904. The region
			/// headings in the enum are only for editor folding and have no effect on any value.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_SalesDishesReceptionReport_Query = 1900,
			[EnumDescription("过滤")]
			Rpt_SalesDishesReceptionReport_Filter = 1901,
			[EnumDescription("设置")]
			Rpt_SalesDishesReceptionReport_Set = 1902,
			[EnumDescription("导出")]
			Rpt_SalesDishesReceptionReport_Export = 1903,
			[EnumDescription("打印")]
			Rpt_SalesDishesReceptionReport_Print = 1904,

			/// <summary>
			/// Operator cash report, 1905 to 1909, continues the five-code stride. Transaction
			/// detail, booking money and dish group statistics follow at 1910, 1915 and 1920.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_OperatorCashReport_Query = 1905,
			[EnumDescription("过滤")]
			Rpt_OperatorCashReport_Filter = 1906,
			[EnumDescription("设置")]
			Rpt_OperatorCashReport_Set = 1907,
			[EnumDescription("导出")]
			Rpt_OperatorCashReport_Export = 1908,
			[EnumDescription("打印")]
			Rpt_OperatorCashReport_Print = 1909,
			[EnumDescription("查询")]
			Rpt_TransactionDetailReport_Query = 1910,
			[EnumDescription("过滤")]
			Rpt_TransactionDetailReport_Filter = 1911,
			[EnumDescription("设置")]
			Rpt_TransactionDetailReport_Set = 1912,
			[EnumDescription("导出")]
			Rpt_TransactionDetailReport_Export = 1913,
			[EnumDescription("打印")]
			Rpt_TransactionDetailReport_Print = 1914,
			[EnumDescription("查询")]
			Rpt_BookMoneyStatisticsReport_Query = 1915,
			[EnumDescription("过滤")]
			Rpt_BookMoneyStatisticsReport_Filter = 1916,
			[EnumDescription("设置")]
			Rpt_BookMoneyStatisticsReport_Set = 1917,
			[EnumDescription("导出")]
			Rpt_BookMoneyStatisticsReport_Export = 1918,
			[EnumDescription("打印")]
			Rpt_BookMoneyStatisticsReport_Print = 1919,
			/// <summary>
			/// The booking detail report starts at 1858 and 1859, then jumps to 1890 to 1892 for
			/// settings, export and print. Its codes do not follow the 1900-based stride of its
			/// neighbours.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_BookDetailReport_Query = 1858,
			[EnumDescription("过滤")]
			Rpt_BookDetailReport_Filter = 1859,
			[EnumDescription("设置")]
			Rpt_BookDetailReport_Set = 1890,
			[EnumDescription("导出")]
			Rpt_BookDetailReport_Export = 1891,
			[EnumDescription("打印")]
			Rpt_BookDetailReport_Print = 1892,
			[EnumDescription("查询")]
			Rpt_DishesGroupStatisticsReport_Query = 1920,
			[EnumDescription("过滤")]
			Rpt_DishesGroupStatisticsReport_Filter = 1921,
			[EnumDescription("设置")]
			Rpt_DishesGroupStatisticsReport_Set = 1922,
			[EnumDescription("导出")]
			Rpt_DishesGroupStatisticsReport_Export = 1923,
			[EnumDescription("打印")]
			Rpt_DishesGroupStatisticsReport_Print = 1924,
			/// <summary>
			/// The reception history report continues the stride at 1925 to 1929, followed by
			/// package sales at 1930 and sales order ranking at 1935.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_SalesDishesReceptionHistoryReport_Query = 1925,
			[EnumDescription("过滤")]
			Rpt_SalesDishesReceptionHistoryReport_Filter = 1926,
			[EnumDescription("设置")]
			Rpt_SalesDishesReceptionHistoryReport_Set = 1927,
			[EnumDescription("导出")]
			Rpt_SalesDishesReceptionHistoryReport_Export = 1928,
			[EnumDescription("打印")]
			Rpt_SalesDishesReceptionHistoryReport_Print = 1929,
			[EnumDescription("查询")]
			Rpt_PackageSalesReport_Query = 1930,
			[EnumDescription("过滤")]
			Rpt_PackageSalesReport_Filter = 1931,
			[EnumDescription("设置")]
			Rpt_PackageSalesReport_Set = 1932,
			[EnumDescription("导出")]
			Rpt_PackageSalesReport_Export = 1933,
			[EnumDescription("打印")]
			Rpt_PackageSalesReport_Print = 1934,
			[EnumDescription("查询")]
			Rpt_DishSaleOrderByReport_Query = 1935,
			[EnumDescription("过滤")]
			Rpt_DishSaleOrderByReport_Filter = 1936,
			[EnumDescription("设置")]
			Rpt_DishSaleOrderByReport_Set = 1937,
			[EnumDescription("导出")]
			Rpt_DishSaleOrderByReport_Export = 1938,
			[EnumDescription("打印")]
			Rpt_DishSaleOrderByReport_Print = 1939,
			/// <summary>
			/// Request sales report codes are 5350 to 5354. They sit among 19xx members in the
			/// source, and numerically they are contiguous with the anti-payment codes at 5355.
			/// </summary>
			[EnumDescription("查询")]
            Rpt_RequestSalesReport_Query = 5350,
			[EnumDescription("过滤")]
            Rpt_RequestSalesReport_Filter = 5351,
			[EnumDescription("设置")]
            Rpt_RequestSalesReport_Set = 5352,
			[EnumDescription("导出")]
            Rpt_RequestSalesReport_Export = 5353,
			[EnumDescription("打印")]
            Rpt_RequestSalesReport_Print = 5354,

			/// <summary>
			/// The stride resumes here with operator cash detail history at 1940 to 1944. Trade
			/// income at 1945 and settlement detail at 1950 follow.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_OperatorCashDetailHistory_Query = 1940,
			[EnumDescription("过滤")]
			Rpt_OperatorCashDetailHistory_Filter = 1941,
			[EnumDescription("设置")]
			Rpt_OperatorCashDetailHistory_Set = 1942,
			[EnumDescription("导出")]
			Rpt_OperatorCashDetailHistory_Export = 1943,
			[EnumDescription("打印")]
			Rpt_OperatorCashDetailHistory_Print = 1944,
			[EnumDescription("查询")]
			Rpt_TradeIncome_Query = 1945,
			[EnumDescription("过滤")]
			Rpt_TradeIncome_Filter = 1946,
			[EnumDescription("设置")]
			Rpt_TradeIncome_Set = 1947,
			[EnumDescription("导出")]
			Rpt_TradeIncome_Export = 1948,
			[EnumDescription("打印")]
			Rpt_TradeIncome_Print = 1949,
			[EnumDescription("查询")]
			Rpt_SettlementDetailReport_Query = 1950,
			[EnumDescription("过滤")]
			Rpt_SettlementDetailReport_Filter = 1951,
			[EnumDescription("设置")]
			Rpt_SettlementDetailReport_Set = 1952,
			[EnumDescription("导出")]
			Rpt_SettlementDetailReport_Export = 1953,
			[EnumDescription("打印")]
			Rpt_SettlementDetailReport_Print = 1954,
			/// <summary>
			/// The payment statistics report has only query 1955, export 1958 and print 1959. No
			/// member holds 1956 or 1957, so an added filter or settings member would need one of
			/// those values written explicitly.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_PaymentStatisticsReport_Query = 1955,
			[EnumDescription("导出")]
			Rpt_PaymentStatisticsReport_Export = 1958,
			[EnumDescription("打印")]
			Rpt_PaymentStatisticsReport_Print = 1959,
			/// <summary>
			/// The daily sales report has 内容设置 (content settings) at 1962 instead of the usual
			/// filter and settings pair. No member holds 1961.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_DaySaleReport_Query = 1960,
			[EnumDescription("内容设置")]
			Rpt_DaySaleReport_ContentSet = 1962,
			[EnumDescription("导出")]
			Rpt_DaySaleReport_Export = 1963,
			[EnumDescription("打印")]
			Rpt_DaySaleReport_Print = 1964,
			/// <summary>
			/// The consumption report has three actions at 1965 to 1967. Business consumption
			/// resumes the five-action pattern at 1968 to 1972, so this stretch of the stride is
			/// offset by two.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_Consumption_Query = 1965,
			[EnumDescription("导出")]
			Rpt_Consumption_Export = 1966,
			[EnumDescription("打印")]
			Rpt_Consumption_Print = 1967,
			[EnumDescription("查询")]
			Rpt_BusinessConsumption_Query = 1968,
			[EnumDescription("过滤")]
			Rpt_BusinessConsumption_Filter = 1969,
			[EnumDescription("设置")]
			Rpt_BusinessConsumption_Set = 1970,
			[EnumDescription("导出")]
			Rpt_BusinessConsumption_Export = 1971,
			[EnumDescription("打印")]
			Rpt_BusinessConsumption_Print = 1972,
			/// <summary>
			/// Sent dishes, transaction detail history and invoices continue in blocks of five from
			/// 1973 through 1987.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_SendDishReport_Query = 1973,
			[EnumDescription("过滤")]
			Rpt_SendDishReport_Filter = 1974,
			[EnumDescription("设置")]
			Rpt_SendDishReport_Set = 1975,
			[EnumDescription("导出")]
			Rpt_SendDishReport_Export = 1976,
			[EnumDescription("打印")]
			Rpt_SendDishReport_Print = 1977,
			[EnumDescription("查询")]
			Rpt_TransactionDetailHistoryReport_Query = 1978,
			[EnumDescription("过滤")]
			Rpt_TransactionDetailHistoryReport_Filter = 1979,
			[EnumDescription("设置")]
			Rpt_TransactionDetailHistoryReport_Set = 1980,
			[EnumDescription("导出")]
			Rpt_TransactionDetailHistoryReport_Export = 1981,
			[EnumDescription("打印")]
			Rpt_TransactionDetailHistoryReport_Print = 1982,
			[EnumDescription("查询")]
			Rpt_InvoiceReport_Query = 1983,
			[EnumDescription("过滤")]
			Rpt_InvoiceReport_Filter = 1984,
			[EnumDescription("设置")]
			Rpt_InvoiceReport_Set = 1985,
			[EnumDescription("导出")]
			Rpt_InvoiceReport_Export = 1986,
			[EnumDescription("打印")]
			Rpt_InvoiceReport_Print = 1987,
			/// <summary>
			/// Dish gross profit uses 5336 to 5340, just after Ticket_Used_Print at 5335 and just
			/// before the discount report at 5341.
			/// </summary>
			[EnumDescription("查询")]
            Rpt_DishGrossProfitReportForm_Query = 5336,
			[EnumDescription("过滤")]
            Rpt_DishGrossProfitReportForm_Filter = 5337,
			[EnumDescription("设置")]
            Rpt_DishGrossProfitReportForm_Set = 5338,
			[EnumDescription("导出")]
            Rpt_DishGrossProfitReportForm_Export = 5339,
			[EnumDescription("打印")]
            Rpt_DishGrossProfitReportForm_Print = 5340,
			/// <summary>
			/// Returned dishes and given-away dishes finish the 19xx stride at 1990 to 1999.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_ReturnDishConditionReport_Query = 1990,
			[EnumDescription("过滤")]
			Rpt_ReturnDishConditionReport_Filter = 1991,
			[EnumDescription("设置")]
			Rpt_ReturnDishConditionReport_Set = 1992,
			[EnumDescription("导出")]
			Rpt_ReturnDishConditionReport_Export = 1993,
			[EnumDescription("打印")]
			Rpt_ReturnDishConditionReport_Print = 1994,
			[EnumDescription("查询")]
			Rpt_GaveAwayDishConditionReport_Query = 1995,
			[EnumDescription("过滤")]
			Rpt_GaveAwayDishConditionReport_Filter = 1996,
			[EnumDescription("设置")]
			Rpt_GaveAwayDishConditionReport_Set = 1997,
			[EnumDescription("导出")]
			Rpt_GaveAwayDishConditionReport_Export = 1998,
			[EnumDescription("打印")]
			Rpt_GaveAwayDishConditionReport_Print = 1999,
			/// <summary>
			/// Added-price-for-cooking-method conditions use 1809 to 1813, directly after the
			/// linked-cooking query at 1808.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_PracticeAddPriceConditionReport_Query = 1809,
			[EnumDescription("过滤")]
			Rpt_PracticeAddPriceConditionReport_Filter = 1810,
			[EnumDescription("设置")]
			Rpt_PracticeAddPriceConditionReport_Set = 1811,
			[EnumDescription("导出")]
			Rpt_PracticeAddPriceConditionReport_Export = 1812,
			[EnumDescription("打印")]
			Rpt_PracticeAddPriceConditionReport_Print = 1813,
			/// <summary>
			/// The coupon usage report has query 1814 and filter 1815, then settings, export and
			/// print at 1835 to 1837. The codes in between belong to inventory exports, purchase
			/// reports, online tickets and time charges.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_CouponUsedReport_Query = 1814,
			[EnumDescription("过滤")]
			Rpt_CouponUsedReport_Filter = 1815,
			[EnumDescription("设置")]
			Rpt_CouponUsedReport_Set = 1835,
			[EnumDescription("导出")]
			Rpt_CouponUsedReport_Export = 1836,
			[EnumDescription("打印")]
			Rpt_CouponUsedReport_Print = 1837,
			/// <summary>
			/// Online tickets use query, filter and settings at 1825 to 1827, then export and print
			/// at 1833 and 1834, around the time-charge report codes 1828 to 1832.
			/// </summary>
			[EnumDescription("查询")]
			Ticket_Online_Query = 1825,
			[EnumDescription("过滤")]
			Ticket_Online_Filter = 1826,
			[EnumDescription("设置")]
			Ticket_Online_Set = 1827,
			[EnumDescription("导出")]
			Ticket_Online_Export = 1833,
			[EnumDescription("打印")]
			Ticket_Online_Print = 1834,
			/// <summary>
			/// The discount report uses 5341 to 5345. Anti-payment (5355 to 5359) and
			/// anti-day-settlement (5360 to 5364) follow the request sales codes, so 5341 to 5364
			/// is continuous apart from 5346 to 5349.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_DiscountReport_Query = 5341,
			[EnumDescription("过滤")]
			Rpt_DiscountReport_Filter = 5342,
			[EnumDescription("设置")]
			Rpt_DiscountReport_Set = 5343,
			[EnumDescription("导出")]
			Rpt_DiscountReport_Export = 5344,
			[EnumDescription("打印")]
			Rpt_DiscountReport_Print = 5345,
			[EnumDescription("查询")]
			Rpt_AntiPaymentReport_Query = 5355,
			[EnumDescription("过滤")]
			Rpt_AntiPaymentReport_Filter = 5356,
			[EnumDescription("设置")]
			Rpt_AntiPaymentReport_Set = 5357,
			[EnumDescription("导出")]
			Rpt_AntiPaymentReport_Export = 5358,
			[EnumDescription("打印")]
			Rpt_AntiPaymentReport_Print = 5359,
			[EnumDescription("查询")]
			Rpt_AntiDaySettlementReport_Query = 5360,
			[EnumDescription("过滤")]
			Rpt_AntiDaySettlementReport_Filter = 5361,
			[EnumDescription("设置")]
			Rpt_AntiDaySettlementReport_Set = 5362,
			[EnumDescription("导出")]
			Rpt_AntiDaySettlementReport_Export = 5363,
			[EnumDescription("打印")]
			Rpt_AntiDaySettlementReport_Print = 5364,
			#endregion
			#region 时间统计
			/// <summary>
			/// The 时间统计 (time statistics) region starts here. Push money uses 1408 to 1412; manager
			/// orders use 1421 to 1425, leaving 1413 to 1420 to the analysis reports further down.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_PushMoneyReport_Query = 1408,
			[EnumDescription("过滤")]
			Rpt_PushMoneyReport_Filter = 1409,
			[EnumDescription("设置")]
			Rpt_PushMoneyReport_Set = 1410,
			[EnumDescription("导出")]
			Rpt_PushMoneyReport_Export = 1411,
			[EnumDescription("打印")]
			Rpt_PushMoneyReport_Print = 1412,
			[EnumDescription("查询")]
			Rpt_ManagerOrder_Query = 1421,
			[EnumDescription("过滤")]
			Rpt_ManagerOrder_Filter = 1422,
			[EnumDescription("设置")]
			Rpt_ManagerOrder_Set = 1423,
			[EnumDescription("导出")]
			Rpt_ManagerOrder_Export = 1424,
			[EnumDescription("打印")]
			Rpt_ManagerOrder_Print = 1425,
			/// <summary>
			/// Time charges use 1828 to 1832, between the online ticket settings and export codes.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_TimeChargeReport_Query = 1828,
			[EnumDescription("过滤")]
			Rpt_TimeChargeReport_Filter = 1829,
			[EnumDescription("设置")]
			Rpt_TimeChargeReport_Set = 1830,
			[EnumDescription("导出")]
			Rpt_TimeChargeReport_Export = 1831,
			[EnumDescription("打印")]
			Rpt_TimeChargeReport_Print = 1832,
			/// <summary>
			/// Used tickets have 5330 to 5333, and then print at 5335. 5334 belongs to
			/// Rpt_WarehouseDetailRptForm_Print. If the initializer on Ticket_Used_Print were
			/// dropped, it would become 5334 and share that value.
			/// </summary>
			[EnumDescription("查询")]
			Ticket_Used_Query = 5330,
			[EnumDescription("过滤")]
			Ticket_Used_Filter = 5331,
			[EnumDescription("设置")]
			Ticket_Used_Set = 5332,
			[EnumDescription("导出")]
			Ticket_Used_Export = 5333,
			[EnumDescription("打印")]
			Ticket_Used_Print = 5335,
			#endregion
			#region 分析统计
			/// <summary>
			/// The 分析统计 (analysis statistics) region: table turnover rate has only query, export
			/// and print at 1413 to 1415.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_TurnTableRate_Query = 1413,
			[EnumDescription("导出")]
			Rpt_TurnTableRate_Export = 1414,
			[EnumDescription("打印")]
			Rpt_TurnTableRate_Print = 1415,
			/// <summary>
			/// These five codes, 1416 to 1420, belong to Rpt_MemberConsumptionPreferences. A
			/// separate group, Rpt_MemberConsumptionPreferencesRptForm, uses 5090 to 5094. The
			/// names are close, so check the exact member name when referring to either.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_MemberConsumptionPreferences_Query = 1416,
			[EnumDescription("过滤")]
			Rpt_MemberConsumptionPreferences_Filter = 1417,
			[EnumDescription("设置")]
			Rpt_MemberConsumptionPreferences_Set = 1418,
			[EnumDescription("导出")]
			Rpt_MemberConsumptionPreferences_Export = 1419,
			[EnumDescription("打印")]
			Rpt_MemberConsumptionPreferences_Print = 1420,
			/// <summary>
			/// Dish summary (1427 to 1429) and dining table summary (1430 to 1432) have three
			/// actions each.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_DishSummaryReport_Query = 1427,
			[EnumDescription("导出")]
			Rpt_DishSummaryReport_Export = 1428,
			[EnumDescription("打印")]
			Rpt_DishSummaryReport_Print = 1429,
			[EnumDescription("查询")]
			Rpt_DiningTableSummaryReport_Query = 1430,
			[EnumDescription("导出")]
			Rpt_DiningTableSummaryReport_Export = 1431,
			[EnumDescription("打印")]
			Rpt_DiningTableSummaryReport_Print = 1432,
			#endregion
			/// <summary>
			/// The PosMg_ block starts here. Currency rates use 1503 to 1506, with export at 1254.
			/// </summary>
			[EnumDescription("查询")]
			PosMg_CurrencyRate_Query = 1503,
			[EnumDescription("新增")]
			PosMg_CurrencyRate_Add = 1504,
			[EnumDescription("修改")]
			PosMg_CurrencyRate_Edit = 1505,
			[EnumDescription("删除")]
			PosMg_CurrencyRate_Del = 1506,
			[EnumDescription("导出")]
			PosMg_CurrencyRate_Export = 1254,
			/// <summary>
			/// The BusTmsp screen continues at 1507 to 1510, and the other-settings screen has
			/// query and edit at 1511 and 1512.
			/// </summary>
			[EnumDescription("查询")]
			PosMg_BusTmsp_Query = 1507,
			[EnumDescription("新增")]
			PosMg_BusTmsp_Add = 1508,
			[EnumDescription("修改")]
			PosMg_BusTmsp_Edit = 1509,
			[EnumDescription("删除")]
			PosMg_BusTmsp_Del = 1510,
			[EnumDescription("查询")]
			PosMg_Other_Query = 1511,
			[EnumDescription("修改")]
			PosMg_Other_Edit = 1512,
			/// <summary>
			/// Reminders carry the Sys_ prefix but take 1513 and 1514 within the PosMg_ run. Their
			/// edit member is labelled 设置 (settings), not 修改.
			/// </summary>
			[EnumDescription("查询")]
			Sys_Remind_Query = 1513,
			[EnumDescription("设置")]
			Sys_Remind_Edit = 1514,
			[EnumDescription("查询")]
			PosMg_IpadSet_Query = 1515,
			[EnumDescription("修改")]
			PosMg_IpadSet_Edit = 1516,
			/// <summary>
			/// Tea fees use 1521 to 1524 and name the edit action Modify. The Ticket_ and Call_
			/// groups below do the same.
			/// </summary>
			[EnumDescription("查询")]
			PosMg_TeaFee_Query = 1521,
			[EnumDescription("新增")]
			PosMg_TeaFee_Add = 1522,
			[EnumDescription("修改")]
			PosMg_TeaFee_Modify = 1523,
			[EnumDescription("删除")]
			PosMg_TeaFee_Del = 1524,
			[EnumDescription("查询")]
			Ticket_Setting_Query = 1525,
			[EnumDescription("新增")]
			Ticket_Setting_Add = 1526,
			[EnumDescription("修改")]
			Ticket_Setting_Modify = 1527,
			[EnumDescription("删除")]
			Ticket_Setting_Delete = 1528,
			/// <summary>
			/// Ticket management has 票券登记 (register tickets), 票券发放 (issue tickets), 重新启用
			/// (re-enable) and 作废 (void) at 1530 to 1533, after its query at 1529.
			/// </summary>
			[EnumDescription("查询")]
			Ticket_Manage_Query = 1529,
			[EnumDescription("票券登记")]
			Ticket_Manage_Resgister = 1530,
			[EnumDescription("票券发放")]
			Ticket_Manage_Grant = 1531,
			[EnumDescription("重新启用")]
			Ticket_Manage_AgainEnable = 1532,
			[EnumDescription("作废")]
			Ticket_Manage_Invalid = 1533,
			/// <summary>
			/// Automatic ticket issuing continues at 1534 to 1537. The phone callback codes follow
			/// directly from 1538.
			/// </summary>
			[EnumDescription("查询")]
			Ticket_AutoGrant_Query = 1534,
			[EnumDescription("新增")]
			Ticket_AutoGrant_Add = 1535,
			[EnumDescription("修改")]
			Ticket_AutoGrant_Modify = 1536,
			[EnumDescription("删除")]
			Ticket_AutoGrant_Delete = 1537,
			#region 电话召回
			/// <summary>
			/// The 电话召回 (phone callback) region: customers take 1538 to 1540 and then 1542 to 1545.
			/// 1541 is Jxc_DepartmentMonthMaori_Query. 导出模板 (export template) at 1545 is listed
			/// before 批量导入 (batch import) at 1544.
			/// </summary>
			[EnumDescription("查询")]
			Call_CallCustomer_Query = 1538,
			[EnumDescription("新增")]
			Call_CallCustomer_Add = 1539,
			[EnumDescription("修改")]
			Call_CallCustomer_Modify = 1540,
			[EnumDescription("删除")]
			Call_CallCustomer_Delete = 1542,
			[EnumDescription("导出")]
			Call_CallCustomer_Export = 1543,
			[EnumDescription("导出模板")]
			Call_CallCustomer_ExportTemplate = 1545,
			[EnumDescription("批量导入")]
			Call_CallCustomer_Import =1544,
			#endregion
			#region 查询统计
			/// <summary>
			/// The 查询统计 (query statistics) region uses single query codes 1600 to 1607. Recharge
			/// queries also have 开发票 (issue invoice) at 1681, far from the rest.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_RechargeQuery_Query = 1600,
			[EnumDescription("开发票")]
			Rpt_RechargeQuery_Invoice = 1681,
			[EnumDescription("查询")]
			Rpt_ConsumptionQuery_Query = 1601,
			[EnumDescription("查询")]
			Rpt_CreditQuery_Query = 1602,
			/// <summary>
			/// The Rpt_AdjustmentMangage codes 1603 and 1604, where 预存调整 means prepaid adjustment,
			/// share a screen name with the Vip_AdjustmentMangage group. The two groups hold
			/// unrelated values.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_AdjustmentMangage_Query = 1603,
			[EnumDescription("预存调整")]
			Rpt_AdjustmentMangage_Adjust = 1604,
			[EnumDescription("查询")]
			Rpt_AdjustmentQuery_Query = 1605,
			[EnumDescription("查询")]
			Rpt_Settlement_Query = 1606,
			[EnumDescription("查询")]
			Rpt_OrderCoupon_Query = 1607,
			#endregion
			#region 挂账处理
			/// <summary>
			/// The 挂账处理 (credit account handling) region: customer maintenance at 1608 to 1611
			/// lists its query last, matching the order of its codes.
			/// </summary>
			[EnumDescription("新增")]
			ChargeAccount_Customer_Add = 1608,
			[EnumDescription("修改")]
			ChargeAccount_Customer_Modify = 1609,
			[EnumDescription("删除")]
			ChargeAccount_Customer_Delete = 1610,
			[EnumDescription("查询")]
			ChargeAccount_Customer_Query = 1611,
			/// <summary>
			/// Credit disposal has 还款 (repay), 冲账 (write-off), 转账 (transfer), print and export at
			/// 1613 to 1617. 反结 (reverse settle) is listed among them but holds 1633, after the
			/// credit report codes that end at 1632.
			/// </summary>
			[EnumDescription("查询")]
			ChargeAccount_Dispose_Query = 1612,
			[EnumDescription("还款")]
			ChargeAccount_Dispose_RepayMent = 1613,
			[EnumDescription("冲账")]
			ChargeAccount_Dispose_HedgeAccount = 1614,
            [EnumDescription("反结")]
            ChargeAccount_Dispose_ReturnPay = 1633,
			[EnumDescription("转账")]
			ChargeAccount_Dispose_Transfer = 1615,
			[EnumDescription("打印")]
			ChargeAccount_Dispose_Print = 1616,
			[EnumDescription("导出")]
			ChargeAccount_Dispose_Export = 1617,
			#endregion
			#region 挂账统计
			/// <summary>
			/// The 挂账统计 (credit statistics) region: three reports of five actions each fill 1618 to
			/// 1632 without a gap.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_Customer_Credit_Detail_Query = 1618,
			[EnumDescription("过滤")]
			Rpt_Customer_Credit_Detail_Filter = 1619,
			[EnumDescription("设置")]
			Rpt_Customer_Credit_Detail_Set = 1620,
			[EnumDescription("导出")]
			Rpt_Customer_Credit_Detail_Export = 1621,
			[EnumDescription("打印")]
			Rpt_Customer_Credit_Detail_Print = 1622,
			[EnumDescription("查询")]
			Rpt_Customer_Credit_Repayment_Query = 1623,
			[EnumDescription("过滤")]
			Rpt_Customer_Credit_Repayment_Filter = 1624,
			[EnumDescription("设置")]
			Rpt_Customer_Credit_Repayment_Set = 1625,
			[EnumDescription("导出")]
			Rpt_Customer_Credit_Repayment_Export = 1626,
			[EnumDescription("打印")]
			Rpt_Customer_Credit_Repayment_Print = 1627,
			[EnumDescription("查询")]
			Rpt_Customer_Credit_Condition_Query = 1628,
			[EnumDescription("过滤")]
			Rpt_Customer_Credit_Condition_Filter = 1629,
			[EnumDescription("设置")]
			Rpt_Customer_Credit_Condition_Set = 1630,
			[EnumDescription("导出")]
			Rpt_Customer_Credit_Condition_Export = 1631,
			[EnumDescription("打印")]
			Rpt_Customer_Credit_Condition_Print = 1632,
			#endregion
			#region 系统设置
			/// <summary>
			/// The region headed 系统设置 (system settings) holds Jxc_ inventory base data. Material
			/// types, units, materials and warehouses use 1700 to 1715 in groups of four, material
			/// export is 1800, and dish formulas are 1716 and 1717.
			/// </summary>
			[EnumDescription("查询")]
			Jxc_MaterialType_Query = 1700,
			[EnumDescription("新增")]
			Jxc_MaterialType_Add = 1701,
			[EnumDescription("修改")]
			Jxc_MaterialType_Edit = 1702,
			[EnumDescription("删除")]
			Jxc_MaterialType_Del = 1703,
			[EnumDescription("查询")]
			Jxc_MaterialUnit_Query = 1704,
			[EnumDescription("新增")]
			Jxc_MaterialUnit_Add = 1705,
			[EnumDescription("修改")]
			Jxc_MaterialUnit_Edit = 1706,
			[EnumDescription("删除")]
			Jxc_MaterialUnit_Del = 1707,
			[EnumDescription("查询")]
			Jxc_Material_Query = 1708,
			[EnumDescription("新增")]
			Jxc_Material_Add = 1709,
			[EnumDescription("修改")]
			Jxc_Material_Edit = 1710,
			[EnumDescription("删除")]
			Jxc_Material_Del = 1711,
			[EnumDescription("导出")]
			Jxc_Material_Export = 1800,
			[EnumDescription("查询")]
			Jxc_Warehouse_Query = 1712,
			[EnumDescription("新增")]
			Jxc_Warehouse_Add = 1713,
			[EnumDescription("修改")]
			Jxc_Warehouse_Edit = 1714,
			[EnumDescription("删除")]
			Jxc_Warehouse_Del = 1715,
			[EnumDescription("查询")]
			Jxc_DishFormula_Query = 1716,
			[EnumDescription("修改")]
			Jxc_DishFormula_Edit = 1717,
			#endregion
			#region 采购管理
			/// <summary>
			/// The 采购管理 (purchasing) region: suppliers use 1722 to 1725 with export at 1801.
			/// Purchase orders use 1726 to 1731 with export at 1816.
			/// </summary>
			[EnumDescription("查询")]
			Jxc_Supplier_Query = 1722,
			[EnumDescription("新增")]
			Jxc_Supplier_Add = 1723,
			[EnumDescription("修改")]
			Jxc_Supplier_Edit = 1724,
			[EnumDescription("删除")]
			Jxc_Supplier_Del = 1725,
			[EnumDescription("导出")]
			Jxc_Supplier_Export =1801,
			[EnumDescription("查询")]
			Jxc_Purchase_Query = 1726,
			[EnumDescription("新增")]
			Jxc_Purchase_Add = 1727,
			[EnumDescription("修改")]
			Jxc_Purchase_Edit = 1728,
			[EnumDescription("删除")]
			Jxc_Purchase_Del = 1729,
			[EnumDescription("审核")]
			Jxc_Purchase_Audit = 1730,
			[EnumDescription("打印")]
			Jxc_Purchase_Print = 1731,
            [EnumDescription("导出")]
            Jxc_Purchase_Export = 1816,
			/// <summary>
			/// Goods received take 1732 to 1737. Reverse audit and export were given 1817 and 1818
			/// instead of following on.
			/// </summary>
			[EnumDescription("查询")]
			Jxc_InWarehouse_Query = 1732,
			[EnumDescription("新增")]
			Jxc_InWarehouse_Add = 1733,
			[EnumDescription("修改")]
			Jxc_InWarehouse_Edit = 1734,
			[EnumDescription("删除")]
			Jxc_InWarehouse_Del = 1735,
			[EnumDescription("审核")]
			Jxc_InWarehouse_Audit = 1736,
			[EnumDescription("打印")]
			Jxc_InWarehouse_Print = 1737,
			[EnumDescription("反审核")]
			Jxc_InWarehouse_UnAudit = 1817,
			[EnumDescription("导出")]
			Jxc_InWarehouse_Export = 1818,
			/// <summary>
			/// Purchase returns call their reverse audit ReAudit but label it 反审核, the same label
			/// used by UnAudit members elsewhere. Print and export sit at 5249 and 5250.
			/// </summary>
			[EnumDescription("查询")]
			Jxc_Return_Query = 1738,
			[EnumDescription("新增")]
			Jxc_Return_Add = 1739,
			[EnumDescription("修改")]
			Jxc_Return_Edit = 1740,
			[EnumDescription("删除")]
			Jxc_Return_Del = 1741,
			[EnumDescription("审核")]
			Jxc_Return_Audit = 1742,
			[EnumDescription("反审核")]
			Jxc_Return_ReAudit = 1743,
			[EnumDescription("打印")]
			Jxc_Return_Print = 5249,
			[EnumDescription("导出")]
			Jxc_Return_Export = 5250,
			#endregion
			#region 要货管理
			/// <summary>
			/// The 要货管理 (goods requisition) region: requisition forms use 5100 to 5106, with
			/// ReAudit at the end, and export at 5251.
			/// </summary>
			[EnumDescription("查询")]
            Jxc_StockDirectForm_Query = 5100,
			[EnumDescription("新增")]
            Jxc_StockDirectForm_Add = 5101,
			[EnumDescription("修改")]
            Jxc_StockDirectForm_Edit = 5102,
			[EnumDescription("删除")]
            Jxc_StockDirectForm_Del = 5103,
			[EnumDescription("审核")]
            Jxc_StockDirectForm_Audit = 5104,
			[EnumDescription("打印")]
            Jxc_StockDirectForm_Print = 5105,
			[EnumDescription("反审核")]
            Jxc_StockDirectForm_ReAudit = 5106,
			[EnumDescription("导出")]
            Jxc_StockDirectForm_Export = 5251,
			#endregion
            #region 供应商付款管理
			/// <summary>
			/// Supplier payments use 1744 to 1749, with export at 5270.
			/// </summary>
			[EnumDescription("查询")]
            Jxc_SupplierPayoff_Query = 1744,
			[EnumDescription("新增")]
            Jxc_SupplierPayoff_Add = 1745,
			[EnumDescription("修改")]
            Jxc_SupplierPayoff_Edit = 1746,
			[EnumDescription("删除")]
            Jxc_SupplierPayoff_Del = 1747,
			[EnumDescription("审核")]
            Jxc_SupplierPayoff_Audit = 1748,
			[EnumDescription("打印")]
            Jxc_SupplierPayoff_Print = 1749,
			[EnumDescription("导出")]
            Jxc_SupplierPayoff_Export = 5270,
			#endregion
			#region 报损管理
			/// <summary>
			/// The region is headed 报损管理 (loss reporting), while the members are named
			/// Jxc_Transfer. Their codes are 1771 to 1776, plus reverse audit 1819 and export 1820.
			/// </summary>
			[EnumDescription("查询")]
			Jxc_Transfer_Query = 1771,
			[EnumDescription("新增")]
			Jxc_Transfer_Add = 1772,
			[EnumDescription("修改")]
			Jxc_Transfer_Edit = 1773,
			[EnumDescription("删除")]
			Jxc_Transfer_Del = 1774,
			[EnumDescription("审核")]
			Jxc_Transfer_Audit = 1775,
			[EnumDescription("打印")]
			Jxc_Transfer_Print = 1776,
			[EnumDescription("反审核")]
			Jxc_Transfer_UnAudit = 1819,
			[EnumDescription("导出")]
			Jxc_Transfer_Export = 1820,
			#endregion
			#region 出库单管理
			/// <summary>
			/// Outbound forms use 5238 to 5243. Export is 5244 and reverse audit is 5246, and the
			/// source lists reverse audit first.
			/// </summary>
			[EnumDescription("查询")]
            Jxc_OutWarehouse_Query = 5238,
			[EnumDescription("新增")]
            Jxc_OutWarehouse_Add = 5239,
			[EnumDescription("修改")]
            Jxc_OutWarehouse_Edit = 5240,
			[EnumDescription("删除")]
            Jxc_OutWarehouse_Del = 5241,
			[EnumDescription("审核")]
            Jxc_OutWarehouse_Audit = 5242,
			[EnumDescription("打印")]
            Jxc_OutWarehouse_Print = 5243,
			[EnumDescription("反审核")]
            Jxc_OutWarehouse_UnAudit = 5246,
			[EnumDescription("导出")]
            Jxc_OutWarehouse_Export = 5244,
			#endregion
			#region 损耗单管理
			/// <summary>
			/// Breakage forms use eight consecutive codes, 5200 to 5207, in a fixed order: query,
			/// add, edit, delete, audit, print, reverse audit, export. Adjustments (5208 to 5215),
			/// overages (5216 to 5223) and stock-taking (5320 to 5327) follow the same order.
			/// </summary>
			[EnumDescription("查询")]
			Jxc_Breakage_Query = 5200,
			[EnumDescription("新增")]
			Jxc_Breakage_Add = 5201,
			[EnumDescription("修改")]
			Jxc_Breakage_Edit = 5202,
			[EnumDescription("删除")]
			Jxc_Breakage_Del = 5203,
			[EnumDescription("审核")]
			Jxc_Breakage_Audit = 5204,
			[EnumDescription("打印")]
            Jxc_Breakage_Print = 5205,
			[EnumDescription("反审核")]
			Jxc_Breakage_UnAudit = 5206,
			[EnumDescription("导出")]
			Jxc_Breakage_Export = 5207,
			#endregion
			#region 报溢单管理
			[EnumDescription("查询")]
			Jxc_Back_Query = 5216,
			[EnumDescription("新增")]
			Jxc_Back_Add = 5217,
			[EnumDescription("修改")]
			Jxc_Back_Edit = 5218,
			[EnumDescription("删除")]
			Jxc_Back_Del = 5219,
			[EnumDescription("审核")]
			Jxc_Back_Audit = 5220,
			[EnumDescription("打印")]
            Jxc_Back_Print = 5221,
			[EnumDescription("反审核")]
			Jxc_Back_UnAudit = 5222,
			[EnumDescription("导出")]
			Jxc_Back_Export = 5223,
			#endregion
			#region 调整单管理
			[EnumDescription("查询")]
			Jxc_Adjust_Query = 5208,
			[EnumDescription("新增")]
			Jxc_Adjust_Add = 5209,
			[EnumDescription("修改")]
			Jxc_Adjust_Edit = 5210,
			[EnumDescription("删除")]
			Jxc_Adjust_Del = 5211,
			[EnumDescription("审核")]
			Jxc_Adjust_Audit = 5212,
			[EnumDescription("打印")]
            Jxc_Adjust_Print = 5213,
			[EnumDescription("反审核")]
			Jxc_Adjust_UnAudit = 5214,
			[EnumDescription("导出")]
			Jxc_Adjust_Export = 5215,
			#endregion
			#region 盘点单管理
			[EnumDescription("查询")]
			Jxc_Takestock_Query = 5320,
			[EnumDescription("新增")]
			Jxc_Takestock_Add = 5321,
			[EnumDescription("修改")]
			Jxc_Takestock_Edit = 5322,
			[EnumDescription("删除")]
			Jxc_Takestock_Del = 5323,
			[EnumDescription("审核")]
			Jxc_Takestock_Audit = 5324,
			[EnumDescription("打印")]
            Jxc_Takestock_Print = 5325,
			[EnumDescription("反审核")]
			Jxc_Takestock_UnAudit = 5326,
			[EnumDescription("导出")]
			Jxc_Takestock_Export = 5327,
			#endregion
			#region 库存报表
			/// <summary>
			/// The 库存报表 (inventory reports) region: stock uses 1762 to 1764 and warnings 1783 to
			/// 1785, both with query, export and print. Material batches use 5262 to 5264.
			/// </summary>
			[EnumDescription("查询")]
			Jxc_Stock_Query = 1762,
			[EnumDescription("导出")]
			Jxc_Stock_Export = 1763,
			[EnumDescription("打印")]
			Jxc_Stock_Print = 1764,
			[EnumDescription("查询")]
			Jxc_Warning_Query = 1783,
			[EnumDescription("导出")]
			Jxc_Warning_Export = 1784,
			[EnumDescription("打印")]
			Jxc_Warning_Print = 1785,
			[EnumDescription("查询")]
			Jxc_MaterialBatchRptForm_Query = 5262,
			[EnumDescription("导出")]
			Jxc_MaterialBatchRptForm_Export = 5263,
			[EnumDescription("打印")]
            Jxc_MaterialBatchRptForm_Print = 5264,
			#endregion
			/// <summary>
			/// Month-end settlement 月结 (5328) and its reversal 反月结 (5329) sit outside any region.
			/// Numerically they follow straight on from the stock-taking codes, which end at 5327.
			/// </summary>
			[EnumDescription("月结")]
            Jxc_Stock_MonthSettlement = 5328,
			[EnumDescription("反月结")]
            Jxc_Stock_MonthUnSettlement = 5329,
			#region 采购统计
			/// <summary>
			/// In the 采购统计 (purchase statistics) region, several reports keep a query code in the
			/// older range but export and print in 5252 to 5257. For example, purchase returns are
			/// 1645, 5252 and 5253, and transfers are 1824, 5256 and 5257.
			/// </summary>
			[EnumDescription("查询")]
			Jxc_PurchaseRpt_Query = 1821,
			[EnumDescription("导出")]
			Jxc_PurchaseRpt_Export = 1822,
			[EnumDescription("打印")]
			Jxc_PurchaseRpt_Print = 1823,
			[EnumDescription("查询")]
			Jxc_InRpt_Query = 1786,
			[EnumDescription("导出")]
			Jxc_InRpt_Export = 1787,
			[EnumDescription("打印")]
			Jxc_InRpt_Print = 1788,
			[EnumDescription("查询")]
			Jxc_PurchaseReturnBillReportForm_Query = 1645,
			[EnumDescription("导出")]
			Jxc_PurchaseReturnBillReportForm_Export = 5252,
			[EnumDescription("打印")]
			Jxc_PurchaseReturnBillReportForm_Print = 5253,
			[EnumDescription("查询")]
			Jxc_StockDirectRptForm_Query = 5199,
			[EnumDescription("导出")]
			Jxc_StockDirectRptForm_Export = 5254,
			[EnumDescription("打印")]
			Jxc_StockDirectRptForm_Print = 5255,
			[EnumDescription("查询")]
			Jxc_TransferRpt_Query = 1824,
			[EnumDescription("导出")]
			Jxc_TransferRpt_Export = 5256,
			[EnumDescription("打印")]
			Jxc_TransferRpt_Print = 5257,
			#endregion
			#region 出库统计
			/// <summary>
			/// The 出库统计 (outbound statistics) region: loss-out, overage and other reports run 5225
			/// to 5233 in threes. The outbound report itself is listed first but holds 5234 to
			/// 5236.
			/// </summary>
			[EnumDescription("查询")]
			Jxc_OutWarehouseRpt_Query = 5234,
			[EnumDescription("导出")]
			Jxc_OutWarehouseRpt_Export = 5235,
			[EnumDescription("打印")]
			Jxc_OutWarehouseRpt_Print = 5236,
			[EnumDescription("查询")]
			Jxc_LossOutRpt_Query = 5225,
			[EnumDescription("导出")]
			Jxc_LossOutRpt_Export = 5226,
			[EnumDescription("打印")]
			Jxc_LossOutRpt_Print = 5227,
			[EnumDescription("查询")]
			Jxc_BackRpt_Query = 5228,
			[EnumDescription("导出")]
			Jxc_BackRpt_Export = 5229,
			[EnumDescription("打印")]
			Jxc_BackRpt_Print = 5230,
			[EnumDescription("查询")]
			Jxc_OtherRpt_Query = 5231,
			[EnumDescription("导出")]
			Jxc_OtherRpt_Export = 5232,
			[EnumDescription("打印")]
			Jxc_OtherRpt_Print = 5233,
			#endregion
            #region 其他统计
			/// <summary>
			/// In the 其他统计 (other statistics) region, codes within a report are not always
			/// consecutive. Warehouse detail uses 5300, 5303 and 5334; theoretical profit uses
			/// 5310, 5313 and 5314; department monthly margin uses 1541 with 5258 and 5259.
			/// </summary>
			[EnumDescription("查询")]
			Jxc_MaterialBatchInvoicing_Query = 5271,
			[EnumDescription("导出")]
			Jxc_MaterialBatchInvoicing_Export = 5272,
			[EnumDescription("打印")]
            Jxc_MaterialBatchInvoicing_Print = 5273,
			[EnumDescription("查询")]
			Rpt_WarehouseDetailRptForm_Query = 5300,
			[EnumDescription("导出")]
			Rpt_WarehouseDetailRptForm_Export = 5303,
			[EnumDescription("打印")]
            Rpt_WarehouseDetailRptForm_Print = 5334,
			[EnumDescription("查询")]
			Jxc_SupplierMaterialRpt_Query = 1792,
			[EnumDescription("导出")]
			Jxc_SupplierMaterialRpt_Export = 1793,
			[EnumDescription("打印")]
			Jxc_SupplierMaterialRpt_Print = 1794,
			[EnumDescription("查询")]
			Jxc_SupplierPayoffRpt_Query = 1795,
			[EnumDescription("导出")]
			Jxc_SupplierPayoffRpt_Export = 1796,
			[EnumDescription("打印")]
            Jxc_SupplierPayoffRpt_Print = 1797,
			[EnumDescription("查询")]
			Jxc_ProfitTheory_Query = 5310,
			[EnumDescription("导出")]
			Jxc_ProfitTheory_Export = 5313,
			[EnumDescription("打印")]
            Jxc_ProfitTheory_Print = 5314,
			[EnumDescription("查询")]
			Jxc_DepartmentMonthMaori_Query = 1541,
			[EnumDescription("导出")]
			Jxc_DepartmentMonthMaori_Export = 5258,
			[EnumDescription("打印")]
			Jxc_DepartmentMonthMaori_Print = 5259,
			[EnumDescription("查询")]
			Jxc_MaterialsMonthlyInvoicing_Query = 1641,
			[EnumDescription("导出")]
			Jxc_MaterialsMonthlyInvoicing_Export = 5260,
			[EnumDescription("打印")]
			Jxc_MaterialsMonthlyInvoicing_Print = 5261,
			#endregion
			#region 会员统计
			/// <summary>
			/// The 会员统计 (member statistics) region: seven reports of five actions each fill 1440 to
			/// 1474 in order. Recharge starts at 1440 and consumption at 1445, through to charge
			/// balance totals at 1470.
			/// </summary>
			[EnumDescription("查询")]
			Rpt_MemberRecharge_Query = 1440,
			[EnumDescription("过滤")]
			Rpt_MemberRecharge_Filter = 1441,
			[EnumDescription("设置")]
			Rpt_MemberRecharge_Set = 1442,
			[EnumDescription("导出")]
			Rpt_MemberRecharge_Export = 1443,
			[EnumDescription("打印")]
			Rpt_MemberRecharge_Print = 1444,
			[EnumDescription("查询")]
			Rpt_MemberConsumption_Query = 1445,
			[EnumDescription("过滤")]
			Rpt_MemberConsumption_Filter = 1446,
			[EnumDescription("设置")]
			Rpt_MemberConsumption_Set = 1447,
			[EnumDescription("导出")]
			Rpt_MemberConsumption_Export = 1448,
			[EnumDescription("打印")]
			Rpt_MemberConsumption_Print = 1449,
			[EnumDescription("查询")]
			Rpt_MemberScoreDetail_Query = 1450,
			[EnumDescription("过滤")]
			Rpt_MemberScoreDetail_Filter = 1451,
			[EnumDescription("设置")]
			Rpt_MemberScoreDetail_Set = 1452,
			[EnumDescription("导出")]
			Rpt_MemberScoreDetail_Export = 1453,
			[EnumDescription("打印")]
			Rpt_MemberScoreDetail_Print = 1454,
			[EnumDescription("查询")]
			Rpt_MemberPrivilegeDetail_Query = 1455,
			[EnumDescription("过滤")]
			Rpt_MemberPrivilegeDetail_Filter = 1456,
			[EnumDescription("设置")]
			Rpt_MemberPrivilegeDetail_Set = 1457,
			[EnumDescription("导出")]
			Rpt_MemberPrivilegeDetail_Export = 1458,
			[EnumDescription("打印")]
			Rpt_MemberPrivilegeDetail_Print = 1459,
			[EnumDescription("查询")]
			Rpt_MemberBalanceDetail_Query = 1460,
			[EnumDescription("过滤")]
			Rpt_MemberBalanceDetail_Filter = 1461,
			[EnumDescription("设置")]
			Rpt_MemberBalanceDetail_Set = 1462,
			[EnumDescription("导出")]
			Rpt_MemberBalanceDetail_Export = 1463,
			[EnumDescription("打印")]
			Rpt_MemberBalanceDetail_Print = 1464,
			[EnumDescription("查询")]
			Rpt_MermberOperationLog_Query = 1465,
			[EnumDescription("过滤")]
			Rpt_MermberOperationLog_Filter = 1466,
			[EnumDescription("设置")]
			Rpt_MermberOperationLog_Set = 1467,
			[EnumDescription("导出")]
			Rpt_MermberOperationLog_Export = 1468,
			[EnumDescription("打印")]
			Rpt_MermberOperationLog_Print = 1469,
			[EnumDescription("查询")]
			Rpt_ChargeBalanceTotal_Query = 1470,
			[EnumDescription("过滤")]
			Rpt_ChargeBalanceTotal_Filter = 1471,
			[EnumDescription("设置")]
			Rpt_ChargeBalanceTotal_Set = 1472,
			[EnumDescription("导出")]
			Rpt_ChargeBalanceTotal_Export = 1473,
			[EnumDescription("打印")]
			Rpt_ChargeBalanceTotal_Print = 1474,
			/// <summary>
			/// The ReportForm reports step by ten from 5030 and use the first five codes of each
			/// ten. For example, birthdays take 5030 to 5034, the next report starts at 5040, and
			/// the series ends with consumption preferences at 5090 to 5094.
			/// </summary>
			[EnumDescription("查询")]
            Rpt_MemberBirthdayReportForm_Query = 5030,
			[EnumDescription("过滤")]
            Rpt_MemberBirthdayReportForm_Filter = 5031,
			[EnumDescription("设置")]
            Rpt_MemberBirthdayReportForm_Set = 5032,
			[EnumDescription("导出")]
            Rpt_MemberBirthdayReportForm_Export = 5033,
			[EnumDescription("打印")]
            Rpt_MemberBirthdayReportForm_Print = 5034,
			[EnumDescription("查询")]
            Rpt_MemberCardExpiredReportForm_Query = 5040,
			[EnumDescription("过滤")]
            Rpt_MemberCardExpiredReportForm_Filter = 5041,
			[EnumDescription("设置")]
            Rpt_MemberCardExpiredReportForm_Set = 5042,
			[EnumDescription("导出")]
            Rpt_MemberCardExpiredReportForm_Export = 5043,
			[EnumDescription("打印")]
            Rpt_MemberCardExpiredReportForm_Print = 5044,
			[EnumDescription("查询")]
            Rpt_LostCardReportForm_Query = 5050,
			[EnumDescription("过滤")]
            Rpt_LostCardReportForm_Filter = 5051,
			[EnumDescription("设置")]
            Rpt_LostCardReportForm_Set = 5052,
			[EnumDescription("导出")]
            Rpt_LostCardReportForm_Export = 5053,
			[EnumDescription("打印")]
            Rpt_LostCardReportForm_Print = 5054,
			[EnumDescription("查询")]
            Rpt_BackCardReportForm_Query = 5060,
			[EnumDescription("过滤")]
            Rpt_BackCardReportForm_Filter = 5061,
			[EnumDescription("设置")]
            Rpt_BackCardReportForm_Set = 5062,
			[EnumDescription("导出")]
            Rpt_BackCardReportForm_Export = 5063,
			[EnumDescription("打印")]
            Rpt_BackCardReportForm_Print = 5064,
			[EnumDescription("查询")]
            Rpt_ConsumerRankingReportForm_Query = 5070,
			[EnumDescription("过滤")]
            Rpt_ConsumerRankingReportForm_Filter = 5071,
			[EnumDescription("设置")]
            Rpt_ConsumerRankingReportForm_Set = 5072,
			[EnumDescription("导出")]
            Rpt_ConsumerRankingReportForm_Export = 5073,
			[EnumDescription("打印")]
            Rpt_ConsumerRankingReportForm_Print = 5074,
			[EnumDescription("查询")]
            Rpt_SalesmanRebatesReportForm_Query = 5080,
			[EnumDescription("过滤")]
            Rpt_SalesmanRebatesReportForm_Filter = 5081,
			[EnumDescription("设置")]
            Rpt_SalesmanRebatesReportForm_Set = 5082,
			[EnumDescription("导出")]
            Rpt_SalesmanRebatesReportForm_Export = 5083,
			[EnumDescription("打印")]
            Rpt_SalesmanRebatesReportForm_Print = 5084,
			[EnumDescription("查询")]
            Rpt_MemberConsumptionPreferencesRptForm_Query = 5090,
			[EnumDescription("过滤")]
            Rpt_MemberConsumptionPreferencesRptForm_Filter = 5091,
			[EnumDescription("设置")]
            Rpt_MemberConsumptionPreferencesRptForm_Set = 5092,
			[EnumDescription("导出")]
            Rpt_MemberConsumptionPreferencesRptForm_Export = 5093,
			[EnumDescription("打印")]
            Rpt_MemberConsumptionPreferencesRptForm_Print = 5094,
			#endregion
			#region SMS 短信群发
			/// <summary>
			/// The SMS bulk-messaging region: member reminders use the five report actions at 6000
			/// to 6004, plus 发送短信 (send SMS) at 6005.
			/// </summary>
			[EnumDescription("查询")]
			Sms_MemberSmsRemind_Query = 6000,
			[EnumDescription("过滤")]
			Sms_MemberSmsRemind_Filter = 6001,
			[EnumDescription("设置")]
			Sms_MemberSmsRemind_Set = 6002,
			[EnumDescription("导出")]
			Sms_MemberSmsRemind_Export = 6003,
			[EnumDescription("打印")]
			Sms_MemberSmsRemind_Print = 6004,
			[EnumDescription("发送短信")]
			Sms_MemberSmsRemind_Send = 6005,
			/// <summary>
			/// Unsent and sent messages use 6010 to 6014 and 6020 to 6024. Sent messages also have
			/// 重发 (resend) at 6025.
			/// </summary>
			[EnumDescription("查询")]
			Sms_SmsNoSend_Query = 6010,
			[EnumDescription("过滤")]
			Sms_SmsNoSend_Filter = 6011,
			[EnumDescription("设置")]
			Sms_SmsNoSend_Set = 6012,
			[EnumDescription("导出")]
			Sms_SmsNoSend_Export = 6013,
			[EnumDescription("打印")]
			Sms_SmsNoSend_Print = 6014,
			[EnumDescription("查询")]
			Sms_SmsSent_Query = 6020,
			[EnumDescription("过滤")]
			Sms_SmsSent_Filter = 6021,
			[EnumDescription("设置")]
			Sms_SmsSent_Set = 6022,
			[EnumDescription("导出")]
			Sms_SmsSent_Export = 6023,
			[EnumDescription("打印")]
			Sms_SmsSent_Print = 6024,
			[EnumDescription("重发")]
			Sms_SmsSent_Resend = 6025,
			/// <summary>
			/// SMS settings and automatic sending each have query and save (保存), at 6030 and 6031
			/// and at 6040 and 6041. Manual sending is the single code 6050.
			/// </summary>
			[EnumDescription("查询")]
			Sms_SmsSetting_Query = 6030,
			[EnumDescription("保存")]
			Sms_SmsSetting_Save = 6031,
			[EnumDescription("查询")]
			Sms_SmsAutoSend_Query = 6040,
			[EnumDescription("保存")]
			Sms_SmsAutoSend_Save = 6041,
			[EnumDescription("发送")]
			Sms_SmsSend_Send = 6050,
			/// <summary>
			/// Common message types and common messages use add, modify and delete at 6060 to 6062
			/// and 6070 to 6072.
			/// </summary>
			[EnumDescription("新增")]
            Sms_UsefulType_Add = 6060,
			[EnumDescription("修改")]
            Sms_UsefulType_Modify = 6061,
			[EnumDescription("删除")]
            Sms_UsefulType_Delete = 6062,
			[EnumDescription("新增")]
            Sms_UsefulSms_Add = 6070,
			[EnumDescription("修改")]
            Sms_UsefulSms_Modify = 6071,
			/// <summary>
			/// This member ends without a trailing comma. A member added after it needs a comma
			/// here, and without an explicit value it would get 6073.
			/// </summary>
			[EnumDescription("删除")]
            Sms_UsefulSms_Delete = 6072
			#endregion
		}
	}
}
