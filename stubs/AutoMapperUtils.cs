// Stand-in for the maker's framework (GALREVAN.Framework.Common): object mapping over AutoMapper.
using AutoMapper;

namespace GALREVAN.Framework.Common
{
    public static class AutoMapperUtils
    {
        public static TDest AutoMap<TSource, TDest>(this TSource source)
        {
            return new MapperConfiguration(cfg => cfg.CreateMap<TSource, TDest>()).CreateMapper().Map<TSource, TDest>(source);
        }

        public static Pagination<TDest> AutoMap<TSource, TDest>(this Pagination<TSource> source)
        {
            var mapper = new MapperConfiguration(cfg => cfg.CreateMap<TSource, TDest>()).CreateMapper();
            return new Pagination<TDest>
            {
                CurrentPage = source.CurrentPage,
                PageSize = source.PageSize,
                TotalPages = source.TotalPages,
                TotalRecords = source.TotalRecords,
                NumberOfRecords = source.NumberOfRecords,
                Content = mapper.Map<List<TDest>>(source.Content)
            };
        }

        /// <summary>
        /// A mapper that leaves a destination member as it is where the source member is null.
        /// </summary>
        public static IMapper GetIgnoreNullMapper<TSource, TDest>()
        {
            return new MapperConfiguration(cfg => cfg.CreateMap<TSource, TDest>()
                .ForAllMembers(opt => opt.Condition((src, dest, srcMember) => srcMember != null))).CreateMapper();
        }
    }
}
