// Stand-in for the PIM module: product price histories, held as the host gives them.
using GALREVAN.Framework.Entities.Metadata;
using GALREVAN.PIM.Entities;

namespace GALREVAN.PIM.Entities
{
    public class ProductPriceHistory
    {
        public Guid ProductId { get; set; }
        public DateTime Datetime { get; set; }
        public double? Price { get; set; }
        public List<MetadataValue> MetadataContentObjs { get; set; }
    }
}

namespace GALREVAN.PIM.Business
{
    public interface IProductProductService
    {
        Task<List<ProductPriceHistory>> GetListProductPriceHistory(List<Guid> productIds);
    }

    public interface IProductProductRepository
    {
    }

    public class ProductProductService : IProductProductService
    {
        private readonly List<ProductPriceHistory> _priceHistories;

        public ProductProductService(IEnumerable<ProductPriceHistory> priceHistories)
        {
            _priceHistories = priceHistories.ToList();
        }

        public Task<List<ProductPriceHistory>> GetListProductPriceHistory(List<Guid> productIds)
        {
            return Task.FromResult(_priceHistories.Where(x => productIds.Contains(x.ProductId)).ToList());
        }
    }
}
