/*
 * Bindable pair of a WPF ImageSource and a name; Prism's SetProperty raises change notifications
 * when either is assigned, so bound image views refresh.
 */
using System.Windows.Media;
using Prism.Mvvm;

namespace MiveDor.Cashier.Model.Product
{
    public class PhotographInfo:BindableBase
    {
        private ImageSource img;
        private string name;
       

        public ImageSource Img
        {
            get { return img; }
            set { SetProperty(ref img, value); }
        }

        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }
    }
}
