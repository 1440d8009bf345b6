/*
 * Registers the production module with dependency injection. It adds the cache components first,
 * then an Entity Framework Core context for SQL Server built from the SProductionDBSettings
 * configuration section, then the repositories and services that use it. Every registration here
 * is transient, including the context, so each resolution creates fresh instances. Two consumers
 * never share one context unless one passes it to the other. The method returns the same
 * collection so that startup calls can be chained.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using GALREVAN.Framework.Services.Cache;
using GALREVAN.SProduction.Business.Configs;
using GALREVAN.SProduction.Business.Implementations;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.DB;
using GALREVAN.SProduction.Business.Services;

namespace GALREVAN.SProduction.Business
{
    public static class SProductionCollectionExtensions
    {
        public static IServiceCollection RegisterSProductionComponents(this IServiceCollection services, IConfiguration configuration)
        {
            services.RegisterCacheComponents(configuration);
            // Get returns null when the section is absent. The connection string is only read
            // inside the options lambda, so a missing section raises an exception when the context
            // is first resolved, not during this registration.
            var dbSettings = configuration.GetSection("SProductionDBSettings").Get<SProductionDBSettings>();
            services.AddDbContext<SProductionDbContext>(x => x.UseSqlServer(dbSettings.ConnectionString), ServiceLifetime.Transient);

            // Inject Repository and Services
            //Điều độ 
            services.AddTransient<IRoutingRepository, RoutingRepository>();
            services.AddTransient<IRoutingService, RoutingService>();

            services.AddTransient<IWorkCenterRepository, WorkCenterRepository>();
            services.AddTransient<IWorkCenterService, WorkCenterService>();

            services.AddTransient<IBomTempRepository, BomTempRepository>();
            services.AddTransient<IBomTempService, BomTempService>();

            services.AddTransient<IWorkOrderRepository, WorkOrderRepository>();
            services.AddTransient<IWorkOrderService, WorkOrderService>();

            services.AddTransient<IWorkingTimeRepository, WorkingTimeRepository>();
            services.AddTransient<IWorkingTimeService, WorkingTimeService>();

            services.AddTransient<IProductionRepository, ProductionRepository>();
            services.AddTransient<IProductionService, ProductionService>();

            services.AddTransient<IWorkOrderPlanningRepository, WorkOrderPlanningRepository>();
            services.AddTransient<IWorkOrderPlanningService, WorkOrderPlanningService>();

            // IWorkOrderService is also registered above. A single-instance resolve takes this
            // later registration, while asking for an enumerable yields both, and each creates a
            // WorkOrderService.
            services.AddTransient<IWorkOrderService, WorkOrderService>();
            services.AddTransient<IFinanceRepository, FinanceRepository>();
            services.AddTransient<IBomLaborProtectionService, BomLaborProtectionService>();
            services.AddTransient<ILaborProtectionAllocationServices, LaborProtectionAllocationServices>();

            services.AddTransient<ILaborProtectionAllocationDetailServices, LaborProtectionAllocationDetailServices>();
            services.AddTransient<ILaborProtectionAllocationPlanning, LaborProtectionAllocationPlanningServices>();

            services.AddTransient<INoteBookRepository, NoteBookRepository>();
            services.AddTransient<INoteBookService, NoteBookService>();
            services.AddTransient<IWorkflowUrlGenerator, WorkflowUrlGenerator>();
            return services;
        }
    }

}
