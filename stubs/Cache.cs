// Stand-in for the maker's framework (GALREVAN.Framework.Cache, .Services.Cache): an in-memory cache service.
using GALREVAN.Framework.Common;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace GALREVAN.Framework.Cache
{
    public class MemoryCacheService : ICacheService
    {
        private readonly IMemoryCache _memoryCache;

        public MemoryCacheService(IMemoryCache memoryCache)
        {
            _memoryCache = memoryCache;
        }

        public Task<T> GetOrCreate<T>(string key, Func<Task<T>> factory)
        {
            return _memoryCache.GetOrCreateAsync(key, _ => factory());
        }

        public void Remove(string key)
        {
            _memoryCache.Remove(key);
        }
    }
}

namespace GALREVAN.Framework.Services.Cache
{
    public static class CacheCollectionExtensions
    {
        public static IServiceCollection RegisterCacheComponents(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddMemoryCache();
            services.TryAddSingleton<ICacheService, GALREVAN.Framework.Cache.MemoryCacheService>();
            return services;
        }
    }
}
