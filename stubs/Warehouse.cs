// Stand-in for the SWarehouse module: the stock location repository, of which this library calls nothing.
namespace GALREVAN.SWarehouse.Business.Stock.StockLocation
{
    public interface IStockLocationRepository
    {
    }

    public class StockLocationRepository : IStockLocationRepository
    {
    }
}
