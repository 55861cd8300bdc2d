/*
 * Declares a contract for reading positions and extents from WPF points, rectangles and sizes, and
 * for building or mapping them.
 */
using System.Windows;

namespace FenraNix.WinSchedulers.Drawing
{
    public interface IOrientationTransform
    {
        double GetX(Point point);
        double GetY(Point point);
        double GetX(Rect rect);
        double GetY(Rect rect);
        double GetTop(Rect rect);
        double GetBottom(Rect rect);
        double GetLeft(Rect rect);
        double GetRight(Rect rect);
        double GetWidth(Rect rect);
        double GetHeight(Rect rect);
        double GetWidth(Size size);
        double GetHeight(Size size);

        /// <summary>
        /// Each Transform maps a whole value, while ToPoint and ToRect assemble one from separate
        /// numbers.
        /// </summary>
        Point Transform(Point point);
        Rect Transform(Rect rect);
        Point ToPoint(double x, double y);
        Rect ToRect(double x, double y, double width, double height);
    }
}
