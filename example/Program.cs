// The host's part: it reads appsettings.json, registers the module and the stand-ins a host brings, points
// the module's DbContext at SQLite (standing in for SQL Server), and makes a few calls.
using GALREVAN.BaseService.Business.Sequence;
using GALREVAN.Framework.Common.Token;
using GALREVAN.PIM.Business;
using GALREVAN.PIM.Entities;
using GALREVAN.SProduction.Business;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.DB;
using GALREVAN.SProduction.Entities;
using GALREVAN.SProduction.Entities.Models;
using GALREVAN.SWarehouse.Business.Stock.StockLocation;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

// Reads appsettings.json from the build output folder; the file is not marked optional, so Build
// throws if it is missing.
var configuration = new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json").Build();

var services = new ServiceCollection();
// Registers this same configuration instance, so anything resolved from the container that asks
// for IConfiguration gets these values.
services.AddSingleton<IConfiguration>(configuration);
services.RegisterSProductionComponents(configuration);
services.AddSingleton<ISequenceService, SequenceService>();
// The product service starts with an empty price history list.
services.AddSingleton<IProductProductService>(new ProductProductService(new List<ProductPriceHistory>()));
services.AddSingleton<IStockLocationRepository, StockLocationRepository>();
// The key comes from the TokenKey setting; an absent setting gives null here.
services.AddSingleton<ITokenProvider>(new TokenProvider(configuration["TokenKey"]));
// This must come after the module registration above: RemoveAll drops every options registration
// for the module's context made so far, so the SQLite options added next are the only ones
// resolved.
services.RemoveAll<DbContextOptions<SProductionDbContext>>();
services.AddSingleton(new DbContextOptionsBuilder<SProductionDbContext>().UseSqlite(configuration["SqliteConnectionString"]).Options);

using var provider = services.BuildServiceProvider();
// Creates the SQLite schema from the context's model when the database does not exist yet; an
// existing database is left as it is, with no migrations applied.
provider.GetRequiredService<SProductionDbContext>().Database.EnsureCreated();

// Guid.Parse throws if either setting is missing or is not a GUID.
var applicationId = Guid.Parse(configuration["ApplicationId"]);
var userId = Guid.Parse(configuration["UserId"]);

var workCenterService = provider.GetRequiredService<IWorkCenterService>();
var cutting = await workCenterService.SaveAsync(applicationId, new WorkCenter { Code = "WC-CUT", Name = "Cutting", IsActive = true }, userId);
var sewing = await workCenterService.SaveAsync(applicationId, new WorkCenter { Code = "WC-SEW", Name = "Sewing", IsActive = true }, userId);

var routingService = provider.GetRequiredService<IRoutingService>();
// Each step names only a work centre; the sequence and last-step flag printed below are whatever
// the routing read back carries.
var routing = await routingService.SaveAsync(applicationId, new RoutingModel
{
    Code = "RT-SHIRT",
    Name = "Cut and sew a shirt",
    IsActive = true,
    RoutingDetails = new List<RoutingWorkcenter> { new() { WorkCenterId = cutting.Id }, new() { WorkCenterId = sewing.Id } }
}, userId);

var found = await routingService.FindAsync(applicationId, routing.Id);
Console.WriteLine($"Routing {found.Code}: {found.Name}");
foreach (var step in found.RoutingDetails)
{
    // One lookup per routing step.
    var workCenter = await workCenterService.FindAsync(applicationId, step.WorkCenterId);
    Console.WriteLine($"  step {step.Sequence}: {workCenter.Name}{(step.IsLast ? " (last)" : "")}");
}

// Name is not set here; the line below prints the value returned in it.
var production = await provider.GetRequiredService<IProductionService>().CreateAsync(applicationId,
    new Production { State = "draft", RoutingName = found.Name, ObjectName = "Shirt" }, userId);
Console.WriteLine($"Production {production.Id} got sequence number {production.Name}");

// A request built without a running server; only its scheme and host are set before it is passed
// to GenerateUrl.
var request = new DefaultHttpContext().Request;
request.Scheme = "https";
request.Host = new HostString("localhost");
var link = await provider.GetRequiredService<IWorkflowUrlGenerator>().GenerateUrl(request, applicationId,
    new WorkflowEntity { DocumentId = production.Id, WorkflowCommand = "approve" },
    new UserEntity { UserId = userId, UserEmail = "planner@example.com" }, null, false);
Console.WriteLine($"Workflow link: {link}");
