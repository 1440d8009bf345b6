// Stand-in for the maker's framework (GALREVAN.Framework.Common): sort input and paging run in the database.
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.Framework.Common
{
    public static class QueryUtils
    {
        /// <summary>
        /// Shapes "name", " name" (a "+" decoded from a query string) or "-name" into "+Name" or "-Name".
        /// </summary>
        public static string FormatSortInput(string sort)
        {
            if (string.IsNullOrWhiteSpace(sort))
            {
                return string.Empty;
            }

            var field = sort.TrimStart(' ', '+', '-');
            return (sort.StartsWith('-') ? "-" : "+") + char.ToUpper(field[0]) + field.Substring(1);
        }

        public static Task<Pagination<T>> GetPagedOrderAsync<T>(this IQueryable<T> query, int currentPage, int pageSize, string sort)
        {
            return query.GetPagedAsync(currentPage, pageSize, sort);
        }

        /// <summary>
        /// Sorts by "+Field" or "-Field" when given (an empty sort keeps the query's order), then
        /// counts and reads one page in the database.
        /// </summary>
        public static async Task<Pagination<T>> GetPagedAsync<T>(this IQueryable<T> query, int currentPage, int pageSize, string sort = null)
        {
            if (!string.IsNullOrWhiteSpace(sort))
            {
                var parameter = Expression.Parameter(typeof(T), "x");
                var property = Expression.Property(parameter, sort.Substring(1));
                var method = sort.StartsWith('-') ? nameof(Queryable.OrderByDescending) : nameof(Queryable.OrderBy);
                var call = Expression.Call(typeof(Queryable), method, new[] { typeof(T), property.Type },
                    query.Expression, Expression.Quote(Expression.Lambda(property, parameter)));
                query = query.Provider.CreateQuery<T>(call);
            }

            var totalRecords = await query.CountAsync();
            var content = await query.Skip((currentPage - 1) * pageSize).Take(pageSize).ToListAsync();
            return new Pagination<T>
            {
                CurrentPage = currentPage,
                PageSize = pageSize,
                TotalRecords = totalRecords,
                TotalPages = (totalRecords + pageSize - 1) / pageSize,
                NumberOfRecords = content.Count,
                Content = content
            };
        }
    }
}
