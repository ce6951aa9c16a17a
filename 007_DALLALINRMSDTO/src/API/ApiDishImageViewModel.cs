/*
 * Image names in three sizes as separate string lists, plus one ImageUrlFix string for the whole
 * set. Nothing links entries across the lists.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DALLALIN.RMS.DTO.API
{
    public class ApiDishImageViewModel
    {
        [DataMember]
        public string ImageUrlFix { get; set; }

        [DataMember]
        public IList<string> BigImage { get; set; }

        [DataMember]
        public IList<string> MidImage { get; set; }

        [DataMember]
        public IList<string> SmallImage { get; set; }

    }
}
