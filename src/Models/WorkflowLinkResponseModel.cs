/*
 * Response carrying a single generated workflow link.
 */
namespace GALREVAN.SProduction.Business.Models
{
    public class WorkflowLinkResponseModel
    {
        public string Url
        {
            get; set;
        }
    }
}
