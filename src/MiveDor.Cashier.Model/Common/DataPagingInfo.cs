/*
 * Paging state for a list view: the current page number, the number of rows per page and the total
 * row count. Each property's setter compares the incoming value with the stored one and returns
 * early when they match, so OnPropertyChanged runs only on a real change. The page number starts
 * at 1, the page size at 10 and the total at 0. None of the setters checks ranges, so every value
 * is stored exactly as given.
 */
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model.Common
{
    public class DataPagingInfo : BaseModel
    {
        private int _pageIndex = 1;
        /// <summary>
        /// 当前页数（最初为1）
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                if (_pageIndex == value)
                {
                    return;
                }

                _pageIndex = value;
                OnPropertyChanged("PageIndex");
            }
        }

        private int _pageSize = 10;
        /// <summary>
        /// 每页显示条数
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                if (_pageSize == value)
                {
                    return;
                }

                _pageSize = value;
                OnPropertyChanged("PageSize");
            }
        }

        private int _totalCount;
        /// <summary>
        /// 总记录条数
        /// </summary>
        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                if (_totalCount == value)
                {
                    return;
                }

                _totalCount = value;
                OnPropertyChanged("TotalCount");
            }
        }
    }
}
