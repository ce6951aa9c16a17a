/*
 * Extends a print item with a description, a join type and a list of detail entries.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.ViewModels
{
    public class PrtCustomItemViewModel : PrtItemViewModel
    {
        public string Description { get; set; }
        public CustomJoinType Type { get; set; }
        /// <summary>
        /// The list starts empty, so Details is never null unless a caller sets it to null.
        /// </summary>
        List<PrtCustomItemDetailViewModel> _details = new List<PrtCustomItemDetailViewModel>();

        public List<PrtCustomItemDetailViewModel> Details
        {
            get { return _details; }
            set { _details = value; }
        }
    }
}
