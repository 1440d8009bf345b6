/*
 * Builds a dependency-injection container with the module's registrations plus the shared services
 * it needs, points its database context at a new SQLite file and creates the schema; tests resolve
 * services through Get and dispose the host to remove the file.
 */
using GALREVAN.BaseService.Business.Sequence;
using GALREVAN.Framework.Common.Token;
using GALREVAN.PIM.Business;
using GALREVAN.PIM.Entities;
using GALREVAN.SProduction.Business;
using GALREVAN.SProduction.DB;
using GALREVAN.SWarehouse.Business.Stock.StockLocation;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace GALREVAN.SProduction.Business.Tests
{
    /// <summary>
    /// Starts the module as a host does (see example/Program.cs), on a fresh SQLite file.
    /// </summary>
    public sealed class ModuleHost : IDisposable
    {
        /// <summary>
        /// A fresh application id per host, so rows saved under it belong to this host alone.
        /// </summary>
        public readonly Guid App = Guid.NewGuid();
        /// <summary>
        /// User id the tests pass as the acting user.
        /// </summary>
        public readonly Guid Actor = Guid.NewGuid();
        /// <summary>
        /// A unique file name, so hosts running side by side never share a database.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), $"sproduction-test-{Guid.NewGuid()}.db");
        private readonly ServiceProvider _provider;

        /// <summary>
        /// Price history records given here are handed to the product service.
        /// </summary>
        public ModuleHost(params ProductPriceHistory[] prices)
        {
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["SProductionDBSettings:ConnectionString"] = "Server=localhost;Database=SProduction"
            }).Build();
            var services = new ServiceCollection();
            services.AddSingleton<IConfiguration>(configuration);
            services.RegisterSProductionComponents(configuration);
            services.AddSingleton<ISequenceService, SequenceService>();
            services.AddSingleton<IProductProductService>(new ProductProductService(prices));
            services.AddSingleton<IStockLocationRepository, StockLocationRepository>();
            services.AddSingleton<ITokenProvider>(new TokenProvider("test-signing-key"));
            // Any options the module registration added are dropped so the SQLite options below
            // are the only ones.
            services.RemoveAll<DbContextOptions<SProductionDbContext>>();
            services.AddSingleton(new DbContextOptionsBuilder<SProductionDbContext>().UseSqlite($"Data Source={_file}").Options);
            _provider = services.BuildServiceProvider();
            // Creates the tables from the context's model; no migrations are run.
            Get<SProductionDbContext>().Database.EnsureCreated();
        }

        public T Get<T>() => _provider.GetRequiredService<T>();

        public void Dispose()
        {
            _provider.Dispose();
            // Pooled SQLite connections keep the file open, so the pools are cleared before the
            // file is deleted.
            SqliteConnection.ClearAllPools();
            File.Delete(_file);
        }
    }
}
