-- DALLALIN RMS shop database (rmsdb): base schema and the rows of a fresh shop.
--
-- Every table and column the program reads or writes: the entity classes' TableMapping
-- attributes (007_DALLALINRMSDTO), then the tables and columns named only in the SQL text
-- of 006, 010, 003 and 012. Column types follow the C# property types (int -> INT,
-- uint -> INT UNSIGNED, long -> BIGINT, sbyte -> TINYINT, decimal -> DECIMAL(18,4),
-- DateTime -> DATETIME, enums -> INT, string -> VARCHAR(255) or TEXT); a value-type primary
-- key is AUTO_INCREMENT, since DataManager.Create leaves an unset key to the database.
--
-- This is the base state. The upgrade scripts in 010 (SqlUpgradeManger.ExeUpgrade, run at
-- the API's start) then create their own tables and add their columns on top, so those
-- tables and columns are not here. Loading this file again changes nothing
-- (CREATE TABLE IF NOT EXISTS, INSERT IGNORE).
--
-- mysql -urms -prms -h127.0.0.1 rmsdb < 003_DALLALIN/Data/schema.sql

SET NAMES utf8mb4;

-- AutoUpgradeBillInfo (007_DALLALINRMSDTO/src/DataModel/AutoUpgradeBillInfo.cs)
CREATE TABLE IF NOT EXISTS `auto_upgrade_bill` (
  `upgrade_bill_id` INT NOT NULL AUTO_INCREMENT,
  `bill_id` INT NOT NULL DEFAULT 0,
  `source_version` VARCHAR(255) NULL,
  `destination_version` VARCHAR(255) NULL,
  `destination_sub_version` VARCHAR(255) NULL,
  `upgrade_status` INT NOT NULL DEFAULT 0,
  `upgrade_packer_md5` VARCHAR(255) NULL,
  `upgrade_desc` TEXT NULL,
  `down_complete_run` INT NOT NULL DEFAULT 0,
  `bill_flag` VARCHAR(255) NULL,
  `failed_reason` TEXT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `sync_status` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `remark` TEXT NULL,
  PRIMARY KEY (`upgrade_bill_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- AutoUpgradeBillLogInfo (007_DALLALINRMSDTO/src/DataModel/AutoUpgradeBillLogInfo.cs)
CREATE TABLE IF NOT EXISTS `auto_upgrade_bill_log` (
  `upgrade_bill_log_id` INT NOT NULL AUTO_INCREMENT,
  `upgrade_bill_id` INT NOT NULL DEFAULT 0,
  `log_text` TEXT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`upgrade_bill_log_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiAuxiliaryPropertyInfo (007_DALLALINRMSDTO/src/DataModel/BiAuxiliaryPropertyInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_auxiliary_property` (
  `auxiliary_property_id` INT NOT NULL AUTO_INCREMENT,
  `auxiliary_property_type_id` INT NOT NULL DEFAULT 0,
  `auxiliary_property_serial` VARCHAR(255) NULL,
  `auxiliary_property_name` VARCHAR(255) NULL,
  `mnemonic_code` VARCHAR(255) NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`auxiliary_property_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiCustomerInfo (007_DALLALINRMSDTO/src/DataModel/BiCustomerInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_customer` (
  `customer_id` INT UNSIGNED NOT NULL AUTO_INCREMENT,
  `serial_number` VARCHAR(255) NULL,
  `customer_name` VARCHAR(255) NULL,
  `mnemonic_code` VARCHAR(255) NULL,
  `customer_grade_id` INT UNSIGNED NOT NULL DEFAULT 0,
  `member_nature` TINYINT NOT NULL DEFAULT 0,
  `sex` TINYINT NULL DEFAULT NULL,
  `birthday` DATETIME NULL DEFAULT NULL,
  `education_id` INT UNSIGNED NULL DEFAULT NULL,
  `nation_id` INT UNSIGNED NULL DEFAULT NULL,
  `position_id` INT UNSIGNED NULL DEFAULT NULL,
  `native_place_id` INT UNSIGNED NULL DEFAULT NULL,
  `regtime` DATETIME NULL DEFAULT NULL,
  `year_sale_id` INT UNSIGNED NULL DEFAULT NULL,
  `registered_capital_id` INT UNSIGNED NULL DEFAULT NULL,
  `staff_count_id` INT UNSIGNED NULL DEFAULT NULL,
  `bank_id` INT UNSIGNED NULL DEFAULT NULL,
  `bank_info` TEXT NULL,
  `industry_id` INT UNSIGNED NULL DEFAULT NULL,
  `ownership_id` INT UNSIGNED NULL DEFAULT NULL,
  `memo` TEXT NULL,
  `postcode` VARCHAR(255) NULL,
  `address` TEXT NULL,
  `contact_name` VARCHAR(255) NULL,
  `phone` VARCHAR(255) NULL,
  `salesman_id` INT UNSIGNED NULL DEFAULT NULL,
  `guarantor_id` INT UNSIGNED NULL DEFAULT NULL,
  `image_id` INT UNSIGNED NULL DEFAULT NULL,
  `favor` VARCHAR(255) NULL,
  `created_org` INT UNSIGNED NOT NULL DEFAULT 0,
  `created_by` INT UNSIGNED NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT UNSIGNED NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` TINYINT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`customer_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiCustomerCreditorInfo (007_DALLALINRMSDTO/src/DataModel/BiCustomerCreditorInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_customer_creditor` (
  `customer_creditor_id` INT UNSIGNED NOT NULL AUTO_INCREMENT,
  `customer_id` INT UNSIGNED NOT NULL DEFAULT 0,
  `creditor_name` VARCHAR(255) NULL,
  `created_org` INT UNSIGNED NOT NULL DEFAULT 0,
  `created_by` INT UNSIGNED NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT UNSIGNED NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`customer_creditor_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiCustomerGradeInfo (007_DALLALINRMSDTO/src/DataModel/BiCustomerGradeInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_customer_grade` (
  `customer_grade_id` INT UNSIGNED NOT NULL AUTO_INCREMENT,
  `grade_serial` VARCHAR(255) NULL,
  `grade_name` VARCHAR(255) NULL,
  `mnemonic_code` VARCHAR(255) NULL,
  `is_credit` TINYINT NOT NULL DEFAULT 0,
  `day_quota` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `total_quota` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `repay_period` SMALLINT NOT NULL DEFAULT 0,
  `warn_quota` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_org` INT UNSIGNED NOT NULL DEFAULT 0,
  `created_by` INT UNSIGNED NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT UNSIGNED NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` TINYINT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`customer_grade_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiDepartmentArchivesInfo (007_DALLALINRMSDTO/src/DataModel/BiDepartmentArchivesInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_department_archives` (
  `department_archives_id` INT NOT NULL AUTO_INCREMENT,
  `department_serial` VARCHAR(255) NULL,
  `department_name` VARCHAR(255) NULL,
  `mnemonic_code` VARCHAR(255) NULL,
  `parent_id` INT NOT NULL DEFAULT 0,
  `using_type` INT NOT NULL DEFAULT 0,
  `level_id` INT NOT NULL DEFAULT 0,
  `department_code` VARCHAR(255) NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`department_archives_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiDicDataCanUpInfo (007_DALLALINRMSDTO/src/DataModel/BiDicDataCanUpInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_dic_data_can_up` (
  `dic_data_can_up_id` INT NOT NULL AUTO_INCREMENT,
  `data_type` INT NOT NULL DEFAULT 0,
  `data_key` VARCHAR(255) NULL,
  `data_value` TEXT NULL,
  `data_value1` INT NOT NULL DEFAULT 0,
  `data_value2` INT NOT NULL DEFAULT 0,
  `data_value3` TEXT NULL,
  `data_value4` TEXT NULL,
  `data_description` TEXT NULL,
  `sort_index` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_on` DATETIME NULL DEFAULT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`dic_data_can_up_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiDishRelatedDepartmentMapInfo (007_DALLALINRMSDTO/src/DataModel/BiDishRelatedDepartmentMapInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_dish_related_department_map` (
  `dish_related_department_map_id` INT NOT NULL AUTO_INCREMENT,
  `related_type` INT NOT NULL DEFAULT 0,
  `related_data_id` INT NOT NULL DEFAULT 0,
  `department_id` INT NOT NULL DEFAULT 0,
  `organization_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`dish_related_department_map_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiDishUnitSpecialMapInfo (007_DALLALINRMSDTO/src/DataModel/BiDishUnitSpecialMapInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_dish_unit_special_map` (
  `dish_unit_special_map_id` INT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `unit_id` INT NOT NULL DEFAULT 0,
  `min_order_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`dish_unit_special_map_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiEnterpriseBrandInfo (007_DALLALINRMSDTO/src/DataModel/BiEnterpriseBrandInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_enterprise_brand` (
  `enterprise_brand_id` INT NOT NULL AUTO_INCREMENT,
  `enterprise_brend_serial` VARCHAR(255) NULL,
  `enterprise_brand_name` VARCHAR(255) NULL,
  `mnemonic_code` VARCHAR(255) NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`enterprise_brand_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiGeographicAreaInfo (007_DALLALINRMSDTO/src/DataModel/BiGeographicAreaInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_geographic_area` (
  `geographic_area_id` INT NOT NULL AUTO_INCREMENT,
  `geographic_area_serial` VARCHAR(255) NULL,
  `geographic_area_name` VARCHAR(255) NULL,
  `mnemonic_code` VARCHAR(255) NULL,
  `parent_id` INT NOT NULL DEFAULT 0,
  `level_id` INT NOT NULL DEFAULT 0,
  `area_code` VARCHAR(255) NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`geographic_area_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiImageInfo (007_DALLALINRMSDTO/src/DataModel/BiImageInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_image` (
  `image_id` INT NOT NULL AUTO_INCREMENT,
  `image_type` INT NOT NULL DEFAULT 0,
  `item_id` INT NOT NULL DEFAULT 0,
  `img1` TEXT NULL,
  `img2` TEXT NULL,
  `img3` TEXT NULL,
  `img4` TEXT NULL,
  `img5` TEXT NULL,
  `img6` TEXT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `download_times` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`image_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiOrganizationInfo (007_DALLALINRMSDTO/src/DataModel/BiOrganizationInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_organization` (
  `organization_id` INT NOT NULL AUTO_INCREMENT,
  `organization_serial` VARCHAR(255) NULL,
  `organization_name` VARCHAR(255) NULL,
  `mnemonic_code` VARCHAR(255) NULL,
  `enterprise_brand_id` INT NOT NULL DEFAULT 0,
  `geographic_area_id` INT NOT NULL DEFAULT 0,
  `management_type` INT NOT NULL DEFAULT 0,
  `is_enable` INT NOT NULL DEFAULT 0,
  `is_register` INT NOT NULL DEFAULT 0,
  `organization_type` INT NOT NULL DEFAULT 0,
  `parent_id` INT NOT NULL DEFAULT 0,
  `level_id` INT NOT NULL DEFAULT 0,
  `organization_code` VARCHAR(255) NULL,
  `registered_date` DATETIME NULL DEFAULT NULL,
  `open_date` DATETIME NULL DEFAULT NULL,
  `linkman` VARCHAR(255) NULL,
  `mobile` VARCHAR(255) NULL,
  `address` TEXT NULL,
  `is_system` INT NOT NULL DEFAULT 0,
  `is_current_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `is_manage_cooking` TINYINT NOT NULL DEFAULT 0,
  `is_manage_dish` TINYINT NOT NULL DEFAULT 0,
  `is_manage_strategy` TINYINT NOT NULL DEFAULT 0,
  `is_manage_unit` TINYINT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`organization_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiOrganizationOnlineExtendInfo (007_DALLALINRMSDTO/src/BiOrganizationOnlineExtendInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_organization_online_extend` (
  `organization_id` INT NOT NULL AUTO_INCREMENT,
  `display_name` VARCHAR(255) NULL,
  `phone` VARCHAR(255) NULL,
  `province_id` INT NULL DEFAULT NULL,
  `city_id` INT NULL DEFAULT NULL,
  `district_id` INT NULL DEFAULT NULL,
  `address` TEXT NULL,
  `longitude` DECIMAL(18,4) NULL DEFAULT NULL,
  `latitude` DECIMAL(18,4) NULL DEFAULT NULL,
  `image_id` INT NULL DEFAULT NULL,
  `is_online_use` INT NULL DEFAULT NULL,
  `is_alipay_open` INT NULL DEFAULT NULL,
  `wx_shop_id` INT NULL DEFAULT NULL,
  `is_book_open` INT NULL DEFAULT NULL,
  `is_takeout_open` INT NULL DEFAULT NULL,
  `is_takeout_active` INT NULL DEFAULT NULL,
  `takeout_min_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `takeout_freight` DECIMAL(18,4) NULL DEFAULT NULL,
  `takeout_no_freight_min_amount` DECIMAL(18,4) NULL DEFAULT NULL,
  `takeout_avg_shipping_time` INT NULL DEFAULT NULL,
  `is_takeout_deduction_enabled` INT NULL DEFAULT NULL,
  `is_takeout_gift_enabled` INT NULL DEFAULT NULL,
  `created_org` INT NULL DEFAULT NULL,
  `created_by` INT NULL DEFAULT NULL,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NULL DEFAULT NULL,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NULL DEFAULT NULL,
  `sync_status` INT NULL DEFAULT NULL,
  PRIMARY KEY (`organization_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiPaymentSettingInfo (007_DALLALINRMSDTO/src/DataModel/BiPaymentSettingInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_payment_setting` (
  `payment_setting_id` INT NOT NULL AUTO_INCREMENT,
  `payment_pattern_id` INT NOT NULL DEFAULT 0,
  `app_id` VARCHAR(255) NULL,
  `app_secret` VARCHAR(255) NULL,
  `remark` TEXT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`payment_setting_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PreferentialModel (007_DALLALINRMSDTO/src/DataModel/PreferentialModel.cs)
CREATE TABLE IF NOT EXISTS `bi_preferential` (
  `preferential_id` INT NOT NULL AUTO_INCREMENT,
  `is_deduction` INT NOT NULL DEFAULT 0,
  `is_gift` INT NOT NULL DEFAULT 0,
  `all_card` INT NOT NULL DEFAULT 0,
  `all_shop` INT NOT NULL DEFAULT 0,
  `order_dish_use` INT NOT NULL DEFAULT 0,
  `takeout_use` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`preferential_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PreferentialCardtypeMapModel (007_DALLALINRMSDTO/src/DataModel/PreferentialCardtypeMapModel.cs)
CREATE TABLE IF NOT EXISTS `bi_preferential_cardtype_map` (
  `preferential_cardtype_map_id` INT NOT NULL AUTO_INCREMENT,
  `preferential_id` INT NOT NULL DEFAULT 0,
  `card_type_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`preferential_cardtype_map_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PreferentialDeductionModel (007_DALLALINRMSDTO/src/DataModel/PreferentialDeductionModel.cs)
CREATE TABLE IF NOT EXISTS `bi_preferential_deduction` (
  `deduction_id` INT NOT NULL AUTO_INCREMENT,
  `preferential_id` INT NOT NULL DEFAULT 0,
  `threshold` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `subtraction` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`deduction_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PreferentialGiftModel (007_DALLALINRMSDTO/src/DataModel/PreferentialGiftModel.cs)
CREATE TABLE IF NOT EXISTS `bi_preferential_gift` (
  `gift_id` INT NOT NULL AUTO_INCREMENT,
  `preferential_id` INT NOT NULL DEFAULT 0,
  `threshold` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_id` INT NOT NULL DEFAULT 0,
  `unit_id` INT NOT NULL DEFAULT 0,
  `num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`gift_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PreferentialShopMapModel (007_DALLALINRMSDTO/src/DataModel/PreferentialShopMapModel.cs)
CREATE TABLE IF NOT EXISTS `bi_preferential_shop_map` (
  `preferential_shop_map_id` INT NOT NULL AUTO_INCREMENT,
  `preferential_id` INT NOT NULL DEFAULT 0,
  `organization_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`preferential_shop_map_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiPriceSchemeInfo (007_DALLALINRMSDTO/src/DataModel/BiPriceSchemeInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_price_scheme` (
  `price_scheme_id` INT NOT NULL AUTO_INCREMENT,
  `scheme_serial` VARCHAR(255) NULL,
  `scheme_name` VARCHAR(255) NULL,
  `trademark_id` INT NOT NULL DEFAULT 0,
  `scheme_status` INT NOT NULL DEFAULT 0,
  `valid_begin_date` DATETIME NULL DEFAULT NULL,
  `valid_end_date` DATETIME NULL DEFAULT NULL,
  `valid_begin_time` VARCHAR(255) NULL,
  `valid_end_time` VARCHAR(255) NULL,
  `is_all_shop` INT NOT NULL DEFAULT 0,
  `description` TEXT NULL,
  `is_all_member_type` INT NOT NULL DEFAULT 0,
  `price_scheme_type` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `auditor_id` INT NOT NULL DEFAULT 0,
  `audit_status` INT NOT NULL DEFAULT 0,
  `discount_type` INT NOT NULL DEFAULT 0,
  `audit_time` DATETIME NULL DEFAULT NULL,
  `is_holiday_enable` INT NOT NULL DEFAULT 0,
  `is_discount` INT NOT NULL DEFAULT 0,
  `is_dish_auto_use` INT NOT NULL DEFAULT 0,
  `holiday_priority` INT NOT NULL DEFAULT 0,
  `enterprise_brand_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`price_scheme_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiPriceSchemeDiscountDetailInfo (007_DALLALINRMSDTO/src/DataModel/BiPriceSchemeDiscountDetailInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_price_scheme_discount_detail` (
  `price_scheme_discount_id` INT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `portions_id` INT NOT NULL DEFAULT 0,
  `dish_type_id` INT NOT NULL DEFAULT 0,
  `dish_property` INT NOT NULL DEFAULT 0,
  `discount_rate` INT NOT NULL DEFAULT 0,
  `price_scheme_id` INT NOT NULL DEFAULT 0,
  `status` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`price_scheme_discount_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiPriceSchemeDishDetailInfo (007_DALLALINRMSDTO/src/DataModel/BiPriceSchemeDishDetailInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_price_scheme_dish_detail` (
  `price_scheme_dish_detail_id` INT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `portions_id` INT NOT NULL DEFAULT 0,
  `price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `room_price1` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `room_price2` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `price_scheme_id` INT NOT NULL DEFAULT 0,
  `detail_status` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`price_scheme_dish_detail_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiPriceSchemeMemberTypeMappingInfo (007_DALLALINRMSDTO/src/DataModel/BiPriceSchemeMemberTypeMappingInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_price_scheme_member_type_mapping` (
  `price_scheme_member_type_id` INT NOT NULL AUTO_INCREMENT,
  `price_scheme_id` INT NOT NULL DEFAULT 0,
  `member_type_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`price_scheme_member_type_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiPriceSchemeWeekInfo (007_DALLALINRMSDTO/src/DataModel/BiPriceSchemeWeekInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_price_scheme_week` (
  `price_scheme_week_id` INT NOT NULL AUTO_INCREMENT,
  `price_scheme_id` INT NOT NULL DEFAULT 0,
  `week_day` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`price_scheme_week_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PrintBillAreaModel (007_DALLALINRMSDTO/src/DALLALIN/RMS/PrintModel/ROM/PrintBillAreaModel.cs)
CREATE TABLE IF NOT EXISTS `bi_print_bill_area` (
  `print_bill_area_no` INT NOT NULL AUTO_INCREMENT,
  `print_bill_type_no` INT NOT NULL DEFAULT 0,
  `area_name` VARCHAR(255) NULL,
  `sort` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `loop_type` TINYINT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` TINYINT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`print_bill_area_no`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PrintFormatDetailModel (007_DALLALINRMSDTO/src/DALLALIN/RMS/PrintModel/ROM/PrintFormatDetailModel.cs)
CREATE TABLE IF NOT EXISTS `bi_print_format_detail` (
  `print_format_detail_id` INT NOT NULL AUTO_INCREMENT,
  `print_format_master_id` INT NOT NULL DEFAULT 0,
  `bill_area_no` INT NOT NULL DEFAULT 0,
  `print_format_item_id` INT NOT NULL DEFAULT 0,
  `item_code` VARCHAR(255) NULL,
  `item_name` VARCHAR(255) NULL,
  `enable_title` TINYINT NOT NULL DEFAULT 0,
  `title` VARCHAR(255) NULL,
  `byte_width` INT NOT NULL DEFAULT 0,
  `font_size` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `data_format` VARCHAR(255) NULL,
  `data_type` TINYINT NOT NULL DEFAULT 0,
  `item_align` TINYINT NOT NULL DEFAULT 0,
  `font_color` TINYINT NOT NULL DEFAULT 0,
  `over_cut_type` TINYINT NOT NULL DEFAULT 0,
  `enable_value` TINYINT NOT NULL DEFAULT 0,
  `item_value` TEXT NULL,
  `default_sort` INT NOT NULL DEFAULT 0,
  `item_sort` INT NOT NULL DEFAULT 0,
  `enable_line` TINYINT NOT NULL DEFAULT 0,
  `prefix` VARCHAR(255) NULL,
  `suffix` VARCHAR(255) NULL,
  `print_empty` TINYINT NOT NULL DEFAULT 0,
  `pic_path` TEXT NULL,
  `pic_height` INT UNSIGNED NULL DEFAULT NULL,
  `test_value` TEXT NULL,
  `line_spacing` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` TINYINT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`print_format_detail_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PrintFormatItemModel (007_DALLALINRMSDTO/src/DALLALIN/RMS/PrintModel/ROM/PrintFormatItemModel.cs)
CREATE TABLE IF NOT EXISTS `bi_print_format_item` (
  `print_format_item_id` INT NOT NULL AUTO_INCREMENT,
  `bill_type_no` INT NOT NULL DEFAULT 0,
  `bill_area_no` INT NOT NULL DEFAULT 0,
  `item_code` VARCHAR(255) NULL,
  `item_name` VARCHAR(255) NULL,
  `data_type` TINYINT NOT NULL DEFAULT 0,
  `enable_title` TINYINT NOT NULL DEFAULT 0,
  `default_title` VARCHAR(255) NULL,
  `default_sort` INT NOT NULL DEFAULT 0,
  `default_byte_width` INT NOT NULL DEFAULT 0,
  `default_font_size` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `default_align` TINYINT NOT NULL DEFAULT 0,
  `default_font_color` TINYINT NOT NULL DEFAULT 0,
  `dafault_cut_type` TINYINT NOT NULL DEFAULT 0,
  `enable_value` TINYINT NOT NULL DEFAULT 0,
  `default_value` TEXT NULL,
  `default_enable_line` TINYINT NOT NULL DEFAULT 0,
  `defaul_prefix` VARCHAR(255) NULL,
  `defaul_suffix` VARCHAR(255) NULL,
  `default_print_empty` TINYINT NOT NULL DEFAULT 0,
  `enable_replace` TINYINT NOT NULL DEFAULT 0,
  `is_custom_text` TINYINT NOT NULL DEFAULT 0,
  `is_custom_item` TINYINT NOT NULL DEFAULT 0,
  `custom_memo` TEXT NULL,
  `custom_join_type` TINYINT NOT NULL DEFAULT 0,
  `test_value` TEXT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` TINYINT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`print_format_item_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PrintFormatItemCustomDetailsModel (007_DALLALINRMSDTO/src/DALLALIN/RMS/PrintModel/ROM/PrintFormatItemCustomDetailsModel.cs)
CREATE TABLE IF NOT EXISTS `bi_print_format_item_custom_details` (
  `details_id` INT NOT NULL AUTO_INCREMENT,
  `custom_item_id` INT NOT NULL DEFAULT 0,
  `print_format_item_id` INT NOT NULL DEFAULT 0,
  `operators` VARCHAR(255) NULL,
  `item_name` VARCHAR(255) NULL,
  `auto_text` TEXT NULL,
  `prefix` VARCHAR(255) NULL,
  `suffix` VARCHAR(255) NULL,
  `is_replace` TINYINT NOT NULL DEFAULT 0,
  `replace_text` TEXT NULL,
  `data_format` VARCHAR(255) NULL,
  `font_size` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `font_color` INT NULL DEFAULT NULL,
  `group_sort` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` TINYINT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`details_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PrintFormatMasterModel (007_DALLALINRMSDTO/src/DALLALIN/RMS/PrintModel/ROM/PrintFormatMasterModel.cs)
CREATE TABLE IF NOT EXISTS `bi_print_format_master` (
  `print_format_master_id` INT NOT NULL AUTO_INCREMENT,
  `bill_type_no` INT NOT NULL DEFAULT 0,
  `format_no` VARCHAR(255) NULL,
  `format_name` VARCHAR(255) NULL,
  `format_class_name` VARCHAR(255) NULL,
  `page_width_type` TINYINT NOT NULL DEFAULT 0,
  `left_space_char` INT NULL DEFAULT NULL,
  `default_over_cut_type` TINYINT NOT NULL DEFAULT 0,
  `default_font_size` DECIMAL(18,4) NULL DEFAULT NULL,
  `default_align` TINYINT NOT NULL DEFAULT 0,
  `title_font_size` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `is_enable` TINYINT NOT NULL DEFAULT 0,
  `is_system` TINYINT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` TINYINT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`print_format_master_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- StaffOrganizationMap (007_DALLALINRMSDTO/src/DataModel/StaffOrganizationMap.cs)
CREATE TABLE IF NOT EXISTS `bi_staff_organization_map` (
  `staff_organization_map_id` INT NOT NULL AUTO_INCREMENT,
  `staff_id` INT NOT NULL DEFAULT 0,
  `is_system_user` INT NOT NULL DEFAULT 0,
  `organization_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`staff_organization_map_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiTerminalInfo (007_DALLALINRMSDTO/src/DataModel/BiTerminalInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_terminal` (
  `terminal_id` INT NOT NULL AUTO_INCREMENT,
  `terminal_name` VARCHAR(255) NULL,
  `terminal_serial` VARCHAR(255) NULL,
  `unique_code` VARCHAR(255) NULL,
  `encrypt_code` VARCHAR(255) NULL,
  `terminal_type` INT NOT NULL DEFAULT 0,
  `remind_message` TEXT NULL,
  `call_popup_type` INT NOT NULL DEFAULT 0,
  `binder_type` INT NOT NULL DEFAULT 0,
  `remark` TEXT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`terminal_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BiTerminalBinderInfo (007_DALLALINRMSDTO/src/DataModel/BiTerminalBinderInfo.cs)
CREATE TABLE IF NOT EXISTS `bi_terminal_binder` (
  `terminal_binder_id` INT NOT NULL AUTO_INCREMENT,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `binder_type` INT NOT NULL DEFAULT 0,
  `binder_data_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`terminal_binder_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BillPrintTemplateInfo (007_DALLALINRMSDTO/src/DataModel/BillPrintTemplateInfo.cs)
CREATE TABLE IF NOT EXISTS `bill_print_template` (
  `print_template_id` INT NOT NULL AUTO_INCREMENT,
  `print_template_name` VARCHAR(255) NULL,
  `bill_Type` INT NOT NULL DEFAULT 0,
  `is_enable` INT NOT NULL DEFAULT 0,
  `is_default` INT NOT NULL DEFAULT 0,
  `template_body` TEXT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`print_template_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BmBusinessTimespanInfo (007_DALLALINRMSDTO/src/DataModel/BmBusinessTimespanInfo.cs)
CREATE TABLE IF NOT EXISTS `bm_business_timespan` (
  `business_timespan_id` INT NOT NULL AUTO_INCREMENT,
  `business_timespan_serial` VARCHAR(255) NULL,
  `business_timespan_name` VARCHAR(255) NULL,
  `mnemonic_code` VARCHAR(255) NULL,
  `start_time` VARCHAR(255) NULL,
  PRIMARY KEY (`business_timespan_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BmDiningTableTypeOrgMapInfo (007_DALLALINRMSDTO/src/DataModel/BmDiningTableTypeOrgMapInfo.cs)
CREATE TABLE IF NOT EXISTS `bm_dining_table_type_org_map` (
  `dining_table_type_org_map_id` INT NOT NULL AUTO_INCREMENT,
  `dining_table_type_id` INT NOT NULL DEFAULT 0,
  `organization_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`dining_table_type_org_map_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BmFloorStrategyMapInfo (007_DALLALINRMSDTO/src/DataModel/BmFloorStrategyMapInfo.cs)
CREATE TABLE IF NOT EXISTS `bm_floor_strategy_map` (
  `floor_strategy_map_id` INT NOT NULL AUTO_INCREMENT,
  `floor_setting_id` INT NOT NULL DEFAULT 0,
  `strategy_type` INT NOT NULL DEFAULT 0,
  `strategy_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`floor_strategy_map_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TimeChargeOfferInfo (007_DALLALINRMSDTO/src/DataModel/TimeChargeOfferInfo.cs)
CREATE TABLE IF NOT EXISTS `bm_time_charge_offer` (
  `time_charge_offer_id` INT NOT NULL AUTO_INCREMENT,
  `serial_number` VARCHAR(255) NULL,
  `offer_name` VARCHAR(255) NULL,
  `time_charge_type` INT NOT NULL DEFAULT 0,
  `limit_max_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `limit_min_time` INT NOT NULL DEFAULT 0,
  `time_minute_unit` INT NOT NULL DEFAULT 0,
  `enable_first_time` INT NOT NULL DEFAULT 0,
  `first_time_minute` INT NOT NULL DEFAULT 0,
  `first_time_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `enable_service_charge` INT NOT NULL DEFAULT 0,
  `service_charge_setting` TEXT NULL,
  `package_setting` TEXT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`time_charge_offer_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TimeChargeOfferDetailsInfo (007_DALLALINRMSDTO/src/DataModel/TimeChargeOfferDetailsInfo.cs)
CREATE TABLE IF NOT EXISTS `bm_time_charge_offer_details` (
  `time_charge_offer_details_id` INT NOT NULL AUTO_INCREMENT,
  `time_charge_offer_id` INT NOT NULL DEFAULT 0,
  `begin_time` DATETIME NULL DEFAULT NULL,
  `end_time` DATETIME NULL DEFAULT NULL,
  `time_minutes` INT NOT NULL DEFAULT 0,
  `amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount` INT NOT NULL DEFAULT 0,
  `sort_index` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`time_charge_offer_details_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BusinessTimespanInfo (007_DALLALINRMSDTO/src/DataModel/BusinessTimespanInfo.cs)
CREATE TABLE IF NOT EXISTS `business_timespan` (
  `business_timespan_id` INT NOT NULL AUTO_INCREMENT,
  `business_timespan_serial` VARCHAR(255) NULL,
  `name` VARCHAR(255) NULL,
  `mnemonic_code` VARCHAR(255) NULL,
  `is_enabled` INT NOT NULL DEFAULT 0,
  `begin_time` VARCHAR(255) NULL,
  `end_time` VARCHAR(255) NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_org` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`business_timespan_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- CdTakeoutOrderInfo (007_DALLALINRMSDTO/src/DataModel/CdTakeoutOrderInfo.cs)
CREATE TABLE IF NOT EXISTS `cd_takeout_order` (
  `takeout_order_id` INT NOT NULL AUTO_INCREMENT,
  `orderId` VARCHAR(255) NULL,
  `extId` VARCHAR(255) NULL,
  `orderNo` VARCHAR(255) NULL,
  `userChannel` VARCHAR(255) NULL,
  `userRemark` TEXT NULL,
  `storeId` BIGINT NOT NULL DEFAULT 0,
  `oldStoreId` BIGINT NOT NULL DEFAULT 0,
  `storeName` VARCHAR(255) NULL,
  `brandId` INT NOT NULL DEFAULT 0,
  `brandName` VARCHAR(255) NULL,
  `name` VARCHAR(255) NULL,
  `phone` VARCHAR(255) NULL,
  `address` TEXT NULL,
  `sendType` INT NOT NULL DEFAULT 0,
  `sendTime` DATETIME NULL DEFAULT NULL,
  `fromType` INT NOT NULL DEFAULT 0,
  `payType` INT NOT NULL DEFAULT 0,
  `isInvoice` INT NOT NULL DEFAULT 0,
  `invoiceType` INT NOT NULL DEFAULT 0,
  `invoice` VARCHAR(255) NULL,
  `price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `realTimeProductPrice` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `productPrice` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `deliveryFee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `orderStatus` INT NOT NULL DEFAULT 0,
  `orderDate` DATETIME NULL DEFAULT NULL,
  `userNote` TEXT NULL,
  `longitude` VARCHAR(255) NULL,
  `latitude` VARCHAR(255) NULL,
  `peopleNum` INT NOT NULL DEFAULT 0,
  `isThirdDistribute` INT NOT NULL DEFAULT 0,
  `meiTuanId` VARCHAR(255) NULL,
  `thirdSn` VARCHAR(255) NULL,
  `sn` VARCHAR(255) NULL,
  `counts` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `products` VARCHAR(255) NULL,
  `discountTotalPrice` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `deliveryDisTotalPrice` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discounts` VARCHAR(255) NULL,
  `merchantPrice` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `merchantBearPrice` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `thirdPlatformBearPrice` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `commission` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `mealFee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `isStoreFirstOrder` INT NOT NULL DEFAULT 0,
  `IsBrandFirstOrder` INT NOT NULL DEFAULT 0,
  `driverStatus` INT NOT NULL DEFAULT 0,
  `userId` INT NOT NULL DEFAULT 0,
  `driveDistance` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `tablewareNote` TEXT NULL,
  `createTime` DATETIME NULL DEFAULT NULL,
  `finishTime` DATETIME NULL DEFAULT NULL,
  `logisticsNo` VARCHAR(255) NULL,
  `isNeedTableware` INT NOT NULL DEFAULT 0,
  `dining_order_id` BIGINT NOT NULL DEFAULT 0,
  `rms_order_status` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `try_handle_count` INT NOT NULL DEFAULT 0,
  `sync_status` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`takeout_order_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- CdTakeoutOrderRefundInfo (007_DALLALINRMSDTO/src/DataModel/CdTakeoutOrderRefundInfo.cs)
CREATE TABLE IF NOT EXISTS `cd_takeout_order_refund` (
  `refund_id` INT NOT NULL AUTO_INCREMENT,
  `orderId` VARCHAR(255) NULL,
  `fromType` INT NOT NULL DEFAULT 0,
  `extOrderId` VARCHAR(255) NULL,
  `refundReason` TEXT NULL,
  `refundPrice` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `refundType` INT NOT NULL DEFAULT 0,
  `refundStatus` INT NOT NULL DEFAULT 0,
  `storeId` BIGINT NOT NULL DEFAULT 0,
  `orderRefundProducts` VARCHAR(255) NULL,
  `handle_status` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`refund_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionInfo (007_DALLALINRMSDTO/src/DataModel/ConsumptionInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption` (
  `consumption_id` BIGINT NOT NULL AUTO_INCREMENT,
  `serial_number` VARCHAR(255) NULL,
  `settlement_log_id` BIGINT NOT NULL DEFAULT 0,
  `member_card_id` INT NOT NULL DEFAULT 0,
  `member_id` INT NOT NULL DEFAULT 0,
  `discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `is_use_member_discount` INT NOT NULL DEFAULT 0,
  `score` INT NOT NULL DEFAULT 0,
  `small_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `change_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `source_fill_minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `fill_minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `print_count` INT NOT NULL DEFAULT 0,
  `source_service_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `service_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `manual_cut_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `is_free_service_fee` INT NOT NULL DEFAULT 0,
  `is_free_min_charge` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `business_date` DATETIME NULL DEFAULT NULL,
  `order_property` INT NOT NULL DEFAULT 0,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `cut_authorizer` INT NOT NULL DEFAULT 0,
  `is_empty_consumption` INT NOT NULL DEFAULT 0,
  `is_has_free_dish` INT NOT NULL DEFAULT 0,
  `is_has_return_dish` INT NOT NULL DEFAULT 0,
  `re_settle_count` INT NOT NULL DEFAULT 0,
  `sync_status` INT NOT NULL DEFAULT 0,
  `sale_income` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `need_pay_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `consumption_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `present_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `special_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_org_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `original_pay_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `invoice_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `people_num` INT NOT NULL DEFAULT 0,
  `order_num` INT NOT NULL DEFAULT 0,
  `other_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `return_dish_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `business_timespan_id` INT NOT NULL DEFAULT 0,
  `consumption_status` INT NOT NULL DEFAULT 0,
  `bill_date` DATETIME NULL DEFAULT NULL,
  `discount_scheme_id` INT NOT NULL DEFAULT 0,
  `discount_desc` TEXT NULL,
  `full_cut_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `full_cut_activity_id` INT NOT NULL DEFAULT 0,
  `no_score` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`consumption_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionCouponDetailInfo (007_DALLALINRMSDTO/src/DataModel/ConsumptionCouponDetailInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_coupon_detail` (
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `payment_id` BIGINT NOT NULL DEFAULT 0,
  `amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `coupon_type` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionDepositInfo (007_DALLALINRMSDTO/src/DataModel/ConsumptionDepositInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_deposit` (
  `consumption_deposit_id` BIGINT NOT NULL AUTO_INCREMENT,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `phone` VARCHAR(255) NULL,
  `customer_name` VARCHAR(255) NULL,
  `remark` TEXT NULL,
  `print_count` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`consumption_deposit_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionDepositPaymentInfo (007_DALLALINRMSDTO/src/DataModel/ConsumptionDepositPaymentInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_deposit_payment` (
  `deposit_payment_id` BIGINT NOT NULL AUTO_INCREMENT,
  `consumption_deposit_id` BIGINT NOT NULL DEFAULT 0,
  `pay_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `payment_id` BIGINT NOT NULL DEFAULT 0,
  `payment_type_id` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`deposit_payment_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionExternalSysMapInfo (007_DALLALINRMSDTO/src/DataModel/ConsumptionExternalSysMapInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_external_sys_map` (
  `map_id` VARCHAR(64) NOT NULL,
  `consumption_id` VARCHAR(255) NULL,
  `external_code` VARCHAR(255) NULL,
  `external_flag` VARCHAR(255) NULL,
  PRIMARY KEY (`map_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionHistoryInfo (007_DALLALINRMSDTO/src/DataModel/ConsumptionHistoryInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_history` (
  `consumption_id` BIGINT NOT NULL AUTO_INCREMENT,
  `serial_number` VARCHAR(255) NULL,
  `settlement_log_id` BIGINT NOT NULL DEFAULT 0,
  `member_card_id` INT NOT NULL DEFAULT 0,
  `member_id` INT NOT NULL DEFAULT 0,
  `money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `is_use_member_discount` INT NOT NULL DEFAULT 0,
  `score` INT NOT NULL DEFAULT 0,
  `discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `small_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `change_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `need_pay_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `source_fill_minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `fill_minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `print_count` INT NOT NULL DEFAULT 0,
  `original_pay_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `source_service_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `service_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `invoice_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `manual_cut_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `is_free_service_fee` INT NOT NULL DEFAULT 0,
  `is_free_min_charge` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `business_date` DATETIME NULL DEFAULT NULL,
  `order_property` INT NOT NULL DEFAULT 0,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `cut_authorizer` INT NOT NULL DEFAULT 0,
  `is_empty_consumption` INT NOT NULL DEFAULT 0,
  `is_has_free_dish` INT NOT NULL DEFAULT 0,
  `is_has_return_dish` INT NOT NULL DEFAULT 0,
  `re_settle_count` INT NOT NULL DEFAULT 0,
  `sync_status` INT NOT NULL DEFAULT 0,
  `dish_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_org_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `consumption_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `present_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `special_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `people_num` INT NOT NULL DEFAULT 0,
  `order_num` INT NOT NULL DEFAULT 0,
  `other_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `sale_income` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `business_timespan_id` INT NOT NULL DEFAULT 0,
  `return_dish_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `consumption_status` INT NOT NULL DEFAULT 0,
  `bill_date` DATETIME NULL DEFAULT NULL,
  `discount_scheme_id` INT NOT NULL DEFAULT 0,
  `discount_desc` TEXT NULL,
  `full_cut_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `full_cut_activity_id` INT NOT NULL DEFAULT 0,
  `no_score` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`consumption_id`),
  KEY `idx_consumption_history_business_date` (`business_date`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionImsBomInfo (007_DALLALINRMSDTO/src/DataModel/ConsumptionImsBomInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_ims_bom` (
  `consumption_ims_bom_id` BIGINT NOT NULL AUTO_INCREMENT,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `daily_settlement_status` INT NOT NULL DEFAULT 0,
  `handle_status` INT NOT NULL DEFAULT 0,
  `sync_status` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`consumption_ims_bom_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionMemberTradeInfo (007_DALLALINRMSDTO/src/DataModel/ConsumptionMemberTradeInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_member_trade` (
  `consumption_member_trade_id` BIGINT NOT NULL AUTO_INCREMENT,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `member_card_id` INT NOT NULL DEFAULT 0,
  `member_number` VARCHAR(255) NULL,
  `member_phone` VARCHAR(255) NULL,
  `member_name` VARCHAR(255) NULL,
  `card_type_name` VARCHAR(255) NULL,
  `score_increase` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `score_remain` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `money_increase` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `money_remain` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `member_card_no` VARCHAR(255) NULL,
  `member_coupon_name` VARCHAR(255) NULL,
  `consumption_payment_id` BIGINT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`consumption_member_trade_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionMessageInfo (007_DALLALINRMSDTO/src/DataModel/ConsumptionMessageInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_message` (
  `consumption_message_id` BIGINT NOT NULL AUTO_INCREMENT,
  `order_id` BIGINT NOT NULL DEFAULT 0,
  `message_type` INT NOT NULL DEFAULT 0,
  `message_text` TEXT NULL,
  `service_user_id` INT NOT NULL DEFAULT 0,
  `online_message_id` INT NOT NULL DEFAULT 0,
  `service_time` DATETIME NULL DEFAULT NULL,
  `call_out_setting_id` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`consumption_message_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionMessageReaderInfo (007_DALLALINRMSDTO/src/DataModel/ConsumptionMessageReaderInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_message_reader` (
  `consumption_message_reader_id` BIGINT NOT NULL AUTO_INCREMENT,
  `consumption_message_id` BIGINT NOT NULL DEFAULT 0,
  `reader_type` INT NOT NULL DEFAULT 0,
  `terminal_code` VARCHAR(255) NULL,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`consumption_message_reader_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionOnlinePayInfo (007_DALLALINRMSDTO/src/DataModel/ConsumptionOnlinePayInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_online_pay` (
  `consumption_online_pay_id` BIGINT NOT NULL AUTO_INCREMENT,
  `order_whole_bill_id` BIGINT NOT NULL DEFAULT 0,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `payment_id` BIGINT NOT NULL DEFAULT 0,
  `trade_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `pay_serial_num` VARCHAR(255) NULL,
  `trade_order_no` VARCHAR(255) NULL,
  `seller_id` VARCHAR(255) NULL,
  `pay_status` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `trade_time` DATETIME NULL DEFAULT NULL,
  `pay_platform` INT NOT NULL DEFAULT 0,
  `check_status` INT NOT NULL DEFAULT 0,
  `err_msg` TEXT NULL,
  PRIMARY KEY (`consumption_online_pay_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionOnlinePayRefundInfo (007_DALLALINRMSDTO/src/DataModel/ConsumptionOnlinePayRefundInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_online_pay_refund` (
  `refund_id` BIGINT NOT NULL AUTO_INCREMENT,
  `consumption_online_pay_id` BIGINT NOT NULL DEFAULT 0,
  `refund_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `refund_trade_no` VARCHAR(255) NULL,
  `trade_no` VARCHAR(255) NULL,
  `refund_status` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `trade_time` DATETIME NULL DEFAULT NULL,
  `err_msg` TEXT NULL,
  PRIMARY KEY (`refund_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionPaymentInfo (007_DALLALINRMSDTO/src/DataModel/ConsumptionPaymentInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_payment` (
  `payment_id` BIGINT NOT NULL AUTO_INCREMENT,
  `payment_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `actually_pay_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `change_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `remark` TEXT NULL,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `member_card_id` INT NOT NULL DEFAULT 0,
  `member_id` INT NOT NULL DEFAULT 0,
  `creditor_id` INT NOT NULL DEFAULT 0,
  `is_member_credit` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `payment_type_id` INT NOT NULL DEFAULT 0,
  `is_invoice` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `authorizer` INT NOT NULL DEFAULT 0,
  `sale_income` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `ticket_id` INT NOT NULL DEFAULT 0,
  `is_from_online` INT NOT NULL DEFAULT 0,
  `ticket_pattern` INT NOT NULL DEFAULT 0,
  `online_pay_order_id` INT NOT NULL DEFAULT 0,
  `credit_user_name` VARCHAR(255) NULL,
  `credit_customer_name` VARCHAR(255) NULL,
  `credit_detail_id` INT NOT NULL DEFAULT 0,
  `principal_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  PRIMARY KEY (`payment_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionPaymentHistoryInfo (007_DALLALINRMSDTO/src/DataModel/ConsumptionPaymentHistoryInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_payment_history` (
  `payment_id` BIGINT NOT NULL AUTO_INCREMENT,
  `payment_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `actually_pay_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `change_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `remark` TEXT NULL,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `payment_type_id` INT NOT NULL DEFAULT 0,
  `is_invoice` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `authorizer` INT NOT NULL DEFAULT 0,
  `member_card_id` INT NOT NULL DEFAULT 0,
  `member_id` INT NOT NULL DEFAULT 0,
  `creditor_id` INT NOT NULL DEFAULT 0,
  `is_member_credit` INT NOT NULL DEFAULT 0,
  `sale_income` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `ticket_id` INT NOT NULL DEFAULT 0,
  `is_from_online` INT NOT NULL DEFAULT 0,
  `ticket_pattern` INT NOT NULL DEFAULT 0,
  `online_pay_order_id` INT NOT NULL DEFAULT 0,
  `credit_user_name` VARCHAR(255) NULL,
  `credit_customer_name` VARCHAR(255) NULL,
  `credit_detail_id` INT NOT NULL DEFAULT 0,
  `principal_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  PRIMARY KEY (`payment_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionPaymentTicketMappingInfo (007_DALLALINRMSDTO/src/ConsumptionPaymentTicketMappingInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_payment_ticket_mapping` (
  `mapping_id` BIGINT NOT NULL AUTO_INCREMENT,
  `payment_id` BIGINT NOT NULL DEFAULT 0,
  `ticket_id` INT NOT NULL DEFAULT 0,
  `ticket_consume_no` VARCHAR(255) NULL,
  `ticket_type_name` VARCHAR(255) NULL,
  `ticket_type_id` INT NOT NULL DEFAULT 0,
  `verify_date` DATETIME NULL DEFAULT NULL,
  `sort_index` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `sold_amt` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`mapping_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionPreSettleLogInfo (007_DALLALINRMSDTO/src/DataModel/ConsumptionPreSettleLogInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_pre_settle_log` (
  `consumption_pre_settle_id` BIGINT NOT NULL AUTO_INCREMENT,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `consumption_data` TEXT NULL,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`consumption_pre_settle_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionVpiaotongInfo (007_DALLALINRMSDTO/src/DALLALIN/RMS/Services/Models/ConsumptionVpiaotongInfo.cs)
CREATE TABLE IF NOT EXISTS `consumption_vpiaotong` (
  `code` VARCHAR(255) NULL,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `created_by` INT UNSIGNED NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `downloadUrl` TEXT NULL,
  `expire_time` DATETIME NULL DEFAULT NULL,
  `extractCode` VARCHAR(255) NULL,
  `invoiceCode` VARCHAR(255) NULL,
  `invoiceDate` DATETIME NULL DEFAULT NULL,
  `invoiceNo` VARCHAR(255) NULL,
  `invoicePdf` VARCHAR(255) NULL,
  `invoiceQrCode` VARCHAR(255) NULL,
  `invoiceReqSerialNo` VARCHAR(255) NULL,
  `invoiceType` TINYINT NOT NULL DEFAULT 0,
  `invoiceUrl` TEXT NULL,
  `msg` TEXT NULL,
  `noTaxAmount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `qrCode` VARCHAR(255) NULL,
  `qrCodePath` TEXT NULL,
  `request_count` TINYINT NOT NULL DEFAULT 0,
  `securityCode` VARCHAR(255) NULL,
  `status_code` TINYINT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  `taxAmount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `taxpayerNum` VARCHAR(255) NULL,
  `tradeNo` VARCHAR(255) NULL,
  `vpiaotong_id` INT UNSIGNED NOT NULL AUTO_INCREMENT,
  PRIMARY KEY (`vpiaotong_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- CookingSaleOutInfo (007_DALLALINRMSDTO/src/CookingSaleOutInfo.cs)
CREATE TABLE IF NOT EXISTS `cooking_sale_out` (
  `cooking_sale_out_id` BIGINT NOT NULL AUTO_INCREMENT,
  `cooking_id` INT NOT NULL DEFAULT 0,
  `sale_out_type` INT NOT NULL DEFAULT 0,
  `num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`cooking_sale_out_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- CrossOrderDishInfo (007_DALLALINRMSDTO/src/DataModel/CrossOrderDishInfo.cs)
CREATE TABLE IF NOT EXISTS `cross_order_dish` (
  `cross_id` BIGINT NOT NULL AUTO_INCREMENT,
  `order_dish_id` BIGINT NOT NULL DEFAULT 0,
  `dish_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `return_dish_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `cross_begin_time` DATETIME NULL DEFAULT NULL,
  `cross_end_time` DATETIME NULL DEFAULT NULL,
  `cross_status` INT NOT NULL DEFAULT 0,
  `is_wait_call` INT NOT NULL DEFAULT 0,
  `timeout_type` INT NOT NULL DEFAULT 0,
  `dish_mark` INT NOT NULL DEFAULT 0,
  `cross_user` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`cross_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- CrossOrderDishHistoryInfo (007_DALLALINRMSDTO/src/DataModel/CrossOrderDishHistoryInfo.cs)
CREATE TABLE IF NOT EXISTS `cross_order_dish_history` (
  `cross_id` BIGINT NOT NULL AUTO_INCREMENT,
  `order_dish_id` BIGINT NOT NULL DEFAULT 0,
  `dish_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `return_dish_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `cross_begin_time` DATETIME NULL DEFAULT NULL,
  `cross_end_time` DATETIME NULL DEFAULT NULL,
  `cross_status` INT NOT NULL DEFAULT 0,
  `is_wait_call` INT NOT NULL DEFAULT 0,
  `timeout_type` INT NOT NULL DEFAULT 0,
  `dish_mark` INT NOT NULL DEFAULT 0,
  `cross_user` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`cross_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- CrossRemindMessageInfo (007_DALLALINRMSDTO/src/DataModel/CrossRemindMessageInfo.cs)
CREATE TABLE IF NOT EXISTS `cross_remind_message` (
  `id` INT NOT NULL AUTO_INCREMENT,
  `message_data_type` INT NOT NULL DEFAULT 0,
  `message_data_id` INT NOT NULL DEFAULT 0,
  `message_text` TEXT NULL,
  `is_play_voice` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- CustDisplayModelInfo (007_DALLALINRMSDTO/src/DataModel/CustDisplayModelInfo.cs)
CREATE TABLE IF NOT EXISTS `cust_display_model` (
  `cust_display_model_id` INT NOT NULL AUTO_INCREMENT,
  `cust_display_model_name` VARCHAR(255) NULL,
  `cmd_init` VARCHAR(255) NULL,
  `cmd_light_on` VARCHAR(255) NULL,
  `cmd_light_black` VARCHAR(255) NULL,
  `cmd_light_price` VARCHAR(255) NULL,
  `cmd_light_total` VARCHAR(255) NULL,
  `cmd_light_summoney` VARCHAR(255) NULL,
  `cmd_light_chge` VARCHAR(255) NULL,
  `cmd_light_text` TEXT NULL,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`cust_display_model_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- CustomerCallInfo (007_DALLALINRMSDTO/src/DataModel/CustomerCallInfo.cs)
CREATE TABLE IF NOT EXISTS `customer_call` (
  `customer_call_id` INT NOT NULL AUTO_INCREMENT,
  `local_tel` VARCHAR(255) NULL,
  `customer_tel` VARCHAR(255) NULL,
  `call_time` DATETIME NULL DEFAULT NULL,
  `call_state` INT NOT NULL DEFAULT 0,
  `dining_order_id` BIGINT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`customer_call_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DataLogInfo (007_DALLALINRMSDTO/src/DataModel/DataLogInfo.cs)
CREATE TABLE IF NOT EXISTS `data_log` (
  `data_log_id` INT NOT NULL AUTO_INCREMENT,
  `business_date` DATETIME NULL DEFAULT NULL,
  `data_status` INT NOT NULL DEFAULT 0,
  `operation_time` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`data_log_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DaySettlementInfo (007_DALLALINRMSDTO/src/DataModel/DaySettlementInfo.cs)
CREATE TABLE IF NOT EXISTS `day_settlement` (
  `day_settlement_id` BIGINT NOT NULL AUTO_INCREMENT,
  `business_date` DATETIME NULL DEFAULT NULL,
  `next_business_date` DATETIME NULL DEFAULT NULL,
  `settlement_status` INT NOT NULL DEFAULT 0,
  `settlement_type` INT NOT NULL DEFAULT 0,
  `begin_time` DATETIME NULL DEFAULT NULL,
  `end_time` DATETIME NULL DEFAULT NULL,
  `resettlement_reason_id` BIGINT NOT NULL DEFAULT 0,
  `related_settlement_id` BIGINT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NULL DEFAULT NULL,
  PRIMARY KEY (`day_settlement_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DaySettlementLogInfo (007_DALLALINRMSDTO/src/DataModel/DataModels/DaySettlementLogInfo.cs)
CREATE TABLE IF NOT EXISTS `day_settlement_log` (
  `day_settlement_log_id` BIGINT NOT NULL AUTO_INCREMENT,
  `business_date` DATETIME NULL DEFAULT NULL,
  `handle_status` INT NOT NULL DEFAULT 0,
  `sync_status` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `max_consumption_id` BIGINT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`day_settlement_log_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DCBLastRequestInfo (007_DALLALINRMSDTO/src/DataModel/DCBLastRequestInfo.cs)
CREATE TABLE IF NOT EXISTS `dcb_request` (
  `dcb_request_id` INT NOT NULL AUTO_INCREMENT,
  `device_no` VARCHAR(255) NULL,
  `request_serial` TEXT NULL,
  `request_time` DATETIME NULL DEFAULT NULL,
  `command_text` TEXT NULL,
  `is_ok` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`dcb_request_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DictionaryDataInfo (007_DALLALINRMSDTO/src/DataModel/DictionaryDataInfo.cs)
CREATE TABLE IF NOT EXISTS `dictionary_data` (
  `dictionary_data_id` INT NOT NULL AUTO_INCREMENT,
  `data_type` INT NOT NULL DEFAULT 0,
  `data_key` VARCHAR(255) NULL,
  `data_value` TEXT NULL,
  `data_value1` INT NOT NULL DEFAULT 0,
  `data_value2` INT NOT NULL DEFAULT 0,
  `data_value3` TEXT NULL,
  `data_value4` TEXT NULL,
  `data_description` TEXT NULL,
  `sort_index` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_on` DATETIME NULL DEFAULT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`dictionary_data_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DiningOrderInfo (007_DALLALINRMSDTO/src/DataModel/DiningOrderInfo.cs)
CREATE TABLE IF NOT EXISTS `dining_order` (
  `order_id` BIGINT NOT NULL AUTO_INCREMENT,
  `whole_bill_id` BIGINT NOT NULL DEFAULT 0,
  `serial_number` VARCHAR(255) NULL,
  `is_main` INT NOT NULL DEFAULT 0,
  `dining_table_id` INT NOT NULL DEFAULT 0,
  `table_card_no` VARCHAR(255) NULL,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `dining_remark` TEXT NULL,
  `people_num` INT NOT NULL DEFAULT 0,
  `bill_date` DATETIME NULL DEFAULT NULL,
  `group_serial` INT NOT NULL DEFAULT 0,
  `need_pay_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `consumption_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `present_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `special_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_org_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `order_status` INT NOT NULL DEFAULT 0,
  `source_service_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `service_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `source_fill_minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `fill_minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `repayment_count` INT NOT NULL DEFAULT 0,
  `member_id` INT NOT NULL DEFAULT 0,
  `member_card_id` INT NOT NULL DEFAULT 0,
  `used_member_discount` INT NOT NULL DEFAULT 0,
  `small_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `waiter` INT NOT NULL DEFAULT 0,
  `begin_time` DATETIME NULL DEFAULT NULL,
  `end_time` DATETIME NULL DEFAULT NULL,
  `snack_type` INT NOT NULL DEFAULT 0,
  `order_source` INT NOT NULL DEFAULT 0,
  `readypay_print_count` INT NOT NULL DEFAULT 0,
  `order_dish_count` INT NOT NULL DEFAULT 0,
  `minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `manual_cut_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `order_property` INT NOT NULL DEFAULT 0,
  `business_timespan_id` INT NOT NULL DEFAULT 0,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `business_date` DATETIME NULL DEFAULT NULL,
  `is_empty_consumption` INT NOT NULL DEFAULT 0,
  `virtual_table_serial` INT NOT NULL DEFAULT 0,
  `discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `sync_status` INT NOT NULL DEFAULT 0,
  `other_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `return_dish_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `online_fans_id` INT NOT NULL DEFAULT 0,
  `discount_scheme_id` INT NOT NULL DEFAULT 0,
  `book_order_id` INT NOT NULL DEFAULT 0,
  `full_cut_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `full_cut_activity_id` INT NOT NULL DEFAULT 0,
  `man_people_num` INT NOT NULL DEFAULT 0,
  `lady_people_num` INT NOT NULL DEFAULT 0,
  `third_order_id` VARCHAR(255) NULL,
  `snack_take_number` VARCHAR(255) NULL,
  `lock_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`order_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DiningOrderHistoryInfo (007_DALLALINRMSDTO/src/DataModel/DiningOrderHistoryInfo.cs)
CREATE TABLE IF NOT EXISTS `dining_order_history` (
  `order_id` BIGINT NOT NULL AUTO_INCREMENT,
  `whole_bill_id` BIGINT NOT NULL DEFAULT 0,
  `serial_number` VARCHAR(255) NULL,
  `is_main` INT NOT NULL DEFAULT 0,
  `dining_table_id` INT NOT NULL DEFAULT 0,
  `table_card_no` VARCHAR(255) NULL,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `dining_remark` TEXT NULL,
  `people_num` INT NOT NULL DEFAULT 0,
  `bill_date` DATETIME NULL DEFAULT NULL,
  `group_serial` INT NOT NULL DEFAULT 0,
  `dish_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_org_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `order_status` INT NOT NULL DEFAULT 0,
  `source_service_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `service_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `source_fill_minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `fill_minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `repayment_count` INT NOT NULL DEFAULT 0,
  `member_id` INT NOT NULL DEFAULT 0,
  `member_card_id` INT NOT NULL DEFAULT 0,
  `used_member_discount` INT NOT NULL DEFAULT 0,
  `small_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `waiter` INT NOT NULL DEFAULT 0,
  `begin_time` DATETIME NULL DEFAULT NULL,
  `end_time` DATETIME NULL DEFAULT NULL,
  `need_pay_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `snack_type` INT NOT NULL DEFAULT 0,
  `order_source` INT NOT NULL DEFAULT 0,
  `readypay_print_count` INT NOT NULL DEFAULT 0,
  `order_dish_count` INT NOT NULL DEFAULT 0,
  `minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `manual_cut_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `order_property` INT NOT NULL DEFAULT 0,
  `business_timespan_id` INT NOT NULL DEFAULT 0,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `business_date` DATETIME NULL DEFAULT NULL,
  `is_empty_consumption` INT NOT NULL DEFAULT 0,
  `virtual_table_serial` INT NOT NULL DEFAULT 0,
  `consumption_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `present_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `special_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `sync_status` INT NOT NULL DEFAULT 0,
  `other_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `return_dish_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `online_fans_id` INT NOT NULL DEFAULT 0,
  `discount_scheme_id` INT NOT NULL DEFAULT 0,
  `book_order_id` INT NOT NULL DEFAULT 0,
  `full_cut_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `full_cut_activity_id` INT NOT NULL DEFAULT 0,
  `man_people_num` INT NOT NULL DEFAULT 0,
  `lady_people_num` INT NOT NULL DEFAULT 0,
  `third_order_id` VARCHAR(255) NULL,
  `snack_take_number` VARCHAR(255) NULL,
  PRIMARY KEY (`order_id`),
  KEY `business_date` (`business_date`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DiningOrderLogInfo (007_DALLALINRMSDTO/src/DataModel/DiningOrderLogInfo.cs)
CREATE TABLE IF NOT EXISTS `dining_order_log` (
  `dining_order_log_id` BIGINT NOT NULL AUTO_INCREMENT,
  `order_id` BIGINT NOT NULL DEFAULT 0,
  `create_by` INT NOT NULL DEFAULT 0,
  `create_on` DATETIME NULL DEFAULT NULL,
  `authorizer` INT NOT NULL DEFAULT 0,
  `remark` TEXT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`dining_order_log_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DiningOrderLogHistoryInfo (007_DALLALINRMSDTO/src/DataModel/DiningOrderLogHistoryInfo.cs)
CREATE TABLE IF NOT EXISTS `dining_order_log_history` (
  `dining_order_log_id` BIGINT NOT NULL AUTO_INCREMENT,
  `order_id` BIGINT NOT NULL DEFAULT 0,
  `create_by` INT NOT NULL DEFAULT 0,
  `create_on` DATETIME NULL DEFAULT NULL,
  `authorizer` INT NOT NULL DEFAULT 0,
  `remark` TEXT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`dining_order_log_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DiningOrderPaymentInfo (007_DALLALINRMSDTO/src/DataModel/DiningOrderPaymentInfo.cs)
CREATE TABLE IF NOT EXISTS `dining_order_payment` (
  `dining_order_payment_id` BIGINT NOT NULL AUTO_INCREMENT,
  `payment_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `payment_type_id` INT NOT NULL DEFAULT 0,
  `dining_order_id` BIGINT NOT NULL DEFAULT 0,
  `payment_status` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `remark` TEXT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`dining_order_payment_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DiningOrderTimerInfo (007_DALLALINRMSDTO/src/DataModel/DiningOrderTimerInfo.cs)
CREATE TABLE IF NOT EXISTS `dining_order_timer` (
  `dining_order_timer_id` BIGINT NOT NULL AUTO_INCREMENT,
  `dining_order_id` BIGINT NOT NULL DEFAULT 0,
  `begin_time` DATETIME NULL DEFAULT NULL,
  `end_time` DATETIME NULL DEFAULT NULL,
  `manual_discount` INT NOT NULL DEFAULT 0,
  `is_stop` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_on` DATETIME NULL DEFAULT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `time_charge_offer_id` VARCHAR(255) NULL,
  PRIMARY KEY (`dining_order_timer_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DiningTableInfo (007_DALLALINRMSDTO/src/DataModel/DiningTableInfo.cs)
CREATE TABLE IF NOT EXISTS `dining_table` (
  `dining_table_id` INT NOT NULL AUTO_INCREMENT,
  `dining_table_type_id` INT NOT NULL DEFAULT 0,
  `table_serial` VARCHAR(255) NULL,
  `table_name` VARCHAR(255) NULL,
  `memory_code` TEXT NULL,
  `is_beside_the_window` INT NOT NULL DEFAULT 0,
  `is_allow_book` INT NOT NULL DEFAULT 0,
  `is_statistics_turn_table` INT NOT NULL DEFAULT 0,
  `floor_id` INT NOT NULL DEFAULT 0,
  `table_people_num` INT NOT NULL DEFAULT 0,
  `table_status` INT NOT NULL DEFAULT 0,
  `category` INT NOT NULL DEFAULT 0,
  `sort_index` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_org` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`dining_table_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DiningTableOperateLockInfo (007_DALLALINRMSDTO/src/DataModel/DiningTableOperateLockInfo.cs)
CREATE TABLE IF NOT EXISTS `dining_table_operate_lock` (
  `lock_id` BIGINT NOT NULL AUTO_INCREMENT,
  `whole_bill_id` BIGINT NOT NULL DEFAULT 0,
  `lock_source` INT NOT NULL DEFAULT 0,
  `lock_time` DATETIME NULL DEFAULT NULL,
  `lock_ip` VARCHAR(255) NULL,
  `lock_mac` VARCHAR(255) NULL,
  `lock_session_id` VARCHAR(255) NULL,
  `lock_order_status` INT NOT NULL DEFAULT 0,
  `lock_operator` INT NOT NULL DEFAULT 0,
  `lock_user` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`lock_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DiningTableTypeInfo (007_DALLALINRMSDTO/src/DataModel/DiningTableTypeInfo.cs)
CREATE TABLE IF NOT EXISTS `dining_table_type` (
  `dining_table_type_id` INT NOT NULL AUTO_INCREMENT,
  `type_serial` VARCHAR(255) NULL,
  `type_name` VARCHAR(255) NULL,
  `type_people_num` INT NOT NULL DEFAULT 0,
  `type_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `type_fee_calculate_type` INT NOT NULL DEFAULT 0,
  `minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `minimum_charge_type` INT NOT NULL DEFAULT 0,
  `is_free_minimum_charge` INT NOT NULL DEFAULT 0,
  `dish_price_type` INT NOT NULL DEFAULT 0,
  `time_charge_type` INT NOT NULL DEFAULT 0,
  `time_charge_offer_id` VARCHAR(255) NULL,
  `enable_ignore_time` INT NOT NULL DEFAULT 0,
  `ignore_time_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `auto_time_charge` INT NOT NULL DEFAULT 0,
  `is_all_organization` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`dining_table_type_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DishInfo (007_DALLALINRMSDTO/src/DataModel/DishInfo.cs)
CREATE TABLE IF NOT EXISTS `dish` (
  `dish_id` INT NOT NULL AUTO_INCREMENT,
  `dish_type_id` INT NOT NULL DEFAULT 0,
  `dish_name` VARCHAR(255) NULL,
  `dish_name2` VARCHAR(255) NULL,
  `package_category` INT NOT NULL DEFAULT 0,
  `is_special` INT NOT NULL DEFAULT 0,
  `dish_serial` VARCHAR(255) NULL,
  `dish_spell` VARCHAR(255) NULL,
  `dish_property` INT NOT NULL DEFAULT 0,
  `is_random_price` INT NOT NULL DEFAULT 0,
  `push_money_type` INT NOT NULL DEFAULT 0,
  `push_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `is_confirm_weight` INT NOT NULL DEFAULT 0,
  `shelf_life` VARCHAR(255) NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `image_id` INT NOT NULL DEFAULT 0,
  `is_temporary` INT NOT NULL DEFAULT 0,
  `is_sync_pad` INT NOT NULL DEFAULT 0,
  `is_sync_dcb` INT NOT NULL DEFAULT 0,
  `is_single_order` INT NOT NULL DEFAULT 0,
  `sort_index` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `is_direct` INT NOT NULL DEFAULT 0,
  `direct_material_id` INT NOT NULL DEFAULT 0,
  `is_modify_num` INT NOT NULL DEFAULT 0,
  `is_enable` INT NOT NULL DEFAULT 0,
  `is_rate_discount` INT NOT NULL DEFAULT 0,
  `is_service_fee` INT NOT NULL DEFAULT 0,
  `allow_score` INT NOT NULL DEFAULT 0,
  `dish_summary` VARCHAR(255) NULL,
  `enabled_min_charge` INT NOT NULL DEFAULT 0,
  `is_ticket_pay` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`dish_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DishCookieMappingInfo (007_DALLALINRMSDTO/src/DataModel/DishCookieMappingInfo.cs)
CREATE TABLE IF NOT EXISTS `dish_cookie_mapping` (
  `dish_cookie_mapping_id` INT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `dish_cookie_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`dish_cookie_mapping_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DishMultiMappingInfo (007_DALLALINRMSDTO/src/DataModel/DishMultiMappingInfo.cs)
CREATE TABLE IF NOT EXISTS `dish_multi_mapping` (
  `dish_multi_mapping_id` INT NOT NULL AUTO_INCREMENT,
  `main_dish_id` INT NOT NULL DEFAULT 0,
  `main_dish_portions_id` INT NOT NULL DEFAULT 0,
  `sub_dish_id` INT NOT NULL DEFAULT 0,
  `sub_dish_portions_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`dish_multi_mapping_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DishPackageInfo (007_DALLALINRMSDTO/src/DataModel/DishPackageInfo.cs)
CREATE TABLE IF NOT EXISTS `dish_package` (
  `package_dish_id` INT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `package_id` INT NOT NULL DEFAULT 0,
  `is_must` INT NOT NULL DEFAULT 0,
  `can_replace` INT NOT NULL DEFAULT 0,
  `dish_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `order_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_portions_id` INT NOT NULL DEFAULT 0,
  `is_default_select` INT NOT NULL DEFAULT 0,
  `sub_dish_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_package_group_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`package_dish_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DishPackageGroupInfo (007_DALLALINRMSDTO/src/DishPackageGroupInfo.cs)
CREATE TABLE IF NOT EXISTS `dish_package_group` (
  `dish_package_group_id` INT NOT NULL AUTO_INCREMENT,
  `dish_package_group_name` VARCHAR(255) NULL,
  `dish_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `min_dish_count` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `only_one_for_same_dish` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `package_id` INT NOT NULL DEFAULT 0,
  `sort_index` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`dish_package_group_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DishPackageReplaceInfo (007_DALLALINRMSDTO/src/DataModel/DishPackageReplaceInfo.cs)
CREATE TABLE IF NOT EXISTS `dish_package_replace` (
  `package_dish_replace_id` INT NOT NULL AUTO_INCREMENT,
  `package_dish_id` INT NOT NULL DEFAULT 0,
  `package_id` INT NOT NULL DEFAULT 0,
  `dish_id` INT NOT NULL DEFAULT 0,
  `dish_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `price_changing` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_portions_id` INT NOT NULL DEFAULT 0,
  `sort_index` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`package_dish_replace_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DishPortionsInfo (007_DALLALINRMSDTO/src/DataModel/DishPortionsInfo.cs)
CREATE TABLE IF NOT EXISTS `dish_portions` (
  `dish_portions_id` INT NOT NULL AUTO_INCREMENT,
  `dish_portions_name` VARCHAR(255) NULL,
  `mnemonic_code` VARCHAR(255) NULL,
  `serial_number` VARCHAR(255) NULL,
  `is_default_portions` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `sort_index` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`dish_portions_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DishPortionsMappingInfo (007_DALLALINRMSDTO/src/DataModel/DishPortionsMappingInfo.cs)
CREATE TABLE IF NOT EXISTS `dish_portions_mapping` (
  `dish_portions_mapping_id` INT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `dish_portions_id` INT NOT NULL DEFAULT 0,
  `price_multiple` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `price_pattern` INT NOT NULL DEFAULT 0,
  `is_default` INT NOT NULL DEFAULT 0,
  `sort_index` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `has_formula` INT NOT NULL DEFAULT 0,
  `vip_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `vip_price1` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `vip_price2` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `price1` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `price2` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `estimated_cost` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`dish_portions_mapping_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DishRfidMappingInfo (007_DALLALINRMSDTO/src/DataModel/DishRfidMappingInfo.cs)
CREATE TABLE IF NOT EXISTS `dish_rfid_mapping` (
  `dish_rfid_mapping_id` INT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `dish_unit_id` INT NOT NULL DEFAULT 0,
  `rfid_no` VARCHAR(255) NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`dish_rfid_mapping_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DishSaleOutInfo (007_DALLALINRMSDTO/src/DataModel/DishSaleOutInfo.cs)
CREATE TABLE IF NOT EXISTS `dish_sale_out` (
  `dish_sale_out_id` BIGINT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `unit_id` INT NOT NULL DEFAULT 0,
  `sale_out_type` INT NOT NULL DEFAULT 0,
  `is_weight` INT NOT NULL DEFAULT 0,
  `is_portions` INT NOT NULL DEFAULT 0,
  `num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `sync_status` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`dish_sale_out_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DishSaleOutPortionsInfo (007_DALLALINRMSDTO/src/DataModel/DishSaleOutPortionsInfo.cs)
CREATE TABLE IF NOT EXISTS `dish_sale_out_portions` (
  `dish_sale_out_portions_id` BIGINT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `dish_portions_id` INT NOT NULL DEFAULT 0,
  `num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`dish_sale_out_portions_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DishTypeInfo (007_DALLALINRMSDTO/src/DataModel/DishTypeInfo.cs)
CREATE TABLE IF NOT EXISTS `dish_type` (
  `dish_type_id` INT NOT NULL AUTO_INCREMENT,
  `parent_id` INT NOT NULL DEFAULT 0,
  `enabled_print_tag` INT NOT NULL DEFAULT 0,
  `dish_type_serial` VARCHAR(255) NULL,
  `mnemonic_code` VARCHAR(255) NULL,
  `dish_type_name` VARCHAR(255) NULL,
  `is_ticket_pay` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sort_order` DECIMAL(18,4) NOT NULL DEFAULT 0,
  PRIMARY KEY (`dish_type_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DishTypeCookieMappingInfo (007_DALLALINRMSDTO/src/DataModel/DishTypeCookieMappingInfo.cs)
CREATE TABLE IF NOT EXISTS `dish_type_cookie_mapping` (
  `dish_type_id` INT NOT NULL DEFAULT 0,
  `dish_cookie_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ElmTakeoutOrderInfo (007_DALLALINRMSDTO/src/DataModel/EleOrderInfo.cs)
CREATE TABLE IF NOT EXISTS `elm_takeout_order` (
  `takeout_order_id` INT NOT NULL AUTO_INCREMENT,
  `address` TEXT NULL,
  `createdAt` DATETIME NULL DEFAULT NULL,
  `activeAt` DATETIME NULL DEFAULT NULL,
  `deliverFee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `vipDeliveryFeeDiscount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `deliverTime` DATETIME NULL DEFAULT NULL,
  `description` TEXT NULL,
  `invoice` VARCHAR(255) NULL,
  `book` INT NOT NULL DEFAULT 0,
  `onlinePaid` INT NOT NULL DEFAULT 0,
  `id` VARCHAR(255) NULL,
  `phoneList` TEXT NULL,
  `shopId` BIGINT NOT NULL DEFAULT 0,
  `openId` VARCHAR(255) NULL,
  `shopName` VARCHAR(255) NULL,
  `daySn` INT NOT NULL DEFAULT 0,
  `status` VARCHAR(255) NULL,
  `refundStatus` VARCHAR(255) NULL,
  `userId` INT NOT NULL DEFAULT 0,
  `totalPrice` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `originalPrice` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `consignee` TEXT NULL,
  `deliveryGeo` VARCHAR(255) NULL,
  `deliveryPoiAddress` TEXT NULL,
  `invoiced` INT NOT NULL DEFAULT 0,
  `income` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `serviceRate` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `serviceFee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `hongbao` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `packageFee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `activityTotal` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `shopPart` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `elemePart` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `downgraded` INT NOT NULL DEFAULT 0,
  `secretPhoneExpireTime` DATETIME NULL DEFAULT NULL,
  `invoiceType` VARCHAR(255) NULL,
  `taxpayerId` VARCHAR(255) NULL,
  `created_on` DATETIME NULL DEFAULT NULL,
  `dining_order_id` BIGINT NOT NULL DEFAULT 0,
  `order_status` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`takeout_order_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ElmTakeoutOrderDetailInfo (007_DALLALINRMSDTO/src/DataModel/EleOrderInfo.cs)
CREATE TABLE IF NOT EXISTS `elm_takeout_order_detail` (
  `takeout_order_id` INT NOT NULL DEFAULT 0,
  `groups` TEXT NULL,
  `orderActivities` TEXT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- FloorSettingInfo (007_DALLALINRMSDTO/src/DataModel/FloorSettingInfo.cs)
CREATE TABLE IF NOT EXISTS `floor_setting` (
  `floor_setting_id` INT NOT NULL AUTO_INCREMENT,
  `floor_name` VARCHAR(255) NULL,
  `floor_people_num` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_org` INT UNSIGNED NOT NULL DEFAULT 0,
  PRIMARY KEY (`floor_setting_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- FunctionBtnDefineInfo (007_DALLALINRMSDTO/src/DataModel/FunctionBtnDefineInfo.cs)
CREATE TABLE IF NOT EXISTS `function_btn_define` (
  `btn_id` INT NOT NULL AUTO_INCREMENT,
  `btn_name` VARCHAR(255) NULL,
  `btn_description` TEXT NULL,
  `btn_shortcut_key` VARCHAR(255) NULL,
  `btn_ui` INT NOT NULL DEFAULT 0,
  `btn_area` INT NOT NULL DEFAULT 0,
  `ui_sort_index` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `area_sort_index` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`btn_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- HangOrderDishInfo (007_DALLALINRMSDTO/src/DataModel/EleOrderInfo.cs)
CREATE TABLE IF NOT EXISTS `hang_order_dish` (
  `hang_order_dish_id` BIGINT NOT NULL AUTO_INCREMENT,
  `order_id` BIGINT NOT NULL DEFAULT 0,
  `hang_content` TEXT NULL,
  `hang_type` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`hang_order_dish_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- HolidaysSettingInfo (007_DALLALINRMSDTO/src/DataModel/HolidaysSettingInfo.cs)
CREATE TABLE IF NOT EXISTS `holidays_setting` (
  `holidays_setting_id` INT NOT NULL AUTO_INCREMENT,
  `holiday_date` DATETIME NULL DEFAULT NULL,
  `description` TEXT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`holidays_setting_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- JuTakeoutBinderInfo (007_DALLALINRMSDTO/src/DataModel/JuTakeoutBinderInfo.cs)
CREATE TABLE IF NOT EXISTS `ju_takeout_binder` (
  `binder_id` INT NOT NULL AUTO_INCREMENT,
  `app_id` VARCHAR(255) NULL,
  `access_key` VARCHAR(255) NULL,
  `secret` VARCHAR(255) NULL,
  `third_store_id` VARCHAR(255) NULL,
  `key_1` VARCHAR(255) NULL,
  `key_2` VARCHAR(255) NULL,
  `key_3` VARCHAR(255) NULL,
  `key_4` VARCHAR(255) NULL,
  `platform` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`binder_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- JuTakeoutDishMappingInfo (007_DALLALINRMSDTO/src/DataModel/JuTakeoutDishMappingInfo.cs)
CREATE TABLE IF NOT EXISTS `ju_takeout_dish_mapping` (
  `mapping_id` INT NOT NULL AUTO_INCREMENT,
  `third_dish_id` VARCHAR(255) NULL,
  `third_unit_id` VARCHAR(255) NULL,
  `dish_id` INT NOT NULL DEFAULT 0,
  `unit_id` INT NOT NULL DEFAULT 0,
  `platform` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`mapping_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- KdsCommonConfigInfo (007_DALLALINRMSDTO/src/DataModel/KdsCommonConfigInfo.cs)
CREATE TABLE IF NOT EXISTS `kds_common_config` (
  `id` BIGINT NOT NULL AUTO_INCREMENT,
  `kds_mode` INT NOT NULL DEFAULT 0,
  `config_json` TEXT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- KdsCrossOrderDishInfo (007_DALLALINRMSDTO/src/DataModel/KdsCrossOrderDishInfo.cs)
CREATE TABLE IF NOT EXISTS `kds_cross_order_dish` (
  `cross_id` BIGINT NOT NULL AUTO_INCREMENT,
  `order_dish_id` BIGINT NOT NULL DEFAULT 0,
  `dining_table_id` INT NOT NULL DEFAULT 0,
  `dining_table_name` VARCHAR(255) NULL,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `dining_order_id` BIGINT NOT NULL DEFAULT 0,
  `consumption_serial_number` VARCHAR(255) NULL,
  `business_date` DATETIME NULL DEFAULT NULL,
  `order_source` INT NOT NULL DEFAULT 0,
  `snack_type` INT NOT NULL DEFAULT 0,
  `is_takeout` INT NOT NULL DEFAULT 0,
  `is_return_dish` INT NOT NULL DEFAULT 0,
  `order_property` INT NOT NULL DEFAULT 0,
  `cross_mode` INT NOT NULL DEFAULT 0,
  `business_timespan_id` INT NOT NULL DEFAULT 0,
  `takeout_serial` VARCHAR(255) NULL,
  `remark` TEXT NULL,
  `takeout_platform` INT NOT NULL DEFAULT 0,
  `dish_id` INT NOT NULL DEFAULT 0,
  `unit_id` INT NOT NULL DEFAULT 0,
  `dish_department_id` INT NOT NULL DEFAULT 0,
  `dish_type_id` INT NOT NULL DEFAULT 0,
  `dish_type_name` VARCHAR(255) NULL,
  `dish_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `return_dish_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `cross_begin_time` DATETIME NULL DEFAULT NULL,
  `cross_end_time` DATETIME NULL DEFAULT NULL,
  `cross_status` INT NOT NULL DEFAULT 0,
  `is_wait_call` INT NOT NULL DEFAULT 0,
  `is_confirm_weight` INT NOT NULL DEFAULT 0,
  `over_time1` INT NOT NULL DEFAULT 0,
  `over_time2` INT NOT NULL DEFAULT 0,
  `over_time3` INT NOT NULL DEFAULT 0,
  `timeout_type` INT NOT NULL DEFAULT 0,
  `takeout_delivery_time` DATETIME NULL DEFAULT NULL,
  `dish_mark` INT NOT NULL DEFAULT 0,
  `dish_property` INT NOT NULL DEFAULT 0,
  `dish_name` VARCHAR(255) NULL,
  `unit_name` VARCHAR(255) NULL,
  `cooking_desc` TEXT NULL,
  `dish_card_no` VARCHAR(255) NULL,
  `current_stage` INT NOT NULL DEFAULT 0,
  `prepare_stage` INT NOT NULL DEFAULT 0,
  `prepare_dispose_salesman_id` INT NOT NULL DEFAULT 0,
  `prepare_dispose_operator_id` INT NOT NULL DEFAULT 0,
  `prepare_dispose_time` DATETIME NULL DEFAULT NULL,
  `prepare_dispose_total_minutes` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `prepare_weight_salesman_id` INT NOT NULL DEFAULT 0,
  `prepare_weight_operator_id` INT NOT NULL DEFAULT 0,
  `prepare_weight_time` DATETIME NULL DEFAULT NULL,
  `prepare_weight_total_minutes` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `prepare_end_salesman_id` INT NOT NULL DEFAULT 0,
  `prepare_end_operator_id` INT NOT NULL DEFAULT 0,
  `prepare_end_time` DATETIME NULL DEFAULT NULL,
  `prepare_end_total_minutes` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `maked_stage` INT NOT NULL DEFAULT 0,
  `maked_assigned_salesman_id` INT NOT NULL DEFAULT 0,
  `maked_assigned_operator_id` INT NOT NULL DEFAULT 0,
  `maked_assigned_time` DATETIME NULL DEFAULT NULL,
  `maked_assigned_total_minutes` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `maked_end_salesman_id` INT NOT NULL DEFAULT 0,
  `maked_end_operator_id` INT NOT NULL DEFAULT 0,
  `maked_end_time` DATETIME NULL DEFAULT NULL,
  `maked_end_total_minutes` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `service_stage` INT NOT NULL DEFAULT 0,
  `service_end_salesman_id` INT NOT NULL DEFAULT 0,
  `service_end_operator_id` INT NOT NULL DEFAULT 0,
  `service_end_time` DATETIME NULL DEFAULT NULL,
  `service_end_total_minutes` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `cross_user` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `reminder_dish_time` DATETIME NULL DEFAULT NULL,
  `return_dish_time` DATETIME NULL DEFAULT NULL,
  `switch_table_time` DATETIME NULL DEFAULT NULL,
  `takeup_dish_time` DATETIME NULL DEFAULT NULL,
  `urgent_dish_time` DATETIME NULL DEFAULT NULL,
  `is_payvoice` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`cross_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- KdsCrossRemindMessageInfo (007_DALLALINRMSDTO/src/DataModel/DataModels/KdsCrossRemindMessageInfo.cs)
CREATE TABLE IF NOT EXISTS `kds_cross_remind_message` (
  `id` BIGINT NOT NULL AUTO_INCREMENT,
  `message_data_type` INT NOT NULL DEFAULT 0,
  `message_data_id` BIGINT NOT NULL DEFAULT 0,
  `message_text` TEXT NULL,
  `message_title` TEXT NULL,
  `msg_type` INT NOT NULL DEFAULT 0,
  `order_dish_id` BIGINT NOT NULL DEFAULT 0,
  `order_id` BIGINT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- KdsDishOverTimeMapInfo (007_DALLALINRMSDTO/src/DataModel/KdsDishOverTimeMapInfo.cs)
CREATE TABLE IF NOT EXISTS `kds_dish_over_time_map` (
  `id` BIGINT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `unit_id` INT NOT NULL DEFAULT 0,
  `over_time1` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `over_time2` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `over_time3` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- KdsSeafoodDishMapInfo (007_DALLALINRMSDTO/src/DataModel/KdsSeafoodDishMapInfo.cs)
CREATE TABLE IF NOT EXISTS `kds_seafood_dish_map` (
  `id` BIGINT NOT NULL AUTO_INCREMENT,
  `data_id` INT NOT NULL DEFAULT 0,
  `data_type` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- KdsStaffAttendanceLogInfo (007_DALLALINRMSDTO/src/DataModel/KdsStaffAttendanceLogInfo.cs)
CREATE TABLE IF NOT EXISTS `kds_staff_attendance_log` (
  `id` BIGINT NOT NULL AUTO_INCREMENT,
  `staff_id` INT NOT NULL DEFAULT 0,
  `job_type` INT NOT NULL DEFAULT 0,
  `start_work_time` DATETIME NULL DEFAULT NULL,
  `end_work_time` DATETIME NULL DEFAULT NULL,
  `start_work_device_id` BIGINT NOT NULL DEFAULT 0,
  `end_work_device_id` BIGINT NOT NULL DEFAULT 0,
  `business_date` DATETIME NULL DEFAULT NULL,
  `attendance_type` INT NOT NULL DEFAULT 0,
  `total_work_minutes` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- KitLocalPrtQueueInfo (007_DALLALINRMSDTO/src/DataModel/KitLocalPrtQueueInfo.cs)
CREATE TABLE IF NOT EXISTS `kit_local_prt_queue` (
  `kit_prt_queue_id` INT NOT NULL AUTO_INCREMENT,
  `kit_type` INT NOT NULL DEFAULT 0,
  `bill_type` INT NOT NULL DEFAULT 0,
  `order_time` DATETIME NULL DEFAULT NULL,
  `bill_dish_count` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `bill_dish_unit` INT NOT NULL DEFAULT 0,
  `bill_dish_names` VARCHAR(255) NULL,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `is_print_again` INT NOT NULL DEFAULT 0,
  `order_id` BIGINT NOT NULL DEFAULT 0,
  `kit_offer_id` BIGINT NOT NULL DEFAULT 0,
  `dining_table_name` VARCHAR(255) NULL,
  `print_content` TEXT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `prt_sort` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`kit_prt_queue_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- KitPrtQueueInfo (007_DALLALINRMSDTO/src/DataModel/KitPrtQueueInfo.cs)
CREATE TABLE IF NOT EXISTS `kit_prt_queue` (
  `kit_prt_queue_id` INT NOT NULL AUTO_INCREMENT,
  `kit_type` INT NOT NULL DEFAULT 0,
  `bill_type` INT NOT NULL DEFAULT 0,
  `printer_id` BIGINT NOT NULL DEFAULT 0,
  `back_printer_id` BIGINT NOT NULL DEFAULT 0,
  `priority` INT NOT NULL DEFAULT 0,
  `print_status` INT NOT NULL DEFAULT 0,
  `fail_count` INT NOT NULL DEFAULT 0,
  `fail_reason` TEXT NULL,
  `serial_no` VARCHAR(255) NULL,
  `order_time` DATETIME NULL DEFAULT NULL,
  `bill_dish_count` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `bill_dish_unit` INT NOT NULL DEFAULT 0,
  `bill_dish_names` VARCHAR(255) NULL,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `queue_del_status` INT NOT NULL DEFAULT 0,
  `print_time` DATETIME NULL DEFAULT NULL,
  `real_printer_id` BIGINT NOT NULL DEFAULT 0,
  `is_reprint` INT NOT NULL DEFAULT 0,
  `is_auto_reprint` INT NOT NULL DEFAULT 0,
  `is_print_again` INT NOT NULL DEFAULT 0,
  `is_back_print` INT NOT NULL DEFAULT 0,
  `kit_offer_id` BIGINT NOT NULL DEFAULT 0,
  `dining_table_name` VARCHAR(255) NULL,
  `print_content` TEXT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `prt_sort` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`kit_prt_queue_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- KitchenOfferInfo (007_DALLALINRMSDTO/src/DataModel/KitchenOfferInfo.cs)
CREATE TABLE IF NOT EXISTS `kitchen_offer` (
  `kitchen_offer_id` INT NOT NULL AUTO_INCREMENT,
  `offer_name` VARCHAR(255) NULL,
  `printer_id` INT NOT NULL DEFAULT 0,
  `print_bill_type` INT NOT NULL DEFAULT 0,
  `print_format_id` INT NOT NULL DEFAULT 0,
  `remark` TEXT NULL,
  `print_swap_table_bill` INT NOT NULL DEFAULT 0,
  `print_dish_swap_bill` INT NOT NULL DEFAULT 0,
  `print_return_dish_bill` INT NOT NULL DEFAULT 0,
  `print_quit_dish_bill` INT NOT NULL DEFAULT 0,
  `print_merge_table_bill` INT NOT NULL DEFAULT 0,
  `print_take_dish_bill` INT NOT NULL DEFAULT 0,
  `print_order_dish_bill` INT NOT NULL DEFAULT 0,
  `print_in_floor` VARCHAR(255) NULL,
  `bill_number` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `is_pos_local` INT NOT NULL DEFAULT 0,
  `is_split_dish` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`kitchen_offer_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- KitchenOfferDetailInfo (007_DALLALINRMSDTO/src/DataModel/KitchenOfferDetailInfo.cs)
CREATE TABLE IF NOT EXISTS `kitchen_offer_detail` (
  `kitchen_offer_detail_id` INT NOT NULL AUTO_INCREMENT,
  `kitchen_offer_id` INT NOT NULL DEFAULT 0,
  `item_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`kitchen_offer_detail_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- KitchenOfferExtendInfo (007_DALLALINRMSDTO/src/DataModel/KitchenOfferExtendInfo.cs)
CREATE TABLE IF NOT EXISTS `kitchen_offer_extend` (
  `kitchen_offer_extend_id` INT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `original_kitchen_offer_id` INT NOT NULL DEFAULT 0,
  `action_type` INT NOT NULL DEFAULT 0,
  `kitchen_offer_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `dish_type_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`kitchen_offer_extend_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemActivityFiltersSettingInfo (007_DALLALINRMSDTO/src/DataMode/MemActivityFiltersSettingInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_activity_filters_setting` (
  `activity_filters_setting_id` INT NOT NULL AUTO_INCREMENT,
  `is_filtered` INT NOT NULL DEFAULT 0,
  `allow_dishes_way` INT NOT NULL DEFAULT 0,
  `not_allow_dishes_way` INT NOT NULL DEFAULT 0,
  `not_all_payment` INT NOT NULL DEFAULT 0,
  `repeat_dishes_calc_way` INT NOT NULL DEFAULT 0,
  `allow_use_with_other_preferential` INT NOT NULL DEFAULT 0,
  `minimun_fee_in_coupon` INT NOT NULL DEFAULT 0,
  `setting_type` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`activity_filters_setting_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemActivityFiltersSettingDishesInfo (007_DALLALINRMSDTO/src/DataModel/EleOrderInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_activity_filters_setting_dishes` (
  `activity_filters_setting_dishes_id` INT NOT NULL AUTO_INCREMENT,
  `activity_filters_setting_id` INT NOT NULL DEFAULT 0,
  `item_id` INT NOT NULL DEFAULT 0,
  `item_name` VARCHAR(255) NULL,
  `item_type` INT NOT NULL DEFAULT 0,
  `unit_id` INT NOT NULL DEFAULT 0,
  `unit_name` VARCHAR(255) NULL,
  `is_filtered` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`activity_filters_setting_dishes_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemCouponStrategyInfo (007_DALLALINRMSDTO/src/DataModel/MemCouponStrategyInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_coupon_strategy` (
  `coupon_strategy_id` INT NOT NULL AUTO_INCREMENT,
  `serial_number` VARCHAR(255) NULL,
  `coupon_strategy_name` VARCHAR(255) NULL,
  `enterprise_brand_id` INT NOT NULL DEFAULT 0,
  `description` TEXT NULL,
  `coupon_type` INT NOT NULL DEFAULT 0,
  `valid_begin_date` DATETIME NULL DEFAULT NULL,
  `valid_end_date` DATETIME NULL DEFAULT NULL,
  `valid_begin_time` VARCHAR(255) NULL,
  `valid_end_time` VARCHAR(255) NULL,
  `is_limit_payway` INT NOT NULL DEFAULT 0,
  `is_double_discount` INT NOT NULL DEFAULT 0,
  `discount_type` INT NOT NULL DEFAULT 0,
  `assign_discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `coupon_detail_type` INT NOT NULL DEFAULT 0,
  `is_all_cardtype` INT NOT NULL DEFAULT 0,
  `is_all_dining_table_type` INT NOT NULL DEFAULT 0,
  `is_all_organization` INT NOT NULL DEFAULT 0,
  `auditor_id` INT NOT NULL DEFAULT 0,
  `is_holidays` INT NOT NULL DEFAULT 0,
  `audit_status` INT NOT NULL DEFAULT 0,
  `audit_time` DATETIME NULL DEFAULT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `valid_time_type` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`coupon_strategy_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemCouponStrategyDetailInfo (007_DALLALINRMSDTO/src/DataModel/MemCouponStrategyDetailInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_coupon_strategy_detail` (
  `coupon_strategy_detail_id` INT NOT NULL AUTO_INCREMENT,
  `coupon_strategy_id` INT NOT NULL DEFAULT 0,
  `item_id` INT NOT NULL DEFAULT 0,
  `unit_id` INT NOT NULL DEFAULT 0,
  `discount_rate` INT NOT NULL DEFAULT 0,
  `member_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `apply_member_type` INT NOT NULL DEFAULT 0,
  `room_price_1` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `room_price_2` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`coupon_strategy_detail_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemCouponStrategyTimespanMapInfo (007_DALLALINRMSDTO/src/DataModel/MemCouponStrategyTimespanMapInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_coupon_strategy_timespan_map` (
  `coupon_strategy_timespan_map_id` INT NOT NULL AUTO_INCREMENT,
  `coupon_strategy_id` INT NOT NULL DEFAULT 0,
  `business_timespan_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`coupon_strategy_timespan_map_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemCreditOnlinePayInfo (007_DALLALINRMSDTO/src/DataModel/MemCreditOnlinePayInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_credit_online_pay` (
  `mem_credit_online_pay_id` INT NOT NULL AUTO_INCREMENT,
  `record_id` INT NOT NULL DEFAULT 0,
  `payment_id` INT NOT NULL DEFAULT 0,
  `payment_pattern_id` INT NOT NULL DEFAULT 0,
  `trade_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `pay_serial_num` VARCHAR(255) NULL,
  `trade_order_no` VARCHAR(255) NULL,
  `cancel_trade_order_no` VARCHAR(255) NULL,
  `seller_id` VARCHAR(255) NULL,
  `pay_status` INT NOT NULL DEFAULT 0,
  `err_msg` TEXT NULL,
  `update_by` INT NOT NULL DEFAULT 0,
  `update_time` DATETIME NULL DEFAULT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `trade_time` DATETIME NULL DEFAULT NULL,
  `pay_platform` INT NOT NULL DEFAULT 0,
  `used_payment_type` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `remark` TEXT NULL,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`mem_credit_online_pay_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemCreditOnlinePayRefundInfo (007_DALLALINRMSDTO/src/DataModel/MemCreditOnlinePayRefundInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_credit_online_pay_refund` (
  `refund_id` INT NOT NULL AUTO_INCREMENT,
  `mem_credit_online_pay_id` INT NOT NULL DEFAULT 0,
  `refund_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `refund_trade_no` VARCHAR(255) NULL,
  `trade_no` VARCHAR(255) NULL,
  `refund_status` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `trade_time` DATETIME NULL DEFAULT NULL,
  `err_msg` TEXT NULL,
  PRIMARY KEY (`refund_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemCreditPayRecordInfo (007_DALLALINRMSDTO/src/DataModel/MemCreditPayRecordInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_credit_pay_record` (
  `record_id` INT NOT NULL AUTO_INCREMENT,
  `serial_number` VARCHAR(255) NULL,
  `bill_status` INT NOT NULL DEFAULT 0,
  `online_credit_pay_id` INT NOT NULL DEFAULT 0,
  `member_id` INT NOT NULL DEFAULT 0,
  `bill_type` INT NOT NULL DEFAULT 0,
  `total_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `pay_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `coupon_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `pay_date` DATETIME NULL DEFAULT NULL,
  `memo` TEXT NULL,
  `business_date` DATETIME NULL DEFAULT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`record_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemCreditPayRecordPaymentInfo (007_DALLALINRMSDTO/src/DataModel/MemCreditPayRecordPaymentInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_credit_pay_record_payment` (
  `payment_id` INT NOT NULL AUTO_INCREMENT,
  `credit_pay_record_id` INT NOT NULL DEFAULT 0,
  `payment_pattern_id` INT NOT NULL DEFAULT 0,
  `payment_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `card_id` INT NOT NULL DEFAULT 0,
  `remark` TEXT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`payment_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MarketingActivityModel (007_DALLALINRMSDTO/src/DataModel/MarketingActivityModel.cs)
CREATE TABLE IF NOT EXISTS `mem_marketing_activity` (
  `marketing_activity_id` INT NOT NULL AUTO_INCREMENT,
  `activity_name` VARCHAR(255) NULL,
  `activity_title` VARCHAR(255) NULL,
  `activity_type` INT NOT NULL DEFAULT 0,
  `activity_object` VARCHAR(255) NULL,
  `activity_status` INT NOT NULL DEFAULT 0,
  `business_id` INT NOT NULL DEFAULT 0,
  `group_send_message_id` INT NOT NULL DEFAULT 0,
  `reward_time` TIME NULL DEFAULT NULL,
  `activity_link` VARCHAR(255) NULL,
  `begin_time` DATETIME NULL DEFAULT NULL,
  `end_time` DATETIME NULL DEFAULT NULL,
  `remark` TEXT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`marketing_activity_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemPromotionStrategyInfo (007_DALLALINRMSDTO/src/DataModel/MemPromotionStrategyInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_promotion_strategy` (
  `promotion_id` INT NOT NULL AUTO_INCREMENT,
  `serial_number` VARCHAR(255) NULL,
  `promotion_type` INT NOT NULL DEFAULT 0,
  `promotion_name` VARCHAR(255) NULL,
  `description` TEXT NULL,
  `brand_id` INT NOT NULL DEFAULT 0,
  `begin_time` DATETIME NULL DEFAULT NULL,
  `end_time` DATETIME NULL DEFAULT NULL,
  `is_use_festival` INT NOT NULL DEFAULT 0,
  `is_use_with_ticket` INT NOT NULL DEFAULT 0,
  `is_share_with_discount` INT NOT NULL DEFAULT 0,
  `is_all_cardtype` INT NOT NULL DEFAULT 0,
  `is_all_organization` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `auditor_id` INT NOT NULL DEFAULT 0,
  `audit_time` DATETIME NULL DEFAULT NULL,
  `audit_status` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`promotion_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemPromotionStrategyDetailInfo (007_DALLALINRMSDTO/src/DataModel/MemPromotionStrategyDetailInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_promotion_strategy_detail` (
  `promotion_strategy_id` INT NOT NULL AUTO_INCREMENT,
  `promotion_id` INT NOT NULL DEFAULT 0,
  `dish_id` INT NOT NULL DEFAULT 0,
  `dish_unit` INT NOT NULL DEFAULT 0,
  `buy_qty` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `give_dish` VARCHAR(255) NULL,
  `give_qty` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `give_type` INT NOT NULL DEFAULT 0,
  `give_dish_id` INT NOT NULL DEFAULT 0,
  `give_dish_unit` INT NOT NULL DEFAULT 0,
  `dish_discount` INT NOT NULL DEFAULT 0,
  `per_give_qty` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`promotion_strategy_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemRechargeOnlinePayInfo (007_DALLALINRMSDTO/src/DataModel/MemRechargeOnlinePayInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_recharge_online_pay` (
  `mem_recharge_online_pay_id` BIGINT NOT NULL AUTO_INCREMENT,
  `mem_recharge_record_id` INT NOT NULL DEFAULT 0,
  `payment_pattern_id` INT NOT NULL DEFAULT 0,
  `trade_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `pay_serial_num` VARCHAR(255) NULL,
  `trade_order_no` VARCHAR(255) NULL,
  `cancel_trade_order_no` VARCHAR(255) NULL,
  `seller_id` VARCHAR(255) NULL,
  `pay_status` INT NOT NULL DEFAULT 0,
  `err_msg` TEXT NULL,
  `update_by` INT NOT NULL DEFAULT 0,
  `update_time` DATETIME NULL DEFAULT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `trade_time` DATETIME NULL DEFAULT NULL,
  `pay_platform` INT NOT NULL DEFAULT 0,
  `used_payment_type` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `remark` TEXT NULL,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`mem_recharge_online_pay_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemRechargeOnlinePayRefundInfo (007_DALLALINRMSDTO/src/DataModel/MemRechargeOnlinePayRefundInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_recharge_online_pay_refund` (
  `refund_id` BIGINT NOT NULL AUTO_INCREMENT,
  `mem_recharge_online_pay_id` BIGINT NOT NULL DEFAULT 0,
  `refund_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `refund_trade_no` VARCHAR(255) NULL,
  `trade_no` VARCHAR(255) NULL,
  `refund_status` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `trade_time` DATETIME NULL DEFAULT NULL,
  `err_msg` TEXT NULL,
  PRIMARY KEY (`refund_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemRechargeRecordInfo (007_DALLALINRMSDTO/src/DataModel/MemRechargeRecordInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_recharge_record` (
  `mem_recharge_record_id` INT NOT NULL AUTO_INCREMENT,
  `serial_number` VARCHAR(255) NULL,
  `amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `present_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `present_type` INT NOT NULL DEFAULT 0,
  `present_ticket_type_id` INT NOT NULL DEFAULT 0,
  `ticket_strategy_id` INT NOT NULL DEFAULT 0,
  `recharge_strategy_id` INT NOT NULL DEFAULT 0,
  `present_ticket_num` INT NOT NULL DEFAULT 0,
  `total_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `invoice_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_card_id` INT NOT NULL DEFAULT 0,
  `member_id` INT NOT NULL DEFAULT 0,
  `member_name` VARCHAR(255) NULL,
  `member_mobile` VARCHAR(255) NULL,
  `card_number` VARCHAR(255) NULL,
  `payment_pattern_id` INT NOT NULL DEFAULT 0,
  `payment_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `recharge_status` INT NOT NULL DEFAULT 0,
  `fail_reason` TEXT NULL,
  `update_by` INT NOT NULL DEFAULT 0,
  `update_time` DATETIME NULL DEFAULT NULL,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `is_stored` INT NOT NULL DEFAULT 0,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `fans_id` INT NOT NULL DEFAULT 0,
  `ticket_package_id` INT NOT NULL DEFAULT 0,
  `remark` TEXT NULL,
  `saler_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`mem_recharge_record_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemRewardStrategyInfo (007_DALLALINRMSDTO/src/DataModel/MemRewardStrategyInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_reward_strategy` (
  `reward_strategy_id` INT NOT NULL AUTO_INCREMENT,
  `serial_no` VARCHAR(255) NULL,
  `strategy_name` VARCHAR(255) NULL,
  `total_awards` INT NOT NULL DEFAULT 0,
  `begin_date` DATETIME NULL DEFAULT NULL,
  `end_date` DATETIME NULL DEFAULT NULL,
  `begin_time` VARCHAR(255) NULL,
  `end_time` VARCHAR(255) NULL,
  `goal_type` INT NOT NULL DEFAULT 0,
  `description` TEXT NULL,
  `is_enabled` INT NOT NULL DEFAULT 0,
  `is_all_organization` INT NOT NULL DEFAULT 0,
  `auditor_id` INT NOT NULL DEFAULT 0,
  `audit_status` INT NOT NULL DEFAULT 0,
  `audit_time` DATETIME NULL DEFAULT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`reward_strategy_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemRewardStrategyDetailInfo (007_DALLALINRMSDTO/src/DataModel/MemRewardStrategyDetailInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_reward_strategy_detail` (
  `reward_strategy_detail_id` INT NOT NULL AUTO_INCREMENT,
  `reward_strategy_id` INT NOT NULL DEFAULT 0,
  `score` INT NOT NULL DEFAULT 0,
  `ticket_strategy_dtl_id` INT NOT NULL DEFAULT 0,
  `ticket_type_id` INT NOT NULL DEFAULT 0,
  `recharge_type` INT NOT NULL DEFAULT 0,
  `recharge_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `random_min_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `random_max_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`reward_strategy_detail_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemRewardStrategyMapInfo (007_DALLALINRMSDTO/src/DataModel/MemRewardStrategyMapInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_reward_strategy_map` (
  `reward_strategy_map_id` INT NOT NULL AUTO_INCREMENT,
  `reward_strategy_id` INT NOT NULL DEFAULT 0,
  `organization_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`reward_strategy_map_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemScoreStrategyInfo (007_DALLALINRMSDTO/src/DataModel/MemScoreStrategyInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_score_strategy` (
  `score_strategy_id` INT NOT NULL AUTO_INCREMENT,
  `serial_number` VARCHAR(255) NULL,
  `score_strategy_name` VARCHAR(255) NULL,
  `enterprise_brand_id` INT NOT NULL DEFAULT 0,
  `description` TEXT NULL,
  `score_get_way` INT NOT NULL DEFAULT 0,
  `valid_begin_date` DATETIME NULL DEFAULT NULL,
  `valid_end_date` DATETIME NULL DEFAULT NULL,
  `valid_begin_time` VARCHAR(255) NULL,
  `valid_end_time` VARCHAR(255) NULL,
  `score_way` INT NOT NULL DEFAULT 0,
  `is_score_dish` INT NOT NULL DEFAULT 0,
  `score_detail_type` INT NOT NULL DEFAULT 0,
  `is_limit_payway` INT NOT NULL DEFAULT 0,
  `is_exclude_specialdish` INT NOT NULL DEFAULT 0,
  `is_exclude_tempdish` INT NOT NULL DEFAULT 0,
  `is_enable_birthday` INT NOT NULL DEFAULT 0,
  `birthday_range` INT NOT NULL DEFAULT 0,
  `birthday_multiple` INT NOT NULL DEFAULT 0,
  `is_all_cardtype` INT NOT NULL DEFAULT 0,
  `auditor_id` INT NOT NULL DEFAULT 0,
  `audit_status` INT NOT NULL DEFAULT 0,
  `is_all_organization` INT NOT NULL DEFAULT 0,
  `audit_time` DATETIME NULL DEFAULT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  `coupon_strategy_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`score_strategy_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemScoreStrategyDetailInfo (007_DALLALINRMSDTO/src/DataModel/MemScoreStrategyDetailInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_score_strategy_detail` (
  `score_strategy_detail_id` INT NOT NULL AUTO_INCREMENT,
  `score_strategy_id` INT NOT NULL DEFAULT 0,
  `score_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `expend_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `award_score` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`score_strategy_detail_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemScoreStrategyDishInfo (007_DALLALINRMSDTO/src/DataModel/MemScoreStrategyDishInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_score_strategy_dish` (
  `score_strategy_dish_id` INT NOT NULL AUTO_INCREMENT,
  `score_strategy_id` INT NOT NULL DEFAULT 0,
  `item_type` INT NOT NULL DEFAULT 0,
  `item_id` INT NOT NULL DEFAULT 0,
  `unit_id` INT NOT NULL DEFAULT 0,
  `score_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `expend_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `award_score` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`score_strategy_dish_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemStrategyCardtypeMapInfo (007_DALLALINRMSDTO/src/DataModel/MemStrategyCardtypeMapInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_strategy_cardtype_map` (
  `strategy_cardtype_map_id` INT NOT NULL AUTO_INCREMENT,
  `strategy_id` INT NOT NULL DEFAULT 0,
  `strategy_type` INT NOT NULL DEFAULT 0,
  `card_type_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`strategy_cardtype_map_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemStrategyDiningTableTypeMapInfo (007_DALLALINRMSDTO/src/DataModel/MemStrategyDiningTableTypeMapInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_strategy_dining_table_type` (
  `strategy_dining_table_type_id` INT UNSIGNED NOT NULL AUTO_INCREMENT,
  `strategy_type` INT UNSIGNED NOT NULL DEFAULT 0,
  `strategy_id` INT UNSIGNED NOT NULL DEFAULT 0,
  `dining_table_type_id` INT UNSIGNED NOT NULL DEFAULT 0,
  `created_by` INT UNSIGNED NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `created_org` INT UNSIGNED NOT NULL DEFAULT 0,
  `modified_by` INT UNSIGNED NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` TINYINT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`strategy_dining_table_type_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemStrategyOrganizationInfo (007_DALLALINRMSDTO/src/DataModel/EleOrderInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_strategy_organization` (
  `strategy_organization_id` INT NOT NULL AUTO_INCREMENT,
  `coupon_strategy_id` INT UNSIGNED NOT NULL DEFAULT 0,
  `strategy_type` INT NOT NULL DEFAULT 0,
  `organization_id` INT UNSIGNED NOT NULL DEFAULT 0,
  `created_org` INT UNSIGNED NOT NULL DEFAULT 0,
  `created_by` INT UNSIGNED NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT UNSIGNED NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` TINYINT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`strategy_organization_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemStrategyPaymentPatternInfo (007_DALLALINRMSDTO/src/DataModel/MemStrategyPaymentPatternInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_strategy_payment_pattern` (
  `strategy_payment_pattern_id` INT NOT NULL AUTO_INCREMENT,
  `strategy_id` INT NOT NULL DEFAULT 0,
  `strategy_type` INT NOT NULL DEFAULT 0,
  `payment_pattern_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`strategy_payment_pattern_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemStrategyTimespanInfo (007_DALLALINRMSDTO/src/DataModel/MemStrategyTimespanInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_strategy_timespan` (
  `strategy_timespan_id` INT NOT NULL AUTO_INCREMENT,
  `strategy_type` INT NOT NULL DEFAULT 0,
  `strategy_id` INT NOT NULL DEFAULT 0,
  `business_timespan_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`strategy_timespan_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemStrategyWeekInfo (007_DALLALINRMSDTO/src/DataModel/MemStrategyWeekInfo.cs)
CREATE TABLE IF NOT EXISTS `mem_strategy_week` (
  `strategy_week_id` INT NOT NULL AUTO_INCREMENT,
  `strategy_id` INT NOT NULL DEFAULT 0,
  `strategy_type` INT NOT NULL DEFAULT 0,
  `week_day` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`strategy_week_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemberFormatDetailInfo (007_DALLALINRMSDTO/src/DataModel/MemberFormatDetailInfo.cs)
CREATE TABLE IF NOT EXISTS `member_format_details` (
  `member_format_details_id` INT NOT NULL AUTO_INCREMENT,
  `member_format_master_id` INT NOT NULL DEFAULT 0,
  `item_code` INT NOT NULL DEFAULT 0,
  `is_visible` INT NOT NULL DEFAULT 0,
  `font_size` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `title` VARCHAR(255) NULL,
  `sort_index` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`member_format_details_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemberFormatMasterInfo (007_DALLALINRMSDTO/src/DataModel/MemberFormatMasterInfo.cs)
CREATE TABLE IF NOT EXISTS `member_format_master` (
  `member_format_master_id` INT NOT NULL AUTO_INCREMENT,
  `format_type` INT NOT NULL DEFAULT 0,
  `is_system` INT NOT NULL DEFAULT 0,
  `status_code` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `is_enabled` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`member_format_master_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MinChargeTimeInfo (007_DALLALINRMSDTO/src/DataModel/MinChargeTimeInfo.cs)
CREATE TABLE IF NOT EXISTS `min_charge_time` (
  `min_charge_time_id` INT NOT NULL AUTO_INCREMENT,
  `begin_time` VARCHAR(255) NULL,
  `end_time` VARCHAR(255) NULL,
  `min_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `begin_min_charge_time` INT NOT NULL DEFAULT 0,
  `time_out_unit` INT NOT NULL DEFAULT 0,
  `time_out_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `begin_time_out` INT NOT NULL DEFAULT 0,
  `dining_table_type_id` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`min_charge_time_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MtTakeoutOrderInfo (007_DALLALINRMSDTO/src/DataModel/EleOrderInfo.cs)
CREATE TABLE IF NOT EXISTS `mt_takeout_order` (
  `takeout_order_id` INT NOT NULL AUTO_INCREMENT,
  `caution` VARCHAR(255) NULL,
  `delivery_time` BIGINT NOT NULL DEFAULT 0,
  `detail` TEXT NULL,
  `city_id` BIGINT NOT NULL DEFAULT 0,
  `e_poi_id` VARCHAR(255) NULL,
  `extras` VARCHAR(255) NULL,
  `has_invoiced` INT NOT NULL DEFAULT 0,
  `invoice_title` VARCHAR(255) NULL,
  `logistics_code` VARCHAR(255) NULL,
  `logistics_status` INT NOT NULL DEFAULT 0,
  `mt_order_id` BIGINT NOT NULL DEFAULT 0,
  `order_id_view` BIGINT NOT NULL DEFAULT 0,
  `order_send_time` BIGINT NOT NULL DEFAULT 0,
  `original_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `pay_type` INT NOT NULL DEFAULT 0,
  `pick_type` TINYINT NOT NULL DEFAULT 0,
  `poi_address` TEXT NULL,
  `poi_id` BIGINT NOT NULL DEFAULT 0,
  `poi_name` VARCHAR(255) NULL,
  `poi_phone` VARCHAR(255) NULL,
  `recipient_address` TEXT NULL,
  `recipient_name` VARCHAR(255) NULL,
  `recipient_phone` VARCHAR(255) NULL,
  `shipper_phone` VARCHAR(255) NULL,
  `shipping_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `mt_status` INT NOT NULL DEFAULT 0,
  `total_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `day_seq` INT NOT NULL DEFAULT 0,
  `dinners_number` INT NOT NULL DEFAULT 0,
  `is_favorites` INT NOT NULL DEFAULT 0,
  `is_poi_first_order` INT NOT NULL DEFAULT 0,
  `refund_list` TEXT NULL,
  `created_on` DATETIME NULL DEFAULT NULL,
  `dining_order_id` BIGINT NOT NULL DEFAULT 0,
  `order_status` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`takeout_order_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MtTakeoutPosBinderInfo (007_DALLALINRMSDTO/src/DataModel/MtTakeoutPosBinderInfo.cs)
CREATE TABLE IF NOT EXISTS `mt_takeout_pos_binder` (
  `takeout_pos_binder_id` INT NOT NULL AUTO_INCREMENT,
  `single_flag` VARCHAR(255) NULL,
  `mac` VARCHAR(255) NULL,
  `is_selected` INT NOT NULL DEFAULT 0,
  `last_access_time` DATETIME NULL DEFAULT NULL,
  `created_on` DATETIME NULL DEFAULT NULL,
  `takeout_type` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`takeout_pos_binder_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OlBookInfo (007_DALLALINRMSDTO/src/OlBookInfo.cs)
CREATE TABLE IF NOT EXISTS `ol_book` (
  `book_id` INT NOT NULL AUTO_INCREMENT,
  `ol_order_id` INT NOT NULL DEFAULT 0,
  `order_status` INT NOT NULL DEFAULT 0,
  `expected_arrival_time` DATETIME NULL DEFAULT NULL,
  `hold_time` DATETIME NULL DEFAULT NULL,
  `business_timespan_id` INT NOT NULL DEFAULT 0,
  `deposit` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `refund_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `confirmed_coming` INT NOT NULL DEFAULT 0,
  `salesman_id` INT NOT NULL DEFAULT 0,
  `cancel_time` DATETIME NULL DEFAULT NULL,
  `cancel_reason_id` INT NOT NULL DEFAULT 0,
  `cancel_type` INT NOT NULL DEFAULT 0,
  `cancel_remark` TEXT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`book_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OlBookDepositInfo (007_DALLALINRMSDTO/src/OlBookDepositInfo.cs)
CREATE TABLE IF NOT EXISTS `ol_book_deposit` (
  `book_deposit_id` INT NOT NULL AUTO_INCREMENT,
  `ol_order_id` INT NOT NULL DEFAULT 0,
  `payment_pattern_id` INT NOT NULL DEFAULT 0,
  `payment_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `is_refund` INT NOT NULL DEFAULT 0,
  `business_date` DATETIME NULL DEFAULT NULL,
  `settlement_log_id` BIGINT NOT NULL DEFAULT 0,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  `actual_income` DECIMAL(18,4) NOT NULL DEFAULT 0,
  PRIMARY KEY (`book_deposit_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OlBookTableInfo (007_DALLALINRMSDTO/src/OlBookTableInfo.cs)
CREATE TABLE IF NOT EXISTS `ol_book_table` (
  `book_table_id` INT NOT NULL AUTO_INCREMENT,
  `ol_order_id` INT NOT NULL DEFAULT 0,
  `dining_table_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`book_table_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- EleOrderInfo (007_DALLALINRMSDTO/src/DataModel/EleOrderInfo.cs)
CREATE TABLE IF NOT EXISTS `ol_ele_order` (
  `activityTotal` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `cancelOrderCreatedAt` DATETIME NULL DEFAULT NULL,
  `cancelOrderDescription` TEXT NULL,
  `coldBoxFee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `consignee` TEXT NULL,
  `created_on` DATETIME NULL DEFAULT NULL,
  `createdAt` DATETIME NULL DEFAULT NULL,
  `daySn` INT NOT NULL DEFAULT 0,
  `deliverFee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `deliveryPoiAddress` TEXT NULL,
  `elemePart` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `hongbao` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `id` VARCHAR(64) NOT NULL,
  `income` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `onlinePaid` INT NOT NULL DEFAULT 0,
  `originalPrice` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `packageFee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `phoneList` TEXT NULL,
  `refundStatus` VARCHAR(255) NULL,
  `serviceFee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `serviceRate` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `shopId` BIGINT NOT NULL DEFAULT 0,
  `shopPart` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `status` VARCHAR(255) NULL,
  `totalPrice` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `vipDeliveryFeeDiscount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `org_id` INT UNSIGNED NOT NULL DEFAULT 0,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  `status_code` TINYINT NOT NULL DEFAULT 1,
  `address` TEXT NULL,
  `activeAt` DATETIME NULL DEFAULT NULL,
  `merchantDeliverySubsidy` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `deliverTime` DATETIME NULL DEFAULT NULL,
  `instantOrderDeliverTime` DATETIME NULL DEFAULT NULL,
  `description` TEXT NULL,
  `groups` TEXT NULL,
  `invoice` VARCHAR(255) NULL,
  `invoiceEmail` VARCHAR(255) NULL,
  `book` VARCHAR(255) NULL,
  `openId` VARCHAR(255) NULL,
  `shopName` VARCHAR(255) NULL,
  `userIdStr` VARCHAR(255) NULL,
  `deliveryGeo` VARCHAR(255) NULL,
  `invoiced` VARCHAR(255) NULL,
  `allowanceServiceFee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `baseLogisticsServiceFee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `timeIntervalMarkUpFee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `distanceIncreaseFee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `additionServicePrice` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `pricePremiums` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `downgraded` VARCHAR(255) NULL,
  `secretPhoneExpireTime` DATETIME NULL DEFAULT NULL,
  `orderActivities` TEXT NULL,
  `invoiceType` VARCHAR(255) NULL,
  `taxpayerId` VARCHAR(255) NULL,
  `orderCommissions` VARCHAR(255) NULL,
  `baiduWaimai` VARCHAR(255) NULL,
  `consigneePhones` TEXT NULL,
  `userExtraInfo` TEXT NULL,
  `superVip` VARCHAR(255) NULL,
  `confirmCookingTime` DATETIME NULL DEFAULT NULL,
  `orderBusinessType` INT NOT NULL DEFAULT 0,
  `pickUpTime` DATETIME NULL DEFAULT NULL,
  `pickUpNumber` INT NOT NULL DEFAULT 0,
  `specUserPart` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `isBusinessOrder` VARCHAR(255) NULL,
  `pinTuanOrder` VARCHAR(255) NULL,
  `extraJson` TEXT NULL,
  `orderSourceTag` VARCHAR(255) NULL,
  `logisticsActivity` VARCHAR(255) NULL,
  `cpcAmount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `contributionAmount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `timeSlice` VARCHAR(255) NULL,
  `timeSliceStart` DATETIME NULL DEFAULT NULL,
  `timeSliceEnd` DATETIME NULL DEFAULT NULL,
  `deliveryProductId` INT NOT NULL DEFAULT 0,
  `brandMemberInfo` TEXT NULL,
  `xyPackFlag` VARCHAR(255) NULL,
  `fulfillServiceFee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `refundInfo` TEXT NULL,
  `syncId` INT NOT NULL DEFAULT 0,
  `businessType` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MeituanSettlementInfo (007_DALLALINRMSDTO/src/DataModel/MeituanSettlementInfo.cs)
CREATE TABLE IF NOT EXISTS `ol_meituan_settlement` (
  `orderId` VARCHAR(255) NULL,
  `commisionAmount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `foodAmount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `offlineOrderSkPayAmount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `payType` INT NOT NULL DEFAULT 0,
  `settleAmount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `shippingAmount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `shippingType` INT NOT NULL DEFAULT 0,
  `totalActivityAmount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `userPayAmount` DECIMAL(18,4) NOT NULL DEFAULT 0
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OlOnlineOrderInfo (007_DALLALINRMSDTO/src/OlOnlineOrderInfo.cs)
CREATE TABLE IF NOT EXISTS `ol_online_order` (
  `ol_order_id` INT NOT NULL AUTO_INCREMENT,
  `content_type` INT NOT NULL DEFAULT 0,
  `order_num` VARCHAR(255) NULL,
  `fans_id` INT NOT NULL DEFAULT 0,
  `real_name` VARCHAR(255) NULL,
  `sex` INT NOT NULL DEFAULT 0,
  `mobile` VARCHAR(255) NULL,
  `need_pay_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `order_platform` INT NOT NULL DEFAULT 0,
  `order_source` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `submit_time` DATETIME NULL DEFAULT NULL,
  `import_time` DATETIME NULL DEFAULT NULL,
  `user_remark` TEXT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  `consumption_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_org_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `fill_minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `manual_cut_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `other_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `people_num` INT NOT NULL DEFAULT 0,
  `preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `present_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `return_dish_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `service_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `small_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `source_fill_minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `source_service_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `special_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `used_member_discount` INT NOT NULL DEFAULT 0,
  `user_type` INT NOT NULL DEFAULT 0,
  `user_id` INT NOT NULL DEFAULT 0,
  `card_id` INT NOT NULL DEFAULT 0,
  `full_cut_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  PRIMARY KEY (`ol_order_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OlOnlineOrderDishInfo (007_DALLALINRMSDTO/src/OlOnlineOrderDishInfo.cs)
CREATE TABLE IF NOT EXISTS `ol_online_order_dish` (
  `ol_order_dish_id` INT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `dish_name` VARCHAR(255) NULL,
  `ol_order_id` INT NOT NULL DEFAULT 0,
  `fans_id` INT NOT NULL DEFAULT 0,
  `unit_id` INT NOT NULL DEFAULT 0,
  `is_confirm_weight` INT NOT NULL DEFAULT 0,
  `dish_price_org` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `belong_order_dish_id` INT NOT NULL DEFAULT 0,
  `dish_package_id` INT NOT NULL DEFAULT 0,
  `cooking_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `sort_index` INT NOT NULL DEFAULT 0,
  `dish_property` INT NOT NULL DEFAULT 0,
  `dish_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  `actual_cooking_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `after_discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `after_discount_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `bargained_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount_scheme_id` INT NOT NULL DEFAULT 0,
  `discount_type` INT NOT NULL DEFAULT 0,
  `dish_org_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_price_add` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_return_count` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `free_type` INT NOT NULL DEFAULT 0,
  `takeout_gift_id` INT NOT NULL DEFAULT 0,
  `member_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_coupon_offer_id` INT NOT NULL DEFAULT 0,
  `member_discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `normal_discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `normal_discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `other_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `present_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `price_offer_id` INT NOT NULL DEFAULT 0,
  `price_type` INT NOT NULL DEFAULT 0,
  `replace_package_dish_id` INT NOT NULL DEFAULT 0,
  `return_order_dish_id` INT NOT NULL DEFAULT 0,
  `sale_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `special_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `special_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `special_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `tea_type` INT NOT NULL DEFAULT 0,
  `ticket_id` INT NOT NULL DEFAULT 0,
  `is_takeaway` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`ol_order_dish_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OlOnlineOrderDishRequestMappingInfo (007_DALLALINRMSDTO/src/OlOnlineOrderDishRequestMappingInfo.cs)
CREATE TABLE IF NOT EXISTS `ol_online_order_dish_request_mapping` (
  `mapping_id` INT NOT NULL AUTO_INCREMENT,
  `online_order_dish_id` INT NOT NULL DEFAULT 0,
  `request_id` INT NOT NULL DEFAULT 0,
  `request_name` TEXT NULL,
  `request_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `request_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  `return_request_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  PRIMARY KEY (`mapping_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OlTakeoutInfo (007_DALLALINRMSDTO/src/OlTakeoutInfo.cs)
CREATE TABLE IF NOT EXISTS `ol_takeout` (
  `ol_takeout_id` INT NOT NULL AUTO_INCREMENT,
  `ol_order_id` INT NOT NULL DEFAULT 0,
  `short_order_no` VARCHAR(255) NULL,
  `order_status` INT NOT NULL DEFAULT 0,
  `user_require_cancel` INT NOT NULL DEFAULT 0,
  `pay_way` INT NOT NULL DEFAULT 0,
  `self_taken` INT NOT NULL DEFAULT 0,
  `require_invoice` INT NOT NULL DEFAULT 0,
  `user_address_id` INT NOT NULL DEFAULT 0,
  `address` TEXT NULL,
  `expected_arrival` DATETIME NULL DEFAULT NULL,
  `merchant_decided_time` DATETIME NULL DEFAULT NULL,
  `merchant_shipped_time` DATETIME NULL DEFAULT NULL,
  `completed_time` DATETIME NULL DEFAULT NULL,
  `cancel_time` DATETIME NULL DEFAULT NULL,
  `cancel_reason_id` INT NOT NULL DEFAULT 0,
  `shipping_feedback_time` DATETIME NULL DEFAULT NULL,
  `rejected_reason_id` BIGINT NOT NULL DEFAULT 0,
  `merchant_confirmed_rejected_time` DATETIME NULL DEFAULT NULL,
  `merchant_completable_time` DATETIME NULL DEFAULT NULL,
  `deliveryman_id` INT NOT NULL DEFAULT 0,
  `is_user_deleted` INT NOT NULL DEFAULT 0,
  `takeout_deduction_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `cancel_type` INT NOT NULL DEFAULT 0,
  `cancel_remark` TEXT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`ol_takeout_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- YidingOrderInfo (007_DALLALINRMSDTO/src/DataModel/YidingOrderInfo.cs)
CREATE TABLE IF NOT EXISTS `ol_yiding_order` (
  `yiding_order_id` BIGINT NOT NULL AUTO_INCREMENT,
  `pos_book_id` INT NOT NULL DEFAULT 0,
  `resv_order` VARCHAR(255) NULL,
  `resv_date` DATETIME NULL DEFAULT NULL,
  `area_code` VARCHAR(255) NULL,
  `table_code` VARCHAR(255) NULL,
  `resv_num` INT NOT NULL DEFAULT 0,
  `vip_phone` VARCHAR(255) NULL,
  `vip_name` VARCHAR(255) NULL,
  `vip_sex` VARCHAR(255) NULL,
  `remark` TEXT NULL,
  `meal_type_code` VARCHAR(255) NULL,
  `meal_type_name` VARCHAR(255) NULL,
  `app_user_code` VARCHAR(255) NULL,
  `app_user_name` VARCHAR(255) NULL,
  `is_dish` TINYINT NOT NULL DEFAULT 0,
  `order_type` TINYINT NOT NULL DEFAULT 0,
  `pay_type` TINYINT NOT NULL DEFAULT 0,
  `detail` TEXT NULL,
  `order_create_time` DATETIME NULL DEFAULT NULL,
  `order_confirm_time` DATETIME NULL DEFAULT NULL,
  `order_status` TINYINT NOT NULL DEFAULT 0,
  `created_by` INT UNSIGNED NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT UNSIGNED NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` TINYINT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  `time_stamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`yiding_order_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OnlineBankPayInfo (007_DALLALINRMSDTO/src/DataModel/OnlineBankPayInfo.cs)
CREATE TABLE IF NOT EXISTS `online_bank_pay` (
  `online_bank_pay_id` BIGINT NOT NULL AUTO_INCREMENT,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `payment_id` BIGINT NOT NULL DEFAULT 0,
  `payment_type` INT NOT NULL DEFAULT 0,
  `trade_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `order_no` VARCHAR(255) NULL,
  `trade_no` VARCHAR(255) NULL,
  `cancel_trade_no` VARCHAR(255) NULL,
  `pay_status` INT NOT NULL DEFAULT 0,
  `trade_type` INT NOT NULL DEFAULT 0,
  `fail_reason` TEXT NULL,
  `trade_time` DATETIME NULL DEFAULT NULL,
  `trade_terminal_type` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`online_bank_pay_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OnlineOrderMappingInfo (007_DALLALINRMSDTO/src/OnlineOrderMappingInfo.cs)
CREATE TABLE IF NOT EXISTS `online_order_mapping` (
  `online_order_mapping_id` BIGINT NOT NULL AUTO_INCREMENT,
  `online_order_id` INT NOT NULL DEFAULT 0,
  `order_whole_bill_id` BIGINT NOT NULL DEFAULT 0,
  `order_id` BIGINT NOT NULL DEFAULT 0,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `wx_fans_id` INT NOT NULL DEFAULT 0,
  `online_order_type` INT NOT NULL DEFAULT 0,
  `online_nick_name` VARCHAR(255) NULL,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`online_order_mapping_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OnlinePaymentMappingInfo (007_DALLALINRMSDTO/src/DataModel/OnlinePaymentMappingInfo.cs)
CREATE TABLE IF NOT EXISTS `online_payment_mapping` (
  `online_payment_mapping_id` BIGINT NOT NULL AUTO_INCREMENT,
  `online_payment_id` INT NOT NULL DEFAULT 0,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `wx_fans_id` INT NOT NULL DEFAULT 0,
  `online_nick_name` VARCHAR(255) NULL,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`online_payment_mapping_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OperationLogInfo (007_DALLALINRMSDTO/src/DataModel/OperationLogInfo.cs)
CREATE TABLE IF NOT EXISTS `operation_log` (
  `log_id` BIGINT NOT NULL AUTO_INCREMENT,
  `module_type` INT NOT NULL DEFAULT 0,
  `function_type` INT NOT NULL DEFAULT 0,
  `operation_type` INT NOT NULL DEFAULT 0,
  `operation_time` DATETIME NULL DEFAULT NULL,
  `operator` INT NOT NULL DEFAULT 0,
  `operation_detail` TEXT NULL,
  `bill_id` BIGINT NOT NULL DEFAULT 0,
  `bill_serial` VARCHAR(255) NULL,
  `authorizer` INT NOT NULL DEFAULT 0,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `device_name` VARCHAR(255) NULL,
  `business_date` DATETIME NULL DEFAULT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`log_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OrderDishInfo (007_DALLALINRMSDTO/src/DataModel/OrderDishInfo.cs)
CREATE TABLE IF NOT EXISTS `order_dish` (
  `special_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `special_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `present_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `special_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `normal_discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_price_org` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `actual_cooking_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `bargained_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `after_discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `after_discount_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `cooking_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_org_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `sale_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `actual_income` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `false_income` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `service_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `order_dish_id` BIGINT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `dish_name` VARCHAR(255) NULL,
  `dining_order_id` BIGINT NOT NULL DEFAULT 0,
  `discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `normal_discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `belong_order_dish_id` BIGINT NOT NULL DEFAULT 0,
  `dish_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `banquet_num` INT NOT NULL DEFAULT 0,
  `package_dish_id` INT NOT NULL DEFAULT 0,
  `replace_package_dish_id` INT NOT NULL DEFAULT 0,
  `is_free_dish` INT NOT NULL DEFAULT 0,
  `return_order_dish_id` BIGINT NOT NULL DEFAULT 0,
  `order_dish_status` INT NOT NULL DEFAULT 0,
  `dish_return_count` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_price_add` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_portions_id` INT NOT NULL DEFAULT 0,
  `is_confirm_weight` INT NOT NULL DEFAULT 0,
  `sort_index` INT NOT NULL DEFAULT 0,
  `is_take_out` INT NOT NULL DEFAULT 0,
  `dish_reminder_date` DATETIME NULL DEFAULT NULL,
  `waiter` INT NOT NULL DEFAULT 0,
  `tea_type` INT NOT NULL DEFAULT 0,
  `order_date` DATETIME NULL DEFAULT NULL,
  `kitchen_remark` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `price_type` INT NOT NULL DEFAULT 0,
  `price_offer_id` INT NOT NULL DEFAULT 0,
  `member_coupon_offer_id` INT NOT NULL DEFAULT 0,
  `discount_type` INT NOT NULL DEFAULT 0,
  `weight_copies` INT NOT NULL DEFAULT 0,
  `coupon_offer_id` INT NOT NULL DEFAULT 0,
  `dish_property` INT NOT NULL DEFAULT 0,
  `dining_order_log_id` BIGINT NOT NULL DEFAULT 0,
  `is_after_resettle` INT NOT NULL DEFAULT 0,
  `discount_scheme_id` INT NOT NULL DEFAULT 0,
  `other_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `online_order_dish_id` INT NOT NULL DEFAULT 0,
  `online_order_id` INT NOT NULL DEFAULT 0,
  `extend_item_id` BIGINT NOT NULL DEFAULT 0,
  `extend_item_type` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`order_dish_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OrderDishHistoryInfo (007_DALLALINRMSDTO/src/DataModel/OrderDishHistoryInfo.cs)
CREATE TABLE IF NOT EXISTS `order_dish_history` (
  `order_dish_id` BIGINT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `dish_name` VARCHAR(255) NULL,
  `dining_order_id` BIGINT NOT NULL DEFAULT 0,
  `discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `normal_discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `belong_order_dish_id` BIGINT NOT NULL DEFAULT 0,
  `dish_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `banquet_num` INT NOT NULL DEFAULT 0,
  `cooking_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `actual_cooking_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `package_dish_id` INT NOT NULL DEFAULT 0,
  `replace_package_dish_id` INT NOT NULL DEFAULT 0,
  `is_free_dish` INT NOT NULL DEFAULT 0,
  `return_order_dish_id` BIGINT NOT NULL DEFAULT 0,
  `order_dish_status` INT NOT NULL DEFAULT 0,
  `dish_return_count` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_price_org` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_price_add` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_portions_id` INT NOT NULL DEFAULT 0,
  `is_confirm_weight` INT NOT NULL DEFAULT 0,
  `sort_index` INT NOT NULL DEFAULT 0,
  `is_take_out` INT NOT NULL DEFAULT 0,
  `dish_reminder_date` DATETIME NULL DEFAULT NULL,
  `waiter` INT NOT NULL DEFAULT 0,
  `tea_type` INT NOT NULL DEFAULT 0,
  `order_date` DATETIME NULL DEFAULT NULL,
  `kitchen_remark` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `price_type` INT NOT NULL DEFAULT 0,
  `price_offer_id` INT NOT NULL DEFAULT 0,
  `member_coupon_offer_id` INT NOT NULL DEFAULT 0,
  `discount_type` INT NOT NULL DEFAULT 0,
  `weight_copies` INT NOT NULL DEFAULT 0,
  `coupon_offer_id` INT NOT NULL DEFAULT 0,
  `dish_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_org_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_property` INT NOT NULL DEFAULT 0,
  `dining_order_log_id` BIGINT NOT NULL DEFAULT 0,
  `is_after_resettle` INT NOT NULL DEFAULT 0,
  `member_discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `normal_discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `special_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `special_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `after_discount_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `after_discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `present_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `special_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `sale_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount_scheme_id` INT NOT NULL DEFAULT 0,
  `bargained_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `other_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `online_order_dish_id` INT NOT NULL DEFAULT 0,
  `online_order_id` INT NOT NULL DEFAULT 0,
  `actual_income` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `false_income` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `service_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `extend_item_id` BIGINT NOT NULL DEFAULT 0,
  `extend_item_type` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`order_dish_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OrderDishOperationAuthorizerInfo (007_DALLALINRMSDTO/src/DataModel/OrderDishOperationAuthorizerInfo.cs)
CREATE TABLE IF NOT EXISTS `order_dish_operation_authorizer` (
  `operation_authorizer_id` BIGINT NOT NULL AUTO_INCREMENT,
  `operation_type` INT NOT NULL DEFAULT 0,
  `operator` INT NOT NULL DEFAULT 0,
  `authorizer` INT NOT NULL DEFAULT 0,
  `authorize_time` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `operation_reason_id` INT NOT NULL DEFAULT 0,
  `operation_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `operation_before_value` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `operation_after_value` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `order_dish_id` BIGINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`operation_authorizer_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OrderDishOperationAuthorizerHistoryInfo (007_DALLALINRMSDTO/src/DataModel/OrderDishOperationAuthorizerHistoryInfo.cs)
CREATE TABLE IF NOT EXISTS `order_dish_operation_authorizer_history` (
  `operation_authorizer_id` BIGINT NOT NULL AUTO_INCREMENT,
  `operation_type` INT NOT NULL DEFAULT 0,
  `operator` INT NOT NULL DEFAULT 0,
  `authorizer` INT NOT NULL DEFAULT 0,
  `authorize_time` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `operation_reason_id` INT NOT NULL DEFAULT 0,
  `operation_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `operation_before_value` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `operation_after_value` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `order_dish_id` BIGINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`operation_authorizer_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OrderDishRequestMappingInfo (007_DALLALINRMSDTO/src/DataModel/OrderDishRequestMappingInfo.cs)
CREATE TABLE IF NOT EXISTS `order_dish_request_mapping` (
  `mapping_id` BIGINT NOT NULL AUTO_INCREMENT,
  `order_dish_id` BIGINT NOT NULL DEFAULT 0,
  `request_id` INT NOT NULL DEFAULT 0,
  `request_name` TEXT NULL,
  `request_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `request_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `return_request_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `extend_item_id` BIGINT NOT NULL DEFAULT 0,
  `extend_item_type` INT NOT NULL DEFAULT 0,
  `dish_num_multiple` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `request_num_original` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `is_manual` TINYINT(1) NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`mapping_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OrderDishRequestMappingHistoryInfo (007_DALLALINRMSDTO/src/DataModel/OrderDishRequestMappingHistoryInfo.cs)
CREATE TABLE IF NOT EXISTS `order_dish_request_mapping_history` (
  `mapping_id` BIGINT NOT NULL AUTO_INCREMENT,
  `order_dish_id` BIGINT NOT NULL DEFAULT 0,
  `request_id` INT NOT NULL DEFAULT 0,
  `request_name` TEXT NULL,
  `request_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `request_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `discount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `return_request_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `extend_item_id` BIGINT NOT NULL DEFAULT 0,
  `extend_item_type` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`mapping_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- OrderSerialNumberInfo (007_DALLALINRMSDTO/src/DataModel/OrderSerialNumberInfo.cs)
CREATE TABLE IF NOT EXISTS `order_serial_number` (
  `order_serial_number_id` INT NOT NULL AUTO_INCREMENT,
  `serial_number_type` INT NOT NULL DEFAULT 0,
  `serial_date` DATETIME NULL DEFAULT NULL,
  `serial_number_prefix` VARCHAR(255) NULL,
  `last_serial` INT NOT NULL DEFAULT 0,
  `last_serial_char` VARCHAR(255) NULL,
  PRIMARY KEY (`order_serial_number_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PaymentPatternInfo (007_DALLALINRMSDTO/src/DataModel/PaymentPatternInfo.cs)
CREATE TABLE IF NOT EXISTS `payment_pattern` (
  `payment_pattern_id` INT NOT NULL AUTO_INCREMENT,
  `payment_pattern_serial` VARCHAR(255) NULL,
  `payment_pattern_name` VARCHAR(255) NULL,
  `payment_pattern_type` INT NOT NULL DEFAULT 0,
  `third_payment_type` INT NOT NULL DEFAULT 0,
  `payment_property` INT NOT NULL DEFAULT 0,
  `symbol` VARCHAR(255) NULL,
  `shortcut_key` VARCHAR(255) NULL,
  `is_system` INT NOT NULL DEFAULT 0,
  `is_invoice` INT NOT NULL DEFAULT 0,
  `is_change` INT NOT NULL DEFAULT 0,
  `is_allow_negative` INT NOT NULL DEFAULT 0,
  `is_online_ticket` INT NOT NULL DEFAULT 0,
  `denomination_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `real_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `is_enable` INT NOT NULL DEFAULT 0,
  `sort_index` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `is_all_organization` INT NOT NULL DEFAULT 0,
  `is_allow_cashbox` INT NOT NULL DEFAULT 0,
  `is_allow_score` INT NOT NULL DEFAULT 0,
  `is_base_currency` INT NOT NULL DEFAULT 0,
  `max_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `unit` VARCHAR(255) NULL DEFAULT NULL,
  PRIMARY KEY (`payment_pattern_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- RoleDishOperationInfo (007_DALLALINRMSDTO/src/DataModel/RoleDishOperationInfo.cs)
CREATE TABLE IF NOT EXISTS `pl_role_dish_operation` (
  `created_by` INT UNSIGNED NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `created_org` INT UNSIGNED NOT NULL DEFAULT 0,
  `item_id` INT UNSIGNED NOT NULL DEFAULT 0,
  `item_type` TINYINT NOT NULL DEFAULT 0,
  `modified_by` INT UNSIGNED NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `operation_type` TINYINT NOT NULL DEFAULT 0,
  `role_dish_operation_id` INT UNSIGNED NOT NULL AUTO_INCREMENT,
  `role_id` INT UNSIGNED NOT NULL DEFAULT 0,
  `status_code` TINYINT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  `unit_id` INT UNSIGNED NOT NULL DEFAULT 0,
  PRIMARY KEY (`role_dish_operation_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PlStaffloginOrganizationMapInfo (007_DALLALINRMSDTO/src/DataModel/PlStaffloginOrganizationMapInfo.cs)
CREATE TABLE IF NOT EXISTS `pl_stafflogin_organization_map` (
  `stafflogin_organization_id` INT NOT NULL AUTO_INCREMENT,
  `staff_id` INT NOT NULL DEFAULT 0,
  `organization_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `created_org` INT NOT NULL DEFAULT 0,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`stafflogin_organization_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PosComputerInfo (007_DALLALINRMSDTO/src/DataModel/PosComputerInfo.cs)
CREATE TABLE IF NOT EXISTS `pos_computer` (
  `pos_computer_id` INT NOT NULL AUTO_INCREMENT,
  `pos_name` VARCHAR(255) NULL,
  `computer_name` VARCHAR(255) NULL,
  `computer_code` VARCHAR(255) NULL,
  `computer_ip` VARCHAR(255) NULL,
  `computer_mac` VARCHAR(255) NULL,
  `device_type` INT NOT NULL DEFAULT 0,
  `bi_terminal_id` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`pos_computer_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PosKitchenOfferInfo (007_DALLALINRMSDTO/src/DataModel/PosKitchenOfferInfo.cs)
CREATE TABLE IF NOT EXISTS `pos_kitchen_offer` (
  `kitchen_offer_id` BIGINT NOT NULL AUTO_INCREMENT,
  `kitchen_offer_group_id` BIGINT NOT NULL DEFAULT 0,
  `offer_name` VARCHAR(255) NULL,
  `printer_id` BIGINT NOT NULL DEFAULT 0,
  `print_bill_type` INT NOT NULL DEFAULT 0,
  `print_format_id` BIGINT NOT NULL DEFAULT 0,
  `remark` TEXT NULL,
  `print_swap_table_bill` INT NOT NULL DEFAULT 0,
  `print_dish_swap_bill` INT NOT NULL DEFAULT 0,
  `print_return_dish_bill` INT NOT NULL DEFAULT 0,
  `print_quit_dish_bill` INT NOT NULL DEFAULT 0,
  `print_merge_table_bill` INT NOT NULL DEFAULT 0,
  `print_take_dish_bill` INT NOT NULL DEFAULT 0,
  `print_order_dish_bill` INT NOT NULL DEFAULT 0,
  `print_in_floor` VARCHAR(255) NULL,
  `bill_number` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `is_pos_local` INT NOT NULL DEFAULT 0,
  `is_split_dish` INT NOT NULL DEFAULT 0,
  `sync_status` INT NOT NULL DEFAULT 0,
  `org_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`kitchen_offer_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PosKitchenOfferDetailInfo (007_DALLALINRMSDTO/src/DataModel/PosKitchenOfferDetailInfo.cs)
CREATE TABLE IF NOT EXISTS `pos_kitchen_offer_detail` (
  `kitchen_offer_detail_id` BIGINT NOT NULL AUTO_INCREMENT,
  `kitchen_offer_id` BIGINT NOT NULL DEFAULT 0,
  `item_id` INT NOT NULL DEFAULT 0,
  `item_type` INT NOT NULL DEFAULT 0,
  `org_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`kitchen_offer_detail_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PosKitchenOfferExtendInfo (007_DALLALINRMSDTO/src/DataModel/PosKitchenOfferExtendInfo.cs)
CREATE TABLE IF NOT EXISTS `pos_kitchen_offer_extend` (
  `kitchen_offer_extend_id` BIGINT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `original_kitchen_offer_id` BIGINT NOT NULL DEFAULT 0,
  `action_type` INT NOT NULL DEFAULT 0,
  `kitchen_offer_id` BIGINT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `dish_type_id` INT NOT NULL DEFAULT 0,
  `sync_status` INT NOT NULL DEFAULT 0,
  `org_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`kitchen_offer_extend_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PosKitchenOfferGroupInfo (007_DALLALINRMSDTO/src/DataModel/PosKitchenOfferGroupInfo.cs)
CREATE TABLE IF NOT EXISTS `pos_kitchen_offer_group` (
  `kitchen_offer_group_id` BIGINT NOT NULL AUTO_INCREMENT,
  `group_name` VARCHAR(255) NULL,
  `remark` TEXT NULL,
  `contain_single_bill` INT NOT NULL DEFAULT 0,
  `contain_total_bill` INT NOT NULL DEFAULT 0,
  `contain_table_bill` INT NOT NULL DEFAULT 0,
  `contain_preSettle_bill` INT NOT NULL DEFAULT 0,
  `contain_takeout_bill` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  `org_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`kitchen_offer_group_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PosPrintFormatDetailInfo (007_DALLALINRMSDTO/src/DataModel/PosPrintFormatDetailInfo.cs)
CREATE TABLE IF NOT EXISTS `pos_print_format_detail` (
  `print_format_detail_id` BIGINT NOT NULL AUTO_INCREMENT,
  `print_format_master_id` BIGINT NOT NULL DEFAULT 0,
  `bill_area_no` INT NOT NULL DEFAULT 0,
  `print_format_item_id` BIGINT NOT NULL DEFAULT 0,
  `item_code` VARCHAR(255) NULL,
  `item_name` VARCHAR(255) NULL,
  `enable_title` INT NOT NULL DEFAULT 0,
  `title` VARCHAR(255) NULL,
  `byte_width` INT NOT NULL DEFAULT 0,
  `item_width` INT NOT NULL DEFAULT 0,
  `font_size` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `data_format` VARCHAR(255) NULL,
  `data_type` INT NOT NULL DEFAULT 0,
  `item_align` INT NOT NULL DEFAULT 0,
  `font_color` INT NOT NULL DEFAULT 0,
  `over_cut_type` INT NOT NULL DEFAULT 0,
  `enable_value` INT NOT NULL DEFAULT 0,
  `item_value` TEXT NULL,
  `default_sort` INT NOT NULL DEFAULT 0,
  `item_sort` INT NOT NULL DEFAULT 0,
  `enable_line` INT NOT NULL DEFAULT 0,
  `prefix` VARCHAR(255) NULL,
  `suffix` VARCHAR(255) NULL,
  `print_empty` INT NOT NULL DEFAULT 0,
  `pic_path` TEXT NULL,
  `pic_height` INT NOT NULL DEFAULT 0,
  `line_spacing` INT NOT NULL DEFAULT 0,
  `org_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`print_format_detail_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PosPrintFormatItemInfo (007_DALLALINRMSDTO/src/DataModel/PosPrintFormatItemInfo.cs)
CREATE TABLE IF NOT EXISTS `pos_print_format_item` (
  `print_format_item_id` BIGINT NOT NULL AUTO_INCREMENT,
  `bill_type_no` INT NOT NULL DEFAULT 0,
  `bill_area_no` INT NOT NULL DEFAULT 0,
  `item_code` VARCHAR(255) NULL,
  `item_name` VARCHAR(255) NULL,
  `data_type` INT NOT NULL DEFAULT 0,
  `enable_title` INT NOT NULL DEFAULT 0,
  `default_title` VARCHAR(255) NULL,
  `default_sort` INT NOT NULL DEFAULT 0,
  `default_byte_width` INT NOT NULL DEFAULT 0,
  `default_font_size` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `default_align` INT NOT NULL DEFAULT 0,
  `default_font_color` INT NOT NULL DEFAULT 0,
  `dafault_cut_type` INT NOT NULL DEFAULT 0,
  `enable_value` INT NOT NULL DEFAULT 0,
  `default_value` TEXT NULL,
  `default_enable_line` INT NOT NULL DEFAULT 0,
  `defaul_prefix` VARCHAR(255) NULL,
  `defaul_suffix` VARCHAR(255) NULL,
  `default_print_empty` INT NOT NULL DEFAULT 0,
  `enable_replace` INT NOT NULL DEFAULT 0,
  `is_custom_text` INT NOT NULL DEFAULT 0,
  `is_custom_item` INT NOT NULL DEFAULT 0,
  `custom_memo` TEXT NULL,
  `custom_join_type` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  `org_id` INT NOT NULL DEFAULT 0,
  `is_system` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`print_format_item_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PosPrintFormatItemCustomDetailsInfo (007_DALLALINRMSDTO/src/DataModel/PosPrintFormatItemCustomDetailsInfo.cs)
CREATE TABLE IF NOT EXISTS `pos_print_format_item_custom_details` (
  `details_id` BIGINT NOT NULL AUTO_INCREMENT,
  `custom_item_id` BIGINT NOT NULL DEFAULT 0,
  `print_format_item_id` BIGINT NOT NULL DEFAULT 0,
  `operators` VARCHAR(255) NULL,
  `item_name` VARCHAR(255) NULL,
  `auto_text` TEXT NULL,
  `prefix` VARCHAR(255) NULL,
  `suffix` VARCHAR(255) NULL,
  `is_replace` INT NOT NULL DEFAULT 0,
  `replace_text` TEXT NULL,
  `data_format` VARCHAR(255) NULL,
  `font_size` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `font_color` INT NOT NULL DEFAULT 0,
  `group_sort` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  `org_id` INT NOT NULL DEFAULT 0,
  `is_system` INT NOT NULL DEFAULT 0,
  `pos_print_format_item_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`details_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PosPrintFormatMasterInfo (007_DALLALINRMSDTO/src/DataModel/PosPrintFormatMasterInfo.cs)
CREATE TABLE IF NOT EXISTS `pos_print_format_master` (
  `print_format_master_id` BIGINT NOT NULL AUTO_INCREMENT,
  `bill_type_no` INT NOT NULL DEFAULT 0,
  `format_no` VARCHAR(255) NULL,
  `format_name` VARCHAR(255) NULL,
  `page_width_type` INT NOT NULL DEFAULT 0,
  `default_over_cut_type` INT NOT NULL DEFAULT 0,
  `default_font_size` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `default_align` INT NOT NULL DEFAULT 0,
  `title_font_size` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `is_enable` INT NOT NULL DEFAULT 0,
  `is_system` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `sync_status` INT NOT NULL DEFAULT 0,
  `org_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`print_format_master_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PosPrintFormatParamsInfo (007_DALLALINRMSDTO/src/DataModel/PosPrintFormatParamsInfo.cs)
CREATE TABLE IF NOT EXISTS `pos_print_format_params` (
  `print_format_params_id` BIGINT NOT NULL AUTO_INCREMENT,
  `config_content` TEXT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `sync_status` INT NOT NULL DEFAULT 0,
  `org_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`print_format_params_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PosPrinterInfo (007_DALLALINRMSDTO/src/DataModel/PosPrinterInfo.cs)
CREATE TABLE IF NOT EXISTS `pos_printer` (
  `printer_id` BIGINT NOT NULL AUTO_INCREMENT,
  `printer_name` VARCHAR(255) NULL,
  `paper_out_date` DATETIME NULL DEFAULT NULL,
  `is_paper_out` INT NOT NULL DEFAULT 0,
  `printer_type` INT NOT NULL DEFAULT 0,
  `printer_type_name` VARCHAR(255) NULL,
  `header_line` INT NOT NULL DEFAULT 0,
  `footer_line` INT NOT NULL DEFAULT 0,
  `enable_deepen` INT NOT NULL DEFAULT 0,
  `enable_buzzing` INT NOT NULL DEFAULT 0,
  `cut_paper` INT NOT NULL DEFAULT 0,
  `enable_backup` INT NOT NULL DEFAULT 0,
  `printer_statu` INT NOT NULL DEFAULT 0,
  `printer_brand` VARCHAR(255) NULL,
  `print_brand_id` INT NOT NULL DEFAULT 0,
  `print_model_id` INT NOT NULL DEFAULT 0,
  `printer_way` INT NOT NULL DEFAULT 0,
  `control_type` INT NOT NULL DEFAULT 0,
  `check_print_start` INT NOT NULL DEFAULT 0,
  `check_print_end` INT NOT NULL DEFAULT 0,
  `is_opos_driver` INT NOT NULL DEFAULT 0,
  `backup_printer_id` BIGINT NOT NULL DEFAULT 0,
  `baud_rate` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  `org_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`printer_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PrintBillAreaInfo (007_DALLALINRMSDTO/src/DataModel/PrintBillAreaInfo.cs)
CREATE TABLE IF NOT EXISTS `print_bill_area` (
  `print_bill_area_no` INT NOT NULL AUTO_INCREMENT,
  `print_bill_type_no` INT NOT NULL DEFAULT 0,
  `area_name` VARCHAR(255) NULL,
  `sort` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `loop_type` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`print_bill_area_no`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PrintDishCountTemporaryInfo (007_DALLALINRMSDTO/src/DataModel/PrintDishCountTemporaryInfo.cs)
CREATE TABLE IF NOT EXISTS `print_dish_count_temporary` (
  `temporary_id` INT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `dish_name` VARCHAR(255) NULL,
  `count` INT NOT NULL DEFAULT 0,
  `last_update_time` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`temporary_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PrintFormatDetailInfo (007_DALLALINRMSDTO/src/DataModel/PrintFormatDetailInfo.cs)
CREATE TABLE IF NOT EXISTS `print_format_detail` (
  `print_format_detail_id` INT NOT NULL AUTO_INCREMENT,
  `print_format_master_id` INT NOT NULL DEFAULT 0,
  `bill_area_no` INT NOT NULL DEFAULT 0,
  `print_format_item_id` INT NOT NULL DEFAULT 0,
  `item_code` VARCHAR(255) NULL,
  `item_name` VARCHAR(255) NULL,
  `enable_title` INT NOT NULL DEFAULT 0,
  `title` VARCHAR(255) NULL,
  `byte_width` INT NOT NULL DEFAULT 0,
  `item_width` INT NOT NULL DEFAULT 0,
  `font_size` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `data_format` VARCHAR(255) NULL,
  `data_type` INT NOT NULL DEFAULT 0,
  `item_align` INT NOT NULL DEFAULT 0,
  `font_color` INT NOT NULL DEFAULT 0,
  `over_cut_type` INT NOT NULL DEFAULT 0,
  `enable_value` INT NOT NULL DEFAULT 0,
  `item_value` TEXT NULL,
  `default_sort` INT NOT NULL DEFAULT 0,
  `item_sort` INT NOT NULL DEFAULT 0,
  `enable_line` INT NOT NULL DEFAULT 0,
  `prefix` VARCHAR(255) NULL,
  `suffix` VARCHAR(255) NULL,
  `print_empty` INT NOT NULL DEFAULT 0,
  `pic_path` TEXT NULL,
  `pic_height` INT NOT NULL DEFAULT 0,
  `line_spacing` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`print_format_detail_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PrintFormatItemInfo (007_DALLALINRMSDTO/src/DataModel/PrintFormatItemInfo.cs)
CREATE TABLE IF NOT EXISTS `print_format_item` (
  `print_format_item_id` INT NOT NULL AUTO_INCREMENT,
  `bill_type_no` INT NOT NULL DEFAULT 0,
  `bill_area_no` INT NOT NULL DEFAULT 0,
  `item_code` VARCHAR(255) NULL,
  `item_name` VARCHAR(255) NULL,
  `data_type` INT NOT NULL DEFAULT 0,
  `enable_title` INT NOT NULL DEFAULT 0,
  `default_title` VARCHAR(255) NULL,
  `default_sort` INT NOT NULL DEFAULT 0,
  `default_byte_width` INT NOT NULL DEFAULT 0,
  `default_font_size` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `default_align` INT NOT NULL DEFAULT 0,
  `default_font_color` INT NOT NULL DEFAULT 0,
  `dafault_cut_type` INT NOT NULL DEFAULT 0,
  `enable_value` INT NOT NULL DEFAULT 0,
  `default_value` TEXT NULL,
  `default_enable_line` INT NOT NULL DEFAULT 0,
  `defaul_prefix` VARCHAR(255) NULL,
  `defaul_suffix` VARCHAR(255) NULL,
  `default_print_empty` INT NOT NULL DEFAULT 0,
  `enable_replace` INT NOT NULL DEFAULT 0,
  `is_custom_text` INT NOT NULL DEFAULT 0,
  `is_custom_item` INT NOT NULL DEFAULT 0,
  `custom_memo` TEXT NULL,
  `custom_join_type` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`print_format_item_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PrintFormatItemCustomDetailsInfo (007_DALLALINRMSDTO/src/DataModel/PrintFormatItemCustomDetailsInfo.cs)
CREATE TABLE IF NOT EXISTS `print_format_item_custom_details` (
  `details_id` INT NOT NULL AUTO_INCREMENT,
  `custom_item_id` INT NOT NULL DEFAULT 0,
  `print_format_item_id` INT NOT NULL DEFAULT 0,
  `operators` VARCHAR(255) NULL,
  `item_name` VARCHAR(255) NULL,
  `auto_text` TEXT NULL,
  `prefix` VARCHAR(255) NULL,
  `suffix` VARCHAR(255) NULL,
  `is_replace` INT NOT NULL DEFAULT 0,
  `replace_text` TEXT NULL,
  `data_format` VARCHAR(255) NULL,
  `font_size` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `font_color` INT NOT NULL DEFAULT 0,
  `group_sort` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`details_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PrintFormatMasterInfo (007_DALLALINRMSDTO/src/DataModel/PrintFormatMasterInfo.cs)
CREATE TABLE IF NOT EXISTS `print_format_master` (
  `print_format_master_id` INT NOT NULL AUTO_INCREMENT,
  `bill_type_no` INT NOT NULL DEFAULT 0,
  `format_no` VARCHAR(255) NULL,
  `format_name` VARCHAR(255) NULL,
  `page_width_type` INT NOT NULL DEFAULT 0,
  `default_over_cut_type` INT NOT NULL DEFAULT 0,
  `default_font_size` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `default_align` INT NOT NULL DEFAULT 0,
  `title_font_size` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `is_enable` INT NOT NULL DEFAULT 0,
  `is_system` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`print_format_master_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PrinterInfo (007_DALLALINRMSDTO/src/DataModel/PrinterInfo.cs)
CREATE TABLE IF NOT EXISTS `printer` (
  `printer_id` INT NOT NULL AUTO_INCREMENT,
  `printer_name` VARCHAR(255) NULL,
  `check_print_start` INT NOT NULL DEFAULT 0,
  `check_print_end` INT NOT NULL DEFAULT 0,
  `paper_out_date` DATETIME NULL DEFAULT NULL,
  `is_paper_out` INT NOT NULL DEFAULT 0,
  `printer_type` INT NOT NULL DEFAULT 0,
  `printer_type_name` VARCHAR(255) NULL,
  `header_line` INT NOT NULL DEFAULT 0,
  `footer_line` INT NOT NULL DEFAULT 0,
  `enable_deepen` INT NOT NULL DEFAULT 0,
  `enable_buzzing` INT NOT NULL DEFAULT 0,
  `cut_paper` INT NOT NULL DEFAULT 0,
  `enable_backup` INT NOT NULL DEFAULT 0,
  `printer_statu` INT NOT NULL DEFAULT 0,
  `printer_brand` VARCHAR(255) NULL,
  `print_brand_id` INT NOT NULL DEFAULT 0,
  `print_model_id` INT NOT NULL DEFAULT 0,
  `printer_way` INT NOT NULL DEFAULT 0,
  `control_type` INT NOT NULL DEFAULT 0,
  `is_opos_driver` INT NOT NULL DEFAULT 0,
  `backup_printer_id` INT NOT NULL DEFAULT 0,
  `baud_rate` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`printer_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PrinterBrandInfo (007_DALLALINRMSDTO/src/DataModel/PrinterBrandInfo.cs)
CREATE TABLE IF NOT EXISTS `printer_brand` (
  `printer_brand_id` INT NOT NULL AUTO_INCREMENT,
  `brand_name` VARCHAR(255) NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sort_index` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`printer_brand_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PrinterModelInfo (007_DALLALINRMSDTO/src/DataModel/PrinterModelInfo.cs)
CREATE TABLE IF NOT EXISTS `printer_model` (
  `printer_model_id` INT NOT NULL AUTO_INCREMENT,
  `brand_id` INT NOT NULL DEFAULT 0,
  `model_name` VARCHAR(255) NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sort_index` INT NOT NULL DEFAULT 0,
  `control_type` INT NOT NULL DEFAULT 0,
  `check_print_start` INT NOT NULL DEFAULT 0,
  `check_print_end` INT NOT NULL DEFAULT 0,
  `memo` TEXT NULL,
  `header_line` INT NOT NULL DEFAULT 0,
  `footer_line` INT NOT NULL DEFAULT 0,
  `enable_deepen` INT NOT NULL DEFAULT 0,
  `enable_buzzing` INT NOT NULL DEFAULT 0,
  `printer_way` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`printer_model_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ReasonInfo (007_DALLALINRMSDTO/src/DataModel/ReasonInfo.cs)
CREATE TABLE IF NOT EXISTS `reason` (
  `reason_id` INT NOT NULL AUTO_INCREMENT,
  `reason_serial` TEXT NULL,
  `reason` TEXT NULL,
  `reason_type` INT NOT NULL DEFAULT 0,
  `is_lost_material` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`reason_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- RepaymentConsumptionInfo (007_DALLALINRMSDTO/src/DataModel/RepaymentConsumptionInfo.cs)
CREATE TABLE IF NOT EXISTS `repayment_consumption` (
  `repayment_consumption_id` BIGINT NOT NULL AUTO_INCREMENT,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `repayment_authorizer` INT NOT NULL DEFAULT 0,
  `repayment_reason_id` INT NOT NULL DEFAULT 0,
  `repayment_operator` INT NOT NULL DEFAULT 0,
  `Operation_time` DATETIME NULL DEFAULT NULL,
  `Consumption_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `need_pay_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `source_fill_minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `fill_minimum_charge` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `source_service_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `service_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `manual_cut_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_org_sale_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `present_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `special_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `member_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `people_num` INT NOT NULL DEFAULT 0,
  `order_num` INT NOT NULL DEFAULT 0,
  `other_preferential_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `current_need_pay_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  PRIMARY KEY (`repayment_consumption_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- RepaymentConsumptionPayInfo (007_DALLALINRMSDTO/src/DataModel/RepaymentConsumptionPayInfo.cs)
CREATE TABLE IF NOT EXISTS `repayment_consumption_pay` (
  `repayment_id` BIGINT NOT NULL AUTO_INCREMENT,
  `repayment_consumption_id` BIGINT NOT NULL DEFAULT 0,
  `payment_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `repayment_flag` INT NOT NULL DEFAULT 0,
  `payment_type_id` INT NOT NULL DEFAULT 0,
  `member_card_id` INT NOT NULL DEFAULT 0,
  `member_id` INT NOT NULL DEFAULT 0,
  `creditor_id` INT NOT NULL DEFAULT 0,
  `is_member_credit` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `ticket_id` INT NOT NULL DEFAULT 0,
  `ticket_pattern` INT NOT NULL DEFAULT 0,
  `credit_user_name` VARCHAR(255) NULL,
  `credit_customer_name` VARCHAR(255) NULL,
  `credit_detail_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`repayment_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- RequestInfo (007_DALLALINRMSDTO/src/DataModel/RequestInfo.cs)
CREATE TABLE IF NOT EXISTS `request` (
  `request_id` INT NOT NULL AUTO_INCREMENT,
  `request_serial` TEXT NULL,
  `request_name` TEXT NULL,
  `mnemonic_code` VARCHAR(255) NULL,
  `request_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `request_type_id` INT NOT NULL DEFAULT 0,
  `is_request_num` INT NOT NULL DEFAULT 0,
  `is_request_num_with_dish` INT NOT NULL DEFAULT 0,
  `is_system` INT NOT NULL DEFAULT 0,
  `sort_index` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`request_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- RequestTypeInfo (007_DALLALINRMSDTO/src/DataModel/RequestTypeInfo.cs)
CREATE TABLE IF NOT EXISTS `request_type` (
  `request_type_id` INT NOT NULL AUTO_INCREMENT,
  `name` VARCHAR(255) NULL,
  `allow_multiple_select` INT NOT NULL DEFAULT 0,
  `is_must_choice` INT NOT NULL DEFAULT 0,
  `must_choice_num` INT NOT NULL DEFAULT 0,
  `sort_index` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `request_serial` VARCHAR(255) NULL DEFAULT NULL,
  PRIMARY KEY (`request_type_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- RoleInfo (007_DALLALINRMSDTO/src/DataModel/RoleInfo.cs)
CREATE TABLE IF NOT EXISTS `role` (
  `role_id` INT NOT NULL AUTO_INCREMENT,
  `role_organization_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`role_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- RoleOperationInfo (007_DALLALINRMSDTO/src/DataModel/RoleOperationInfo.cs)
CREATE TABLE IF NOT EXISTS `role_operation` (
  `role_id` INT NOT NULL DEFAULT 0,
  `operation_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- RolePermissionLimitInfo (007_DALLALINRMSDTO/src/DataModel/RolePermissionLimitInfo.cs)
CREATE TABLE IF NOT EXISTS `role_permission_limit` (
  `role_id` INT NOT NULL AUTO_INCREMENT,
  `discount_limit` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `single_discount_limit` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `daily_discount_limit` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `monthly_discount_limit` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `single_free_limit` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `single_free_limit_type` INT NOT NULL DEFAULT 0,
  `daily_free_limit` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `monthly_free_limit` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `single_return_limit` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `daily_return_limit` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `monthly_return_limit` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `single_cut_limit` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `daily_cut_limit` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `monthly_cut_limit` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `is_enable_back_power` INT NOT NULL DEFAULT 0,
  `is_enable_give_power` INT NOT NULL DEFAULT 0,
  `not_allow_login_pos` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`role_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SettlementDirectDishLog (007_DALLALINRMSDTO/src/DataModel/SettlementDirectDishLog.cs)
CREATE TABLE IF NOT EXISTS `settlement_direct_dish_log` (
  `log_id` BIGINT NOT NULL AUTO_INCREMENT,
  `settlement_log_id` BIGINT NOT NULL DEFAULT 0,
  `dish_id` INT NOT NULL DEFAULT 0,
  `unit_id` INT NOT NULL DEFAULT 0,
  `last_sale_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_sale_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`log_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SettlementEstimatedPayInfo (007_DALLALINRMSDTO/src/DataModel/SettlementEstimatedPayInfo.cs)
CREATE TABLE IF NOT EXISTS `settlement_estimated_pay` (
  `settlement_estimated_pay_id` BIGINT NOT NULL AUTO_INCREMENT,
  `settlement_log_id` BIGINT NOT NULL DEFAULT 0,
  `payment_type_id` INT NOT NULL DEFAULT 0,
  `payment_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`settlement_estimated_pay_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SettlementLogInfo (007_DALLALINRMSDTO/src/DataModel/SettlementLogInfo.cs)
CREATE TABLE IF NOT EXISTS `settlement_log` (
  `settlement_log_id` BIGINT NOT NULL AUTO_INCREMENT,
  `settlement_type` INT NOT NULL DEFAULT 0,
  `settlement_time` DATETIME NULL DEFAULT NULL,
  `user_name` INT NOT NULL DEFAULT 0,
  `cashiers` VARCHAR(255) NULL,
  `ip` VARCHAR(255) NULL,
  `estimated_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `total_size` INT NOT NULL DEFAULT 0,
  `total_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `business_date` DATETIME NULL DEFAULT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `terminal_id` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`settlement_log_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SmsQuequeInfo (007_DALLALINRMSDTO/src/SMS/SmsQuequeInfo.cs)
CREATE TABLE IF NOT EXISTS `sms_queque` (
  `queque_id` INT NOT NULL AUTO_INCREMENT,
  `mapping_id` INT NOT NULL DEFAULT 0,
  `recipient` VARCHAR(255) NULL,
  `send_content` TEXT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`queque_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SmsRelationTypeInfo (007_DALLALINRMSDTO/src/SMS/SmsRelationTypeInfo.cs)
CREATE TABLE IF NOT EXISTS `sms_relation_type` (
  `type_id` INT NOT NULL AUTO_INCREMENT,
  `type_serial` VARCHAR(255) NULL,
  `type_name` VARCHAR(255) NULL,
  `sms_type` INT NOT NULL DEFAULT 0,
  `type_category` INT NOT NULL DEFAULT 0,
  `is_enable` INT NOT NULL DEFAULT 0,
  `sort_index` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`type_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SmsSendBoxInfo (007_DALLALINRMSDTO/src/SMS/SmsSendBoxInfo.cs)
CREATE TABLE IF NOT EXISTS `sms_send_box` (
  `send_box_id` INT NOT NULL AUTO_INCREMENT,
  `recipient` VARCHAR(255) NULL,
  `send_content` TEXT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`send_box_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SmsSendStatusMappingInfo (007_DALLALINRMSDTO/src/SMS/SmsSendStatusMappingInfo.cs)
CREATE TABLE IF NOT EXISTS `sms_send_status_mapping` (
  `mapping_id` INT NOT NULL AUTO_INCREMENT,
  `send_box_id` INT NOT NULL DEFAULT 0,
  `recipient` VARCHAR(255) NULL,
  `send_content` TEXT NULL,
  `send_status` INT NOT NULL DEFAULT 0,
  `send_time` DATETIME NULL DEFAULT NULL,
  `sms_num` INT NOT NULL DEFAULT 0,
  `remark` TEXT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`mapping_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SmsTemplateCaseInfo (007_DALLALINRMSDTO/src/SMS/SmsTemplateCaseInfo.cs)
CREATE TABLE IF NOT EXISTS `sms_template_case` (
  `template_case_id` INT NOT NULL AUTO_INCREMENT,
  `template_case_serial` VARCHAR(255) NULL,
  `template_case_content` TEXT NULL,
  `type_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`template_case_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SmsVariablesInfo (007_DALLALINRMSDTO/src/SMS/SmsVariablesInfo.cs)
CREATE TABLE IF NOT EXISTS `sms_variables` (
  `variables_id` INT NOT NULL AUTO_INCREMENT,
  `variables_name` VARCHAR(255) NULL,
  `variables_flag_en` VARCHAR(255) NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`variables_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- StaffInfo (007_DALLALINRMSDTO/src/DataModel/StaffInfo.cs)
CREATE TABLE IF NOT EXISTS `staff` (
  `staff_id` INT NOT NULL AUTO_INCREMENT,
  `staff_serial` VARCHAR(255) NULL,
  `mnemonic_code` VARCHAR(255) NULL,
  `staff_name` VARCHAR(255) NULL,
  `department_id` INT NOT NULL DEFAULT 0,
  `auxiliary_property_id` INT NOT NULL DEFAULT 0,
  `mobile` VARCHAR(255) NULL,
  `sex` INT NOT NULL DEFAULT 0,
  `birthday` DATETIME NULL DEFAULT NULL,
  `is_enable` INT NOT NULL DEFAULT 0,
  `address` TEXT NULL,
  `remark` TEXT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `staff_card` VARCHAR(255) NULL,
  `is_allow_push_money` INT NOT NULL DEFAULT 0,
  `organization_id` INT NOT NULL DEFAULT 0,
  `is_more_organization` INT NOT NULL DEFAULT 0,
  `is_system` INT NOT NULL DEFAULT 0,
  `is_take_out` INT NOT NULL DEFAULT 0,
  `is_other` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`staff_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SyncTablesConfigInfo (007_DALLALINRMSDTO/src/DataModel/SyncTablesConfigInfo.cs)
CREATE TABLE IF NOT EXISTS `sync_tables_config` (
  `config_id` INT NOT NULL AUTO_INCREMENT,
  `table_name` VARCHAR(255) NULL,
  `table_fields` VARCHAR(255) NULL,
  `is_multi_key` INT NOT NULL DEFAULT 0,
  `primary_key_1` VARCHAR(255) NULL,
  `primary_key_2` VARCHAR(255) NULL,
  `primary_key_3` VARCHAR(255) NULL,
  `sync_type` INT NOT NULL DEFAULT 0,
  `is_add_trig` INT NOT NULL DEFAULT 0,
  `is_update_trig` INT NOT NULL DEFAULT 0,
  `is_delete_trig` INT NOT NULL DEFAULT 0,
  `direction_type` INT NOT NULL DEFAULT 0,
  `is_base_table` INT NOT NULL DEFAULT 0,
  `is_sync_idc` INT NOT NULL DEFAULT 0,
  `is_sync_headquarters` INT NOT NULL DEFAULT 0,
  `sort_index` DECIMAL(18,4) NOT NULL DEFAULT 0,
  PRIMARY KEY (`config_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SyncUploadDataDeleteInfo (007_DALLALINRMSDTO/src/SyncUploadDataDeleteInfo.cs)
CREATE TABLE IF NOT EXISTS `sync_upload_data_delete` (
  `sync_upload_data_delete_id` INT NOT NULL AUTO_INCREMENT,
  `delete_item_id` INT NOT NULL DEFAULT 0,
  `table_name` VARCHAR(255) NULL,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`sync_upload_data_delete_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SystemConfigInfo (007_DALLALINRMSDTO/src/SystemConfigInfo.cs)
CREATE TABLE IF NOT EXISTS `system_config` (
  `key` VARCHAR(64) NOT NULL,
  `value` TEXT NULL,
  `remark` VARCHAR(255) NULL DEFAULT NULL,
  PRIMARY KEY (`key`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SystemModelConfigInfo (007_DALLALINRMSDTO/src/DataModel/SystemModelConfigInfo.cs)
CREATE TABLE IF NOT EXISTS `system_model_config` (
  `model_id` INT NOT NULL AUTO_INCREMENT,
  `model_name` VARCHAR(255) NULL,
  `is_extension` INT NOT NULL DEFAULT 0,
  `is_display` INT NOT NULL DEFAULT 0,
  `sort_index` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`model_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SystemPasswordInfo (007_DALLALINRMSDTO/src/DataModel/SystemPasswordInfo.cs)
CREATE TABLE IF NOT EXISTS `system_password` (
  `system_password_id` INT NOT NULL AUTO_INCREMENT,
  `card_password` VARCHAR(255) NULL,
  `data_password` VARCHAR(255) NULL,
  `merchant_id` VARCHAR(255) NULL,
  `encode_type` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`system_password_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SystemSessionInfo (007_DALLALINRMSDTO/src/DataModel/SystemSessionInfo.cs)
CREATE TABLE IF NOT EXISTS `system_session` (
  `session_id` VARCHAR(64) NOT NULL,
  `session_content` TEXT NULL,
  `last_time` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`session_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SystemSettingInfo (007_DALLALINRMSDTO/src/SystemSettingInfo.cs)
CREATE TABLE IF NOT EXISTS `system_setting` (
  `setting_id` INT NOT NULL AUTO_INCREMENT,
  `setting_key` TEXT NULL,
  `setting_value` TEXT NULL,
  PRIMARY KEY (`setting_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TableCallInfo (007_DALLALINRMSDTO/src/DataModel/TableCallInfo.cs)
CREATE TABLE IF NOT EXISTS `table_call` (
  `table_call_id` INT NOT NULL AUTO_INCREMENT,
  `table_id` INT NOT NULL DEFAULT 0,
  `order_id` BIGINT NOT NULL DEFAULT 0,
  `terminal_mac` VARCHAR(255) NULL,
  `is_processed` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`table_call_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TableRefrenceRelationsInfo (007_DALLALINRMSDTO/src/DataModel/TableRefrenceRelationsInfo.cs)
CREATE TABLE IF NOT EXISTS `table_refrence_relations` (
  `refrence_relations_id` INT NOT NULL AUTO_INCREMENT,
  `source_table` VARCHAR(255) NULL,
  `source_table_field` VARCHAR(255) NULL,
  `target_table` VARCHAR(255) NULL,
  `target_table_description` TEXT NULL,
  `target_table_field` VARCHAR(255) NULL,
  `is_include_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`refrence_relations_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TableStatusMappingInfo (007_DALLALINRMSDTO/src/DataModel/TableStatusMappingInfo.cs)
CREATE TABLE IF NOT EXISTS `table_status_mapping` (
  `table_status_mapping_id` INT NOT NULL AUTO_INCREMENT,
  `dining_table_id` INT NOT NULL DEFAULT 0,
  `dining_order_id` BIGINT NOT NULL DEFAULT 0,
  `table_status` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`table_status_mapping_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TakeoutDeliveryInfo (007_DALLALINRMSDTO/src/DataModel/TakeoutDeliveryInfo.cs)
CREATE TABLE IF NOT EXISTS `takeout_delivery` (
  `takeout_delivery_id` BIGINT NOT NULL AUTO_INCREMENT,
  `recipient_address` TEXT NULL,
  `recipient_name` VARCHAR(255) NULL,
  `recipient_phone` VARCHAR(255) NULL,
  `delivery_time` DATETIME NULL DEFAULT NULL,
  `deliveryman_id` INT NOT NULL DEFAULT 0,
  `rms_order_id` BIGINT NOT NULL DEFAULT 0,
  `third_order_id` VARCHAR(255) NULL,
  `third_takeout_type` INT NOT NULL DEFAULT 0,
  `delivery_status` INT NOT NULL DEFAULT 0,
  `delivery_start_time` DATETIME NULL DEFAULT NULL,
  `delivery_end_time` DATETIME NULL DEFAULT NULL,
  `delivery_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`takeout_delivery_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TeaFeeInfo (007_DALLALINRMSDTO/src/DataModel/TeaFeeInfo.cs)
CREATE TABLE IF NOT EXISTS `tea_fee` (
  `tea_fee_id` INT NOT NULL AUTO_INCREMENT,
  `tea_fee_group_id` INT NOT NULL DEFAULT 0,
  `business_timespan_id` INT NOT NULL DEFAULT 0,
  `table_type_id` INT NOT NULL DEFAULT 0,
  `dish_id` INT NOT NULL DEFAULT 0,
  `dish_portions_id` INT NOT NULL DEFAULT 0,
  `is_default` INT NOT NULL DEFAULT 0,
  `tea_fee_type` INT NOT NULL DEFAULT 0,
  `fee_num` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_org` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`tea_fee_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TicketInfo (007_DALLALINRMSDTO/src/DataModel/TicketInfo.cs)
CREATE TABLE IF NOT EXISTS `ticket` (
  `ticket_id` INT NOT NULL AUTO_INCREMENT,
  `ticket_serial` VARCHAR(255) NULL,
  `ticket_name` VARCHAR(255) NULL,
  `ticket_denomination` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `control_category` INT NOT NULL DEFAULT 0,
  `is_enable` INT NOT NULL DEFAULT 0,
  `validity_category` INT NOT NULL DEFAULT 0,
  `begin_date` DATETIME NULL DEFAULT NULL,
  `end_date` DATETIME NULL DEFAULT NULL,
  `validity_length` INT NOT NULL DEFAULT 0,
  `dining_table_type_id` INT NOT NULL DEFAULT 0,
  `business_timespan_id` INT NOT NULL DEFAULT 0,
  `customer_type` INT NOT NULL DEFAULT 0,
  `card_level_id` INT NOT NULL DEFAULT 0,
  `is_limit_member_used` INT NOT NULL DEFAULT 0,
  `validity_weekdays` VARCHAR(255) NULL,
  `is_holiday_enable` INT NOT NULL DEFAULT 0,
  `is_discount_use` INT NOT NULL DEFAULT 0,
  `is_single` INT NOT NULL DEFAULT 0,
  `per_ticket_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `max_ticket_num` INT NOT NULL DEFAULT 0,
  `payment_pattern_list` TEXT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`ticket_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TicketDetailMaintainInfo (007_DALLALINRMSDTO/src/DataModel/TicketDetailMaintainInfo.cs)
CREATE TABLE IF NOT EXISTS `ticket_detail_maintain` (
  `ticket_detail_id` INT NOT NULL AUTO_INCREMENT,
  `ticket_detail_serial` TEXT NULL,
  `ticket_id` INT NOT NULL DEFAULT 0,
  `ticket_name` VARCHAR(255) NULL,
  `control_category` INT NOT NULL DEFAULT 0,
  `ticket_create_batch_id` INT NOT NULL DEFAULT 0,
  `ticket_denomination` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `ticket_status` INT NOT NULL DEFAULT 0,
  `ticket_type` INT NOT NULL DEFAULT 0,
  `ticket_owner` VARCHAR(255) NULL,
  `ticket_owner_id` INT NOT NULL DEFAULT 0,
  `ticket_owner_property` INT NOT NULL DEFAULT 0,
  `is_auto_issue` INT NOT NULL DEFAULT 0,
  `deduction_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `issue_scheme_id` INT NOT NULL DEFAULT 0,
  `issue_remark` TEXT NULL,
  `issue_operator` INT NOT NULL DEFAULT 0,
  `issue_date` DATETIME NULL DEFAULT NULL,
  `use_operator` INT NOT NULL DEFAULT 0,
  `use_date` DATETIME NULL DEFAULT NULL,
  `use_deduction_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `use_bill_id` INT NOT NULL DEFAULT 0,
  `use_payment_id` INT NOT NULL DEFAULT 0,
  `validity_category` INT NOT NULL DEFAULT 0,
  `begin_date` DATETIME NULL DEFAULT NULL,
  `end_date` DATETIME NULL DEFAULT NULL,
  `validity_length` INT NOT NULL DEFAULT 0,
  `business_date` DATETIME NULL DEFAULT NULL,
  `online_order_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`ticket_detail_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TicketIssueSchemeInfo (007_DALLALINRMSDTO/src/DataModel/TicketIssueSchemeInfo.cs)
CREATE TABLE IF NOT EXISTS `ticket_issue_scheme` (
  `issue_scheme_id` INT NOT NULL AUTO_INCREMENT,
  `begin_date` DATETIME NULL DEFAULT NULL,
  `end_date` DATETIME NULL DEFAULT NULL,
  `ticket_id` INT NOT NULL DEFAULT 0,
  `min_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `max_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `issue_num` INT NOT NULL DEFAULT 0,
  `payment_pattern_list` TEXT NULL,
  `ticket_create_batch_id` INT NOT NULL DEFAULT 0,
  `sort_index` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`issue_scheme_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TrackingBaseTableInfo (007_DALLALINRMSDTO/src/DataModel/TrackingBaseTableInfo.cs)
CREATE TABLE IF NOT EXISTS `tracking_base_table` (
  `shop_id` VARCHAR(64) NOT NULL,
  `sync_last_change_version` BIGINT NOT NULL DEFAULT 0,
  `sync_original_version` BIGINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`shop_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TransferDataConfigInfo (007_DALLALINRMSDTO/src/DataModel/TransferDataConfigInfo.cs)
CREATE TABLE IF NOT EXISTS `transfer_data_config` (
  `use_transfer_type` INT NOT NULL DEFAULT 0,
  `transfer_order_rate` INT NOT NULL DEFAULT 0,
  `payment_limit` INT NOT NULL DEFAULT 0,
  `limit_payment_ids` TEXT NULL,
  `daysettle_to_transfer` INT NOT NULL DEFAULT 0,
  `transfer_to_delete` INT NOT NULL DEFAULT 0,
  `transfer_db_ip` VARCHAR(255) NULL,
  `t_z1` VARCHAR(255) NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TransferDataTaskInfo (007_DALLALINRMSDTO/src/DataModel/TransferDataTaskInfo.cs)
CREATE TABLE IF NOT EXISTS `transfer_data_task` (
  `task_id` INT NOT NULL AUTO_INCREMENT,
  `business_date` DATETIME NULL DEFAULT NULL,
  `is_deleted` INT NOT NULL DEFAULT 0,
  `is_transferred` INT NOT NULL DEFAULT 0,
  `source_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `transferred_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `source_order_num` INT NOT NULL DEFAULT 0,
  `transferred_order_num` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `error_msg` TEXT NULL,
  PRIMARY KEY (`task_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TransferExternalTaskInfo (007_DALLALINRMSDTO/src/DataModel/TransferExternalTaskInfo.cs)
CREATE TABLE IF NOT EXISTS `transfer_external_task` (
  `task_id` INT NOT NULL AUTO_INCREMENT,
  `business_date` DATETIME NULL DEFAULT NULL,
  `external_status` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `error_msg` TEXT NULL,
  PRIMARY KEY (`task_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- UploadMessageQueueInfo (007_DALLALINRMSDTO/src/DataModel/UploadMessageQueueInfo.cs)
CREATE TABLE IF NOT EXISTS `upload_message_queue` (
  `upload_message_queue_id` BIGINT NOT NULL AUTO_INCREMENT,
  `message_text` TEXT NULL,
  `dish_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `dish_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `order_id` BIGINT NOT NULL DEFAULT 0,
  `message_type` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `message_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`upload_message_queue_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- UploadOrderExceptionInfo (007_DALLALINRMSDTO/src/DataModel/UploadOrderExceptionInfo.cs)
CREATE TABLE IF NOT EXISTS `upload_order_exception` (
  `order_exception_id` BIGINT NOT NULL AUTO_INCREMENT,
  `exception_type` INT NOT NULL DEFAULT 0,
  `exception_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `previous_settle_time` DATETIME NULL DEFAULT NULL,
  `last_settle_time` DATETIME NULL DEFAULT NULL,
  `operation_time` DATETIME NULL DEFAULT NULL,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `reason` TEXT NULL,
  `authorizer` VARCHAR(255) NULL,
  `dish_name` VARCHAR(255) NULL,
  `table_name` VARCHAR(255) NULL,
  `discount` VARCHAR(255) NULL,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `created_by` INT NOT NULL DEFAULT 0,
  `sync_status` TINYINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`order_exception_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- UserInfo (007_DALLALINRMSDTO/src/DataModel/UserInfo.cs)
CREATE TABLE IF NOT EXISTS `user` (
  `staff_id` INT NOT NULL AUTO_INCREMENT,
  `login_password` VARCHAR(255) NULL,
  `is_system` INT NOT NULL DEFAULT 0,
  `last_login_time` DATETIME NULL DEFAULT NULL,
  `last_settle_datetime` DATETIME NULL DEFAULT NULL,
  `phone` VARCHAR(255) NULL,
  `is_enable` INT NOT NULL DEFAULT 0,
  `allow_hms` INT NOT NULL DEFAULT 0,
  `login_times` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `authorization` VARCHAR(255) NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`staff_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- UserRoleMapInfo (007_DALLALINRMSDTO/src/DataModel/UserRoleMapInfo.cs)
CREATE TABLE IF NOT EXISTS `user_role_map` (
  `user_role_id` INT NOT NULL AUTO_INCREMENT,
  `role_id` INT NOT NULL DEFAULT 0,
  `user_id` INT NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`user_role_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- WemallTakeoutOrderInfo (007_DALLALINRMSDTO/src/DataModel/WemallTakeoutOrderInfo.cs)
CREATE TABLE IF NOT EXISTS `wemall_takeout_order` (
  `takeout_order_id` BIGINT NOT NULL AUTO_INCREMENT,
  `order_id` VARCHAR(255) NULL,
  `daysn` INT NOT NULL DEFAULT 0,
  `original_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `deduction_money` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `payable` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `contact_name` VARCHAR(255) NULL,
  `address` TEXT NULL,
  `contact_mobile` VARCHAR(255) NULL,
  `expect_deliver_time` VARCHAR(255) NULL,
  `pay_way` INT NOT NULL DEFAULT 0,
  `total_amount` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `logistics_fee` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `logistic_type` INT NOT NULL DEFAULT 0,
  `commissions` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `order_status` INT NOT NULL DEFAULT 0,
  `remark` TEXT NULL,
  `pay_time` DATETIME NULL DEFAULT NULL,
  `created_on` DATETIME NULL DEFAULT NULL,
  `products` VARCHAR(255) NULL,
  `dining_order_id` BIGINT NOT NULL DEFAULT 0,
  `rms_order_status` INT NOT NULL DEFAULT 0,
  `try_handle_count` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`takeout_order_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- WineStoragePositionInfo (007_DALLALINRMSDTO/src/DataModel/WineStoragePositionInfo.cs)
CREATE TABLE IF NOT EXISTS `wine_storage_position` (
  `storage_position_id` BIGINT NOT NULL AUTO_INCREMENT,
  `storage_position_serial` VARCHAR(255) NULL,
  `storage_position_name` VARCHAR(255) NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`storage_position_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- WineStorageSaveInfo (007_DALLALINRMSDTO/src/DataModel/WineStorageSaveInfo.cs)
CREATE TABLE IF NOT EXISTS `wine_storage_save` (
  `storage_save_id` BIGINT NOT NULL AUTO_INCREMENT,
  `storage_save_serial` VARCHAR(255) NULL,
  `mobile` VARCHAR(255) NULL,
  `customer_name` VARCHAR(255) NULL,
  `storage_status` INT NOT NULL DEFAULT 0,
  `remark` TEXT NULL,
  `expiry_date` DATETIME NULL DEFAULT NULL,
  `member_id` INT NOT NULL DEFAULT 0,
  `card_id` INT NOT NULL DEFAULT 0,
  `customer_id_num` VARCHAR(255) NULL,
  `other_id_num` VARCHAR(255) NULL,
  `other_id_name` VARCHAR(255) NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  `is_sms_expired_remind` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`storage_save_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- WineStorageSaveDetailInfo (007_DALLALINRMSDTO/src/DataModel/WineStorageSaveDetailInfo.cs)
CREATE TABLE IF NOT EXISTS `wine_storage_save_detail` (
  `save_detail_id` BIGINT NOT NULL AUTO_INCREMENT,
  `storage_save_id` BIGINT NOT NULL DEFAULT 0,
  `dish_id` INT NOT NULL DEFAULT 0,
  `dish_name` VARCHAR(255) NULL,
  `unit_name` VARCHAR(255) NULL,
  `unit_id` INT NOT NULL DEFAULT 0,
  `save_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `left_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `fetch_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `position_id` BIGINT NOT NULL DEFAULT 0,
  `assess_price` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `remark` TEXT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`save_detail_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- WineStorageTakeInfo (007_DALLALINRMSDTO/src/DataModel/WineStorageTakeInfo.cs)
CREATE TABLE IF NOT EXISTS `wine_storage_take` (
  `storage_take_id` BIGINT NOT NULL AUTO_INCREMENT,
  `storage_take_serial` VARCHAR(255) NULL,
  `take_customer_name` VARCHAR(255) NULL,
  `remark` TEXT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`storage_take_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- WineStorageTakeDetailInfo (007_DALLALINRMSDTO/src/DataModel/WineStorageTakeDetailInfo.cs)
CREATE TABLE IF NOT EXISTS `wine_storage_take_detail` (
  `storage_take_detail_id` BIGINT NOT NULL AUTO_INCREMENT,
  `storage_take_id` BIGINT NOT NULL DEFAULT 0,
  `save_detail_id` BIGINT NOT NULL DEFAULT 0,
  `fetch_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `remark` TEXT NULL,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `modified_by` INT NOT NULL DEFAULT 0,
  `modified_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`storage_take_detail_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
-- Tables the code reads and writes by SQL text only (no entity class).

-- row locks taken by "UPDATE translock SET status=1-status WHERE id=N" (OrderSerialNumBiz, SnowFlakeBiz, DaySettlementService, BusinessService)
CREATE TABLE IF NOT EXISTS `translock` (
  `id` INT NOT NULL,
  `status` TINYINT NOT NULL DEFAULT 0,
  `desc` VARCHAR(100) NOT NULL DEFAULT '',
  PRIMARY KEY (`id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SnowFlakeBiz: one row per claimed worker slot
CREATE TABLE IF NOT EXISTS `snowflake_config` (
  `app_device_id` INT NOT NULL,
  `app_type` INT NOT NULL DEFAULT 0,
  `device_sn` VARCHAR(255) NOT NULL DEFAULT '',
  `time_stamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`app_device_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SystemBusinessStateBiz
CREATE TABLE IF NOT EXISTS `pos_system_business_state` (
  `state_key` VARCHAR(100) NOT NULL,
  `state_value` TEXT NULL,
  PRIMARY KEY (`state_key`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- BaseBiz: cache version key per cached table
CREATE TABLE IF NOT EXISTS `table_data_cache` (
  `table_name` VARCHAR(100) NOT NULL,
  `cache_key` VARCHAR(64) NOT NULL DEFAULT '',
  PRIMARY KEY (`table_name`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MemberBiz: member card data cached as JSON (merchant_code and its index come from upgrade V8120210112)
CREATE TABLE IF NOT EXISTS `member_data_cache` (
  `member_card_id` BIGINT NOT NULL,
  `member_data` MEDIUMTEXT NULL,
  `time_stamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`member_card_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SynConsumptionDataBiz / DataSyncService: bills waiting for upload
CREATE TABLE IF NOT EXISTS `syn_consumption_data` (
  `syn_consumption_data_id` BIGINT NOT NULL,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`syn_consumption_data_id`),
  KEY `idx_consumption_id` (`consumption_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DownloadDataBiz / DataSyncService
CREATE TABLE IF NOT EXISTS `sync_download_data` (
  `id` INT NOT NULL,
  `download_data` LONGTEXT NULL,
  `time_consuming` INT NOT NULL DEFAULT 0,
  `status` INT NOT NULL DEFAULT 0,
  `time_stamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DataSyncConfigBiz / SystemService; the upgrades add rows
CREATE TABLE IF NOT EXISTS `sync_config_table` (
  `id` INT NOT NULL AUTO_INCREMENT,
  `name` VARCHAR(100) NOT NULL DEFAULT '',
  `version` VARCHAR(50) NOT NULL DEFAULT '',
  `select_sql` TEXT NULL,
  `update_sql` TEXT NULL,
  `database_code` VARCHAR(50) NULL DEFAULT NULL,
  `target_table_name` VARCHAR(100) NULL DEFAULT NULL,
  `primary_key` VARCHAR(100) NULL DEFAULT NULL,
  `target_primary_key` VARCHAR(100) NULL DEFAULT NULL,
  PRIMARY KEY (`id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `sync_config_column` (
  `id` INT NOT NULL AUTO_INCREMENT,
  `table_id` INT NOT NULL DEFAULT 0,
  `name` VARCHAR(100) NOT NULL DEFAULT '',
  `type` VARCHAR(50) NOT NULL DEFAULT '',
  `require` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`id`),
  KEY `idx_table_id` (`table_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- UpgrateController / HostService / ClientLocalUpdateHandler: update files handed to clients
CREATE TABLE IF NOT EXISTS `sys_update_file` (
  `gid` VARCHAR(64) NOT NULL,
  `file_data` LONGBLOB NULL,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`gid`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ExternalSystemBiz: bills pushed to an outside system; new rows wait for upload (upload_status 1)
CREATE TABLE IF NOT EXISTS `consumption_external_system` (
  `external_id` INT NOT NULL AUTO_INCREMENT,
  `business_date` DATETIME NULL DEFAULT NULL,
  `url` VARCHAR(1000) NULL DEFAULT NULL,
  `content` MEDIUMTEXT NULL,
  `upload_status` INT NOT NULL DEFAULT 1,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`external_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- VoiceMessageBiz / DownloadOnlineOrderBiz
CREATE TABLE IF NOT EXISTS `voice_message` (
  `voice_message_id` INT NOT NULL AUTO_INCREMENT,
  `message_type` INT NOT NULL DEFAULT 0,
  `item_id` BIGINT NOT NULL DEFAULT 0,
  `business_time` DATETIME NOT NULL DEFAULT '1900-01-01 00:00:00',
  `message_text` VARCHAR(500) NULL DEFAULT NULL,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`voice_message_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `voice_message_player` (
  `voice_message_player_id` INT NOT NULL AUTO_INCREMENT,
  `voice_message_id` INT NOT NULL DEFAULT 0,
  `terminal_code` VARCHAR(100) NOT NULL DEFAULT '',
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`voice_message_player_id`),
  KEY `idx_voice_message_id` (`voice_message_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TakeMealBiz
CREATE TABLE IF NOT EXISTS `cross_takemeal` (
  `cross_takemeal_id` BIGINT NOT NULL,
  `cross_id` BIGINT NOT NULL DEFAULT 0,
  `take_serial` VARCHAR(50) NOT NULL DEFAULT '',
  `created_on` DATETIME NULL DEFAULT NULL,
  `is_play_voice` TINYINT NOT NULL DEFAULT 0,
  `voice_text` VARCHAR(100) NOT NULL DEFAULT '',
  PRIMARY KEY (`cross_takemeal_id`),
  KEY `idx_created_on` (`created_on`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TelTakeoutAddressBiz: REPLACE INTO by address
CREATE TABLE IF NOT EXISTS `tel_takeout_address` (
  `address` VARCHAR(255) NOT NULL,
  PRIMARY KEY (`address`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- DishSaleOutBiz
CREATE TABLE IF NOT EXISTS `dish_stock_supply_log` (
  `id` INT NOT NULL AUTO_INCREMENT,
  `bill_no` VARCHAR(100) NOT NULL DEFAULT '',
  `org_id` INT NOT NULL DEFAULT 0,
  `dish_id` INT NOT NULL DEFAULT 0,
  `unit_id` INT NOT NULL DEFAULT 0,
  `dish_num` DECIMAL(18,4) NOT NULL DEFAULT 0,
  `created_by` INT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- UploadLogBiz (the upgrade V8120210519 creates it too)
-- brand / organization maps read by DishBiz, DishCategoryBiz, PaymentPatternBiz, SpecialPriceSchemeBiz, DishPracticeBiz
CREATE TABLE IF NOT EXISTS `bi_dish_brand_map` (
  `map_id` INT NOT NULL AUTO_INCREMENT,
  `dish_id` INT NOT NULL DEFAULT 0,
  `enterprise_brand_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`map_id`),
  KEY `idx_dish_id` (`dish_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `bi_dish_type_brand_map` (
  `map_id` INT NOT NULL AUTO_INCREMENT,
  `dish_type_id` INT NOT NULL DEFAULT 0,
  `enterprise_brand_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`map_id`),
  KEY `idx_dish_type_id` (`dish_type_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `bi_payment_organization_map` (
  `map_id` INT NOT NULL AUTO_INCREMENT,
  `payment_pattern_id` INT NOT NULL DEFAULT 0,
  `organization_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`map_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `payment_pattern_shortcut_key` (
  `shortcut_key_id` INT NOT NULL AUTO_INCREMENT,
  `payment_pattern_id` INT NOT NULL DEFAULT 0,
  `shortcut_key` VARCHAR(50) NULL DEFAULT NULL,
  PRIMARY KEY (`shortcut_key_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `bi_price_scheme_organization_map` (
  `map_id` INT NOT NULL AUTO_INCREMENT,
  `price_strategy_id` INT NOT NULL DEFAULT 0,
  `organization_id` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`map_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `bm_dish_cooking_organization_map` (
  `map_id` INT NOT NULL AUTO_INCREMENT,
  `dish_cooking_id` INT NOT NULL DEFAULT 0,
  `created_org` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`map_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ConsumptionMessageBiz: call-out texts
CREATE TABLE IF NOT EXISTS `bi_call_out_setting` (
  `call_out_setting_id` INT NOT NULL AUTO_INCREMENT,
  `content` VARCHAR(500) NULL DEFAULT NULL,
  `content_type` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`call_out_setting_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PrintBiz: credit payer of a bill
CREATE TABLE IF NOT EXISTS `credit_customer` (
  `credit_customer_id` INT NOT NULL AUTO_INCREMENT,
  `customer_serial` VARCHAR(50) NULL DEFAULT NULL,
  `customer_name` VARCHAR(100) NULL DEFAULT NULL,
  `mobile` VARCHAR(50) NULL DEFAULT NULL,
  `is_enable` INT NOT NULL DEFAULT 1,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`credit_customer_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `credit_customer_creditor` (
  `credit_customer_creditor_id` INT NOT NULL AUTO_INCREMENT,
  `credit_customer_id` INT NOT NULL DEFAULT 0,
  `creditor_name` VARCHAR(100) NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`credit_customer_creditor_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `customer_credit_detail` (
  `credit_detail_id` BIGINT NOT NULL AUTO_INCREMENT,
  `credit_customer_id` INT NOT NULL DEFAULT 0,
  `creditor` INT NOT NULL DEFAULT 0,
  `consumption_id` BIGINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`credit_detail_id`),
  KEY `idx_consumption_id` (`consumption_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SmsRepository: phone book sources
CREATE TABLE IF NOT EXISTS `member` (
  `member_id` INT NOT NULL AUTO_INCREMENT,
  `member_name` VARCHAR(100) NULL DEFAULT NULL,
  `mobile` VARCHAR(50) NULL DEFAULT NULL,
  `sex` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`member_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `jxc_supplier` (
  `supplier_id` INT NOT NULL AUTO_INCREMENT,
  `supplier_code` VARCHAR(50) NULL DEFAULT NULL,
  `supplier_name` VARCHAR(100) NULL DEFAULT NULL,
  `mobile` VARCHAR(50) NULL DEFAULT NULL,
  `is_enable` INT NOT NULL DEFAULT 1,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`supplier_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `customer` (
  `customer_id` INT NOT NULL AUTO_INCREMENT,
  `customer_name` VARCHAR(100) NULL DEFAULT NULL,
  `telephone` VARCHAR(50) NULL DEFAULT NULL,
  `sex` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`customer_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- POSReportBiz / SmsRepository: table bookings
CREATE TABLE IF NOT EXISTS `dining_book_order` (
  `dining_book_order_id` INT NOT NULL AUTO_INCREMENT,
  `staff_id` INT NOT NULL DEFAULT 0,
  `table_num` INT NOT NULL DEFAULT 0,
  `book_username` VARCHAR(100) NULL DEFAULT NULL,
  `book_tel` VARCHAR(50) NULL DEFAULT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`dining_book_order_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `dining_book_order_history` LIKE `dining_book_order`;

CREATE TABLE IF NOT EXISTS `book_order_table_mapping` (
  `mapping_id` INT NOT NULL AUTO_INCREMENT,
  `book_order_id` INT NOT NULL DEFAULT 0,
  `dining_order_id` BIGINT NOT NULL DEFAULT 0,
  PRIMARY KEY (`mapping_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- em_dish_strategy as upgrade V8120241207 creates it, plus is_all_floor, which EmDishStrategyInfo maps and no upgrade adds
CREATE TABLE IF NOT EXISTS `em_dish_strategy` (
  `strategy_id` BIGINT UNSIGNED NOT NULL,
  `strategy_name` VARCHAR(50) NOT NULL DEFAULT '',
  `is_enable` INT NOT NULL DEFAULT 0,
  `is_all_floor` INT NOT NULL DEFAULT 0,
  `created_org` INT UNSIGNED NOT NULL,
  `created_by` INT UNSIGNED NOT NULL,
  `created_on` DATETIME NOT NULL,
  `modified_by` INT UNSIGNED NOT NULL,
  `modified_on` DATETIME NOT NULL,
  `status_code` INT NOT NULL DEFAULT 1,
  `sync_status` INT NOT NULL DEFAULT 0,
  `time_stamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`strategy_id`),
  KEY `idx_timestamp` (`time_stamp`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Tables the upgrade scripts alter (V8120240828, V8120241008, V8120250908): present so that they apply
CREATE TABLE IF NOT EXISTS `kds_cross_order_dish_history` LIKE `kds_cross_order_dish`;

CREATE TABLE IF NOT EXISTS `kds_operation_log` (
  `id` BIGINT NOT NULL AUTO_INCREMENT,
  `dining_order_id` BIGINT NOT NULL DEFAULT 0,
  `created_on` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `kds_cross_remind_message_device_map` (
  `map_id` INT NOT NULL AUTO_INCREMENT,
  `msg_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`map_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `consumption_ticket_cache` (
  `cache_id` INT NOT NULL AUTO_INCREMENT,
  `whole_bill_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`cache_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `repayment_credit_mapping` (
  `mapping_id` INT NOT NULL AUTO_INCREMENT,
  `consumption_id` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`mapping_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ---------------------------------------------------------------------------
-- Rows of a fresh shop database, before the shop is registered.
-- ---------------------------------------------------------------------------

-- system_config: ShopConfig reads is_registered, base_data_is_initialized and db_version;
-- SystemService.RegisterShop writes shop_org, shop_code, shop_key, shop_name, tranmc and
-- sets is_registered to 1. POSUpdater's RMSDbUtil only UPDATEs db_use_version and
-- upgrade_flag, so those two rows must exist. The version values are the ones the
-- upgrade V8120241008 writes.
-- SmsRelationTypeVariablesMappingInfo (007_DALLALINRMSDTO/src/SMS/SmsRelationTypeVariablesMappingInfo.cs)
CREATE TABLE IF NOT EXISTS `sms_relation_type_variables_mapping` (
  `id` INT NOT NULL AUTO_INCREMENT,
  `parent_id` INT NOT NULL DEFAULT 0,
  `category_id` INT NOT NULL DEFAULT 0,
  `type_id` INT NOT NULL DEFAULT 0,
  `variables_id` INT NOT NULL DEFAULT 0,
  `sort_index` INT NOT NULL DEFAULT 0,
  `status_code` INT NOT NULL DEFAULT 1,
  PRIMARY KEY (`id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- SendDishInfo (007_DALLALINRMSDTO/src/DataModel/SendDishInfo.cs)
CREATE TABLE IF NOT EXISTS `send_dish` (
  `send_id` BIGINT NOT NULL,
  PRIMARY KEY (`send_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- douyin_takeout_order, as upgrade V8120230810 creates it: that upgrade is a nested class and runs after
-- V8120241008, which alters this table, so a fresh database holds it from the start.
CREATE TABLE IF NOT EXISTS `douyin_takeout_order` (
  `takeout_order_id` INT(10) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT '订单ID',
  `org_id` MEDIUMINT(8) UNSIGNED NOT NULL DEFAULT '0' COMMENT '门店Id',
  `poi_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '抖音门店代码',
  `order_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '抖音订单Id',
  `certificate_count` INT(11) NOT NULL DEFAULT '0' COMMENT '券数量',
  `certificates` MEDIUMTEXT COMMENT '券信息',
  `shop_number` VARCHAR(100) NOT NULL DEFAULT '0' COMMENT '外卖订单流水号',
  `is_book` TINYint(4) DEFAULT NULL COMMENT '是否预订单(1-即时单;2-预订单)',
  `is_self_deliver` TINYint(4) DEFAULT NULL COMMENT '是否商家自配送(1-自配送;0-非自配送)',
  `sys_expect_time` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '预计送达时间/用户期望送达时间(根据是否预订单)，格式：起始时间戳（单位秒）- 截止时间戳（单位秒），示例：1669370006-1669371206',
  `remark` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '备注',
  `receiver_name` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货人姓名',
  `receiver_phone` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货人手机号(脱敏)',
  `secret_number` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '隐私号',
  `province` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货省份',
  `city` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货人城市',
  `district` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货区',
  `town` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货乡镇',
  `location_address` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '详细地址后半部分',
  `delivery_status` INT(11) DEFAULT NULL COMMENT '配送状态(102-骑手已接单;103-骑手已到店;104-骑手配送中;200-骑手已送达;300-运单已撤销)',
  `rider_name` VARCHAR(20) DEFAULT NULL COMMENT '骑手姓名',
  `rider_phone` VARCHAR(20) DEFAULT NULL COMMENT '骑手电话',
  `delivery_update_time` DATETIME DEFAULT NULL COMMENT '配送信息更新时间',
  `products` MEDIUMTEXT NOT NULL COMMENT '商品信息',
  `pay_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '支付金额',
  `origin_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '原始金额',
  `merchant_discount_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '商户优惠金额',
  `platform_discount_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '平台优惠金额',
  `product_origin_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '商品原金额',
  `pay_discount_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '支付优惠',
  `origin_deliver_fee` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '原价配送费',
  `pay_deliver_fee` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '实付配送费',
  `order_create_time` DATETIME DEFAULT NULL COMMENT '下单时间',
  `order_pay_time` DATETIME DEFAULT NULL COMMENT '订单支付时间',
  `order_status` TINYint(4) NOT NULL DEFAULT '1' COMMENT '订单状态 0 - 等出单，1-已出单，3-已退单',
  `order_update_time` DATETIME DEFAULT NULL COMMENT '订单修改时间',
  `cancel_apply_source` VARCHAR(100) DEFAULT NULL COMMENT '申请取消订单的来源',
  `cancel_reasons` MEDIUMTEXT COMMENT '订单取消原因',
  `poi_cancel_reasons` MEDIUMTEXT COMMENT '商家取消订单原因',
  `reject_reasons` MEDIUMTEXT COMMENT '订单取消原因',
  `refuse_audit_reasons` MEDIUMTEXT COMMENT '拒绝退款原因',
  `is_refund_pass` TINYint(4) DEFAULT NULL COMMENT '是否同意退款',
  `created_on` DATETIME NOT NULL COMMENT '创建时间',
  `dining_order_id` INT(10) NOT NULL DEFAULT '0' COMMENT '线下订单ID',
  `status` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '订单状态( pending：未生效订单；unprocessed：未处理订单；refunding：退单处理中；valid：已处理的有效订单；invalid：无效订单；settled：已完成订单)',
  `refundStatus` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '退单状态( noRefund：未申请退单；applied：用户申请退单；rejected：店铺拒绝退单；arbitrating：客服仲裁中；failed：退单失败；successful：退单成功)',
  `status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '状态（0-删除、1-有效、2-回收站）',
  `sync_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '同步状态,0-未同步,1-已同步',
  `time_stamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`takeout_order_id`),
  KEY `idx_dy_order_id` (`order_id`),
  KEY `idx_dining_order_id` (`dining_order_id`)
) ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='抖音外卖订单';

INSERT IGNORE INTO `system_config` (`key`, `value`, `remark`) VALUES
  ('is_registered', '0', ''),
  ('base_data_is_initialized', '0', ''),
  ('db_version', '11', ''),
  ('db_use_version', '11.0.1', ''),
  ('upgrade_flag', '', '');

-- translock: one row per lock id the code takes with "UPDATE translock SET status=1-status WHERE id=N"
-- (row 6 is added by the upgrade V8120210519).
INSERT IGNORE INTO `translock` (`id`, `status`, `desc`) VALUES
  (1, 0, '消费单号'),
  (2, 0, '点菜单号'),
  (3, 0, '快餐取餐号'),
  (4, 0, '线上订单'),
  (7, 0, '雪花算法');

-- sync_config_table: the base tables the cloud's data-sync download carries (DataSyncService.DownloadBaseData ->
-- DownloadDataBiz.SyncDownloadData, SyncDataConfig.GetTableConfig) and the POS client's base-data download
-- (SystemService.GetDownloadDataTableNames / DownloadDataInfo), in the form the upgrade scripts add theirs
-- (SqlUpgradeV8120230907 etc.: empty select/update sql, the table's key). The rows are written into the shop's
-- table as they come (SaveDataWithNoConfigColumnMapping), so no sync_config_column rows are needed. Ids 1-86;
-- the upgrades add 88 (V8120200722, which also deletes id 68, left free here) and the rows after it.
INSERT IGNORE INTO `sync_config_table` (`id`, `name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) VALUES
  (1,'bi_auxiliary_property','1','','','',NULL,'auxiliary_property_id',''),
  (2,'bi_customer','1','','','',NULL,'customer_id',''),
  (3,'bi_customer_creditor','1','','','',NULL,'customer_creditor_id',''),
  (4,'bi_customer_grade','1','','','',NULL,'customer_grade_id',''),
  (5,'bi_department_archives','1','','','',NULL,'department_archives_id',''),
  (6,'bi_dish_brand_map','1','','','',NULL,'map_id',''),
  (7,'bi_dish_related_department_map','1','','','',NULL,'dish_related_department_map_id',''),
  (8,'bi_dish_type_brand_map','1','','','',NULL,'map_id',''),
  (9,'bi_dish_unit_special_map','1','','','',NULL,'dish_unit_special_map_id',''),
  (10,'bi_enterprise_brand','1','','','',NULL,'enterprise_brand_id',''),
  (11,'bi_geographic_area','1','','','',NULL,'geographic_area_id',''),
  (12,'bi_image','1','','','',NULL,'image_id',''),
  (13,'bi_organization','1','','','',NULL,'organization_id',''),
  (14,'bi_organization_online_extend','1','','','',NULL,'organization_id',''),
  (15,'bi_payment_organization_map','1','','','',NULL,'map_id',''),
  (16,'bi_payment_setting','1','','','',NULL,'payment_setting_id',''),
  (17,'bi_preferential','1','','','',NULL,'preferential_id',''),
  (18,'bi_preferential_cardtype_map','1','','','',NULL,'preferential_cardtype_map_id',''),
  (19,'bi_preferential_deduction','1','','','',NULL,'deduction_id',''),
  (20,'bi_preferential_gift','1','','','',NULL,'gift_id',''),
  (21,'bi_preferential_shop_map','1','','','',NULL,'preferential_shop_map_id',''),
  (22,'bi_price_scheme','1','','','',NULL,'price_scheme_id',''),
  (23,'bi_price_scheme_discount_detail','1','','','',NULL,'price_scheme_discount_id',''),
  (24,'bi_price_scheme_dish_detail','1','','','',NULL,'price_scheme_dish_detail_id',''),
  (25,'bi_price_scheme_organization_map','1','','','',NULL,'map_id',''),
  (26,'bi_price_scheme_week','1','','','',NULL,'price_scheme_week_id',''),
  (27,'bi_print_bill_area','1','','','',NULL,'print_bill_area_no',''),
  (28,'bi_print_format_detail','1','','','',NULL,'print_format_detail_id',''),
  (29,'bi_print_format_item','1','','','',NULL,'print_format_item_id',''),
  (30,'bi_print_format_item_custom_details','1','','','',NULL,'details_id',''),
  (31,'bi_print_format_master','1','','','',NULL,'print_format_master_id',''),
  (32,'bi_staff_organization_map','1','','','',NULL,'staff_organization_map_id',''),
  (33,'bm_business_timespan','1','','','',NULL,'business_timespan_id',''),
  (34,'bm_dining_table_type_org_map','1','','','',NULL,'dining_table_type_org_map_id',''),
  (35,'bm_dish_cooking_organization_map','1','','','',NULL,'map_id',''),
  (36,'bm_floor_strategy_map','1','','','',NULL,'floor_strategy_map_id',''),
  (37,'bm_time_charge_offer','1','','','',NULL,'time_charge_offer_id',''),
  (38,'bm_time_charge_offer_details','1','','','',NULL,'time_charge_offer_details_id',''),
  (39,'business_timespan','1','','','',NULL,'business_timespan_id',''),
  (40,'dining_table','1','','','',NULL,'dining_table_id',''),
  (41,'dining_table_type','1','','','',NULL,'dining_table_type_id',''),
  (42,'dish','1','','','',NULL,'dish_id',''),
  (43,'dish_cookie_mapping','1','','','',NULL,'dish_cookie_mapping_id',''),
  (44,'dish_multi_mapping','1','','','',NULL,'dish_multi_mapping_id',''),
  (45,'dish_package','1','','','',NULL,'package_dish_id',''),
  (46,'dish_package_group','1','','','',NULL,'dish_package_group_id',''),
  (47,'dish_package_replace','1','','','',NULL,'package_dish_replace_id',''),
  (48,'dish_portions','1','','','',NULL,'dish_portions_id',''),
  (49,'dish_portions_mapping','1','','','',NULL,'dish_portions_mapping_id',''),
  (50,'dish_type','1','','','',NULL,'dish_type_id',''),
  (51,'floor_setting','1','','','',NULL,'floor_setting_id',''),
  (52,'holidays_setting','1','','','',NULL,'holidays_setting_id',''),
  (53,'mem_activity_filters_setting','1','','','',NULL,'activity_filters_setting_id',''),
  (54,'mem_activity_filters_setting_dishes','1','','','',NULL,'activity_filters_setting_dishes_id',''),
  (55,'mem_coupon_strategy','1','','','',NULL,'coupon_strategy_id',''),
  (56,'mem_coupon_strategy_detail','1','','','',NULL,'coupon_strategy_detail_id',''),
  (57,'mem_coupon_strategy_timespan_map','1','','','',NULL,'coupon_strategy_timespan_map_id',''),
  (58,'mem_marketing_activity','1','','','',NULL,'marketing_activity_id',''),
  (59,'mem_promotion_strategy','1','','','',NULL,'promotion_id',''),
  (60,'mem_promotion_strategy_detail','1','','','',NULL,'promotion_strategy_id',''),
  (61,'mem_reward_strategy','1','','','',NULL,'reward_strategy_id',''),
  (62,'mem_reward_strategy_detail','1','','','',NULL,'reward_strategy_detail_id',''),
  (63,'mem_reward_strategy_map','1','','','',NULL,'reward_strategy_map_id',''),
  (64,'mem_score_strategy','1','','','',NULL,'score_strategy_id',''),
  (65,'mem_score_strategy_detail','1','','','',NULL,'score_strategy_detail_id',''),
  (66,'mem_score_strategy_dish','1','','','',NULL,'score_strategy_dish_id',''),
  (67,'mem_strategy_cardtype_map','1','','','',NULL,'strategy_cardtype_map_id',''),
  (69,'mem_strategy_dining_table_type','1','','','',NULL,'strategy_dining_table_type_id',''),
  (70,'mem_strategy_organization','1','','','',NULL,'strategy_organization_id',''),
  (71,'mem_strategy_payment_pattern','1','','','',NULL,'strategy_payment_pattern_id',''),
  (72,'mem_strategy_timespan','1','','','',NULL,'strategy_timespan_id',''),
  (73,'mem_strategy_week','1','','','',NULL,'strategy_week_id',''),
  (74,'min_charge_time','1','','','',NULL,'min_charge_time_id',''),
  (75,'payment_pattern','1','','','',NULL,'payment_pattern_id',''),
  (76,'pl_role_dish_operation','1','','','',NULL,'role_dish_operation_id',''),
  (77,'pl_stafflogin_organization_map','1','','','',NULL,'stafflogin_organization_id',''),
  (78,'reason','1','','','',NULL,'reason_id',''),
  (79,'request','1','','','',NULL,'request_id',''),
  (80,'request_type','1','','','',NULL,'request_type_id',''),
  (81,'role','1','','','',NULL,'role_id',''),
  (82,'role_permission_limit','1','','','',NULL,'role_id',''),
  (83,'staff','1','','','',NULL,'staff_id',''),
  (84,'tea_fee','1','','','',NULL,'tea_fee_id',''),
  (85,'user','1','','','',NULL,'staff_id',''),
  (86,'user_role_map','1','','','',NULL,'user_role_id','');
