/*
 * Builds the DataTemplate that draws each ProduitCatalogue as a card: a white, shadowed Frame
 * holding a five-row, four-column Grid. Every label and badge inside gets its text, colours or
 * visibility from bindings to the item's properties, so the template itself holds no per-item
 * state. Two badges sit beside the name and appear only when their flags are set. A double tap
 * anywhere on the card hands the bound item to OnProduitTapped, which belongs to the same partial
 * page class.
 */
namespace MyDIY;

public partial class FabricantsPage
{
    /// <summary>
    /// The factory lambda runs each time the template must produce a view, so every card gets its
    /// own Frame, Grid and gesture recognizer rather than sharing instances.
    /// </summary>
    private global::Microsoft.Maui.Controls.DataTemplate CreateProduitTemplate()
    {
        return new global::Microsoft.Maui.Controls.DataTemplate(() =>
        {
            global::Microsoft.Maui.Controls.Frame cardFrame = new global::Microsoft.Maui.Controls.Frame() {HasShadow = true, CornerRadius = 16, Padding = 16, Margin = new global::Microsoft.Maui.Thickness(0, 0, 0, 10), BackgroundColor = global::Microsoft.Maui.Graphics.Colors.White };
            // Rows are a 5-unit strip for the accent bar, two equal star rows (name with badges,
            // then family), an Auto row for the brand, and a 10-unit bottom row (author line and
            // dosage). Columns are a star text column, a 10-unit gap, then two Auto columns for
            // the type badge and the alert badge or dosage.
            global::Microsoft.Maui.Controls.Grid cardGrid = new global::Microsoft.Maui.Controls.Grid() {RowDefinitions = new global::Microsoft.Maui.Controls.RowDefinitionCollection(new global::Microsoft.Maui.Controls.RowDefinition() {Height = new global::Microsoft.Maui.GridLength(5)}, new global::Microsoft.Maui.Controls.RowDefinition() {Height = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Star)}, new global::Microsoft.Maui.Controls.RowDefinition() {Height = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Star)}, new global::Microsoft.Maui.Controls.RowDefinition() {Height = new global::Microsoft.Maui.GridLength(0, global::Microsoft.Maui.GridUnitType.Auto)}, new global::Microsoft.Maui.Controls.RowDefinition() {Height = new global::Microsoft.Maui.GridLength(10)}), ColumnDefinitions = new global::Microsoft.Maui.Controls.ColumnDefinitionCollection(new global::Microsoft.Maui.Controls.ColumnDefinition() {Width = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Star)}, new global::Microsoft.Maui.Controls.ColumnDefinition() {Width = new global::Microsoft.Maui.GridLength(10)}, new global::Microsoft.Maui.Controls.ColumnDefinition() {Width = new global::Microsoft.Maui.GridLength(0, global::Microsoft.Maui.GridUnitType.Auto)}, new global::Microsoft.Maui.Controls.ColumnDefinition() {Width = new global::Microsoft.Maui.GridLength(0, global::Microsoft.Maui.GridUnitType.Auto)}) };
            // No row is set, so the bar sits in row 0; the span of 4 stretches it across every
            // column, gap included.
            global::Microsoft.Maui.Controls.BoxView accentBar = new global::Microsoft.Maui.Controls.BoxView() { CornerRadius = new global::Microsoft.Maui.CornerRadius(16, 16, 16, 16) };
            global::Microsoft.Maui.Controls.Grid.SetColumnSpan(accentBar, 4);
            cardGrid.Children.Add(accentBar);
            // With no row, column or span set, this piece occupies only row 0, column 0, drawn
            // after and therefore over the start of the accent bar.
            global::Microsoft.Maui.Controls.BoxView accentBarCorner = new global::Microsoft.Maui.Controls.BoxView() { CornerRadius = new global::Microsoft.Maui.CornerRadius(0, 0, 0, 0) };
            cardGrid.Children.Add(accentBarCorner);

            global::Microsoft.Maui.Controls.Label nomLabel = new global::Microsoft.Maui.Controls.Label() { FontSize = 15, FontAttributes = global::Microsoft.Maui.Controls.FontAttributes.Bold, TextColor = global::Microsoft.Maui.Graphics.Color.FromArgb("#1A1225"), VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center };
            global::Microsoft.Maui.Controls.Grid.SetRow(nomLabel, 1);
            global::Microsoft.Maui.Controls.Grid.SetColumn(nomLabel, 0);
            // This binding replaces the literal TextColor above with the item's FamilleFg once the
            // item is bound, so the name shares the family's foreground colour.
            nomLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextColorProperty, new global::Microsoft.Maui.Controls.Binding(nameof(ProduitCatalogue.FamilleFg)));
            nomLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding(nameof(ProduitCatalogue.Nom)));
            cardGrid.Children.Add(nomLabel);

            global::Microsoft.Maui.Controls.Label familleLabel = new global::Microsoft.Maui.Controls.Label() { FontSize = 13, TextColor = global::Microsoft.Maui.Graphics.Color.FromArgb("#8C93AB"), VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center };
            global::Microsoft.Maui.Controls.Grid.SetRow(familleLabel, 2);
            global::Microsoft.Maui.Controls.Grid.SetColumn(familleLabel, 0);
            // The family label takes its background, text and text colour from the item. The model
            // defaults give LightGray on DarkGray when nothing else is assigned.
            familleLabel.SetBinding(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, new global::Microsoft.Maui.Controls.Binding(nameof(ProduitCatalogue.FamilleBg)));
            familleLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding(nameof(ProduitCatalogue.Famille)));
            familleLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextColorProperty, new global::Microsoft.Maui.Controls.Binding(nameof(ProduitCatalogue.FamilleFg)));
            cardGrid.Children.Add(familleLabel);

            // The type badge shares row 1 with the name but sits in column 2, after the 10-unit
            // gap. Its small left margin keeps it off the gap's edge.
            global::Microsoft.Maui.Controls.Frame typeBadgeFrame = new global::Microsoft.Maui.Controls.Frame() { Padding = new global::Microsoft.Maui.Thickness(10, 4, 10, 4), HasShadow = false, BorderColor = global::Microsoft.Maui.Graphics.Colors.Transparent, CornerRadius = 12, VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center, Margin = new global::Microsoft.Maui.Thickness(2, 0, 0, 0) };
            global::Microsoft.Maui.Controls.Grid.SetRow(typeBadgeFrame, 1);
            global::Microsoft.Maui.Controls.Grid.SetColumn(typeBadgeFrame, 2);
            typeBadgeFrame.SetBinding(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, new global::Microsoft.Maui.Controls.Binding(nameof(ProduitCatalogue.TypeBadgeBg)));
            // Visibility follows HasTypeBadge alone, not whether TypeBadge holds text. A true flag
            // with an empty TypeBadge still shows an empty coloured pill.
            typeBadgeFrame.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, new global::Microsoft.Maui.Controls.Binding(nameof(ProduitCatalogue.HasTypeBadge)));
            global::Microsoft.Maui.Controls.Label typeBadgeLabel = new global::Microsoft.Maui.Controls.Label() { FontSize = 10, TextColor = global::Microsoft.Maui.Graphics.Color.FromArgb("#8C93AB") };
            typeBadgeLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding(nameof(ProduitCatalogue.TypeBadge)));
            // The badge text colour is bound to TypeBadgeFg, replacing the grey set in the
            // constructor. Both TypeBadgeBg and TypeBadgeFg default to Transparent in the model.
            typeBadgeLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextColorProperty, new global::Microsoft.Maui.Controls.Binding(nameof(ProduitCatalogue.TypeBadgeFg)));
            typeBadgeFrame.Content = typeBadgeLabel;
            cardGrid.Children.Add(typeBadgeFrame);

            // Unlike the type badge, the alert pill has a fixed red background and white text.
            // Only its text and visibility come from the item.
            global::Microsoft.Maui.Controls.Frame alertFrame = new global::Microsoft.Maui.Controls.Frame() { Padding = new global::Microsoft.Maui.Thickness(10, 4, 10, 4), HasShadow = false, BorderColor = global::Microsoft.Maui.Graphics.Colors.Transparent, CornerRadius = 12, BackgroundColor = global::Microsoft.Maui.Graphics.Color.FromArgb("#C0392B"), VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center };
            global::Microsoft.Maui.Controls.Grid.SetRow(alertFrame, 1);
            global::Microsoft.Maui.Controls.Grid.SetColumn(alertFrame, 3);
            // Shown only when HasAlert is true. It sits in column 3 of the name row, to the right
            // of the type badge.
            alertFrame.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, new global::Microsoft.Maui.Controls.Binding(nameof(ProduitCatalogue.HasAlert)));
            global::Microsoft.Maui.Controls.Label alertLabel = new global::Microsoft.Maui.Controls.Label() { FontSize = 10, TextColor = global::Microsoft.Maui.Graphics.Colors.White };
            alertLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding(nameof(ProduitCatalogue.AlertText)));
            alertFrame.Content = alertLabel;
            cardGrid.Children.Add(alertFrame);

            // Spanning all four columns in the Auto-height row lets a long brand name use the full
            // card width.
            global::Microsoft.Maui.Controls.Label marqueLabel = new global::Microsoft.Maui.Controls.Label() { FontSize = 12, TextColor = global::Microsoft.Maui.Graphics.Color.FromArgb("#3B0694"), FontAttributes = global::Microsoft.Maui.Controls.FontAttributes.Italic };
            global::Microsoft.Maui.Controls.Grid.SetRow(marqueLabel, 3);
            global::Microsoft.Maui.Controls.Grid.SetColumn(marqueLabel, 0);
            global::Microsoft.Maui.Controls.Grid.SetColumnSpan(marqueLabel, 4);
            marqueLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding(nameof(ProduitCatalogue.Marque)));
            cardGrid.Children.Add(marqueLabel);

            // End alignment on both the view and its text pins the dosage to the card's right edge
            // in column 3 of the bottom row.
            global::Microsoft.Maui.Controls.Label dosageLabel = new global::Microsoft.Maui.Controls.Label() { FontSize = 16, FontAttributes = global::Microsoft.Maui.Controls.FontAttributes.Bold, TextColor = global::Microsoft.Maui.Graphics.Color.FromArgb("#3B0694"), HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.End, VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.End };
            global::Microsoft.Maui.Controls.Grid.SetRow(dosageLabel, 4);
            global::Microsoft.Maui.Controls.Grid.SetColumn(dosageLabel, 3);
            dosageLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding(nameof(ProduitCatalogue.DosageDisplay)));
            cardGrid.Children.Add(dosageLabel);

            global::Microsoft.Maui.Controls.Label creeParLabel = new global::Microsoft.Maui.Controls.Label() { FontSize = 11, TextColor = global::Microsoft.Maui.Graphics.Color.FromArgb("#B4BBCF") };
            global::Microsoft.Maui.Controls.Grid.SetRow(creeParLabel, 4);
            global::Microsoft.Maui.Controls.Grid.SetColumn(creeParLabel, 0);
            // Spanning columns 0 to 2 stops before column 3, so the author line and the dosage
            // share the bottom row without overlapping.
            global::Microsoft.Maui.Controls.Grid.SetColumnSpan(creeParLabel, 3);
            creeParLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.MultiBinding
            {
                // The two values fill {0} and {1} in order. With both model defaults left as empty
                // strings, the label reads "par  · ".
                StringFormat = "par {0} · {1}",
                Bindings =
                {
                    new global::Microsoft.Maui.Controls.Binding(nameof(ProduitCatalogue.CreeParNom)),
                    new global::Microsoft.Maui.Controls.Binding(nameof(ProduitCatalogue.CreeLeFmt)),
                },
            });
            cardGrid.Children.Add(creeParLabel);

            cardFrame.Content = cardGrid;
            // Two taps are required, so a single tap on the card does nothing here.
            global::Microsoft.Maui.Controls.TapGestureRecognizer tapGesture = new global::Microsoft.Maui.Controls.TapGestureRecognizer() { NumberOfTapsRequired = 2 };
            // The "." path binds the parameter to the card's whole BindingContext, the
            // ProduitCatalogue itself, which Tapped then receives as e.Parameter.
            tapGesture.SetBinding(global::Microsoft.Maui.Controls.TapGestureRecognizer.CommandParameterProperty, new global::Microsoft.Maui.Controls.Binding("."));
            tapGesture.Tapped += (sender, e) =>
            {
                // The type test skips the call when the parameter is null or not a
                // ProduitCatalogue, for example before the card has been given an item.
                if (e.Parameter is ProduitCatalogue p)
                    OnProduitTapped(p);
            };
            // Attaching the recognizer to the outer Frame makes the whole card, padding included,
            // respond to the double tap.
            cardFrame.GestureRecognizers.Add(tapGesture);
            return cardFrame;
        });
    }
}
