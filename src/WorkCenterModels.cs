/*
 * Extends the WorkCenter entity with start and stop times held as strings, and pages work centers
 * with an optional active filter.
 */
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Entities.Metadata;
using GALREVAN.SProduction.Entities;

namespace GALREVAN.SProduction.Business
{
    public class WorkCenterModel : WorkCenter
    {

        public string TimeStartString { get; set; }
        public string TimeStopString { get; set; }

    }

    public class WorkCenterQueryModel : PaginationRequest
    {
        public bool? IsActive { get; set; }
    }




}
