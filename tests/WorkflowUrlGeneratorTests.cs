/*
 * Tests the workflow link generator by building links against one shared fake HTTPS request,
 * cutting the token out of the query string and reading it back through GetTokenContent. The first
 * test checks the link's shape, the fields the token carries and the download link. The second
 * checks the error message given for each refused token. Each test builds its own ModuleHost and
 * resolves the generator from it.
 */
using GALREVAN.Framework.Common.Token;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Entities.Models;
using Microsoft.AspNetCore.Http;

namespace GALREVAN.SProduction.Business.Tests
{
    public class WorkflowUrlGeneratorTests
    {
        private static readonly HttpRequest Request = CreateRequest();

        private static HttpRequest CreateRequest()
        {
            var request = new DefaultHttpContext().Request;
            request.Scheme = "https";
            request.Host = new HostString("erp.local");
            return request;
        }

        /// <summary>
        /// Makes an "approve" link with no expiry and returns the part after "&amp;token=", which
        /// works only while the token stays the last query parameter.
        /// </summary>
        private static async Task<string> Token(IWorkflowUrlGenerator generator, Guid applicationId, Guid documentId, Guid? userId)
        {
            var url = await generator.GenerateUrl(Request, applicationId, new WorkflowEntity { DocumentId = documentId, WorkflowCommand = "approve" }, new UserEntity { UserId = userId }, null, false);
            return url.Split("&token=")[1];
        }

        [Fact]
        public async Task Link_executes_a_command_with_a_token_read_back_for_its_user_and_a_download_link_names_the_file()
        {
            using var host = new ModuleHost();
            var generator = host.Get<IWorkflowUrlGenerator>();
            var (document, user, file) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());

            var url = await generator.GenerateUrl(Request, host.App, new WorkflowEntity { DocumentId = document, WorkflowCommand = "approve" },
                new UserEntity { UserId = user, UserEmail = "lead@example.com" }, DateTime.Now.AddHours(1), false);

            // The document id goes in the path and the command in the query, with the token last.
            Assert.StartsWith($"https://erp.local/v1/workflow/execute-command/{document}?command=approve&token=", url);
            // The token is read back with the same user id it was made for.
            var content = generator.GetTokenContent(url.Split("&token=")[1], user);
            Assert.Equal((host.App, document, "lead@example.com", "approve"), (content.ApplicationId.Value, content.DocumentId.Value, content.UserEmail, content.WorkflowCommand));
            // A cast is used so GenerateUrlById can be called on WorkflowUrlGenerator; the link
            // for a file is just its id under the download path.
            Assert.Equal($"https://erp.local/v1/download/{file}", ((WorkflowUrlGenerator)generator).GenerateUrlById(Request, file));
        }

        [Fact]
        public async Task Token_is_refused_without_application_for_an_empty_document_or_for_another_user()
        {
            using var host = new ModuleHost();
            var generator = host.Get<IWorkflowUrlGenerator>();
            var user = Guid.NewGuid();

            // Calling Result inside the lambda finishes generating the link first, so only
            // GetTokenContent can throw: an empty application id gives InvalidToken and an empty
            // document id gives DocumentNotFound.
            Assert.Equal("InvalidToken", Assert.Throws<TokenException>(() => generator.GetTokenContent(Token(generator, Guid.Empty, Guid.NewGuid(), user).Result, user)).Message);
            Assert.Equal("DocumentNotFound", Assert.Throws<TokenException>(() => generator.GetTokenContent(Token(generator, host.App, Guid.Empty, user).Result, user)).Message);
            var token = await Token(generator, host.App, Guid.NewGuid(), user);
            // A token made for one user is refused for any other id and for null.
            Assert.Equal("InvalidUser", Assert.Throws<TokenException>(() => generator.GetTokenContent(token, Guid.NewGuid())).Message);
            Assert.Equal("InvalidUser", Assert.Throws<TokenException>(() => generator.GetTokenContent(token, null)).Message);
            // A token made with no user is accepted for any id and carries a null UserId.
            Assert.Null(generator.GetTokenContent(await Token(generator, host.App, Guid.NewGuid(), null), Guid.NewGuid()).UserId);
        }
    }
}
