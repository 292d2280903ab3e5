/*
 * An image tile for a captured photo. ImageSource holds the picture, ImgName and Index describe
 * it, and a mouse press on its text element runs DelectedCommand with the picture as the
 * parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// PhotographButton.xaml 的交互逻辑
    /// </summary>
    public partial class PhotographButton : UserControl
    {
        #region ctor

        public PhotographButton()
        {
            InitializeComponent();
        }
        #endregion

        public static readonly DependencyProperty DelectedCommandProperty = DependencyProperty.Register("DelectedCommand", typeof(ICommand), typeof(PhotographButton), new PropertyMetadata(null));
        public ICommand DelectedCommand
        {
            get { return (ICommand)GetValue(DelectedCommandProperty); }
            set { this.SetValue(DelectedCommandProperty, value); }
        }

        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(PhotographButton),
            new PropertyMetadata(new PropertyChangedCallback(OnImageSourceChanged)));
        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { this.SetValue(ImageSourceProperty, value); }
        }

        public static readonly DependencyProperty ImgNameProperty = DependencyProperty.Register("ImgName", typeof(string), typeof(PhotographButton));
        public string ImgName
        {
            get { return (string)GetValue(ImgNameProperty); }
            set { this.SetValue(ImgNameProperty, value); }
        }

        private static void OnImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Index defaults to 0, so tiles that are never given an index all report the first
        /// position.
        /// </summary>
        public static readonly DependencyProperty IndexProperty = DependencyProperty.Register("Index", typeof(int), typeof(PhotographButton), new PropertyMetadata(0));
        public int Index
        {
            get { return (int)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }

        /// <summary>
        /// Passes ImageSource rather than the control, so the receiving command identifies the tile
        /// by its picture. DelectedCommand must be set before the text is pressed. The event is not
        /// marked handled, so the press keeps bubbling to parent elements.
        /// </summary>
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DelectedCommand.Execute(ImageSource);
        }
    }
}
