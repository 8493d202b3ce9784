/*
 * Builds the wattage section of the coil page: a list of tinted advice cards chosen from
 * resistance, power, heating surface, estimated temperature and wick name, and a five-row bar
 * chart of power zones. Both builders do nothing when their panel is null and otherwise clear it
 * first, so repeated calls replace the content instead of appending to it. RefreshAll always
 * refreshes the material sheet, then refreshes only the view of the active tab. Shared helpers
 * build selectable chips and parse numbers written with either a comma or a dot.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using System.Globalization;

namespace MyDIY;

public partial class CoilProPage : ContentPage
{
    // ════════════════
    // CONSEILS WATTAGE
    // ════════════════
    private void BuildWattageAdvice(double wattOpt, double res, double surface, double tempEst)
    {
        if (WattageAdvicePanel == null) return;
        WattageAdvicePanel.Children.Clear();

        var conseils = new List<(string, string, string)>();

        // Each threshold is checked on its own, so several cards can appear together, always in
        // this fixed order.
        if (res < 0.15) conseils.Add(("⚠️", "Résistance < 0.15Ω : vérifiez la CDR de vos accus avant de vapoter.", "#F43F5E"));
        if (wattOpt > 100) conseils.Add(("🔥", "Wattage élevé : assurez-vous que votre mèche est bien saturée pour éviter le dry-hit.", "#F97316"));
        if (surface < 80) conseils.Add(("📉", "Surface de chauffe faible : augmentez les wraps ou réduisez le diamètre interne.", "#F59E0B"));
        if (tempEst > 320) conseils.Add(("🌡️", "Température estimée élevée : risque de carbonisation de la mèche si sous-saturation.", "#F43F5E"));
        // The check is case-sensitive, so the wick name must contain "Hemp" exactly as written.
        if (_meche.Contains("Hemp")) conseils.Add(("🌿", "Hemp : mèche moins absorbante, réduisez légèrement le wattage minimum.", "#10B981"));
        // The all-clear card shows only when no rule fired, so a Hemp wick alone is enough to
        // suppress it.
        if (conseils.Count == 0) conseils.Add(("✅", "Paramètres dans la plage recommandée pour un vaping équilibré.", "#10B981"));

        foreach (var (ico, txt, color) in conseils)
        {
            // Appending "22" to the hex code adds an alpha byte in #RRGGBBAA form, so each card is
            // a faint tint of its label color.
            WattageAdvicePanel.Children.Add(new Border
            {
                BackgroundColor = Color.FromRgba(color + "22"),
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 8 },
                Padding = new Thickness(12, 8),
                Content = new Label
                {
                    Text = $"{ico} {txt}",
                    FontSize = 11,
                    TextColor = Color.FromArgb(color),
                    LineBreakMode = LineBreakMode.WordWrap
                }
            });
        }
    }

    // ════════════════
    // BARRE DE WATTAGE — 5 zones colorées (Min / Optimal / Max)
    // ════════════════
    private void BuildWattBar(double wMin, double wOpt, double wMax)
    {
        if (WattBarPanel == null) return;
        WattBarPanel.Children.Clear();

        // On affiche 5 segments : trop faible | min | optimal | max | trop fort
        var zones = new[]
        {
            ("Trop faible", 0,        wMin,          "#94A3B8"),
            ("Zone Min",    wMin,     wOpt * 0.85,   "#10B981"),
            ("Zone Optimale", wOpt*0.85, wOpt*1.15, "#F59E0B"),
            ("Zone Max",    wOpt*1.15, wMax,        "#F97316"),
            ("Trop fort",   wMax,      wMax * 1.3,  "#F43F5E"),
        };

        // The scale ends at the top of the last zone, so each bar is that zone's width as a share
        // of the whole scale. With wMin 20, wOpt 40 and wMax 60, the total is 78 and the optimal
        // zone runs 34–46, giving a bar 12/78, about 15%, of the track.
        double total = wMax * 1.3;

        foreach (var (label, from, to, col) in zones)
        {
            var row = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(90) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(60) },
                },
                ColumnSpacing = 8,
                Margin = new Thickness(0, 2),
            };

            var lbl = new Label
            {
                Text = label, FontSize = 10,
                TextColor = Color.FromArgb(col),
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
            };
            Grid.SetColumn(lbl, 0);
            row.Children.Add(lbl);

            // Barre
            double pct = (to - from) / total;

            var trackOuter = new Border
            {
                BackgroundColor = Color.FromArgb("#F1F5F9"),
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 4 },
                HeightRequest   = 14,
                VerticalOptions = LayoutOptions.Center,
            };

            var barInner = new Border
            {
                BackgroundColor = Color.FromArgb(col),
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 4 },
                HeightRequest        = 14,
                HorizontalOptions    = LayoutOptions.Start,
                WidthRequest         = 0,
            };

            trackOuter.Content = barInner;

            // Dimensionnement réactif
            trackOuter.SizeChanged += (_, _) =>
            {
                // The track has no real width until layout runs, so the width is set again on
                // every size change. The 2-unit minimum keeps a visible sliver when a zone's range
                // is tiny or empty.
                barInner.WidthRequest = Math.Max(2, trackOuter.Width * pct);
            };

            Grid.SetColumn(trackOuter, 1);
            row.Children.Add(trackOuter);

            // Bounds are rounded to whole watts in the current culture, for example "34–46W".
            var rangeLbl = new Label
            {
                Text = $"{from:F0}–{to:F0}W", FontSize = 10,
                TextColor = Color.FromArgb("#64748B"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
            };
            Grid.SetColumn(rangeLbl, 2);
            row.Children.Add(rangeLbl);

            WattBarPanel.Children.Add(row);
        }
    }

    private void RefreshAll()
    {
        RefreshFicheMat();
        // Tabs 1 and 2 each have their own refresh, and any other tab gets only the material
        // sheet.
        if (_activeTab == 1) RefreshCoil();
        if (_activeTab == 2) RefreshWattage();
    }

    // ══════════════════
    // HELPERS
    // ══════════════════
    private static Border MakeChip(string text, bool active, string hexColor)
    {
        // An active chip is filled with the given color and shows bold white text. An inactive
        // chip is white with a grey border. The right and bottom margins space out chips placed in
        // a wrapping row.
        var lbl = new Label
        {
            Text = text,
            FontSize = 11,
            FontAttributes = active ? FontAttributes.Bold : FontAttributes.None,
            TextColor = active ? Colors.White : Color.FromArgb("#475569")
        };
        return new Border
        {
            BackgroundColor = active ? Color.FromArgb(hexColor) : Colors.White,
            Stroke = active ? Color.FromArgb(hexColor) : Color.FromArgb("#E2E8F0"),
            StrokeThickness = 1.5,
            StrokeShape = new RoundRectangle { CornerRadius = 20 },
            Padding = new Thickness(12, 6),
            Margin = new Thickness(0, 0, 6, 6),
            Content = lbl
        };
    }

    /// <summary>
    /// Commas become dots before an invariant-culture parse, so "0,5" gives 0.5. A null or
    /// unparsable string returns fb. Because NumberStyles.Any also allows group separators, "1,000"
    /// reads as 1.
    /// </summary>
    private static double ParseDbl(string? s, double fb)
        => double.TryParse((s ?? "").Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out var v) ? v : fb;
}
