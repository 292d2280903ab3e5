/*
 * Declares an empty abstract generic base class with only a protected constructor.
 */
namespace Product.Service
{
  public abstract class ProductUpdateAbstruct<ProductDownItem>
  {
    protected ProductUpdateAbstruct()
    {
    }
  }
}
