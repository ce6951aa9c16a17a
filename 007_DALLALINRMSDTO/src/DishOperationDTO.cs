/*
 * Builds DTOs describing an authorized operation on an ordered dish, giving its operation type and
 * chosen reason, by pairing each authorizer record with a reason of the same ID. Creates loops
 * over the records and calls Create for each, dropping any record whose reason is not found.
 */
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO
{
    public class DishOperationDto
    {
        public long OrderDishId { get; set; }
        /// <summary>
        /// 业务类型 -- 折扣 赠送
        /// </summary>
        public OperationAuthoredType OperationType { get; set; }
        /// <summary>
        /// 原因ID
        /// </summary>
        public int ReasonId { get; set; }
        /// <summary>
        /// 原因
        /// </summary>
        public string Reason { get; set; }

        public static List<DishOperationDto> Creates(List<OrderDishOperationAuthorizerInfo> infos,List<ReasonInfo> reasonInfos) {
            List<DishOperationDto> dtos = new List<DishOperationDto>();
            // Either list null or empty gives an empty list, never null; without any reasons no
            // DTO can be built.
            if (infos == null || infos.Count == 0 || reasonInfos == null || reasonInfos.Count == 0) {
                return dtos;
            }
            infos.ForEach(info=> {
                // Find returns the first reason with a matching ID, or null if none; Create then
                // returns null and the record is skipped.
                ReasonInfo reason = reasonInfos.Find(m=>m.ReasonId == info.OperationReasonId);
                DishOperationDto dto = Create(info,reason);
                if (dto != null) {
                    dtos.Add(dto);
                }
            });
            return dtos;
        }
        public static DishOperationDto Create(OrderDishOperationAuthorizerInfo info, ReasonInfo reasonInfo)
        {
            if (info == null || reasonInfo == null)
            {
                return null;
            }
            // The record's integer OperationType is cast to the enum without mapping, so the
            // stored codes must match the enum values.
            return new DishOperationDto()
            {
                OperationType = (OperationAuthoredType)info.OperationType,
                ReasonId = reasonInfo.ReasonId,
                Reason = reasonInfo.Reason,
                OrderDishId = info.OrderDishId
            };
        }
    }
}
