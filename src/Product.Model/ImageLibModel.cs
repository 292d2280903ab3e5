/*
 * Bindable entry of an image library: a remote Url, a LocalUrl for a copy loaded from disk, an
 * AiPainting flag, and IsSelected for marking images to delete. The four properties are
 * independent, since no setter updates another. A caller that loads an image locally must
 * therefore fill LocalUrl itself.
 */
using Prism.Mvvm;
using System;

namespace Product.Model
{
    /// <summary>
    /// 图库
    /// </summary>
    public class ImageLibModel : BindableBase
    {
        private bool isSelected;
        /// <summary>
        /// 删除选项选中
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value)
                {
                    return;
                }

                SetProperty(ref isSelected, value);
            }
        }

        /// <summary>
        /// 图片地址
        /// </summary>
        private string _url;
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                if (string.Equals(_url, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _url, value);
            }
        }

        /// <summary>
        /// 是否为AI生成
        /// </summary>
        private bool _aiPainting;
        public bool AiPainting
        {
            get
            {
                return _aiPainting;
            }
            set
            {
                if (_aiPainting == value)
                {
                    return;
                }
                SetProperty(ref _aiPainting, value);
            }
        }

        
        //本地图片地址，通过在本地加载
        private string _localUrl;
        /// <summary>
        /// Set apart from Url; the two strings may differ, and either may be null.
        /// </summary>
        public string LocalUrl
        {
            get
            {
                return _localUrl;
            }
            set
            {
                if (string.Equals(_localUrl, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _localUrl, value);
            }
        }
    }
}
