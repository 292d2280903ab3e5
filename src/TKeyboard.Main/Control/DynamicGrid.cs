/*
 * A Grid whose rows and columns are built from properties instead of explicit definitions.
 * RowCount and ColumnCount set how many rows and columns there are. RowHeights and ColumnWidths
 * are comma lists of sizes ("Auto", "*", "2*" or pixels) that are reused in a cycle.
 * LayoutDefinition sets several of these at once from a "key:value;…" string. Every change clears
 * and rebuilds both definition collections.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TKeyboard.Main.Control
{
    public class DynamicGrid : Grid
    {
        public static readonly DependencyProperty RowCountProperty =
            DependencyProperty.Register("RowCount", typeof(int), typeof(DynamicGrid),
                new PropertyMetadata(1, OnDimensionChanged));

        public static readonly DependencyProperty ColumnCountProperty =
            DependencyProperty.Register("ColumnCount", typeof(int), typeof(DynamicGrid),
                new PropertyMetadata(1, OnDimensionChanged));

        public static readonly DependencyProperty RowHeightsProperty =
            DependencyProperty.Register("RowHeights", typeof(string), typeof(DynamicGrid),
                new PropertyMetadata("*", OnDimensionChanged));

        public static readonly DependencyProperty ColumnWidthsProperty =
            DependencyProperty.Register("ColumnWidths", typeof(string), typeof(DynamicGrid),
                new PropertyMetadata("*", OnDimensionChanged));

        public static readonly DependencyProperty LayoutDefinitionProperty =
            DependencyProperty.Register("LayoutDefinition", typeof(string), typeof(DynamicGrid),
                new PropertyMetadata("Rows:1;Cols:1", OnLayoutDefinitionChanged));

        /// <summary>
        /// Set while OnDimensionChanged rebuilds, so a dimension change raised during that rebuild
        /// does not start a nested one.
        /// </summary>
        private bool _isUpdating;

        public int RowCount
        {
            get => (int)GetValue(RowCountProperty);
            set => SetValue(RowCountProperty, value);
        }

        public int ColumnCount
        {
            get => (int)GetValue(ColumnCountProperty);
            set => SetValue(ColumnCountProperty, value);
        }

        public string RowHeights
        {
            get => (string)GetValue(RowHeightsProperty);
            set => SetValue(RowHeightsProperty, value);
        }

        public string ColumnWidths
        {
            get => (string)GetValue(ColumnWidthsProperty);
            set => SetValue(ColumnWidthsProperty, value);
        }

        private static void OnDimensionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DynamicGrid grid && !grid._isUpdating)
            {
                grid._isUpdating = true;
                grid.UpdateDefinitions();
                grid._isUpdating = false;
            }
        }

        private void UpdateDefinitions()
        {
            // Both collections are cleared, so any row or column definitions written directly in
            // XAML are replaced.
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();

            var rows = ParseGridLengths(RowHeights, RowCount);
            for (var i = 0; i < RowCount; i++)
            {
                // Sizes repeat in a cycle: RowCount 5 with RowHeights "Auto,*" gives Auto, *,
                // Auto, *, Auto; RowCount 0 gives no rows.
                RowDefinitions.Add(new RowDefinition { Height = rows[i % rows.Length] });
            }

            var cols = ParseGridLengths(ColumnWidths, ColumnCount);
            for (var i = 0; i < ColumnCount; i++)
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = cols[i % cols.Length] });
            }
        }

        /// <summary>
        /// A blank string gives defaultCount star sizes; otherwise the array has one entry per list
        /// item, whatever defaultCount is.
        /// </summary>
        private GridLength[] ParseGridLengths(string definitions, int defaultCount)
        {
            if (string.IsNullOrWhiteSpace(definitions))
            {
                return Enumerable.Repeat(new GridLength(1, GridUnitType.Star), defaultCount).ToArray();
            }

            return definitions.Split(',')
                .Select(s => s.Trim())
                .Select(ConvertToGridLength)
                .ToArray();
        }

        /// <summary>
        /// Examples: "2*" gives star weight 2, "*" gives weight 1, and "40" gives 40 pixels;
        /// numbers are parsed with the current culture, and text that is not a number throws.
        /// </summary>
        private GridLength ConvertToGridLength(string value)
        {
            if (value.Equals("Auto", StringComparison.OrdinalIgnoreCase))
            {
                return GridLength.Auto;
            }

            if (value.EndsWith("*"))
            {
                var weightText = value.TrimEnd('*');
                return string.IsNullOrEmpty(weightText)
                    ? new GridLength(1, GridUnitType.Star)
                    : new GridLength(double.Parse(weightText), GridUnitType.Star);
            }

            return new GridLength(double.Parse(value));
        }

        public string LayoutDefinition
        {
            get => (string)GetValue(LayoutDefinitionProperty);
            set => SetValue(LayoutDefinitionProperty, value);
        }

        private static void OnLayoutDefinitionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DynamicGrid grid && e.NewValue is string definition)
            {
                grid.ParseLayoutDefinition(definition);
            }
        }

        /// <summary>
        /// Example: "Rows:3;Cols:4;RowHeights:Auto,*" sets three properties. Keys are
        /// case-insensitive, and unknown keys or parts without exactly one colon are skipped. Each
        /// setter already triggers a rebuild through OnDimensionChanged.
        /// </summary>
        private void ParseLayoutDefinition(string definition)
        {
            foreach (var part in definition.Split(';'))
            {
                var keyValue = part.Split(':');
                if (keyValue.Length != 2) continue;

                switch (keyValue[0].Trim().ToLower())
                {
                    case "rows":
                        // int.Parse throws on non-numeric values, and any properties set by
                        // earlier parts stay applied.
                        RowCount = int.Parse(keyValue[1]);
                        break;
                    case "cols":
                        ColumnCount = int.Parse(keyValue[1]);
                        break;
                    case "rowheights":
                        RowHeights = keyValue[1];
                        break;
                    case "colwidths":
                        ColumnWidths = keyValue[1];
                        break;
                }
            }
            // Runs even when no part matched, so the grid is always rebuilt from the current
            // property values.
            UpdateDefinitions();
        }
    }
}
