/*
 * Keeps a GridView column at FixedWidth. The Width metadata override coerces every Width value to
 * FixedWidth, and a change to FixedWidth re-runs that coercion, so setting Width or dragging the
 * header has no lasting effect. FixedWidth defaults to NaN, which gives Width NaN, the value
 * GridView treats as auto size.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelviVo
{
    public class FixedWidthColumn : GridViewColumn
    {
        public static readonly DependencyProperty FixedWidthProperty =
            DependencyProperty.Register("FixedWidth", typeof(double), typeof(FixedWidthColumn),
            new FrameworkPropertyMetadata(double.NaN, OnFixedWidthChanged));

        static FixedWidthColumn()
        {
            WidthProperty.OverrideMetadata(typeof(FixedWidthColumn),
                new FrameworkPropertyMetadata(null, OnCoerceWidth));
        }

        private static object OnCoerceWidth(DependencyObject o, object baseValue)
        {
            FixedWidthColumn column = o as FixedWidthColumn;
            if (column != null)
            {
                return column.FixedWidth;
            }
            else
            {
                return 0.0;
            }
        }

        public double FixedWidth
        {
            get { return (double)GetValue(FixedWidthProperty); }
            set { SetValue(FixedWidthProperty, value); }
        }

        /// <summary>
        /// Coercion runs only when Width is re-evaluated, so this call applies a new FixedWidth at
        /// once.
        /// </summary>
        private static void OnFixedWidthChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            FixedWidthColumn column = o as FixedWidthColumn;
            if (column != null)
            {
                column.CoerceValue(WidthProperty);
            }
        }
    }
}
