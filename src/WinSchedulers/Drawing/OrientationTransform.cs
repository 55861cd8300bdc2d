/*
 * Lets one layout routine serve both orientations: GetTransform hands out one of two shared,
 * stateless instances, and callers read screen points, rects and sizes through the Get methods as
 * logical values, then turn logical values back into screen ones with ToPoint and ToRect.
 */
using System.Windows;

namespace FenraNix.WinSchedulers.Drawing
{
    /// <summary>
    /// Layouts are worked out as if vertical; None keeps them, SwitchAxises turns them into the
    /// horizontal layout by swapping X with Y and width with height (and back, being its own
    /// inverse).
    /// </summary>
    internal static class OrientationTransform
    {
        /// <summary>
        /// Both instances hold no state, so one shared instance of each is enough.
        /// </summary>
        public static IOrientationTransform None { get; } = new NoneTransform();
        public static IOrientationTransform SwitchAxises { get; } = new SwitchAxisesTransform();

        /// <summary>
        /// Any orientation other than Vertical gets the swapping transform.
        /// </summary>
        public static IOrientationTransform GetTransform(Orientation orientation)
            => orientation == Orientation.Vertical ? None : SwitchAxises;

        #region Implementations

        private class NoneTransform : IOrientationTransform
        {
            public double GetX(Point point) => point.X;
            public double GetY(Point point) => point.Y;
            public double GetX(Rect rect) => rect.X;
            public double GetY(Rect rect) => rect.Y;
            public double GetTop(Rect rect) => rect.Top;
            public double GetBottom(Rect rect) => rect.Bottom;
            public double GetLeft(Rect rect) => rect.Left;
            public double GetRight(Rect rect) => rect.Right;
            public double GetWidth(Rect rect) => rect.Width;
            public double GetHeight(Rect rect) => rect.Height;
            public double GetWidth(Size size) => size.Width;
            public double GetHeight(Size size) => size.Height;
            public Point Transform(Point point) => point;
            public Rect Transform(Rect rect) => rect;
            public Point ToPoint(double x, double y) => new Point(x, y);
            public Rect ToRect(double x, double y, double width, double height) => new Rect(x, y, width, height);
        }

        private class SwitchAxisesTransform : IOrientationTransform
        {
            /// <summary>
            /// Screen point (5, 20) reads as logical X 20 and Y 5.
            /// </summary>
            public double GetX(Point point) => point.Y;
            public double GetY(Point point) => point.X;
            public double GetX(Rect rect) => rect.Y;
            public double GetY(Rect rect) => rect.X;
            /// <summary>
            /// For screen rect (10, 20, 30, 40), GetTop gives its Left, 10, and GetBottom its
            /// Right, 40; GetLeft gives 20 and GetRight 60.
            /// </summary>
            public double GetTop(Rect rect) => rect.Left;
            public double GetBottom(Rect rect) => rect.Right;
            public double GetLeft(Rect rect) => rect.Top;
            public double GetRight(Rect rect) => rect.Bottom;
            public double GetWidth(Rect rect) => rect.Height;
            public double GetHeight(Rect rect) => rect.Width;
            public double GetWidth(Size size) => size.Height;
            public double GetHeight(Size size) => size.Width;
            public Point Transform(Point point) => new Point(point.Y, point.X);
            // Rect.Empty has negative infinite sizes, which a new Rect refuses, so it stays as it is.
            public Rect Transform(Rect rect) => rect.IsEmpty ? rect : new Rect(rect.Y, rect.X, rect.Height, rect.Width);
            /// <summary>
            /// The inputs are logical values: ToRect(10, 20, 30, 40) builds screen Rect(20, 10, 40,
            /// 30), which the getters above read back as the same logical values.
            /// </summary>
            public Point ToPoint(double x, double y) => new Point(y, x);
            public Rect ToRect(double x, double y, double width, double height) => new Rect(y, x, height, width);
        }

        #endregion
    }
}
