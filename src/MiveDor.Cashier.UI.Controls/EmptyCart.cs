/*
 * A Button subclass whose constructor adds nothing, so it behaves as a plain Button.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    public class EmptyCart :Button
    {
        public EmptyCart()
        {
            
        }
    }
}
