/*
 * Adds change notification to this partial inventory DTO: OnPropertyChanged raises
 * PropertyChanged, and the caller's member name fills in when no name is given.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Product.Model.Response
{
    /// <summary>
    /// 库存管理查询：属性变更通知
    /// </summary>
    public partial class ProductInventoryDto
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
