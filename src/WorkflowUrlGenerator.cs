/*
 * Builds workflow command links and checks the tokens they carry. The entity-based GenerateUrl
 * packs the document, application, user and command into a TokenObject with an expiry. It passes
 * that object to the other overload, where the provider turns it into a token string placed in an
 * execute-command URL. GetTokenContent reads a token back through the same provider and checks it
 * before returning the content.
 */
using System;
using System.Threading.Tasks;
using GALREVAN.Framework.Common.Token;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Token;
using GALREVAN.SProduction.Entities.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

namespace GALREVAN.SProduction.Business
{
    public class WorkflowUrlGenerator : IWorkflowUrlGenerator
    {
        private readonly ITokenProvider _tokenProvider;
        private readonly IConfiguration _configuration;

        public WorkflowUrlGenerator(ITokenProvider tokenProvider,
            IConfiguration configuration)
        {
            _tokenProvider = tokenProvider;
            _configuration = configuration;
        }

        public async Task<string> GenerateUrl(HttpRequest request,
            Guid applicationId,
            WorkflowEntity workflowEntity,
            UserEntity user,
            DateTime? expiredTime,
            bool getOriginUrl)
        {
            // Without an explicit expiry the link lasts 15 minutes from local DateTime.Now; for
            // example, a link created at 10:00 expires at 10:15. The document id is used both as
            // ObjectId and inside the content.
            var tokenObject = new TokenObject<WorkflowTokenContent>
            {
                ObjectId = workflowEntity.DocumentId,
                DateTimeExpired = expiredTime ?? DateTime.Now.AddMinutes(15),
                TokenContent = new WorkflowTokenContent
                {
                    DocumentId = workflowEntity.DocumentId,
                    ApplicationId = applicationId,
                    UserId = user.UserId,
                    UserEmail = user.UserEmail,
                    WorkflowCommand = workflowEntity.WorkflowCommand
                }
            };

            return await GenerateUrl(request, applicationId, tokenObject, getOriginUrl);
        }

        public async Task<string> GenerateUrl(HttpRequest request,
            Guid applicationId,
            TokenObject<WorkflowTokenContent> tokenObject,
            bool getOriginUrl)
        {
            var token = _tokenProvider.CreateToken(tokenObject);
            // Scheme and host come from the incoming request, so the link points back at the host
            // that served the call, with the document id as the path segment.
            return $"{request.Scheme}://{request.Host}/v1/workflow/execute-command/{tokenObject.ObjectId}?command={tokenObject.TokenContent.WorkflowCommand}&token={token}";
        }

        public string GenerateUrlById(HttpRequest request, Guid fileId)
        {
            return $"{request.Scheme}://{request.Host}/v1/download/{fileId}";
        }

        public WorkflowTokenContent GetTokenContent(string token, Guid? currentUserId)
        {
            var tokenContent = _tokenProvider.GetTokenContent<WorkflowTokenContent>(token);
            if (tokenContent.ApplicationId == null || tokenContent.ApplicationId == Guid.Empty)
            {
                throw new TokenException("InvalidToken");
            }

            if (tokenContent.DocumentId == Guid.Empty)
            {
                throw new TokenException("DocumentNotFound");
            }

            // A token bound to a user (a non-empty UserId) passes only when currentUserId equals
            // it. A token whose UserId is null or empty passes for any caller, including one with
            // a null currentUserId.
            if (tokenContent.UserId != null && tokenContent.UserId != Guid.Empty &&
                (currentUserId == null || currentUserId != tokenContent.UserId.Value))
            {
                throw new TokenException("InvalidUser");
            }

            return tokenContent;
        }
    }
}
