/*
 * Records each consumption post's success or failure, lists the failed ones for resending, and
 * transfers data when post statuses change.
 */
using System.Collections.Generic;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public interface IPostStaus2ExternalSystem
    {
        void PostSuccess(ConsumptionSettlement consumption);

        void PostFailed(ConsumptionSettlement consumption);

        List<ConsumptionSettlement> GetPostFailureList();

        void TransferData4PostStatusChange();
    }
}
