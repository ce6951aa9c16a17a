/*
 * Builds and serves a fixed in-memory table of SMS relation rows in two tiers. In the first tier,
 * types from SmsTypeElement whose names end in "Template" are parents of group types. In the
 * second tier, those group types are parents of variable ids from SmsVariablesElement. A lazily
 * created singleton reached through Instance owns the table, which lives in a static list that the
 * private constructor resets to empty. FindSystemDefine fills the list on first use by calling
 * SetSystemDefine and returns a fresh list holding every row. Later calls reuse the cached 124
 * rows instead of rebuilding them.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business.Sms
{
    /// <summary>
    /// Singleton holder for the predefined relation table. The constructor is private, so outside
    /// code gets the object only through Instance. The row data is static and shared, not kept per
    /// object.
    /// </summary>
    public class SmsTypeMappingElement
    {
        /// <summary>
        /// Shared cache of all predefined rows. It stays null until the first instance is
        /// constructed, and FindSystemDefine can only be reached through an instance, so the list
        /// always exists before it is read. Holds 0 rows before the first build and 124 after it.
        /// </summary>
        static private List<DTO.SMS.SmsRelationTypeVariablesMappingInfo> _systemDefineList;
        /// <summary>
        /// 存储实例
        /// </summary>
        static private SmsTypeMappingElement _instance = null;
        /// <summary>
        /// 实例属性
        /// </summary>
        static public SmsTypeMappingElement Instance
        {
            // Lazy creation with a double check: the unlocked null test keeps the common path free
            // of locking, and the lock is taken only while no instance exists yet.
            get
            {
                // Fast path: once an instance is stored, every later read skips the lock entirely.
                if (_instance == null)
                {
                    // Serializes creation so that two threads racing past the first null test do
                    // not both keep their own object.
                    lock (_lock)
                    {
                        // Second null test inside the lock: a thread that waited here while
                        // another thread created the instance finds it already set and keeps it.
                        // Otherwise a second construction would run and reset the shared row list.
                        _instance = _instance ?? new SmsTypeMappingElement();
                    }
                }
                // Returns whatever the field holds, which may be an object assigned through the
                // setter rather than one built here.
                return SmsTypeMappingElement._instance;
            }
            // Lets code in the same assembly replace the singleton. Assigning null makes the next
            // read of Instance construct a new object, and that constructor empties the shared
            // list, so the next FindSystemDefine call rebuilds all rows.
            internal set
            {
                SmsTypeMappingElement._instance = value;
            }
        }
        /// <summary>
        /// Lock object for singleton creation. It is declared below Instance, but static field
        /// initializers run before any static member of the type is first used, so it is set before
        /// the getter can lock on it.
        /// </summary>
        private static readonly Object _lock = new Object();
        /// <summary>
        /// 构造方法
        /// </summary>
        SmsTypeMappingElement()
        {
           
            // Replaces the static list with an empty one. Because the list is static, every
            // construction discards rows that were already built, and SetSystemDefine then
            // regenerates them on the next request.
            _systemDefineList = new List<DTO.SMS.SmsRelationTypeVariablesMappingInfo>();
        }

        /// <summary>
        /// Fills the shared list with the fixed relation rows. Each row links a ParentId to an Id
        /// and carries SortIndex, StatusCode and CategoryId. Only FindSystemDefine calls it, after
        /// finding the list empty.
        /// </summary>
        private void SetSystemDefine()
        {
            // Guard against appending a second copy. Without it, a second call would add the same
            // 37 plus 87 rows again and leave 248 rows, each pair duplicated.
            if (_systemDefineList.Count > 0) return;
            // First tier, CategoryId 1: ParentId is a template type and Id is a group type, both
            // TypeId values from SmsTypeElement. Thirty-seven rows are built here in total.
            var templateBaseList = new List<DTO.SMS.SmsRelationTypeVariablesMappingInfo>();
            // The member recharge template groups eight variable sets, numbered by SortIndex from
            // 1 to 8. STCommon comes first, then member base data, recharge or deduction,
            // consumption and the four score groups.
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberRechargeTemplate.Default.TypeId, Id = SmsTypeElement.STCommon.Default.TypeId, SortIndex = 1 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberRechargeTemplate.Default.TypeId, Id = SmsTypeElement.STMemberBase.Default.TypeId, SortIndex = 2 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberRechargeTemplate.Default.TypeId, Id = SmsTypeElement.STRechargeDeduct.Default.TypeId, SortIndex = 3 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberRechargeTemplate.Default.TypeId, Id = SmsTypeElement.STConsumption.Default.TypeId, SortIndex = 4 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberRechargeTemplate.Default.TypeId, Id = SmsTypeElement.STScore.Default.TypeId, SortIndex = 5 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberRechargeTemplate.Default.TypeId, Id = SmsTypeElement.STScoreToMoney.Default.TypeId, SortIndex = 6 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberRechargeTemplate.Default.TypeId, Id = SmsTypeElement.STScoreExchange.Default.TypeId, SortIndex = 7 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberRechargeTemplate.Default.TypeId, Id = SmsTypeElement.STScoreAdjust.Default.TypeId, SortIndex = 8 });

            // The member consumption template links to the same eight groups in the same order as
            // the recharge template, so both produce identical child lists and differ only in
            // ParentId.
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberConsumptionTemplate.Default.TypeId, Id = SmsTypeElement.STCommon.Default.TypeId, SortIndex = 1 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberConsumptionTemplate.Default.TypeId, Id = SmsTypeElement.STMemberBase.Default.TypeId, SortIndex = 2 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberConsumptionTemplate.Default.TypeId, Id = SmsTypeElement.STRechargeDeduct.Default.TypeId, SortIndex = 3 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberConsumptionTemplate.Default.TypeId, Id = SmsTypeElement.STConsumption.Default.TypeId, SortIndex = 4 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberConsumptionTemplate.Default.TypeId, Id = SmsTypeElement.STScore.Default.TypeId, SortIndex = 5 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberConsumptionTemplate.Default.TypeId, Id = SmsTypeElement.STScoreToMoney.Default.TypeId, SortIndex = 6 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberConsumptionTemplate.Default.TypeId, Id = SmsTypeElement.STScoreExchange.Default.TypeId, SortIndex = 7 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberConsumptionTemplate.Default.TypeId, Id = SmsTypeElement.STScoreAdjust.Default.TypeId, SortIndex = 8 });

            // The member score template repeats the same eight-group list with the same SortIndex
            // values.
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberScoreTemplate.Default.TypeId, Id = SmsTypeElement.STCommon.Default.TypeId, SortIndex = 1 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberScoreTemplate.Default.TypeId, Id = SmsTypeElement.STMemberBase.Default.TypeId, SortIndex = 2 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberScoreTemplate.Default.TypeId, Id = SmsTypeElement.STRechargeDeduct.Default.TypeId, SortIndex = 3 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberScoreTemplate.Default.TypeId, Id = SmsTypeElement.STConsumption.Default.TypeId, SortIndex = 4 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberScoreTemplate.Default.TypeId, Id = SmsTypeElement.STScore.Default.TypeId, SortIndex = 5 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberScoreTemplate.Default.TypeId, Id = SmsTypeElement.STScoreToMoney.Default.TypeId, SortIndex = 6 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberScoreTemplate.Default.TypeId, Id = SmsTypeElement.STScoreExchange.Default.TypeId, SortIndex = 7 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberScoreTemplate.Default.TypeId, Id = SmsTypeElement.STScoreAdjust.Default.TypeId, SortIndex = 8 });

            // The reservation-arrival template uses only the common group and the reservation
            // group, numbered 1 and 2.
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservationArriveTemplate.Default.TypeId, Id = SmsTypeElement.STCommon.Default.TypeId, SortIndex = 1 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservationArriveTemplate.Default.TypeId, Id = SmsTypeElement.STReservation.Default.TypeId, SortIndex = 2 });

            // The reservation template has the same two groups as the arrival template, in the
            // same order.
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservationTemplate.Default.TypeId, Id = SmsTypeElement.STCommon.Default.TypeId, SortIndex = 1 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservationTemplate.Default.TypeId, Id = SmsTypeElement.STReservation.Default.TypeId, SortIndex = 2 });

            // The consumption credit template draws on the common group, credit base data and
            // credit repayment, numbered 1 to 3.
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STConsumptionCreditTemplate.Default.TypeId, Id = SmsTypeElement.STCommon.Default.TypeId, SortIndex = 1 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STConsumptionCreditTemplate.Default.TypeId, Id = SmsTypeElement.STCreditBase.Default.TypeId, SortIndex = 2 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STConsumptionCreditTemplate.Default.TypeId, Id = SmsTypeElement.STCreditRepayment.Default.TypeId, SortIndex = 3 });
            
            // The credit repayment template links to the same three groups as the consumption
            // credit template.
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditRepaymentTemplate.Default.TypeId, Id = SmsTypeElement.STCommon.Default.TypeId, SortIndex = 1 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditRepaymentTemplate.Default.TypeId, Id = SmsTypeElement.STCreditBase.Default.TypeId, SortIndex = 2 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditRepaymentTemplate.Default.TypeId, Id = SmsTypeElement.STCreditRepayment.Default.TypeId, SortIndex = 3 });

            // The business template pairs the common group with the day-settlement group.
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STBusinessTemplate.Default.TypeId, Id = SmsTypeElement.STCommon.Default.TypeId, SortIndex = 1 });
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STBusinessTemplate.Default.TypeId, Id = SmsTypeElement.STDaySettlement.Default.TypeId, SortIndex = 2 });


            // The call template has a single child, the common group, at SortIndex 1.
            templateBaseList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCallTemplate.Default.TypeId, Id = SmsTypeElement.STCommon.Default.TypeId, SortIndex = 1 });
            // Stamps every first-tier row with status 1 and category 1. CategoryId is what marks a
            // row as template-to-group rather than group-to-variable, since both tiers share one
            // list and one row type.
            templateBaseList.ForEach(t =>
                {
                    t.StatusCode = 1;
                    t.CategoryId = 1;
                });

            // Second tier, CategoryId 2: ParentId is a group TypeId, and Id is a VariablesId from
            // SmsVariablesElement. Eighty-seven rows are built here. The same variable id can sit
            // under several groups, so Id alone is not unique across the tier.
            var templateElementList = new List<DTO.SMS.SmsRelationTypeVariablesMappingInfo>();

            // The common group, which every first-tier template includes, exposes four variables
            // in SortIndex order 1 to 4.
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCommon.Default.TypeId, Id = SmsVariablesElement.VEShopName.Default.VariablesId, SortIndex = 1 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCommon.Default.TypeId, Id = SmsVariablesElement.VEOperationDate.Default.VariablesId, SortIndex = 2 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCommon.Default.TypeId, Id = SmsVariablesElement.VEOperationTime.Default.VariablesId, SortIndex = 3 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCommon.Default.TypeId, Id = SmsVariablesElement.VEOperatior.Default.VariablesId, SortIndex = 4 });


            // The member base group has nine variables numbered 1 to 9. VEName, VEGender and
            // VEPhoneNum here also appear under other groups further down.
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberBase.Default.TypeId, Id = SmsVariablesElement.VEMemberType.Default.VariablesId, SortIndex = 1 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberBase.Default.TypeId, Id = SmsVariablesElement.VEMemberCardNum.Default.VariablesId, SortIndex = 2 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberBase.Default.TypeId, Id = SmsVariablesElement.VEName.Default.VariablesId, SortIndex = 3 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberBase.Default.TypeId, Id = SmsVariablesElement.VEGender.Default.VariablesId, SortIndex = 4 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberBase.Default.TypeId, Id = SmsVariablesElement.VEPhoneNum.Default.VariablesId, SortIndex = 5 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberBase.Default.TypeId, Id = SmsVariablesElement.VEBirthday.Default.VariablesId, SortIndex = 6 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberBase.Default.TypeId, Id = SmsVariablesElement.VEEfectiveDate.Default.VariablesId, SortIndex = 7 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberBase.Default.TypeId, Id = SmsVariablesElement.VESendCardDate.Default.VariablesId, SortIndex = 8 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STMemberBase.Default.TypeId, Id = SmsVariablesElement.VEStatus.Default.VariablesId, SortIndex = 9 });


            // The recharge/deduct group has seven variables. VEPayPattern, VESalesMan and
            // VEPresentMoney are shared with later groups.
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STRechargeDeduct.Default.TypeId, Id = SmsVariablesElement.VECardBalance.Default.VariablesId, SortIndex = 1 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STRechargeDeduct.Default.TypeId, Id = SmsVariablesElement.VERechargeMoney.Default.VariablesId, SortIndex = 2 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STRechargeDeduct.Default.TypeId, Id = SmsVariablesElement.VEPresentMoney.Default.VariablesId, SortIndex = 3 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STRechargeDeduct.Default.TypeId, Id = SmsVariablesElement.VEPayPattern.Default.VariablesId, SortIndex = 4 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STRechargeDeduct.Default.TypeId, Id = SmsVariablesElement.VETotalRechargeMoney.Default.VariablesId, SortIndex = 5 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STRechargeDeduct.Default.TypeId, Id = SmsVariablesElement.VESalesMan.Default.VariablesId, SortIndex = 6 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STRechargeDeduct.Default.TypeId, Id = SmsVariablesElement.VEInvoiceMoney.Default.VariablesId, SortIndex = 7 });


            // The consumption group has two variables.
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STConsumption.Default.TypeId, Id = SmsVariablesElement.VEDeductMoney.Default.VariablesId, SortIndex = 1 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STConsumption.Default.TypeId, Id = SmsVariablesElement.VETotalConsumptionMoney.Default.VariablesId, SortIndex = 2 });
            

            // The score group has four variables numbered 1 to 4.
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STScore.Default.TypeId, Id = SmsVariablesElement.VECurrentScore.Default.VariablesId, SortIndex = 1 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STScore.Default.TypeId, Id = SmsVariablesElement.VETotalScore.Default.VariablesId, SortIndex = 2 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STScore.Default.TypeId, Id = SmsVariablesElement.VEUsedScore.Default.VariablesId, SortIndex = 3 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STScore.Default.TypeId, Id = SmsVariablesElement.VEUsableScore.Default.VariablesId, SortIndex = 4 });

            
            // The score-to-money group has three variables. VERemark is listed again under the
            // reservation group.
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STScoreToMoney.Default.TypeId, Id = SmsVariablesElement.VEDumpScore.Default.VariablesId, SortIndex = 1 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STScoreToMoney.Default.TypeId, Id = SmsVariablesElement.VEDumpMoney.Default.VariablesId, SortIndex = 2 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STScoreToMoney.Default.TypeId, Id = SmsVariablesElement.VERemark.Default.VariablesId, SortIndex = 3 });

            
            // The score exchange group has four variables.
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STScoreExchange.Default.TypeId, Id = SmsVariablesElement.VEExchangeItem.Default.VariablesId, SortIndex = 1 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STScoreExchange.Default.TypeId, Id = SmsVariablesElement.VEExchangeNeededScore.Default.VariablesId, SortIndex = 2 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STScoreExchange.Default.TypeId, Id = SmsVariablesElement.VEExchangeNum.Default.VariablesId, SortIndex = 3 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STScoreExchange.Default.TypeId, Id = SmsVariablesElement.VESpendScore.Default.VariablesId, SortIndex = 4 });

           
            // The score adjust group has two variables.
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STScoreAdjust.Default.TypeId, Id = SmsVariablesElement.VEScoreVariation.Default.VariablesId, SortIndex = 1 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STScoreAdjust.Default.TypeId, Id = SmsVariablesElement.VEAdjustedScore.Default.VariablesId, SortIndex = 2 });


            // The reservation group is the largest after day settlement, with seventeen variables
            // numbered 1 to 17. It reuses VEName, VEGender, VEPeopleNum, VEPayPattern, VESalesMan
            // and VERemark from other groups under its own SortIndex values.
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VEName.Default.VariablesId, SortIndex = 1 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VEGender.Default.VariablesId, SortIndex = 2 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VEArriveDate.Default.VariablesId, SortIndex = 3 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VEArriveTime.Default.VariablesId, SortIndex = 4 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VEExpireDate.Default.VariablesId, SortIndex = 5 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VEExpireTime.Default.VariablesId, SortIndex = 6 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VETimeOut.Default.VariablesId, SortIndex = 7 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VEBusinessTimespan.Default.VariablesId, SortIndex = 8 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VEPeopleNum.Default.VariablesId, SortIndex = 9 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VETableNum.Default.VariablesId, SortIndex = 10 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VEReserationTable.Default.VariablesId, SortIndex = 11 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VEPayPattern.Default.VariablesId, SortIndex = 12 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VEDownPayment.Default.VariablesId, SortIndex = 13 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VESalesMan.Default.VariablesId, SortIndex = 14 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VECustomerMessage.Default.VariablesId, SortIndex = 15 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VERemark.Default.VariablesId, SortIndex = 16 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STReservation.Default.TypeId, Id = SmsVariablesElement.VEReservationBillNum.Default.VariablesId, SortIndex = 17 });

          
            // The credit base group has three variables. VEPhoneNum is shared with the member base
            // group, so it appears twice in this tier with different ParentId values.
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditBase.Default.TypeId, Id = SmsVariablesElement.VECreditCustomer.Default.VariablesId, SortIndex = 1 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditBase.Default.TypeId, Id = SmsVariablesElement.VEPhoneNum.Default.VariablesId, SortIndex = 2 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditBase.Default.TypeId, Id = SmsVariablesElement.VECreditLimitMoney.Default.VariablesId, SortIndex = 3 });


            // The credit repayment group runs from SortIndex 1 to 10. The first eight rows come
            // here and the last two follow below, so the numbering continues unbroken.
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditRepayment.Default.TypeId, Id = SmsVariablesElement.VECurrentCreditMoney.Default.VariablesId, SortIndex = 1 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditRepayment.Default.TypeId, Id = SmsVariablesElement.VETotalRepaymentMoney.Default.VariablesId, SortIndex = 2 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditRepayment.Default.TypeId, Id = SmsVariablesElement.VETotalCreditMoney.Default.VariablesId, SortIndex = 3 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditRepayment.Default.TypeId, Id = SmsVariablesElement.VETotalBalanceMoney.Default.VariablesId, SortIndex = 4 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditRepayment.Default.TypeId, Id = SmsVariablesElement.VECurrentNeedPayMoney.Default.VariablesId, SortIndex = 5 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditRepayment.Default.TypeId, Id = SmsVariablesElement.VECurrentPayMoney.Default.VariablesId, SortIndex = 6 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditRepayment.Default.TypeId, Id = SmsVariablesElement.VECurrentBalanceMoney.Default.VariablesId, SortIndex = 7 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditRepayment.Default.TypeId, Id = SmsVariablesElement.VEPayPattern.Default.VariablesId, SortIndex = 8 });

            // These rows continue the credit repayment numbering at 9 and 10. VEBusinessDate is
            // also the first variable of the day-settlement group.
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditRepayment.Default.TypeId, Id = SmsVariablesElement.VEBusinessDate.Default.VariablesId, SortIndex = 9 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STCreditRepayment.Default.TypeId, Id = SmsVariablesElement.VEPreferentialAmount.Default.VariablesId, SortIndex = 10 });

            // The day-settlement group has eighteen variables numbered 1 to 18, the longest child
            // list in the table.
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VEBusinessDate.Default.VariablesId, SortIndex = 1 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VEConsumptionMoney.Default.VariablesId, SortIndex = 2 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VEDishMoney.Default.VariablesId, SortIndex = 3 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VEServiceFee.Default.VariablesId, SortIndex = 4 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VEFillMinMoney.Default.VariablesId, SortIndex = 5 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VETimerMoney.Default.VariablesId, SortIndex = 6 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VETimeOutMoney.Default.VariablesId, SortIndex = 7 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VEFreeServiceFee.Default.VariablesId, SortIndex = 8 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VEFreeFillMinMoney.Default.VariablesId, SortIndex = 9 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VECutMoney.Default.VariablesId, SortIndex = 10 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VERoundOffMoney.Default.VariablesId, SortIndex = 11 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VENeedPayMoney.Default.VariablesId, SortIndex = 12 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VEValidateBillNum.Default.VariablesId, SortIndex = 13 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VEPeopleNum.Default.VariablesId, SortIndex = 14 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VEBillAvgMoney.Default.VariablesId, SortIndex = 15 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VEPeopleAvgMoney.Default.VariablesId, SortIndex = 16 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VEDiscountMoney.Default.VariablesId, SortIndex = 17 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STDaySettlement.Default.TypeId, Id = SmsVariablesElement.VEPresentMoney.Default.VariablesId, SortIndex = 18 });


            // The STVariables group holds four general variables. It appears only as a parent in
            // this table; no first-tier row names it as a child.
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STVariables.Default.TypeId, Id = SmsVariablesElement.VEName.Default.VariablesId, SortIndex = 1 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STVariables.Default.TypeId, Id = SmsVariablesElement.VEHonorific.Default.VariablesId, SortIndex = 2 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STVariables.Default.TypeId, Id = SmsVariablesElement.VEGender.Default.VariablesId, SortIndex = 3 });
            templateElementList.Add(new DTO.SMS.SmsRelationTypeVariablesMappingInfo() { ParentId = SmsTypeElement.STVariables.Default.TypeId, Id = SmsVariablesElement.VEShopName.Default.VariablesId, SortIndex = 4 });

            // Stamps every second-tier row with status 1 and category 2, which tells consumers
            // that Id refers to a variable id rather than a group type.
            templateElementList.ForEach(t =>
                {
                    t.StatusCode = 1;
                    t.CategoryId = 2;
                });

            // First-tier rows are appended first, so in the cached list indexes 0 to 36 hold
            // template-to-group rows.
            _systemDefineList.AddRange(templateBaseList);
            // Second-tier rows follow, at indexes 37 to 123, for a total of 124 rows. Callers that
            // rely on CategoryId rather than position are unaffected by this order.
            _systemDefineList.AddRange(templateElementList);
        }

        /// <summary>
        /// 获取系统预定义关系
        /// </summary>
        /// <returns></returns>
        public List<DTO.SMS.SmsRelationTypeVariablesMappingInfo> FindSystemDefine()
        {
            // Builds a new list on every call, so callers that add, remove or reorder entries do
            // not change the cached shared list.
            List<DTO.SMS.SmsRelationTypeVariablesMappingInfo> list = new List<DTO.SMS.SmsRelationTypeVariablesMappingInfo>();
            // Builds the table on first demand. On a first call the count is 0, SetSystemDefine
            // adds 124 rows, and the copy below returns all of them. On later calls the count is
            // 124 and the build is skipped.
            if (_systemDefineList.Count == 0) { this.SetSystemDefine(); }
            // Copies all cached rows into the caller's list in their stored order: first-tier
            // rows, then second-tier rows.
            list.AddRange(_systemDefineList);
            // The returned list always has the full row count once built. No filtering by parent
            // or category happens here, so callers select rows themselves.
            return list;
        }
    }

}
