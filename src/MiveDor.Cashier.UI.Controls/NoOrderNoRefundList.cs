/*
 * Derives from XListBox with an empty constructor and declares nothing else of its own.
 */
using System.Windows;
using System.Windows.Controls;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;

namespace MiveDor.Cashier.UI.Controls
{
    public class NoOrderNoRefundList : XListBox
    {
       
        public NoOrderNoRefundList()
        {
            
        }
    }
}
