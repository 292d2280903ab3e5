/*
 * A crop overlay. Four draggable corners define a quadrilateral over a picture, and the control
 * darkens everything outside it. Corner drags arrive in Right_DragDelta, which clamps the moved
 * corner to its quarter of the control and then writes a new Points collection. The Points change
 * callback copies the corners back into Point1–Point4 and the polygon, and invalidates the visual
 * so OnRender repaints the shade. Points lists the corners clockwise (top-left, top-right,
 * bottom-right, bottom-left), while Point3 names the bottom-left corner and Point4 the
 * bottom-right.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// CutPrictureContorl.xaml 的交互逻辑
    /// </summary>
    public partial class CutPrictureContorl : UserControl
    {
        #region 依赖属性

        public CutPrictureContorl()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register("Points", typeof(PointCollection), typeof(CutPrictureContorl), new PropertyMetadata(new PropertyChangedCallback(OnPointsChanged)));

        public PointCollection Points
        {
            get { return (PointCollection)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        private static void OnPointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = d as CutPrictureContorl;
            s.Changed();
        }

        /// <summary>
        /// Expects at least four points. Index 2 goes to Point4 and index 3 to Point3 because the
        /// collection runs clockwise while Point3 and Point4 are the bottom-left and bottom-right
        /// corners.
        /// </summary>
        private void Changed()
        {
            if (Points != null)
            {
                Point1 = Points[0];
                Point2 = Points[1];
                Point4 = Points[2];
                Point3 = Points[3];

                // The XAML polygon gets the same corners, so its outline matches the hole drawn in
                // OnRender.
                polygon.Points = Points;
                // OnRender reads Point1–Point4 directly, and those properties carry no
                // render-affecting metadata. Without this call the shade would keep the old hole
                // until something else forced a repaint.
                InvalidateVisual();
            }
        }

        public static readonly DependencyProperty Point1Property = DependencyProperty.Register("Point1", typeof(Point), typeof(CutPrictureContorl));

        public Point Point1
        {
            get { return (Point)GetValue(Point1Property); }
            set { SetValue(Point1Property, value); }
        }

        public static readonly DependencyProperty Point2Property = DependencyProperty.Register("Point2", typeof(Point), typeof(CutPrictureContorl));

        public Point Point2
        {
            get { return (Point)GetValue(Point2Property); }
            set { SetValue(Point2Property, value); }
        }

        public static readonly DependencyProperty Point3Property = DependencyProperty.Register("Point3", typeof(Point), typeof(CutPrictureContorl));

        public Point Point3
        {
            get { return (Point)GetValue(Point3Property); }
            set { SetValue(Point3Property, value); }
        }

        public static readonly DependencyProperty Point4Property = DependencyProperty.Register("Point4", typeof(Point), typeof(CutPrictureContorl));

        public Point Point4
        {
            get { return (Point)GetValue(Point4Property); }
            set { SetValue(Point4Property, value); }
        }

        #endregion

        #region res

        /// <summary>
        /// Each thumb's Tag picks the corner: 0 top-left, 1 top-right, 2 bottom-left, 3
        /// bottom-right. Every corner stays at least 16 units inside the outer edges and within its
        /// own half of the width and height, so corners can never cross into each other's quarter.
        /// </summary>
        private void Right_DragDelta(object sender, DragDeltaEventArgs e)
        {
            string tag = (sender as Thumb).Tag.ToString();
            double x = 16;
            double y = 0;

            switch (tag)
            {
                case "0":
                    // Example with ActualWidth 400: Point1.X of 20 dragged by -10 gives 10,
                    // Math.Max raises it to 16, and Math.Min against 200 leaves 16.
                    x = Math.Max(Point1.X + e.HorizontalChange, 16);
                    y = Math.Max(Point1.Y + e.VerticalChange, 16);

                    x = Math.Min(x, ActualWidth / 2);
                    y = Math.Min(y, ActualHeight / 2);
                    Point1 = new Point(x, y);
                    break;

                case "1":
                    x = Math.Max(Point2.X + e.HorizontalChange, ActualWidth / 2);
                    y = Math.Max(Point2.Y + e.VerticalChange, 16);

                    x = Math.Min(x, ActualWidth - 16);
                    y = Math.Min(y, ActualHeight / 2);
                    Point2 = new Point(x, y);
                    break;

                case "2":
                    x = Math.Max(Point3.X + e.HorizontalChange, 16);
                    y = Math.Max(Point3.Y + e.VerticalChange, ActualHeight / 2);
                    
                    x = Math.Min(x, ActualWidth / 2);
                    y = Math.Min(y, ActualHeight-16);
                    Point3 = new Point(x, y);
                    break;

                case "3":
                    x = Math.Max(Point4.X + e.HorizontalChange, ActualWidth / 2);
                    y = Math.Max(Point4.Y + e.VerticalChange, ActualHeight / 2);

                    x = Math.Min(x, ActualWidth - 16);
                    y = Math.Min(y, ActualHeight-16);
                    Point4 = new Point(x, y);
                    break;

                default:
                    break;
            }

            // Builds a new collection in clockwise order and assigns it, which fires
            // OnPointsChanged to refresh the polygon and repaint. Editing the existing collection
            // in place would not raise that callback.
            Points = new PointCollection() { Point1, Point2, Point4, Point3 };
        }
        #endregion

       

        /// <summary>
        /// Draws one geometry with two figures: the whole control area with a rounded top-right
        /// corner of radius 8, and the crop quadrilateral. PathGeometry fills by the even-odd rule
        /// unless told otherwise, so the quadrilateral becomes a hole and only the area outside the
        /// crop is darkened.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            PathGeometry pathGeometry = new PathGeometry();

            PathFigure pathFigureNo = new PathFigure(
                new Point(0, 0),
                new List<PathSegment>() {
                    new LineSegment(new Point(ActualWidth-8, 0),true),
                    new ArcSegment(new Point(ActualWidth,8),new Size(8,8),0,false,SweepDirection.Clockwise,true),
                    new LineSegment(new Point(ActualWidth, ActualHeight),true),
                    new LineSegment(new Point(0, ActualHeight),true),
                },
                true);

            pathGeometry.Figures.Add(pathFigureNo);
            PathFigure pathFigure = new PathFigure(
                 Point1,
                 new List<PathSegment>() {
                    new LineSegment(Point2,true),
                    new LineSegment(Point4,true),
                    new LineSegment(Point3,true),
                 },
                 true);
            pathGeometry.Figures.Add(pathFigure);
            // 创建一个半透明黑色画刷
            var semiTransparentBrush = new SolidColorBrush(Color.FromArgb(128, 0, 0, 0));

            // 绘制路径
            drawingContext.DrawGeometry(semiTransparentBrush, null, pathGeometry);
        }
    }
}
