// Stand-in for Prism (Prism.Unity): the application base class that the program's App derives from.
using System.Windows;

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
    }
}
