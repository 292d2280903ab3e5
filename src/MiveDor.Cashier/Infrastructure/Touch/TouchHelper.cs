/*
 * Distinguishes a tap from a drag. TouchDown records the start point and clears IsScrolling.
 * TouchMove sets it once movement on either axis exceeds the system minimum drag distance, and it
 * stays set until the next TouchDown. TouchUp returns true only for a tap. The state is static and
 * shared by every element, so it tracks a single touch at a time.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace MiveDor.Cashier.Infrastructure.Touch
{
    public static class TouchHelper
    {
        public static bool IsScrolling { get; private set; }

        private static Point touchStartPoint;

        public static void HandleTouchDown(object sender, TouchEventArgs e)
        {
            IsScrolling = false;
            touchStartPoint = e.GetTouchPoint(sender as System.Windows.UIElement).Position;
        }

        public static void HandleTouchMove(object sender, TouchEventArgs e)
        {
            var currentPoint = e.GetTouchPoint(sender as System.Windows.UIElement).Position;
            if (Math.Abs(currentPoint.X - touchStartPoint.X) > SystemParameters.MinimumHorizontalDragDistance
               || Math.Abs(currentPoint.Y - touchStartPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                IsScrolling = true;
        }

        public static bool HandleTouchUp(object sender, TouchEventArgs e)
        {
            return !IsScrolling;
        }
    }
}
