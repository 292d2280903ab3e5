/*
 * Prism region navigation contract: show a titled view in a named region, optionally fill a
 * content region, close a mask host view, and expose the journal.
 */
using Prism.Regions;

namespace Product.Core.Interfaces
{
    //导航 --- 首页使用
    public interface INavRegionManager
    {
        IRegionNavigationJournal Journal { get; }

        void NavProductRegion(string RegionName, string Title, string ViewName,
            string ContentRegionName = null, string ContentViewName = null, NavigationParameters Params = null);

        void CloseNavMaskHostRegion(string RegionName, string ViewName, bool Clear = false);
    }
}
