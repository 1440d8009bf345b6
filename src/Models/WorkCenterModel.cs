/*
 * Work center that also carries its start and stop times as strings.
 */
using GALREVAN.SProduction.Entities;

namespace GALREVAN.SProduction.Business.Models
{
    public class WorkCenterModel: WorkCenter
    {
        public string TimeStartString { get; set; }
        public string TimeStopString { get; set; }
    }
}
