/*
 * Payload embedded in a workflow token and recovered when the token is read back.
 */
using System;

namespace GALREVAN.SProduction.Business.Token
{
    public class WorkflowTokenContent
    {
        /// <summary>
        /// GetTokenContent rejects tokens where this is null or empty.
        /// </summary>
        public Guid? ApplicationId { get; set; }
        
        public Guid? DocumentId { get; set; }
        
        public Guid? UserId { get; set; }

        public string UserEmail { get; set; }
        
        public string WorkflowCode { get; set; }
        
        public string WorkflowCommand { get; set; }
    }
}
