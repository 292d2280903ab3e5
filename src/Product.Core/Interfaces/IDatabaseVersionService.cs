/*
 * Contract for preparing the local database through one PrepareDb call.
 */
namespace Product.Core.Interfaces
{
    public interface IDatabaseVersionService
    {
        /// <summary>
        /// 初始化数据库
        /// </summary>
        void PrepareDb();
    }
}
