/*
 * Estimates whether a room's ventilation can clear the vapour produced by vaping and shows the
 * verdict with advice. Tapping a room preset, an intensity tile or a ventilation tile restyles
 * that tile group and records the choice, and each of those taps, like any change to an entry's
 * text, ends in RecalcAll. RecalcAll reads every entry and the two choice fields afresh, derives
 * volume, vapour per hour, required air changes and concentration, then updates the labels, the
 * quality bar and the result banner. BuildRecos then rebuilds the advice list from the same
 * figures.
 */
using System.Globalization;

namespace MyDIY;

public partial class VentilationPage : ContentPage
{
    /// <summary>
    /// Keys into VaporPerPuff and VentACH; RecalcAll falls back to 0.5 and 0.3 if a key is not
    /// found.
    /// </summary>
    private string _intensity = "MTL"; // MTL | DL | Cloud
    private string _ventType  = "None"; // None | Window | Fan | Both

    /// <summary>
    /// Vapour per puff in litres: RecalcAll divides the hourly total by 1000 to get m³/h, and the
    /// label multiplies it back to show litres.
    /// </summary>
    static readonly Dictionary<string,double> VaporPerPuff = new()
    {
        { "MTL", 0.5 }, { "DL", 2.0 }, { "Cloud", 5.0 }
    };

    /// <summary>
    /// Air changes per hour that each ventilation option supplies, compared against the required
    /// rate in RecalcAll.
    /// </summary>
    static readonly Dictionary<string,double> VentACH = new()
    {
        { "None", 0.3 }, { "Window", 2.5 }, { "Fan", 4.0 }, { "Both", 7.0 }
    };

    static readonly Color Blue   = Color.FromArgb("#0EA5E9");
    static readonly Color Purple = Color.FromArgb("#8B5CF6");
    static readonly Color Green  = Color.FromArgb("#10B981");
    static readonly Color Yellow = Color.FromArgb("#F59E0B");
    static readonly Color Red    = Color.FromArgb("#F43F5E");

    public VentilationPage() { InitializeComponent(); }

    async void OnBackClicked(object s, TappedEventArgs e) => await Shell.Current.GoToAsync("..");

    void OnRoomBureau(object? s, TappedEventArgs e)  => SetRoom("Bureau", 3.0, 3.0, 2.5);
    void OnRoomSalon(object? s, TappedEventArgs e)   => SetRoom("Salon",  5.0, 4.0, 2.5);
    void OnRoomChambre(object? s, TappedEventArgs e) => SetRoom("Chambre",4.0, 3.5, 2.5);
    void OnRoomCuisine(object? s, TappedEventArgs e) => SetRoom("Cuisine",3.5, 3.0, 2.5);
    /// <summary>
    /// Zero dimensions make SetRoom skip overwriting the entries, so the values the user typed are
    /// kept.
    /// </summary>
    void OnRoomCustom(object? s, TappedEventArgs e)  => SetRoom("Custom", 0,   0,   0);

    void SetRoom(string name, double l, double w, double h)
    {
        // Every tile is reset before one is highlighted, so exactly one room tile looks selected;
        // an unrecognised name highlights Bureau.
        var rooms = new[] { RoomBureau, RoomSalon, RoomChambre, RoomCuisine, RoomCustom };
        foreach (var r in rooms)
        {
            r.BackgroundColor = Colors.White; r.StrokeThickness = 1;
            if (r.Content is Label rl) rl.TextColor = Color.FromArgb("#64748B");
        }
        var active = name switch
        {
            "Salon"   => RoomSalon,
            "Chambre" => RoomChambre,
            "Cuisine" => RoomCuisine,
            "Custom"  => RoomCustom,
            _         => RoomBureau
        };
        active.BackgroundColor = Blue; active.StrokeThickness = 0;
        if (active.Content is Label al) al.TextColor = Colors.White;

        if (l > 0)
        {
            // ToString uses the current culture and may write a comma decimal; RecalcAll turns
            // commas into dots before parsing, so the value reads back correctly.
            EntryLength.Text = l.ToString();
            EntryWidth.Text  = w.ToString();
            EntryHeight.Text = h.ToString();
        }
        RecalcAll();
    }

    void OnIntMTL(object? s, TappedEventArgs e)   => SetIntensity("MTL",   IntMTL);
    void OnIntDL(object? s, TappedEventArgs e)    => SetIntensity("DL",    IntDL);
    void OnIntCloud(object? s, TappedEventArgs e) => SetIntensity("Cloud", IntCloud);

    void SetIntensity(string val, Border active)
    {
        _intensity = val;
        foreach (var b in new[] { IntMTL, IntDL, IntCloud })
        {
            b.BackgroundColor = Colors.White; b.StrokeThickness = 1;
            if (b.Content is Label l) l.TextColor = Color.FromArgb("#64748B");
        }
        active.BackgroundColor = Purple; active.StrokeThickness = 0;
        if (active.Content is Label al) al.TextColor = Colors.White;
        RecalcAll();
    }

    void OnVentNone (object? s, TappedEventArgs e) => SetVent("None",   VentNone);
    void OnVentWindow(object? s, TappedEventArgs e) => SetVent("Window", VentWindow);
    void OnVentFan  (object? s, TappedEventArgs e) => SetVent("Fan",    VentFan);
    void OnVentBoth (object? s, TappedEventArgs e) => SetVent("Both",   VentBoth);

    void SetVent(string val, Border active)
    {
        _ventType = val;
        // Choosing no ventilation highlights its tile in red rather than blue.
        var activeColor = val == "None" ? Red : Blue;
        foreach (var b in new[] { VentNone, VentWindow, VentFan, VentBoth })
        {
            b.BackgroundColor = Colors.White; b.StrokeThickness = 1;
            if (b.Content is Label l) l.TextColor = Color.FromArgb("#64748B");
        }
        active.BackgroundColor = activeColor; active.StrokeThickness = 0;
        if (active.Content is Label al) al.TextColor = Colors.White;
        RecalcAll();
    }

    void OnInputChanged(object? s, TextChangedEventArgs e) => RecalcAll();

    void RecalcAll()
    {
        // Commas become dots so "2,5" and "2.5" both parse under the invariant culture; a null
        // entry uses the default text, and a failed parse leaves 0, which the checks below
        // replace.
        double.TryParse((EntryLength.Text ?? "3").Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out double l);
        double.TryParse((EntryWidth.Text  ?? "3").Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out double w);
        double.TryParse((EntryHeight.Text ?? "2.5").Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out double h);
        // The vaper and puff counts are parsed with the current culture and without the comma
        // replacement used for the dimensions.
        double.TryParse(EntryVapers.Text    ?? "1", out double vapers);
        double.TryParse(EntryPuffsHour.Text ?? "60", out double puffsHr);

        // Zero, negative or unparsable values fall back to the defaults, so volume stays positive.
        if (l <= 0) l = 3; if (w <= 0) w = 3; if (h <= 0) h = 2.5;
        if (vapers <= 0) vapers = 1; if (puffsHr <= 0) puffsHr = 60;

        double volume   = l * w * h;
        double surface  = l * w;
        double vaporPP  = VaporPerPuff.GetValueOrDefault(_intensity, 0.5);
        // Example: one vaper, 60 puffs, MTL at 0.5 L gives 30 L, that is 0.03 m³/h.
        double vaporHr  = vapers * puffsHr * vaporPP / 1000.0; // m³/h
        // Example: 0.03 m³/h in the 3 × 3 × 2.5 = 22.5 m³ Bureau gives 0.03 / 22.5 × 4 ≈ 0.0053
        // vol/h, displayed as 0.0.
        double required = (vaporHr / volume) * 4.0; // vol/h
        double achVal   = VentACH.GetValueOrDefault(_ventType, 0.3);
        // Example: with no ventilation (0.3 ACH) the same room gives 0.03 / (0.3 × 22.5) × 100 ≈
        // 0.44 %.
        double conc     = volume > 0 ? (vaporHr / (achVal * volume)) * 100.0 : 0; // %

        LblVolume.Text        = $"{volume:F1} m³";
        LblSurface.Text       = $"{surface:F0} m²";
        LblVaporHour.Text     = $"{vaporHr * 1000:F0} L";
        LblAirChanges.Text    = $"{required:F1}";
        // The displayed concentration is capped at 99 %, but the uncapped value is still passed to
        // BuildRecos.
        LblConcentration.Text = $"{Math.Min(conc,99):F1}%";

        bool sufficient = achVal >= required;
        // The 0.1 floor keeps the ratio finite when the required rate is tiny; in the example
        // above 0.3 / 0.1 = 3, which rates Excellente.
        double ratio = achVal / Math.Max(required, 0.1);
        string qualityText; Color qualityColor; string resultBg;
        // A ratio of 2 or more rates Excellente, 1.2 or more Bonne, 0.8 or more Médiocre, and
        // anything lower Mauvaise.
        if (ratio >= 2.0)      { qualityText = "Excellente"; qualityColor = Green; resultBg = "#F0FDF4"; }
        else if (ratio >= 1.2) { qualityText = "Bonne";      qualityColor = Green; resultBg = "#F0FDF4"; }
        else if (ratio >= 0.8) { qualityText = "Médiocre";   qualityColor = Yellow; resultBg = "#FFFBEB"; }
        else                   { qualityText = "Mauvaise";   qualityColor = Red; resultBg = "#FEF2F2"; }

        LblAirQuality.Text      = qualityText;
        LblAirQuality.TextColor = qualityColor;
        // The bar is full at a ratio of 2.5 or above; a ratio of 1.0 gives 140 units.
        double barWidth = Math.Min(ratio / 2.5, 1.0) * 350;
        AirQualityBar.WidthRequest  = barWidth;
        AirQualityBar.BackgroundColor = qualityColor;

        ResultBorder.BackgroundColor = Color.FromArgb(resultBg);
        if (!sufficient)
        {
            LblResultIcon.Text   = "⚠";
            LblResultTitle.Text  = "Ventilation Insuffisante";
            LblResultSub.Text    = $"Il faut au moins {required:F1} renouvellements/h. Vous en avez {achVal:F1}.";
            LblResultTitle.TextColor = Red;
            // The first child of the result grid is recoloured only if it is a Border.
            if (ResultBorder.Content is Grid grid && grid.Children[0] is Border border)
                border.BackgroundColor = Red;
        }
        else
        {
            LblResultIcon.Text   = "✓";
            LblResultTitle.Text  = "Ventilation Suffisante";
            LblResultSub.Text    = "Votre aération est adéquate pour cet usage.";
            LblResultTitle.TextColor = Green;
            if (ResultBorder.Content is Grid grid && grid.Children[0] is Border border)
                border.BackgroundColor = Green;
        }

        BuildRecos(ratio, required, achVal, conc, vapers);
    }

    void BuildRecos(double ratio, double required, double provided, double conc, double vapers)
    {
        // Clearing first keeps repeated recalculations from piling up rows.
        RecoPanel.Children.Clear();

        var recos = new List<(string icon, string text, string bg, string textColor)>();

        // Each check adds a row independently, so several pieces of advice can appear together.
        if (_ventType == "None")
            recos.Add(("🪟", "Ouvrez une fenêtre — même entrouverte, la ventilation naturelle multiplie par 8 le renouvellement d'air.", "#EFF6FF", "#1E40AF"));
        if (ratio < 1.0)
            recos.Add(("💨", $"Installez une VMC ou un extracteur d'air. Objectif : {required:F1} vol/h minimum.", "#FFF7ED", "#9A3412"));
        if (_intensity == "Cloud")
            recos.Add(("☁", "Le cloud chasing produit jusqu'à 10x plus de vapeur que le MTL. Une VMC est fortement recommandée.", "#FEF3C7", "#92400E"));
        if (vapers > 1)
            recos.Add(("👥", $"Avec {vapers} vapoteurs simultanés, la charge est multipliée d'autant. Favorisez les grandes pièces.", "#F5F3FF", "#5B21B6"));
        if (conc > 2.0)
            recos.Add(("🚨", $"Concentration de vapeur estimée à {conc:F1}% — risque d'irritation. Aérez davantage.", "#FEF2F2", "#991B1B"));
        // This row is always added, so the panel is never empty.
        recos.Add(("✅", "La vapeur se dissipe en quelques minutes à l'air libre, contrairement à la fumée. Un renouvellement d'air régulier suffit.", "#F0FDF4", "#065F46"));

        foreach (var (icon, text, bg, tc) in recos)
        {
            // Each piece of advice becomes a rounded, borderless tile whose label wraps, coloured
            // with its own background and text colours.
            var row = new Border
            {
                BackgroundColor = Color.FromArgb(bg),
                StrokeThickness = 0,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                    { CornerRadius = new CornerRadius(8) },
                Padding = new Thickness(12, 8),
                Content = new Label
                {
                    Text = icon + "  " + text,
                    FontSize = 12,
                    TextColor = Color.FromArgb(tc),
                    LineBreakMode = LineBreakMode.WordWrap
                }
            };
            RecoPanel.Children.Add(row);
        }
    }
}
