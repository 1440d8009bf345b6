/*
 * Contract for building a tokenised workflow command link from a request, a workflow and a user,
 * and for reading a token's content back and validating it against the current user.
 */
using System;
using System.Threading.Tasks;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Business.Token;
using GALREVAN.SProduction.Entities.Models;
using Microsoft.AspNetCore.Http;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface IWorkflowUrlGenerator 
    {
        Task<string> GenerateUrl(
            HttpRequest request, 
            Guid applicationId, 
            WorkflowEntity workflowEntity, 
            UserEntity userEntity,
            DateTime? expiredTime,
            bool origin);

        WorkflowTokenContent GetTokenContent(string token, Guid? userId);
    }
}
