/*
 * Empty base that gives deriving models Prism's BindableBase change notification.
 */
using System.Runtime.CompilerServices;
using Prism.Mvvm;

namespace MiveDor.Cashier.Infrastructure.Model
{
    public class BaseModel : BindableBase
    {
    }
}
