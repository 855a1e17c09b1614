/*
 * Defines a grid view column whose width is locked to its FixedWidth value. Width is coerced to
 * FixedWidth, so any width set on the column, or by dragging its header, is replaced by
 * FixedWidth. A change to FixedWidth triggers coercion again, so the new value takes effect at
 * once.
 */
using System.Windows.Controls;
using System.Windows;

namespace BelviVo
{
    public class FixedWidthColumn : GridViewColumn
    {
        public static readonly DependencyProperty FixedWidthProperty;
        static FixedWidthColumn()
        {
            FixedWidthProperty = DependencyProperty.Register(
                "FixedWidth", typeof(double), typeof(FixedWidthColumn),
                new FrameworkPropertyMetadata(
                    double.NaN,
                    OnFixedWidthChanged));

            // Adds the coercion callback to Width for this column type only; other GridViewColumns
            // keep their normal behaviour.
            GridViewColumn.WidthProperty.OverrideMetadata(typeof(FixedWidthColumn),
               new FrameworkPropertyMetadata(null, OnCoerceWidth));
        }

        private static object OnCoerceWidth(DependencyObject o, object baseValue)
        {
            var column = o as FixedWidthColumn;
            // The default FixedWidth of NaN is passed through, which leaves the column sized
            // automatically.
            if (column != null) return column.FixedWidth;
            return (0.0);
        }

        public double FixedWidth
        {
            get { return (double)GetValue(FixedWidthProperty); }
            set { SetValue(FixedWidthProperty, value); }
        }

        private static void OnFixedWidthChanged(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            var column = o as FixedWidthColumn;
            // Without this re-coercion, the column would keep its old width until Width was set
            // again.
            if (column != null) column.CoerceValue(GridViewColumn.WidthProperty);
        }
    }
}
