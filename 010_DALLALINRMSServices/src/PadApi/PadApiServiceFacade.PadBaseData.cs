/*
 * Answers a handheld client's request for restaurant base data so that it downloads only the
 * categories that have changed since its last call. For each category the request carries a hash
 * code the client stored earlier. The server fetches the current data, hashes it, and on a
 * mismatch writes the new hash back into the request and fills the matching response field.
 * Categories that match leave their response field unset. The updated request and the partial
 * response are then serialized together with MessagePack, compressed with Zstd and returned as a
 * Base64 string, so the client receives the hashes to send on its next call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using BaseDataViewModels = DALLALIN.RMS.Services.PadApi.BaseDataViewModels;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Member;
using RabbitMQ.Client;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services.PadApi
{    
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// The request is used both as input and as output: each hash field it carries is
        /// overwritten with the server's current value, and the request is sent back inside the
        /// result. After each block the field therefore equals the current hash, whether it matched
        /// already or was just reassigned. A response field is filled only for a category whose
        /// hash differed. A client with no stored hashes, for example one whose fields are all 0,
        /// receives every category unless a current hash happens to equal its stored value.
        /// </summary>
        public string PadGetBaseData(PadV2Requests.PadGetBaseDataRequest request)
        {
            // Properties that are never assigned below stay at their defaults. The client can read
            // an unset field as "keep what you have" rather than "the list is now empty".
            var response = new PadV2Responses.GetBaseDataVModel();
            var cfg = ShopConfig.Instance.ListConfig;
            // The comparison uses whatever GetHashCode the returned object provides. For a type
            // that does not override it, as List<T> does not, the value follows the instance
            // rather than its contents. Whether a category is resent therefore depends on how each
            // business class builds or caches what it returns.
            if (request.SystemConfigHashCode != cfg.GetHashCode())
            {
                request.SystemConfigHashCode = cfg.GetHashCode();
                response.SystemConfigs = cfg;
            }

            var staffs = StaffBiz.Instance.FindStaffList();
            if (request.StaffsHashCode != staffs.GetHashCode())
            {
                request.StaffsHashCode = staffs.GetHashCode();
                // Entities are mapped to view types with CopyFrom before sending. The staff list,
                // the tea fees and most of the blocks that follow use this fetch, compare,
                // reassign and project pattern.
                response.Staffs = staffs.Select(t => t.CopyFrom<StaffInfo, BaseDataViewModels.StaffInfoView>())
                    .ToList();
            }

            var tf =  TeaFeeBiz.Instance.FindTeaFee();
            if(request.TeaFeesHashCode != tf.GetHashCode())
            {
                request.TeaFeesHashCode = tf.GetHashCode();
                response.TeaFees = tf.Select(t => t.CopyFrom<TeaFeeInfo, BaseDataViewModels.TeaFeeInfoView>()).ToList();
            }

            // The argument true is passed through to FindAll as given; this block only hashes and
            // projects what comes back.
            var flms = BmFloorStrategyMapBiz.Instance.FindAll(true);
            if(request.FloorStrategyMapsHashCode != flms.GetHashCode())
            {
                request.FloorStrategyMapsHashCode = flms.GetHashCode();
                response.FloorStrategyMaps = flms.Select(t=> t.CopyFrom<BmFloorStrategyMapInfo, BaseDataViewModels.BmFloorStrategyMapInfoView>()).ToList();
            }

            var areas = FloorBiz.Instance.FindFloorList();
            if (request.AreasHashCode != areas.GetHashCode())
            {
                request.AreasHashCode = areas.GetHashCode();
                // Areas are sent ordered by SortIndex. The hash is taken from the list as fetched,
                // before sorting, so the ordering never affects the change check.
                response.Areas = areas.OrderBy(t=>t.SortIndex).Select(t => t.CopyFrom<FloorSettingInfo, BaseDataViewModels.FloorSettingInfoView>()).ToList();
            }

            // The print parameter config is sent as fetched, without any view mapping, in the same
            // way as the system config above.
            var printParam = PrintBiz.Instance.GetPrintParamConfig();
            if (request.PrintParamSettingHashCode != printParam.GetHashCode())
            {
                request.PrintParamSettingHashCode = printParam.GetHashCode();
                response.PrintParamSetting = printParam;
            }

            var printFormats = PrintBiz.Instance.FindPrintFormatMasterList();
            if (request.PrintFormatsHashCode != printFormats.GetHashCode())
            {
                request.PrintFormatsHashCode = printFormats.GetHashCode();
                response.PrintFormats = printFormats
                    .Select(t => t.CopyFrom<PosPrintFormatMasterInfo, BaseDataViewModels.PosPrintFormatMasterInfoView>()).ToList();
            }

            var cfgDatas = DictionaryDataBiz.Instance.FindDictionaryList();
            if (request.ConfigDatasHashCode != cfgDatas.GetHashCode())
            {
                request.ConfigDatasHashCode = cfgDatas.GetHashCode();
                response.ConfigDatas = cfgDatas.Select(t =>
                    t.CopyFrom<DictionaryDataInfo, BaseDataViewModels.DictionaryDataInfoView>()).ToList();
            }

            var cookings= DishPracticeBiz.Instance.FindRequestInfoList();
            if (request.CookingsHashCode != cookings.GetHashCode())
            {
                request.CookingsHashCode = cookings.GetHashCode();
                response.Cookings = cookings.Select(t =>
                    t.CopyFrom<RequestInfo, BaseDataViewModels.RequestInfoView>()).ToList();
            }

            var cookingTypes = DishPracticeCategoryBiz.Instance.FindRequestTypeList();
            if (request.CookingTypesHashCode != cookingTypes.GetHashCode())
            {
                request.CookingTypesHashCode = cookingTypes.GetHashCode();
                response.CookingTypes = cookingTypes.Select(t =>
                    t.CopyFrom<RequestTypeInfo, BaseDataViewModels.RequestTypeInfoView>()).ToList();
            }

            var dmms = DishMultiBiz.Instance.FindMultiDishList();
            if (request.DishMultiMappingsHashCode != dmms.GetHashCode())
            {
                request.DishMultiMappingsHashCode = dmms.GetHashCode();
                response.DishMultiMappings = dmms.Select(t =>
                    t.CopyFrom<DishMultiMappingInfo, BaseDataViewModels.DishMultiMappingInfoView>()).ToList();
            }

            var dusms = BiDishUnitSpecialMapBiz.Instance.FindAll(true);
            if (request.DishUnitSpecialMapsHashCode != dusms.GetHashCode())
            {
                request.DishUnitSpecialMapsHashCode = dusms.GetHashCode();
                response.DishUnitSpecialMaps = dusms.Select(t =>
                    t.CopyFrom<BiDishUnitSpecialMapInfo, BaseDataViewModels.BiDishUnitSpecialMapInfoView>()).ToList();
            }

            // The dining tables use the same pattern. No table state is computed here; whatever
            // FindDiningTableList returns is copied field by field into DiningTableInfoView.
            var tables = TableBiz.Instance.FindDiningTableList();
            if (request.TablesHashCode != tables.GetHashCode())
            {
                request.TablesHashCode = tables.GetHashCode();
                response.Tables = tables.Select(t => t.CopyFrom<DiningTableInfo, BaseDataViewModels.DiningTableInfoView>()).ToList();
            }

            // The e-menu configs, projects, dish strategies and strategy details have separate
            // hashes and separate response fields. A change in one of them resends only that list.
            var emConfigs = EMenuDataBiz.Instance.FindConfigs();
            if (request.EMenuConfigHashCode != emConfigs.GetHashCode())
            {
                request.EMenuConfigHashCode = emConfigs.GetHashCode();
                response.EMenuConfig = emConfigs.Select(t =>
                    t.CopyFrom<EmCommonConfigInfo, BaseDataViewModels.EMenuConfigView>()).ToList();
            }

            var emProjects = EMenuDataBiz.Instance.FindAllProject();
            if (request.EMenuProjectHashCode != emProjects.GetHashCode())
            {
                request.EMenuProjectHashCode = emProjects.GetHashCode();
                response.EMenuProjects = emProjects.Select(t =>
                    t.CopyFrom<EmProjectInfo, BaseDataViewModels.EMenuProjectInfoView>()).ToList();
            }

            var emDishStrats = EMenuDataBiz.Instance.FindAllDishStrategy();
            if(request.EMenuDishStrategyHashCode != emDishStrats.GetHashCode())
            {
                request.EMenuDishStrategyHashCode = emDishStrats.GetHashCode();
                response.EMenuDishStrategies = emDishStrats.Select(t =>
                    t.CopyFrom<EmDishStrategyInfo, BaseDataViewModels.EMenuDishStrategyInfoView>()).ToList();
            }

            var emDishStratDetails = EMenuDataBiz.Instance.FindAllDishStrategyDetails();
            if (request.EMenuDishStrategyDetailHashCode != emDishStratDetails.GetHashCode())
            {
                request.EMenuDishStrategyDetailHashCode = emDishStratDetails.GetHashCode();
                response.EMenuDishStrategyDetails = emDishStratDetails.Select(t =>
                    t.CopyFrom<EmDishStrategyDtlInfo, BaseDataViewModels.EMenuDishStrategyDetailInfoView>()).ToList();
            }
            
            // Only a change in the dish list triggers this block. The dish images are sent inside
            // it and have no hash of their own, so an image change that leaves the dish list's
            // hash the same is not resent.
            var dishes = DishBiz.Instance.FindAllDishList();
            if (request.DishesHashCode != dishes.GetHashCode())
            {
                request.DishesHashCode = dishes.GetHashCode();
                response.Dishes = dishes.Select(t => t.CopyFrom<DishInfo, BaseDataViewModels.DishInfoView>())
                    .ToList();

                response.DishImages = DishBiz.Instance.FindDishImages()
                    .Select(t => t.CopyFrom<BiImageInfo, BaseDataViewModels.BiImageInfoView>()).ToList();
                // The logo image is appended to the same DishImages list as the dish images. When
                // GetMposLogoImage returns null, only the dish images are sent.
                var mposLogo = BasicDataBiz.Instance.GetMposLogoImage();
                if (mposLogo != null)
                {
                    response.DishImages.Add(mposLogo.CopyFrom<BiImageInfo, BaseDataViewModels.BiImageInfoView>());
                }
            }

            var dishTypes = DishCategoryBiz.Instance.FindDishTypesList();
            if (request.DishTypesHashCode != dishTypes.GetHashCode())
            {
                request.DishTypesHashCode = dishTypes.GetHashCode();
                response.DishTypes = dishTypes.Select(t =>
                    t.CopyFrom<DishTypeInfo, BaseDataViewModels.DishTypeInfoView>()).ToList();
            }

            // These are the dish portions, which the client receives under the name Units.
            // UnitsHashCode is also one of the inputs to the package hash built near the end of
            // the method.
            var dprs = DishDealBiz.Instance.FindDishPortionsList();
            if (request.UnitsHashCode != dprs.GetHashCode())
            {
                request.UnitsHashCode = dprs.GetHashCode();
                response.Units = dprs.Select(t => t.CopyFrom<DishPortionsInfo, BaseDataViewModels.DishPortionsInfoView>()).ToList();
            }

            var dprms = DishBiz.Instance.FindDishPortionsMappingList();
            if (request.DishPortionsMappingsHashCode != dprms.GetHashCode())
            {
                request.DishPortionsMappingsHashCode = dprms.GetHashCode();
                response.DishPortionsMappings = dprms.Select(t =>
                    t.CopyFrom<DishPortionsMappingInfo, BaseDataViewModels.DishPortionsMappingInfoView>()).ToList();
            }

            var reasons = ReasonBiz.Instance.FindReasonList();
            if (request.ReasonsHashCode != reasons.GetHashCode())
            {
                request.ReasonsHashCode = reasons.GetHashCode();
                response.Reasons = reasons.Select(t => t.CopyFrom<ReasonInfo, BaseDataViewModels.ReasonInfoView>()).ToList();
            }

            var dda = DishDepartmentBiz.Instance.FindProduceDepartmentList();
            if (request.DepartmentArchivesHashCode != dda.GetHashCode())
            {
                request.DepartmentArchivesHashCode = dda.GetHashCode();
                response.DepartmentArchives = dda.Select(t =>
                    t.CopyFrom<BiDepartmentArchivesInfo, BaseDataViewModels.BiDepartmentArchivesInfoView>()).ToList();
            }

            var bbtsilist = BusinessTimeSpanBiz.Instance.FindBusinessTimespanList();
            if (request.BusinessTimespansHashCode != bbtsilist.GetHashCode())
            {
                request.BusinessTimespansHashCode = bbtsilist.GetHashCode();
                response.BusinessTimespans = bbtsilist.Select(t =>
                    t.CopyFrom<BusinessTimespanInfo, BaseDataViewModels.BusinessTimespanInfoView>()).ToList();
            }

            var holidays = HolidaysSettingBiz.Instance.FindHolidaysSettingList();
            if (request.HolidaysHashCode != holidays.GetHashCode())
            {
                request.HolidaysHashCode = holidays.GetHashCode();
                response.Holidays = holidays.Select(t =>
                    t.CopyFrom<HolidaysSettingInfo, BaseDataViewModels.HolidaysSettingInfoView>()).ToList();
            }

            var tableTypes = TableTypeBiz.Instance.FindDiningTableTypeList();
            if (request.TableTypesHashCode != tableTypes.GetHashCode())
            {
                request.TableTypesHashCode = tableTypes.GetHashCode();
                response.TableTypes = tableTypes.Select(t =>
                    t.CopyFrom<DiningTableTypeInfo, BaseDataViewModels.DiningTableTypeInfoView>()).ToList();
            }

            var paymentTypes = PaymentPatternBiz.Instance.FindPaymentPatternList();
            if(request.PaymentTypesHashCode != paymentTypes.GetHashCode())
            {
                request.PaymentTypesHashCode = paymentTypes.GetHashCode();
                response.PaymentTypes = paymentTypes.Select(t=>t.CopyFrom<PaymentPatternInfo, BaseDataViewModels.PaymentPatternInfoView>()).ToList();
            }

            // Time charge offers come from two lists, so their hashes are joined as decimal text
            // and the text is hashed again. For example, hashes 123 and 456 give the string
            // "123456", and its string hash becomes the single value stored in
            // TimeChargeOffersHashCode.
            var timeChargeOfferText = TimeChargeOfferBiz.Instance.FindTimeChargeOfferList().GetHashCode().ToString()
                      + TimeChargeOfferBiz.Instance.FindTimeChargeOfferDetailsList().GetHashCode().ToString();
            var tco = timeChargeOfferText.GetHashCode();
            if(tco != request.TimeChargeOffersHashCode)
            {
                request.TimeChargeOffersHashCode = tco;
                // The data actually sent comes from FindTimeChargeOfferDTOs, not from the two
                // lists that were hashed. Each offer is paired with its mapped detail rows.
                response.TimeChargeOffers = TimeChargeOfferBiz.Instance.FindTimeChargeOfferDTOs().Select(t =>
                        new BaseDataViewModels.TimeChargeOfferDTO()
                        {
                            Offer = t.Offer.CopyFrom<TimeChargeOfferInfo, BaseDataViewModels.TimeChargeOfferInfoView>(),
                            Details = t.Details
                                .Select(d => d.CopyFrom<TimeChargeOfferDetailsInfo, BaseDataViewModels.TimeChargeOfferDetailsInfoView>()).ToList()
                        }).ToList();
            }

            var packageDishes = DishPackageBiz.Instance.FindPackageDishList();
            if(request.DishPackagesHashCode != packageDishes.GetHashCode())
            {
                request.DishPackagesHashCode = packageDishes.GetHashCode();
                response.DishPackages = packageDishes.Select(t =>
                    t.CopyFrom<DishPackageInfo, BaseDataViewModels.DishPackageInfoView>()).ToList();
            }

            var packageReplaces = DishPackageBiz.Instance.FindDishPackageReplaceList();
            if (request.DishPackageReplacesHashCode != packageReplaces.GetHashCode())
            {
                request.DishPackageReplacesHashCode = packageReplaces.GetHashCode();
                response.DishPackageReplaces = packageReplaces.Select(t =>
                    t.CopyFrom<DishPackageReplaceInfo, BaseDataViewModels.DishPackageReplaceInfoView>()).ToList();
            }

            var packageDishGroups = DishPackageBiz.Instance.FindPackageDishGroupList();
            if (request.DishPackageGroupsHashCode != packageDishGroups.GetHashCode())
            {
                request.DishPackageGroupsHashCode = packageDishGroups.GetHashCode();
                response.DishPackageGroups = packageDishGroups
                    .Select(t => t.CopyFrom<DishPackageGroupInfo, BaseDataViewModels.DishPackageGroupInfoView>()).ToList();
            }

            // The argument true is passed through to FindTerminals as given. The terminal binders
            // below have their own hash and list.
            var terminals = PosComputerBiz.Instance.FindTerminals(true);
            if (request.TerminalsHashCode != terminals.GetHashCode())
            {
                request.TerminalsHashCode = terminals.GetHashCode();
                response.Terminals = terminals.Select(t =>
                    t.CopyFrom<BiTerminalInfo, BaseDataViewModels.BiTerminalInfoView>()).ToList();
            }

            var termBinders = PosComputerBiz.Instance.FindTerminalBinders();
            if (request.TerminalBindersHashCode != termBinders.GetHashCode())
            {
                request.TerminalBindersHashCode = termBinders.GetHashCode();
                response.TerminalBinders = termBinders.Select(t =>
                    t.CopyFrom<BiTerminalBinderInfo, BaseDataViewModels.BiTerminalBinderInfoView>()).ToList();
            }

            var dcms = DishPracticeBiz.Instance.FindDishCookieMappingInfo();
            if (request.DishCookieMappingHashCode != dcms.GetHashCode())
            {
                request.DishCookieMappingHashCode = dcms.GetHashCode();
                response.DishCookieMapping = dcms.Select(t =>
                    t.CopyFrom<DishCookieMappingInfo, BaseDataViewModels.DishCookieMappingInfoView>()).ToList();
            }

            var dtcms = DishPracticeBiz.Instance.FindDishTypeCookieMapping();
            if (request.DishTypeCookieMappingHashCode != dtcms.GetHashCode())
            {
                request.DishTypeCookieMappingHashCode = dtcms.GetHashCode();
                response.DishTypeCookieMapping = dtcms.Select(t=> 
                    t.CopyFrom<DishTypeCookieMappingInfo, BaseDataViewModels.DishTypeCookieMappingInfoView>()).ToList();
            }

            // The first term is a string, so the following int hash codes are concatenated as text
            // rather than added as numbers. The sale price hash covers the valid schemes, dish
            // details, weeks and discount details.
            var tsp = SpecialPriceSchemeBiz.Instance.FindValidPriceScheme().GetHashCode().ToString() 
                      + SpecialPriceSchemeBiz.Instance.FindValidPriceSchemeDishDetail().GetHashCode() 
                      + SpecialPriceSchemeBiz.Instance.FindValidPriceSchemeWeek().GetHashCode()
                      + SpecialPriceSchemeBiz.Instance.FindValidPriceSchemeDiscountDetail().GetHashCode();
            var tsh = tsp.GetHashCode();
            if(tsh != request.SalePriceSchemesHashCode)
            {
                request.SalePriceSchemesHashCode = tsh;
                // SalePriceSchemes is a property of the business singleton and is sent without
                // mapping. The hash above is taken from separate Find calls, so it reflects those
                // calls and not this property.
                response.SalePriceSchemes = SpecialPriceSchemeBiz.Instance.SalePriceSchemes;
            }

            // The discount schemes hash leaves out the dish details that the sale hash includes. A
            // dish-detail-only change therefore resends sale and special schemes but not discount
            // schemes.
            var dsp = SpecialPriceSchemeBiz.Instance.FindValidPriceScheme().GetHashCode().ToString()
                      + SpecialPriceSchemeBiz.Instance.FindValidPriceSchemeWeek().GetHashCode().ToString()
                      + SpecialPriceSchemeBiz.Instance.FindValidPriceSchemeDiscountDetail().GetHashCode().ToString();
            var dsh = dsp.GetHashCode();
            if(request.DiscountPriceSchemesHashCode != dsh)
            {
                request.DiscountPriceSchemesHashCode = dsh;
                // Each discount scheme is rebuilt into a view model with its scheme header,
                // discount details and weeks mapped separately. The source is the singleton's
                // DiscountPriceSchemes property.
                response.DiscountPriceSchemes = SpecialPriceSchemeBiz.Instance.DiscountPriceSchemes.Select(t =>
                        new BaseDataViewModels.DiscountPriceSchemeViewModel()
                        {
                            PriceScheme = t.PriceScheme.CopyFrom<BiPriceSchemeInfo , BaseDataViewModels.BiPriceSchemeInfoView>(),
                            PriceSchemeDiscountDetails = t.PriceSchemeDiscountDetails
                                .Select(d => d.CopyFrom<BiPriceSchemeDiscountDetailInfo , BaseDataViewModels.BiPriceSchemeDiscountDetailInfoView>()).ToList(),
                            PriceSchemeWeeks = t.PriceSchemeWeeks
                                .Select(d => d.CopyFrom<BiPriceSchemeWeekInfo , BaseDataViewModels.BiPriceSchemeWeekInfoView>()).ToList()
                        })
                    .ToList();
            }

            // The special price hash uses the card type maps in place of the discount details used
            // by the sale hash. The scheme, dish detail and week hashes are shared with the other
            // two price blocks.
            var ssp = SpecialPriceSchemeBiz.Instance.FindValidPriceScheme().GetHashCode().ToString()
                      + SpecialPriceSchemeBiz.Instance.FindValidPriceSchemeDishDetail().GetHashCode().ToString()
                      + SpecialPriceSchemeBiz.Instance.FindValidPriceSchemeWeek().GetHashCode().ToString()
                      + SpecialPriceSchemeBiz.Instance.FindCardTypeMaps().GetHashCode();
            var ssh = ssp.GetHashCode();
            if(request.SpecialPriceSchemesHashCode != ssh)
            {
                request.SpecialPriceSchemesHashCode = ssh;
                response.SpecialPriceSchemes = SpecialPriceSchemeBiz.Instance.SpecialPriceSchemes;
            }

            // The fixed price hash combines the valid schemes, their details and their timespans.
            // The data sent is the singleton's FixedPriceSchemes property.
            var fixedPriceSchemeText = FixedPriceSchemeBiz.Instance.FindValidFixedPriceScheme().GetHashCode().ToString()
                       + FixedPriceSchemeBiz.Instance.FindValidPriceSchemeDetail().GetHashCode().ToString()
                       + FixedPriceSchemeBiz.Instance.FindValidPriceSchemeTimespan().GetHashCode().ToString();
            var fsp = fixedPriceSchemeText.GetHashCode();
            if(request.FixedPriceSchemesHashCode != fsp)
            {
                request.FixedPriceSchemesHashCode = fsp;
                response.FixedPriceSchemes = FixedPriceSchemeBiz.Instance.FixedPriceSchemes;
            }

            // The member coupon hash comes from the one list that is later iterated to build the
            // response. Here, unlike the price blocks, the hashed object and the sent object are
            // the same.
            var mcs = MemCouponStrategyBiz.Instance.ListMemCoupons();
            var mch = mcs.GetHashCode();
            if(request.MemberCouponSchemesHashCode != mch)
            {
                request.MemberCouponSchemesHashCode = mch;
                var memberCouponsResult = new List<MemberPriceSchemeModel>();
                mcs.ForEach(o =>
                {
                    // Every child list is created empty before filling. A strategy with no
                    // details, card types, table types, weeks or days is therefore sent with empty
                    // lists rather than nulls.
                    var model = new MemberPriceSchemeModel()
                    {
                        PriceScheme = MemCouponStrategyBiz.ConverToMemberCouponStrategyModel(o.MemCouponStrategy,
                            o.MemCouponStrategyTimespan),
                        PriceSchemeDetails = new List<MemberCouponStrategyDetailModel>(),
                        PriceSchemeMemberTypeMappings = new List<MemberCouponCardTypeMapModel>(),
                        PriceSchemeDiningTableTypes = new List<MemberCouponDiningTableTypeMapModel>(),
                        PriceSchemeWeeks = new List<MemberCouponWeekMapModel>(),
                        PriceSchemeDays = new List<MemberCouponDayMapModel>()
                    };

                    // The same conversion method name is used for each child kind, and the
                    // overload is chosen by the element type. The strategy header is built above
                    // from the strategy together with its timespan.
                    o.MemCouponStrategyDetails.ForEach(t =>
                        model.PriceSchemeDetails.Add(MemCouponStrategyBiz.ConverToMemberCouponStrategyModel(t)));
                    o.MemStrategyCardtypeMaps.ForEach(t =>
                        model.PriceSchemeMemberTypeMappings.Add(MemCouponStrategyBiz.ConverToMemberCouponStrategyModel(t)));
                    o.MemStrategyDiningTableTypeMaps.ForEach(t =>
                        model.PriceSchemeDiningTableTypes.Add(MemCouponStrategyBiz.ConverToMemberCouponStrategyModel(t)));
                    o.MemStrategyWeeks.ForEach(t =>
                        model.PriceSchemeWeeks.Add(MemCouponStrategyBiz.ConverToMemberCouponStrategyModel(t)));
                    o.MemStrategyDays.ForEach(t =>
                        model.PriceSchemeDays.Add(MemCouponStrategyBiz.ConverToMemberCouponStrategyModel(t)));
                    // Payment patterns are not converted like the other children; they are mapped
                    // with CopyFrom and the list assigned whole, so no empty list is created
                    // first.
                    model.PaymentPatterns = o.MemStrategyPaymentPatterns
                        .Select(t => t.CopyFrom<MemStrategyPaymentPatternInfo, MemStrategyPaymentPatternModel>()).ToList();
                    // Each detail is given the coupon type of its parent strategy after
                    // conversion, so details sent to the client carry the parent's type whatever
                    // the conversion set.
                    model.PriceSchemeDetails.ForEach(t => t.CouponType = o.MemCouponStrategy.CouponType);
                    memberCouponsResult.Add(model);
                });

                response.MemberCouponSchemes = memberCouponsResult;
            }

            // The package list hash is built from request fields already updated above: units,
            // portion mappings, dish types, dishes, packages, replacements and groups. This block
            // must stay after all of those blocks, because moving it earlier would hash the
            // client's old values. It is resent when any of those seven inputs changes.
            var allPackageText = request.UnitsHashCode.ToString() + request.DishPortionsMappingsHashCode.ToString()
                          + request.DishTypesHashCode.ToString() 
                          + request.DishesHashCode.ToString() 
                          + request.DishPackagesHashCode.ToString()
                          + request.DishPackageReplacesHashCode.ToString() 
                          + request.DishPackageGroupsHashCode.ToString();
            // As with the other combined hashes, the seven decimal hash values are joined into one
            // string and that string's hash is compared with the client's AllPackageListHashCode.
            var aphsh = allPackageText.GetHashCode();
            if(request.AllPackageListHashCode !=aphsh)
            {
                request.AllPackageListHashCode = aphsh;
                // Each package returned by FindPackageList(null, true) is flattened into a view
                // that holds only ids. Any null reference becomes the default id and any null list
                // becomes an empty list, so the client never receives a null collection. The same
                // dish view shape, holding the current portion, dish, package dish id, replacement
                // dishes and unit ids, is used for required dishes, optional dishes and both lists
                // inside each package group.
                response.AllPackageList = DishPackageBiz.Instance.FindPackageList(null, true).Select(t => new BaseDataViewModels.ResPackageView()
                {
                    DishId = t.Dish?.DishId ?? default,
                    MustPackageDishList = t.MustPackageDishList?.Select(d => new BaseDataViewModels.ResPackageDishView()
                    {
                        CurrentDishPortionId = d.CurrentDishPortion?.DishPortionsId ?? default,
                        DishId = d.Dish?.DishId ?? default,
                        PackageDishId = d.PackageDish?.PackageDishId ?? default,
                        ReplacePackageDishList = d.ReplacePackageDishList?.Select(m => new BaseDataViewModels.ResReplacePackageDishView()
                        {
                            DishId = m.Dish?.DishId ?? default,
                            CurrentDishPortionId = m.CurrentDishPortion?.DishPortionsId ?? default,
                            ReplacePackageDishId = m.ReplacePackageDish?.PackageDishReplaceId ?? default,
                            UnitIds = m.PortionsList?.Select(u => u.DishPortionsId).ToList() ?? new List<int>()
                        }).ToList() ?? new List<BaseDataViewModels.ResReplacePackageDishView>(),
                        UnitIds = d.PortionsList?.Select(u => u.DishPortionsId).ToList() ?? new List<int>()
                    }).ToList() ?? new List<BaseDataViewModels.ResPackageDishView>(),
                    NotMustPackageDishList = t.NotMustPackageDishList?.Select(d => new BaseDataViewModels.ResPackageDishView()
                    {
                        CurrentDishPortionId = d.CurrentDishPortion?.DishPortionsId ?? default,
                        DishId = d.Dish?.DishId ?? default,
                        PackageDishId = d.PackageDish?.PackageDishId ?? default,
                        ReplacePackageDishList = d.ReplacePackageDishList?.Select(m => new BaseDataViewModels.ResReplacePackageDishView()
                        {
                            DishId = m.Dish?.DishId ?? default,
                            CurrentDishPortionId = m.CurrentDishPortion?.DishPortionsId ?? default,
                            ReplacePackageDishId = m.ReplacePackageDish?.PackageDishReplaceId ?? default,
                            UnitIds = m.PortionsList?.Select(u => u.DishPortionsId).ToList() ?? new List<int>()
                        }).ToList() ?? new List<BaseDataViewModels.ResReplacePackageDishView>(),
                        UnitIds = d.PortionsList?.Select(u => u.DishPortionsId).ToList() ?? new List<int>()
                    }).ToList() ?? new List<BaseDataViewModels.ResPackageDishView>(),
                    UnitIds = t.PortionsList?.Select(u => u.DishPortionsId).ToList() ?? new List<int>(),
                    PackageGroupList = t.PackageGroupList?.Select(p => new BaseDataViewModels.ResPackageGroupDishView()
                    {
                        PackageGroupId = p.PackageGroup?.DishPackageGroupId ?? default,
                        PackageGroupMustDishList = p.PackageGroupMustDishList?.Select(d =>
                            new BaseDataViewModels.ResPackageDishView()
                            {
                                CurrentDishPortionId = d.CurrentDishPortion?.DishPortionsId ?? default,
                                DishId = d.Dish?.DishId ?? default,
                                PackageDishId = d.PackageDish?.PackageDishId ?? default,
                                ReplacePackageDishList = d.ReplacePackageDishList?.Select(m => new BaseDataViewModels.ResReplacePackageDishView()
                                {
                                    DishId = m.Dish?.DishId ?? default,
                                    CurrentDishPortionId = m.CurrentDishPortion?.DishPortionsId ?? default,
                                    ReplacePackageDishId = m.ReplacePackageDish?.PackageDishReplaceId ?? default,
                                    UnitIds = m.PortionsList?.Select(u => u.DishPortionsId).ToList() ?? new List<int>()
                                }).ToList() ?? new List<BaseDataViewModels.ResReplacePackageDishView>(),
                                UnitIds = d.PortionsList?.Select(u => u.DishPortionsId).ToList() ?? new List<int>()
                            }).ToList() ?? new List<BaseDataViewModels.ResPackageDishView>(),
                        PackageGroupNotMustDishList = p.PackageGroupNotMustDishList?.Select(d =>
                            new BaseDataViewModels.ResPackageDishView()
                            {
                                CurrentDishPortionId = d.CurrentDishPortion?.DishPortionsId ?? default,
                                DishId = d.Dish?.DishId ?? default,
                                PackageDishId = d.PackageDish?.PackageDishId ?? default,
                                ReplacePackageDishList = d.ReplacePackageDishList?.Select(m => new BaseDataViewModels.ResReplacePackageDishView()
                                {
                                    DishId = m.Dish?.DishId ?? default,
                                    CurrentDishPortionId = m.CurrentDishPortion?.DishPortionsId ?? default,
                                    ReplacePackageDishId = m.ReplacePackageDish?.PackageDishReplaceId ?? default,
                                    UnitIds = m.PortionsList?.Select(u => u.DishPortionsId).ToList() ?? new List<int>()
                                }).ToList() ?? new List<BaseDataViewModels.ResReplacePackageDishView>(),
                                UnitIds = d.PortionsList?.Select(u => u.DishPortionsId).ToList() ?? new List<int>()
                            }).ToList() ?? new List<BaseDataViewModels.ResPackageDishView>()
                    }).ToList() ?? new List<BaseDataViewModels.ResPackageGroupDishView>()
                }).ToList();
            }

            // The request travels back with the response so the client can store the hash codes it
            // now holds and send them on its next call. Serializing them together keeps the hashes
            // and data from separating.
            var responseStr = MessagePackSerializerHelper.MessagePackSerialize(new PadV2Responses.GetBaseDataResponse()
            {
                Request = request,
                Response = response
            });
            // The MessagePack bytes are compressed with Zstd and then Base64 encoded, so the
            // method returns a string rather than raw bytes. The client must decode Base64,
            // decompress with Zstd and deserialize with MessagePack, in that order.
            return System.Convert.ToBase64String(CompressUtil.CompressByZstd(responseStr));
        }
    }
}
