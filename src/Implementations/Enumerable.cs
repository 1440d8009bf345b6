/*
 * Declares an empty generic class in this namespace, with no members or behavior.
 */
namespace GALREVAN.SProduction.Business.Implementations
{
    public class Enumerable<T>
    {
      
    }
}
