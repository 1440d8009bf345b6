/*
 * Entity Framework Core context for the production module, exposing one DbSet for each entity
 * type. The database provider comes from the options passed to the constructor, so the host
 * decides where the data lives; the example registers SQLite options. The work centre repository
 * queries WorkCenters and RoutingWorkcenters through this context and filters work centres by
 * application id.
 */
using GALREVAN.SProduction.Entities;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.SProduction.DB
{
    /// <summary>
    /// The production module's tables, one set per entity.
    /// </summary>
    public class SProductionDbContext : DbContext
    {
        public SProductionDbContext(DbContextOptions<SProductionDbContext> options) : base(options)
        {
        }

        public DbSet<BomTemp> BomTemps { get; set; }
        public DbSet<BomTempLine> BomTempLines { get; set; }
        /// <summary>
        /// No mapping is configured in this class, so Entity Framework Core names each table after
        /// its DbSet property; these singular names and the plural ones give tables named exactly
        /// as written.
        /// </summary>
        public DbSet<BomLaborProtection> BomLaborProtection { get; set; }
        public DbSet<BomLaborProtectionDetail> BomLaborProtectionDetail { get; set; }
        public DbSet<LaborProtectionAllocation> LaborProtectionAllocation { get; set; }
        public DbSet<LaborProtectionAllocationDetail> LaborProtectionAllocationDetail { get; set; }
        public DbSet<LaborProtectionAllocationPlanning> LaborProtectionAllocationPlanning { get; set; }
        public DbSet<Routing> Routings { get; set; }
        public DbSet<RoutingWorkcenter> RoutingWorkcenters { get; set; }
        public DbSet<WorkCenter> WorkCenters { get; set; }
        public DbSet<WorkOrder> WorkOrders { get; set; }
        public DbSet<WorkOrderPlanning> WorkOrderPlannings { get; set; }
        public DbSet<Production> Productions { get; set; }
        public DbSet<WorkingTime> WorkingTimes { get; set; }
        public DbSet<NoteBook> NoteBooks { get; set; }
        public DbSet<NoteBookWorkcenter> NoteBookWorkCenters { get; set; }
        public DbSet<Finance> Finances { get; set; }
        public DbSet<FinanceDetail> FinanceDetails { get; set; }
    }
}
