/*
 * Applies one shared configuration to a Syncfusion PropertyGrid. It sets flat, searchable, grouped
 * and sorted display, and registers custom editors for TimeSpan, nullable TimeSpan and
 * Competition.Time. A generation handler switches selected value types to nested expansion and
 * moves uncategorized properties into a localized expert category. Scroll bars are set to compact,
 * both for the grid and for each collection editor it opens. The grid is then refreshed so the
 * settings take effect.
 */
using System.Windows;
using Syncfusion.SfSkinManager;
using Syncfusion.Windows.PropertyGrid;

namespace evdaro.Extensions;

public static class PropertyGridExtensions
{
    public static void ApplyDefaults(this PropertyGrid propertyGrid)
    {
        propertyGrid.PropertyExpandMode = PropertyExpandModes.FlatMode;
        propertyGrid.ButtonPanelVisibility = Visibility.Collapsed;
        propertyGrid.SearchBoxVisibility = Visibility.Visible;
        propertyGrid.DisableAnimationOnObjectSelection = true;
        // Edited values are written back to the object only when the editor loses focus.
        propertyGrid.UpdateSourceMode = UpdateSourceMode.LostFocus;
        propertyGrid.DescriptionPanelVisibility = Visibility.Visible;
        propertyGrid.EnableGrouping = true;
        propertyGrid.SortDirection = System.ComponentModel.ListSortDirection.Ascending;

        // The nullable and non-nullable TimeSpan types each get their own registration, both using
        // the same editor.
        propertyGrid.CustomEditorCollection.Add(new CustomEditor
        {
            HasPropertyType = true, PropertyType = typeof(TimeSpan), Editor = new CompetitionTimeSpanEditor(),
        });

        propertyGrid.CustomEditorCollection.Add(new CustomEditor
        {
            HasPropertyType = true, PropertyType = typeof(TimeSpan?), Editor = new CompetitionTimeSpanEditor(),
        });

        propertyGrid.CustomEditorCollection.Add(new CustomEditor
        {
            HasPropertyType = true, PropertyType = typeof(Competition.Time), Editor = new CompetitionTimeEditor(),
        });

        // Runs for each generated item. Time, TimeSpan, decimal, DateTime and DateTimeOffset
        // properties, including their nullable forms, switch to nested expansion instead of the
        // flat mode set above.
        propertyGrid.AutoGeneratingPropertyGridItem += (_, args) =>
        {
            if (args.OriginalSource is PropertyItem propertyItem)
            {
                if (propertyItem.PropertyType == typeof(Competition.Time))
                {
                    args.ExpandMode = PropertyExpandModes.NestedMode;
                }
                else if (propertyItem.PropertyType == typeof(TimeSpan) ||
                         propertyItem.PropertyType == typeof(TimeSpan?))
                {
                    args.ExpandMode = PropertyExpandModes.NestedMode;
                }

                if (propertyItem.PropertyType == typeof(decimal) ||
                    propertyItem.PropertyType == typeof(decimal?))
                {
                    args.ExpandMode = PropertyExpandModes.NestedMode;
                }

                if (propertyItem.PropertyType == typeof(DateTime) ||
                    propertyItem.PropertyType == typeof(DateTime?))
                {
                    args.ExpandMode = PropertyExpandModes.NestedMode;
                }

                if (propertyItem.PropertyType == typeof(DateTimeOffset) ||
                    propertyItem.PropertyType == typeof(DateTimeOffset?))
                {
                    args.ExpandMode = PropertyExpandModes.NestedMode;
                }
            }

            // Properties with no category or the default "Misc" category are grouped under the
            // localized expert settings heading.
            if (args.Category.IsNullOrEmpty() || args.Category == "Misc")
            {
                args.Category = Wpf.Localization.Strings.ExpertSettings;
            }
        };

        SkinManagerHelper.SetScrollBarMode(propertyGrid, ScrollBarMode.Compact);
        // Collection editors open later, so compact scroll bars are applied each time one opens.
        propertyGrid.CollectionEditorOpening += (_, args) =>
        {
            SkinManagerHelper.SetScrollBarMode(args.CollectionEditor, ScrollBarMode.Compact);
        };
        propertyGrid.RefreshPropertygrid();
    }
}
