// Stand-in for the maker's framework (GALREVAN.Framework.Common): paging types, the cache contract and settings.
namespace GALREVAN.Framework.Common
{
    public class Pagination<T>
    {
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
        public int TotalPages { get; set; }
        public int TotalRecords { get; set; }
        public int NumberOfRecords { get; set; }
        public List<T> Content { get; set; }
    }

    public class PaginationRequest
    {
        public int? CurrentPage { get; set; }
        public int? PageSize { get; set; }
        public string Sort { get; set; }
        public List<Guid> ListId { get; set; }
        public List<string> ListTextSearch { get; set; }
    }

    public interface ICacheService
    {
        Task<T> GetOrCreate<T>(string key, Func<Task<T>> factory);
        void Remove(string key);
    }
}

namespace GALREVAN.Framework.Common.Configs
{
    public class DBSettings
    {
        public string ConnectionString { get; set; }
    }
}
