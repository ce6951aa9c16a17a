/*
 * Sends a batch of tracking events to the server in one request through the shared PostData
 * helper.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.Models.Track;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Apis
{
    public class TrackApi : BaseApi
    {
        public async Task BatchEvents(List<TrackEventDto> events)
        {
            // A null or empty list returns at once, so no request is made for an empty batch.
            if(events == null || events.Count == 0)
            {
                return;
            }
            // The list is wrapped in ParamModelBase, and the string result is discarded.
            await PostData<string>("Track.BatchEvents", new ParamModelBase<List<TrackEventDto>>(events));
        }
    }
}
