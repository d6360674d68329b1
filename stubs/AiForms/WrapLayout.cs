// Stand-in for AiForms.Layouts.WrapLayout: lays children out left to right and wraps them into rows,
// either at their own width or, with UniformColumns, at an equal share of the row.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AiForms.Layouts
{
    public class WrapLayout : Layout<View>
    {
        public static readonly BindableProperty SpacingProperty =
            BindableProperty.Create(nameof(Spacing), typeof(double), typeof(WrapLayout), 4d,
                propertyChanged: (bindable, oldValue, newValue) => ((WrapLayout)bindable).InvalidateLayout());

        public static readonly BindableProperty UniformColumnsProperty =
            BindableProperty.Create(nameof(UniformColumns), typeof(int), typeof(WrapLayout), 0,
                propertyChanged: (bindable, oldValue, newValue) => ((WrapLayout)bindable).InvalidateLayout());

        public double Spacing
        {
            get => (double)GetValue(SpacingProperty);
            set => SetValue(SpacingProperty, value);
        }

        public int UniformColumns
        {
            get => (int)GetValue(UniformColumnsProperty);
            set => SetValue(UniformColumnsProperty, value);
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var width = 0d;
            var height = 0d;
            foreach (var row in Arrange(widthConstraint))
            {
                width = Math.Max(width, row.Width);
                height += (height > 0 ? Spacing : 0) + row.Height;
            }
            return new SizeRequest(new Size(width + Padding.HorizontalThickness, height + Padding.VerticalThickness));
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var top = y;
            foreach (var row in Arrange(width + Padding.HorizontalThickness))
            {
                var left = x;
                foreach (var (child, size) in row.Items)
                {
                    LayoutChildIntoBoundingRegion(child, new Rectangle(left, top, size.Width, row.Height));
                    left += size.Width + Spacing;
                }
                top += row.Height + Spacing;
            }
        }

        // Splits the visible children into rows that fit the width (which includes the padding).
        List<Row> Arrange(double widthConstraint)
        {
            var rows = new List<Row>();
            var available = widthConstraint - Padding.HorizontalThickness;
            var columns = UniformColumns;
            var columnWidth = columns > 0 && !double.IsInfinity(available)
                ? Math.Max(0, (available - Spacing * (columns - 1)) / columns)
                : double.PositiveInfinity;

            Row row = null;
            foreach (var child in Children)
            {
                if (!child.IsVisible)
                    continue;

                var request = child.Measure(columnWidth, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request;
                var size = new Size(double.IsInfinity(columnWidth) ? request.Width : columnWidth, request.Height);

                var full = row != null && (columns > 0
                    ? row.Items.Count == columns
                    : row.Width + Spacing + size.Width > available);
                if (row == null || full)
                {
                    row = new Row();
                    rows.Add(row);
                }
                row.Width += (row.Items.Count > 0 ? Spacing : 0) + size.Width;
                row.Height = Math.Max(row.Height, size.Height);
                row.Items.Add((child, size));
            }
            return rows;
        }

        class Row
        {
            public readonly List<(View, Size)> Items = new List<(View, Size)>();
            public double Width;
            public double Height;
        }
    }
}
