/*
 * A UserControl that carries a key string, a text value with its own visibility, an element type
 * and three image fields, all for use by a template. Only contentValue and contentVisibility raise
 * PropertyChanged, so bindings track changes to those two. Bindings to contentKey, elementType or
 * the image fields see only the value present when the binding first reads it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 自定义模板元素
    /// </summary>
    public class CustomTemplateElement:UserControl,INotifyPropertyChanged
    {
        #region contentKey 用于撑大按钮
        /** <summary>
         * 用于撑大按钮
         * </summary> */
        public string contentKey { get; set; }
        #endregion

        #region 自定义内容
        /** <summary>
         * 自定义内容
         * </summary> */
        private string _contentValue;
        public string contentValue
        {
            get { return _contentValue; }
            set
            {
                _contentValue = value;
                // Raises PropertyChanged on every assignment, even when the new value equals the
                // old one. The string passed must match the property name exactly, or bound views
                // will not refresh.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("contentValue"));
            }
        }

        /** <summary>
         * 自定义内容的可见性
         * </summary> */
        private Visibility _contentVisibility;
        public Visibility contentVisibility
        {
            get { return _contentVisibility; }
            set
            {
                _contentVisibility = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("contentVisibility"));
            }
        }
        #endregion

        #region 元素类型
        /** <summary>
         * 元素类型
         * </summary> */
        public enumElementType elementType { get; set; }
        #endregion

        #region 图片
        /// <summary>
        /// imageSource, imagePath and image are separate auto-properties. Setting one does not
        /// update the others, and none of them raises PropertyChanged.
        /// </summary>
        public ImageSource imageSource { get; set; }
        public string imagePath { get; set; }
        public Image image { get; set; }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
