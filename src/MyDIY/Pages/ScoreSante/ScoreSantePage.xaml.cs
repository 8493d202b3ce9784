/*
 * Scores an e-liquid recipe from 0 to 100 using six numeric entries and a certification toggle,
 * then shows a letter grade, a cigarette comparison, one bar per criterion and advice tips.
 * Appearing, any text change and each tap on the toggle all call Recalc, which reads every entry
 * again on each call. The only state kept between calls is `_certif`. The bars and tips are
 * rebuilt from scratch on each call by clearing their panels first.
 */
namespace MyDIY;

public partial class ScoreSantePage : ContentPage
{
    /// <summary>
    /// Starts true, so the first score gets the full 10 certification points. OnCertifTapped flips
    /// it and restyles BoxCertif.
    /// </summary>
    private bool _certif = true;

    public ScoreSantePage()
    {
        InitializeComponent();
    }

    private async void OnBackClicked(object s, TappedEventArgs e)
        => await Shell.Current.GoToAsync("..");

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Runs the calculation before the user types anything. Empty entries fall back to the
        // defaults passed to Parse.
        Recalc();
    }

    private void OnChanged(object s, TextChangedEventArgs e) => Recalc();

    private void OnCertifTapped(object s, TappedEventArgs e)
    {
        _certif = !_certif;
        BoxCertif.BackgroundColor = _certif ? Color.FromArgb("#10B981") : Colors.White;
        BoxCertif.Stroke = _certif ? Color.FromArgb("#10B981") : Color.FromArgb("#CBD5E1");
        // The checkmark is set only when BoxCertif holds a Label. With any other content, only the
        // colours change.
        if (BoxCertif.Content is Label lbl) lbl.Text = _certif ? "✓" : "";
        Recalc();
    }

    private void Recalc()
    {
        // With every field empty, the defaults give nicotine 3 → 22, aromas 10 → 13 (the `< 10`
        // test fails), watts 40 → 16, PG ratio 50% → 15, 5 ml/day → 5, and certified → 10. That
        // totals 81, which is grade B.
        double pg = Parse(EntryPg.Text, 50);
        double vg = Parse(EntryVg.Text, 50);
        double nic = Parse(EntryNic.Text, 3);
        double aromes = Parse(EntryAromes.Text, 10);
        double watts = Parse(EntryWatts.Text, 40);
        double mlJour = Parse(EntryMlJour.Text, 5);

        // --- Score calculations ---
        int nicScore = nic == 0 ? 25 : nic <= 3 ? 22 : nic <= 6 ? 18 : nic <= 12 ? 12 : nic <= 20 ? 7 : 3;
        int aroScore = aromes < 5 ? 20 : aromes < 10 ? 17 : aromes < 15 ? 13 : aromes < 20 ? 8 : 3;
        int watScore = watts < 30 ? 20 : watts < 60 ? 16 : watts < 100 ? 10 : 4;
        // Dividing by at least 1 avoids a zero divisor when PG and VG are both 0. That case gives
        // a ratio of 0, which scores 12.
        double pgRatio = pg / Math.Max(1, pg + vg) * 100;
        // Only ratios from 30 to 60 inclusive earn 15. Ratios above 80 earn 8, and everything
        // else, including values below 30 and between 60 and 80, earns 12.
        int ratioScore = pgRatio >= 30 && pgRatio <= 60 ? 15 : pgRatio > 80 ? 8 : 12;
        int consScore = mlJour < 3 ? 10 : mlJour < 5 ? 8 : mlJour < 8 ? 5 : 2;
        int certScore = _certif ? 10 : 2;
        // The per-criterion maxima add up to 25+20+20+15+10+10 = 100 and the minima to 22, so the
        // sum already falls within the clamp range.
        int total = Math.Clamp(nicScore + aroScore + watScore + ratioScore + consScore + certScore, 0, 100);

        // --- Display ---
        LblScore.Text = total.ToString();
        string grade, desc, gradecol, bgcol;
        if (total >= 85) { grade = "A — Excellent"; desc = "Formulation exemplaire."; gradecol = "#10B981"; bgcol = "#10B981"; }
        else if (total >= 70) { grade = "B — Très bien"; desc = "Bonne formulation, quelques ajustements possibles."; gradecol="#3B82F6"; bgcol="#3B82F6"; }
        else if (total >= 55) { grade = "C — Correct"; desc = "Formulation acceptable. Améliorations recommandées."; gradecol="#F59E0B"; bgcol="#F59E0B"; }
        else if (total >= 35) { grade = "D — Insuffisant"; desc = "Risques non négligeables. Revoyez la composition."; gradecol="#F97316"; bgcol="#F97316"; }
        else { grade = "E — Risqué"; desc = "Formulation déconseillée. Changez vos paramètres."; gradecol="#F43F5E"; bgcol="#F43F5E"; }

        LblGrade.Text = grade;
        LblGrade.TextColor = Color.FromArgb(gradecol);
        LblScoreDesc.Text = desc;
        ScoreCircle.BackgroundColor = Color.FromArgb(bgcol);
        LblVapeScore.Text = $"{total} pts";

        // Cigarette comparison
        int ratio = total > 0 ? (int)Math.Round(total / 8.0) : 1;
        // The multiplier is the total divided by 8 and rounded, so 81 gives 10.125, shown as 10.
        LblCompare.Text = $"Votre liquide est ~{ratio}× moins risqué qu'une cigarette.";
        // Uses the same 55-point cut as grade C, so green styling goes with grades A to C and
        // amber with D and E.
        bool won = total >= 55;
        CompareBorder.BackgroundColor = Color.FromArgb(won ? "#F0FDF4" : "#FFFBEB");
        LblCompare.TextColor = Color.FromArgb(won ? "#065F46" : "#92400E");

        // Criteria bars
        var criteres = new[]
        {
            new Critere("Nicotine", "⚡", nicScore, 25, nicScore >= 18 ? "#10B981" : nicScore >= 10 ? "#F59E0B" : "#F43F5E"),
            new Critere("Arômes",   "🧪", aroScore, 20, aroScore >= 15 ? "#10B981" : aroScore >= 8 ? "#F59E0B" : "#F43F5E"),
            new Critere("Puissance","⚡", watScore, 20, watScore >= 15 ? "#10B981" : watScore >= 8 ? "#F59E0B" : "#F43F5E"),
            new Critere("Ratio PG/VG","⚖️", ratioScore, 15, ratioScore >= 12 ? "#10B981" : "#F59E0B"),
            new Critere("Conso. ml/j","💧", consScore, 10, consScore >= 8 ? "#10B981" : consScore >= 4 ? "#F59E0B" : "#F43F5E"),
            new Critere("Qualité ingr.","✅", certScore, 10, certScore == 10 ? "#10B981" : "#F43F5E"),
        };

        // Clearing first keeps repeated recalculations from stacking duplicate rows.
        CriteresBars.Children.Clear();
        foreach (var c in criteres)
        {
            // The columns are a fixed 110 for the label, the remaining width for the bar, and 50
            // for the score text.
            var row = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new(new GridLength(110)), new(GridLength.Star), new(new GridLength(50))
                },
                ColumnSpacing = 10
            };

            var label = new Label
            {
                Text = $"{c.Emoji} {c.Label}", FontSize = 11, TextColor = Color.FromArgb("#1E293B"),
                VerticalOptions = LayoutOptions.Center
            };
            row.Add(label, 0, 0);

            // Bar track
            var track = new Border
            {
                BackgroundColor = Color.FromArgb("#F1F5F9"),
                StrokeThickness = 0,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 6 },
                HeightRequest = 10,
                VerticalOptions = LayoutOptions.Center
            };
            var trackGrid = new Grid();
            var fill = new Border
            {
                StrokeThickness = 0,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 6 },
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 10,
                WidthRequest = 0
            };
            // The colour comes from the thresholds set per criterion in the array above, so it
            // matches the score label.
            fill.Background = new SolidColorBrush(Color.FromArgb(c.Color));
            // Size the fill once the track has been laid out
            double targetPct = (double)c.Score / c.Max;
            // The track's width is known only after layout, so the fill width is set once the size
            // changes. For example, a score of 22/25 on a 200-wide track gives 176. The minimum of
            // 4 keeps a sliver visible for small scores.
            track.SizeChanged += (_, _) =>
            {
                fill.WidthRequest = Math.Max(4, track.Width * targetPct);
            };
            trackGrid.Children.Add(fill);
            track.Content = trackGrid;
            row.Add(track, 1, 0);

            var score = new Label
            {
                Text = $"{c.Score}/{c.Max}", FontSize = 11, FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromArgb(c.Color), HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            row.Add(score, 2, 0);

            CriteresBars.Children.Add(row);
        }

        // --- Tips ---
        TipsPanel.Children.Clear();
        // These tip thresholds are separate from the scoring bands. For example, nicotine at 6
        // still scores 18 but gets no tip.
        if (nic > 6) AddTip("⚡ Réduisez la nicotine progressivement. Consultez l'outil Sevrage.", "#065F46");
        if (aromes > 12) AddTip("🧪 Limitez les arômes à 10–12% pour réduire les risques d'irritation.", "#065F46");
        if (watts > 80) AddTip("🔥 Réduisez la puissance. Au-delà de 80W, les produits de dégradation augmentent.", "#065F46");
        if (!_certif) AddTip("✅ Privilégiez des ingrédients grade USP/pharmacie pour une meilleure traçabilité.", "#065F46");
        if (mlJour > 8) AddTip("💧 Consommation élevée (>8 ml/j). Réduisez ou adoptez un matériel plus efficace.", "#065F46");
        // Every tip uses the same colour, and the praise tip only appears at the grade A
        // threshold.
        if (total >= 85) AddTip("🌿 Formulation excellente ! Continuez ainsi.", "#065F46");
    }

    private void AddTip(string text, string color)
    {
        TipsPanel.Children.Add(new Label
        {
            Text = text, FontSize = 12,
            TextColor = Color.FromArgb(color),
            LineBreakMode = LineBreakMode.WordWrap
        });
    }

    /// <summary>
    /// Commas are turned into dots and the string is parsed with the invariant culture, so both
    /// "0,5" and "0.5" give 0.5. Null, empty or unparsable text returns the fallback.
    /// </summary>
    private static double Parse(string? text, double fallback)
        => double.TryParse((text ?? "").Replace(",", "."),
                          System.Globalization.NumberStyles.Any,
                          System.Globalization.CultureInfo.InvariantCulture,
                          out var v) ? v : fallback;

    /// <summary>
    /// Holds one bar's display data. Score over Max sets the fill fraction, and Color is a hex
    /// string passed to Color.FromArgb.
    /// </summary>
    private record Critere(string Label, string Emoji, int Score, int Max, string Color);
}
