/*
 * Input describing a workflow link to create: the target document, the user and email it is for,
 * an optional expiry, and the workflow command and code.
 */
using System;

namespace GALREVAN.SProduction.Business.Models
{
    public class WorkflowLinkRequestModel
    {
        public Guid UserId
        {
            get; set;
        }
        
        public string UserEmail
        {
            get; set;
        }

        public DateTime? ExpiredTime
        {
            get; set;
        }
        
        public Guid DocumentId
        {
            get; set;
        }

        public string WorkflowCommand
        {
            get;
            set;
        }
        
        public string WorkflowCode
        {
            get; set;
        }

        public bool Origin
        {
            get; set;
        }
    }
}
