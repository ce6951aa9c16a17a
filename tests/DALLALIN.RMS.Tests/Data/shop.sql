-- A small shop (86000000010001, organization 10001) for the tests of the shop server, loaded after 003's schema.sql
-- and the program's upgrade scripts. Staff 8001 店长 (super admin) and 8002 服务员 (role 1, no 反结账 7070 / 取消整单 7071),
-- password 123456; dishes incl. a weighed fish (6) and a set (7); tables A01-A04, 牡丹厅, 芙蓉厅; cash, bank card, member card.
-- Registered (shop key of the cloud stand-in's shop), base data not marked initialized so the background jobs stay off.
SET NAMES utf8mb4;
UPDATE system_config SET `value`='1' WHERE `key`='is_registered';
INSERT INTO system_config (`key`,`value`) VALUES ('shop_org','10001'),('shop_code','86000000010001'),('shop_name','达拉林示范餐厅'),
  ('shop_key','7c9e2f4a1b6d4e8f9a3c5b7d1e2f4a6c'),('tranmc','0');

INSERT IGNORE INTO `bi_enterprise_brand` (`enterprise_brand_id`,`enterprise_brend_serial`,`enterprise_brand_name`,`mnemonic_code`,`created_by`,`created_on`,`modified_by`,`modified_on`,`status_code`) VALUES
  (1,'01','达拉林','DLL',1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1);

INSERT IGNORE INTO `bi_organization` (`organization_id`,`organization_serial`,`organization_name`,`mnemonic_code`,`enterprise_brand_id`,`geographic_area_id`,`management_type`,`is_enable`,`is_register`,`organization_type`,`parent_id`,`level_id`,`organization_code`,`registered_date`,`open_date`,`linkman`,`mobile`,`address`,`is_system`,`is_current_org`,`created_by`,`created_on`,`modified_by`,`modified_on`,`is_manage_cooking`,`is_manage_dish`,`is_manage_strategy`,`is_manage_unit`,`status_code`) VALUES
  (10001,'0001','达拉林示范餐厅','DLLSFCT',1,0,1,1,1,2,0,1,'86000000010001','2025-01-01 00:00:00','2025-01-01 00:00:00','店长','13800000000','示范路1号',0,1,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,1,1,1,1);

INSERT IGNORE INTO `staff` (`staff_id`,`staff_serial`,`mnemonic_code`,`staff_name`,`department_id`,`auxiliary_property_id`,`mobile`,`sex`,`birthday`,`is_enable`,`address`,`remark`,`created_by`,`created_on`,`modified_by`,`modified_on`,`status_code`,`staff_card`,`is_allow_push_money`,`organization_id`,`is_more_organization`,`is_system`,`is_take_out`,`is_other`,`created_org`) VALUES
  (1001,'8001','DZ','店长',0,0,'',0,'2000-01-01 00:00:00',1,'','',1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,'',1,10001,0,1,0,0,10001),
  (1002,'8002','FWY','服务员',0,0,'',0,'2000-01-01 00:00:00',1,'','',1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,'',1,10001,0,0,0,0,10001);

INSERT IGNORE INTO `user` (`staff_id`,`login_password`,`is_system`,`last_login_time`,`last_settle_datetime`,`phone`,`is_enable`,`allow_hms`,`login_times`,`created_by`,`created_on`,`modified_by`,`modified_on`,`authorization`,`status_code`) VALUES
  (1001,'e10adc3949ba59abbe56e057f20f883e',1,'2025-01-01 00:00:00','2025-01-01 00:00:00','',1,0,0,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00','',1),
  (1002,'e10adc3949ba59abbe56e057f20f883e',0,'2025-01-01 00:00:00','2025-01-01 00:00:00','',1,0,0,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00','',1);

INSERT IGNORE INTO `pl_stafflogin_organization_map` (`stafflogin_organization_id`,`staff_id`,`organization_id`,`status_code`,`created_by`,`created_on`,`modified_by`,`modified_on`,`created_org`,`sync_status`) VALUES
  (1,1001,10001,1,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',10001,1),
  (2,1002,10001,1,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',10001,1);

INSERT IGNORE INTO `bi_staff_organization_map` (`staff_organization_map_id`,`staff_id`,`is_system_user`,`organization_id`,`created_org`,`created_by`,`created_on`,`modified_by`,`modified_on`,`status_code`) VALUES
  (1,1001,1,10001,10001,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1),
  (2,1002,0,10001,10001,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1);

INSERT IGNORE INTO `role` (`role_id`,`role_organization_id`,`status_code`) VALUES (1,10001,1);
INSERT IGNORE INTO `user_role_map` (`user_role_id`,`role_id`,`user_id`,`created_by`,`created_on`,`modified_by`,`modified_on`,`status_code`) VALUES
  (1,1,1002,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1);
INSERT IGNORE INTO `role_permission_limit` (`role_id`,`discount_limit`,`single_discount_limit`,`daily_discount_limit`,`monthly_discount_limit`,`single_free_limit`,`single_free_limit_type`,`daily_free_limit`,`monthly_free_limit`,`single_return_limit`,`daily_return_limit`,`monthly_return_limit`,`single_cut_limit`,`daily_cut_limit`,`monthly_cut_limit`,`is_enable_back_power`,`is_enable_give_power`,`not_allow_login_pos`,`status_code`) VALUES
  (1,0,-1,-1,-1,-1,0,-1,-1,-1,-1,-1,-1,-1,-1,0,0,0,1);
INSERT INTO `role_operation` (`role_id`,`operation_id`,`status_code`)
SELECT 1, o.id, 1 FROM (
  SELECT 7001+a.n+10*b.n AS id FROM
    (SELECT 0 n UNION ALL SELECT 1 UNION ALL SELECT 2 UNION ALL SELECT 3 UNION ALL SELECT 4 UNION ALL SELECT 5 UNION ALL SELECT 6 UNION ALL SELECT 7 UNION ALL SELECT 8 UNION ALL SELECT 9) a,
    (SELECT 0 n UNION ALL SELECT 1 UNION ALL SELECT 2 UNION ALL SELECT 3 UNION ALL SELECT 4 UNION ALL SELECT 5 UNION ALL SELECT 6 UNION ALL SELECT 7 UNION ALL SELECT 8 UNION ALL SELECT 9 UNION ALL SELECT 10 UNION ALL SELECT 11 UNION ALL SELECT 12 UNION ALL SELECT 13) b
) o
WHERE (o.id BETWEEN 7001 AND 7069 OR o.id BETWEEN 7072 AND 7080 OR o.id BETWEEN 7086 AND 7110 OR o.id BETWEEN 7128 AND 7130)
  AND NOT EXISTS (SELECT 1 FROM `role_operation` r WHERE r.role_id=1 AND r.operation_id=o.id);

INSERT IGNORE INTO `dish_type` (`dish_type_id`,`parent_id`,`enabled_print_tag`,`dish_type_serial`,`mnemonic_code`,`dish_type_name`,`is_ticket_pay`,`created_by`,`created_on`,`modified_by`,`modified_on`,`status_code`,`sort_order`) VALUES
  (3,0,0,'10','CP','菜品',0,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,1),
  (4,0,0,'20','JS','酒水',0,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,2),
  (1,3,0,'01','RC','热菜',0,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,1),
  (2,4,0,'02','YL','饮料',0,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,2);
INSERT IGNORE INTO `bi_dish_type_brand_map` (`map_id`,`dish_type_id`,`enterprise_brand_id`,`status_code`) VALUES (1,1,1,1),(2,2,1,1),(3,3,1,1),(4,4,1,1);

INSERT IGNORE INTO `dish_portions` (`dish_portions_id`,`dish_portions_name`,`mnemonic_code`,`serial_number`,`is_default_portions`,`created_by`,`created_on`,`modified_by`,`modified_on`,`sort_index`,`status_code`) VALUES
  (1,'份','F','01',1,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,1),
  (2,'瓶','P','02',0,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',2,1),
  (3,'斤','J','03',0,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',3,1),
  (4,'大份','DF','04',0,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',4,1),
  (5,'套','T','05',0,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',5,1);

INSERT IGNORE INTO `dish` (`dish_id`,`dish_type_id`,`dish_name`,`dish_name2`,`package_category`,`is_special`,`dish_serial`,`dish_spell`,`dish_property`,`is_random_price`,`push_money_type`,`push_money`,`is_confirm_weight`,`shelf_life`,`created_by`,`created_on`,`modified_by`,`modified_on`,`status_code`,`image_id`,`is_temporary`,`is_sync_pad`,`is_sync_dcb`,`is_single_order`,`sort_index`,`is_direct`,`direct_material_id`,`is_modify_num`,`is_enable`,`is_rate_discount`,`is_service_fee`,`allow_score`,`dish_summary`,`enabled_min_charge`,`is_ticket_pay`) VALUES
  (1,1,'宫保鸡丁','',0,0,'0101','GBJD',1,0,0,0,0,'',1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,0,0,1,1,0,1,0,0,1,1,1,1,1,'',0,1),
  (2,1,'鱼香肉丝','',0,0,'0102','YXRS',1,0,0,0,0,'',1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,0,0,1,1,0,2,0,0,1,1,1,1,1,'',0,1),
  (3,1,'麻婆豆腐','',0,0,'0103','MPDF',1,0,0,0,0,'',1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,0,0,1,1,0,3,0,0,1,1,1,1,1,'',0,1),
  (4,2,'矿泉水','',0,0,'0201','KQS',1,0,0,0,0,'',1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,0,0,1,1,0,4,0,0,1,1,1,1,1,'',0,1),
  (5,2,'可乐','',0,0,'0202','KL',1,0,0,0,0,'',1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,0,0,1,1,0,5,0,0,1,1,1,1,1,'',0,1),
  (6,1,'清蒸鲈鱼','',0,0,'0104','QZLY',1,0,0,0,1,'',1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,0,0,1,1,0,6,0,0,1,1,1,1,1,'',0,1),
  (7,1,'双人套餐','',1,0,'0105','SRTC',1,0,0,0,0,'',1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,0,0,1,1,0,7,0,0,1,1,1,1,1,'',0,1);
INSERT IGNORE INTO `bi_dish_brand_map` (`map_id`,`dish_id`,`enterprise_brand_id`,`status_code`) VALUES
  (1,1,1,1),(2,2,1,1),(3,3,1,1),(4,4,1,1),(5,5,1,1),(6,6,1,1),(7,7,1,1);

INSERT IGNORE INTO `dish_portions_mapping` (`dish_portions_mapping_id`,`dish_id`,`dish_portions_id`,`price_multiple`,`price`,`price_pattern`,`is_default`,`sort_index`,`has_formula`,`vip_price`,`vip_price1`,`vip_price2`,`price1`,`price2`,`estimated_cost`,`status_code`) VALUES
  (1,1,1,1,38,0,1,1,0,35,35,35,38,38,0,1),
  (2,2,1,1,32,0,1,1,0,30,30,30,32,32,0,1),
  (3,3,1,1,22,0,1,1,0,20,20,20,22,22,0,1),
  (4,4,2,1,3,0,1,1,0,3,3,3,3,3,0,1),
  (5,5,2,1,6,0,1,1,0,5,5,5,6,6,0,1),
  (6,6,3,1,68,0,1,1,0,60,60,60,68,68,0,1),
  (7,7,5,1,88,0,1,1,0,80,80,80,88,88,0,1),
  (8,3,4,1.5,32,0,0,2,0,30,30,30,32,32,0,1);

INSERT IGNORE INTO `dish_package` (`package_dish_id`,`dish_id`,`package_id`,`is_must`,`can_replace`,`dish_num`,`order_num`,`dish_portions_id`,`is_default_select`,`sub_dish_price`,`dish_package_group_id`,`status_code`,`created_by`,`created_on`) VALUES
  (1,1,7,1,0,1,1,1,1,38,0,1,1001,'2025-01-01 00:00:00'),
  (2,3,7,1,0,1,2,1,1,22,0,1,1001,'2025-01-01 00:00:00'),
  (3,5,7,1,0,2,3,2,1,6,0,1,1001,'2025-01-01 00:00:00');

INSERT IGNORE INTO `floor_setting` (`floor_setting_id`,`floor_name`,`floor_people_num`,`created_by`,`created_on`,`modified_by`,`modified_on`,`status_code`,`created_org`) VALUES
  (1,'大厅',16,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (2,'包间',20,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001);
INSERT IGNORE INTO `dining_table_type` (`dining_table_type_id`,`type_serial`,`type_name`,`type_people_num`,`type_fee`,`created_by`,`created_on`,`modified_by`,`modified_on`,`status_code`,`type_fee_calculate_type`,`minimum_charge`,`minimum_charge_type`,`is_free_minimum_charge`,`dish_price_type`,`time_charge_type`,`time_charge_offer_id`,`enable_ignore_time`,`ignore_time_amount`,`auto_time_charge`,`is_all_organization`) VALUES
  (1,'01','散台',4,0,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,0,0,0,0,1,0,'',0,0,0,1),
  (2,'02','包间',10,0,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,0,0,0,0,1,0,'',0,0,0,1);
INSERT IGNORE INTO `bm_dining_table_type_org_map` (`dining_table_type_org_map_id`,`dining_table_type_id`,`organization_id`,`created_org`,`created_by`,`created_on`,`modified_by`,`modified_on`,`status_code`,`sync_status`) VALUES
  (1,1,10001,10001,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,1),
  (2,2,10001,10001,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,1);
INSERT IGNORE INTO `dining_table` (`dining_table_id`,`dining_table_type_id`,`table_serial`,`table_name`,`memory_code`,`is_beside_the_window`,`is_allow_book`,`is_statistics_turn_table`,`floor_id`,`table_people_num`,`table_status`,`category`,`sort_index`,`created_by`,`created_on`,`modified_by`,`modified_on`,`status_code`,`created_org`) VALUES
  (1,1,'A01','A01','A01',1,1,1,1,4,1,0,1,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (2,1,'A02','A02','A02',0,1,1,1,4,1,0,2,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (3,1,'A03','A03','A03',0,1,1,1,4,1,0,3,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (4,1,'A04','A04','A04',0,1,1,1,4,1,0,4,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (5,2,'V01','牡丹厅','MDT',0,1,1,2,10,1,0,5,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (6,2,'V02','芙蓉厅','FRT',0,1,1,2,10,1,0,6,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (7,1,'A05','A05','A05',0,1,1,1,4,1,0,7,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (8,1,'A06','A06','A06',0,1,1,1,4,1,0,8,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (9,1,'A07','A07','A07',0,1,1,1,4,1,0,9,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (10,1,'A08','A08','A08',0,1,1,1,4,1,0,10,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (11,1,'A09','A09','A09',0,1,1,1,4,1,0,11,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (12,1,'A10','A10','A10',0,1,1,1,4,1,0,12,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (13,1,'A11','A11','A11',0,1,1,1,4,1,0,13,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (14,1,'A12','A12','A12',0,1,1,1,4,1,0,14,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (15,1,'A13','A13','A13',0,1,1,1,4,1,0,15,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (16,1,'A14','A14','A14',0,1,1,1,4,1,0,16,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (17,1,'K01','快餐','KC',0,0,0,1,1,1,0,17,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (18,1,'A15','A15','A15',0,1,1,1,4,1,0,18,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (19,1,'A16','A16','A16',0,1,1,1,4,1,0,19,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (20,1,'A17','A17','A17',0,1,1,1,4,1,0,20,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (21,1,'A18','A18','A18',0,1,1,1,4,1,0,21,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (22,1,'A19','A19','A19',0,1,1,1,4,1,0,22,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (23,1,'A20','A20','A20',0,1,1,1,4,1,0,23,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (24,1,'A21','A21','A21',0,1,1,1,4,1,0,24,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (25,1,'A22','A22','A22',0,1,1,1,4,1,0,25,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001);

INSERT IGNORE INTO `payment_pattern` (`payment_pattern_id`,`payment_pattern_serial`,`payment_pattern_name`,`payment_pattern_type`,`third_payment_type`,`payment_property`,`symbol`,`shortcut_key`,`is_system`,`is_invoice`,`is_change`,`is_allow_negative`,`is_online_ticket`,`denomination_amount`,`real_amount`,`is_enable`,`sort_index`,`status_code`,`created_by`,`created_on`,`is_all_organization`,`is_allow_cashbox`,`is_allow_score`,`is_base_currency`,`max_amount`,`modified_by`,`modified_on`,`unit`) VALUES
  (1,'01','现金',1,0,0,'¥','',1,1,1,0,0,0,0,1,1,1,1001,'2025-01-01 00:00:00',1,1,1,1,0,1001,'2025-01-01 00:00:00','元'),
  (2,'02','银行卡',4,0,0,'¥','',1,1,0,0,0,0,0,1,2,1,1001,'2025-01-01 00:00:00',1,0,1,0,0,1001,'2025-01-01 00:00:00','元'),
  (3,'03','会员卡',2,0,0,'¥','',1,0,0,0,0,0,0,1,3,1,1001,'2025-01-01 00:00:00',1,0,0,0,0,1001,'2025-01-01 00:00:00','元'),
  (4,'04','移动POS',128,100,0,'¥','',0,1,0,0,0,0,0,1,4,1,1001,'2025-01-01 00:00:00',1,0,1,0,0,1001,'2025-01-01 00:00:00','元'),
  (5,'05','微信支付',128,2,0,'¥','',1,1,0,0,0,0,0,1,5,1,1001,'2025-01-01 00:00:00',1,0,1,0,0,1001,'2025-01-01 00:00:00','元'),
  (6,'06','团购券',128,4,0,'¥','',0,0,0,0,0,0,0,1,6,1,1001,'2025-01-01 00:00:00',1,0,0,0,0,1001,'2025-01-01 00:00:00','元');
INSERT IGNORE INTO `bi_payment_organization_map` (`map_id`,`payment_pattern_id`,`organization_id`,`status_code`) VALUES
  (1,1,10001,1),(2,2,10001,1),(3,3,10001,1),(4,4,10001,1),(5,5,10001,1),(6,6,10001,1);

INSERT IGNORE INTO `business_timespan` (`business_timespan_id`,`business_timespan_serial`,`name`,`mnemonic_code`,`is_enabled`,`begin_time`,`end_time`,`created_by`,`created_on`,`modified_by`,`modified_on`,`status_code`,`created_org`) VALUES
  (1,'01','午市','WS',1,'10:00:00','15:59:59',1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001),
  (2,'02','晚市','WS2',1,'16:00:00','09:59:59',1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1,10001);
INSERT IGNORE INTO `bm_business_timespan` (`business_timespan_id`,`business_timespan_serial`,`business_timespan_name`,`mnemonic_code`,`start_time`) VALUES
  (1,'01','午市','WS','10:00:00'),
  (2,'02','晚市','WS2','16:00:00');

INSERT IGNORE INTO `bi_price_scheme` (`price_scheme_id`,`scheme_serial`,`scheme_name`,`trademark_id`,`scheme_status`,`valid_begin_date`,`valid_end_date`,`valid_begin_time`,`valid_end_time`,`is_all_shop`,`description`,`is_all_member_type`,`price_scheme_type`,`status_code`,`created_by`,`created_on`,`modified_by`,`modified_on`,`auditor_id`,`audit_status`,`discount_type`,`audit_time`,`is_holiday_enable`,`is_discount`,`is_dish_auto_use`,`holiday_priority`,`enterprise_brand_id`) VALUES
  (1,'01','标准价',0,1,'2025-01-01 00:00:00','2099-12-31 00:00:00','00:00','23:59',1,'',1,1,1,1001,'2025-01-01 00:00:00',1001,'2025-01-01 00:00:00',1001,2,0,'2025-01-01 00:00:00',0,0,0,0,1);
INSERT IGNORE INTO `bi_price_scheme_organization_map` (`map_id`,`price_strategy_id`,`organization_id`,`status_code`) VALUES (1,1,10001,1);
INSERT IGNORE INTO `bi_price_scheme_week` (`price_scheme_week_id`,`price_scheme_id`,`week_day`,`status_code`,`created_by`,`created_on`) VALUES
  (1,1,0,1,1001,'2025-01-01 00:00:00'),(2,1,1,1,1001,'2025-01-01 00:00:00'),(3,1,2,1,1001,'2025-01-01 00:00:00'),(4,1,3,1,1001,'2025-01-01 00:00:00'),
  (5,1,4,1,1001,'2025-01-01 00:00:00'),(6,1,5,1,1001,'2025-01-01 00:00:00'),(7,1,6,1,1001,'2025-01-01 00:00:00');
INSERT IGNORE INTO `bi_price_scheme_dish_detail` (`price_scheme_dish_detail_id`,`dish_id`,`portions_id`,`price`,`room_price1`,`room_price2`,`price_scheme_id`,`detail_status`,`status_code`,`created_by`,`created_on`) VALUES
  (1,1,1,38,38,38,1,1,1,1001,'2025-01-01 00:00:00'),
  (2,2,1,32,32,32,1,1,1,1001,'2025-01-01 00:00:00'),
  (3,3,1,22,22,22,1,1,1,1001,'2025-01-01 00:00:00'),
  (4,4,2,3,3,3,1,1,1,1001,'2025-01-01 00:00:00'),
  (5,5,2,6,6,6,1,1,1,1001,'2025-01-01 00:00:00'),
  (6,6,3,68,68,68,1,1,1,1001,'2025-01-01 00:00:00'),
  (7,7,5,88,88,88,1,1,1,1001,'2025-01-01 00:00:00'),
  (8,3,4,32,32,32,1,1,1,1001,'2025-01-01 00:00:00');

-- A cash bill format (PrtBillType.CashBill 100, head area 100100): table name and the amount paid (ShowPayAmount, the
-- settled bill's need-pay amount; ReceivedAmount is filled only on the pre-bill).
INSERT INTO `pos_print_format_master` (`print_format_master_id`,`bill_type_no`,`format_no`,`format_name`,`is_enable`,`is_system`,`status_code`) VALUES
  (1,100,'01','收银单',1,0,1);
INSERT INTO `pos_print_format_detail` (`print_format_detail_id`,`print_format_master_id`,`bill_area_no`,`item_code`,`item_name`,`enable_title`,`title`,`byte_width`,`font_size`,`data_format`,`data_type`,`item_sort`,`enable_line`,`print_empty`) VALUES
  (1,1,100100,'TableName','台号',1,'台号',32,9,'',0,1,1,0),
  (2,1,100100,'ShowPayAmount','实付',1,'实付',32,9,'#,##0.00',1,2,1,0);
-- A cash bill format 21 with the dishes area (100200): each dish's name and amount.
INSERT INTO `pos_print_format_master` (`print_format_master_id`,`bill_type_no`,`format_no`,`format_name`,`is_enable`,`is_system`,`status_code`) VALUES
  (21,100,'21','收银单(菜品)',1,0,1);
INSERT INTO `pos_print_format_detail` (`print_format_detail_id`,`print_format_master_id`,`bill_area_no`,`item_code`,`item_name`,`enable_title`,`title`,`byte_width`,`font_size`,`data_format`,`data_type`,`item_sort`,`enable_line`,`print_empty`) VALUES
  (21,21,100200,'DishName','菜名',0,'',20,9,'',0,1,0,0),
  (22,21,100200,'DishAmount','金额',0,'',12,9,'#,##0.00',1,2,1,0);
-- A table bill format 31 (PrtBillType.TableBill 999): the table name and each dish's name.
INSERT INTO `pos_print_format_master` (`print_format_master_id`,`bill_type_no`,`format_no`,`format_name`,`is_enable`,`is_system`,`status_code`) VALUES
  (31,999,'31','客户单',1,0,1);
INSERT INTO `pos_print_format_detail` (`print_format_detail_id`,`print_format_master_id`,`bill_area_no`,`item_code`,`item_name`,`enable_title`,`title`,`byte_width`,`font_size`,`data_format`,`data_type`,`item_sort`,`enable_line`,`print_empty`) VALUES
  (31,31,999100,'TableName','台号',1,'台号',32,9,'',0,1,1,0),
  (32,31,999200,'DishName','菜名',0,'',32,9,'',0,1,1,0);

-- The snack (pay-first) counter's table K01 (Snack 3); served dishes are crossed off (DiningConfig 30).
INSERT INTO `dictionary_data` (`data_type`,`data_key`,`data_value`,`data_value1`,`data_value2`,`data_value3`,`data_description`,`sort_index`,`status_code`,`created_by`,`modified_by`,`created_org`) VALUES
  (3,'snack_dining_table','K01',0,0,'','',0,1,0,0,0),
  (30,'is_mark_serving_dish','1',0,0,'','',0,1,0,0,0);
