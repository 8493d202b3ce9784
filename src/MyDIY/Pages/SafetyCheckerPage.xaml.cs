/*
 * Vape build safety calculator page. Each selection handler stores its choice in _modType or
 * _battCount, restyles its button group and calls RecalcAll, as does OnInputChanged on text edits.
 * RecalcAll parses five entries, replaces missing or non-positive values with defaults, and
 * derives coil voltage, current, real wattage, minimum and optimal resistance and an estimated
 * battery life. It then writes labels, three badges, a global verdict, an alert list and tips.
 * Nothing is cached: each recalculation rebuilds all output from the current entries and the two
 * fields.
 */
using System.Globalization;
using Microsoft.Maui.Controls.Shapes;

namespace MyDIY;

public partial class SafetyCheckerPage : ContentPage
{
    // Couleurs
    static readonly Color Green  = Color.FromArgb("#10B981");
    static readonly Color Yellow = Color.FromArgb("#F59E0B");
    static readonly Color Red    = Color.FromArgb("#F43F5E");
    static readonly Color Blue   = Color.FromArgb("#3B82F6");

    /// <summary>
    /// Compared by exact string ("Regulated", "Mecha", "Serie") in RecalcAll, BuildAlerts and
    /// BuildTips, so these spellings must match SetModType's callers.
    /// </summary>
    string _modType = "Regulated";
    /// <summary>
    /// Ranges from 1 to 3 through SetBattCount; counted as cells in parallel except in Serie mode.
    /// </summary>
    int    _battCount = 1;

    public SafetyCheckerPage()
    {
        InitializeComponent();
    }

    // ============================================================
    // NAVIGATION
    // ============================================================
    async void OnBackClicked(object s, TappedEventArgs e)
        => await Shell.Current.GoToAsync("..");

    // ============================================================
    // MOD TYPE
    // ============================================================
    void OnModRegulated(object s, TappedEventArgs e) => SetModType("Regulated", BtnRegulated);
    void OnModMecha(object s, TappedEventArgs e)     => SetModType("Mecha",     BtnMecha);
    void OnModSerie(object s, TappedEventArgs e)     => SetModType("Serie",     BtnSerie);

    /// <summary>
    /// Stores the type, greys out all three buttons, then highlights only the tapped one, so
    /// exactly one looks selected. Recalculates last so every output follows the new type.
    /// </summary>
    void SetModType(string type, Border active)
    {
        _modType = type;

        // Reset tous les boutons
        foreach (var b in new[] { BtnRegulated, BtnMecha, BtnSerie })
        {
            b.BackgroundColor = Colors.White;
            b.StrokeThickness = 1;
            if (b.Content is Label l) l.TextColor = Color.FromArgb("#64748B");
        }

        // Activer le bon
        active.BackgroundColor = Blue;
        active.StrokeThickness = 0;
        if (active.Content is Label al) al.TextColor = Colors.White;

        // Sur méca → tension forcée à 4.2
        EntryModVoltage.IsEnabled = type == "Regulated";
        if (type == "Mecha") EntryModVoltage.Text = "4.2";
        if (type == "Serie") EntryModVoltage.Text = "8.4";

        RecalcAll();
    }

    // ============================================================
    // BATTERIES PRÉSETS
    // ============================================================
    void OnBattSonyVTC5A(object s, TappedEventArgs e) { EntryBatteryCDR.Text = "25"; RecalcAll(); }
    void OnBattSamsung25R(object s, TappedEventArgs e){ EntryBatteryCDR.Text = "20"; RecalcAll(); }
    void OnBattLGHG2(object s, TappedEventArgs e)     { EntryBatteryCDR.Text = "20"; RecalcAll(); }
    void OnBattMolicel(object s, TappedEventArgs e)   { EntryBatteryCDR.Text = "35"; RecalcAll(); }

    // ============================================================
    // NOMBRE DE BATTERIES
    // ============================================================
    void OnBatt1(object s, TappedEventArgs e) => SetBattCount(1, Btn1Batt);
    void OnBatt2(object s, TappedEventArgs e) => SetBattCount(2, Btn2Batt);
    void OnBatt3(object s, TappedEventArgs e) => SetBattCount(3, Btn3Batt);

    /// <summary>
    /// Same pattern as SetModType: set the field, reset all three buttons, highlight the active
    /// one, then recalculate.
    /// </summary>
    void SetBattCount(int n, Border active)
    {
        _battCount = n;
        foreach (var b in new[] { Btn1Batt, Btn2Batt, Btn3Batt })
        {
            b.BackgroundColor = Colors.Transparent;
            if (b.Content is Label l) l.TextColor = Color.FromArgb("#64748B");
        }
        active.BackgroundColor = Blue;
        if (active.Content is Label al) al.TextColor = Colors.White;
        RecalcAll();
    }

    // ============================================================
    // RECALCUL EN TEMPS RÉEL
    // ============================================================
    void OnInputChanged(object s, TextChangedEventArgs e) => RecalcAll();

    /// <summary>
    /// A failed parse, including null or empty text, leaves the value at 0, which the default block
    /// below then replaces. Commas become dots so "0,3" parses as 0.3 under the invariant culture.
    /// </summary>
    void RecalcAll()
    {
        // Lire les entrées
        double.TryParse(EntryModVoltage.Text?.Replace(",","."), NumberStyles.Float, CultureInfo.InvariantCulture,  out double modVoltage);
        double.TryParse(EntryModWatts.Text?.Replace(",","."), NumberStyles.Float, CultureInfo.InvariantCulture,    out double modWatts);
        double.TryParse(EntryBatteryCDR.Text?.Replace(",","."), NumberStyles.Float, CultureInfo.InvariantCulture,  out double battCDR);
        double.TryParse(EntryBuildOhm.Text?.Replace(",","."), NumberStyles.Float, CultureInfo.InvariantCulture,    out double buildOhm);
        double.TryParse(EntryBuildWatts.Text?.Replace(",","."), NumberStyles.Float, CultureInfo.InvariantCulture,  out double buildWatts);

        // Valeurs par défaut sûres
        if (modVoltage <= 0) modVoltage = 4.2;
        if (modWatts   <= 0) modWatts   = 80;
        if (battCDR    <= 0) battCDR    = 20;
        if (buildOhm   <= 0) buildOhm   = 0.3;
        if (buildWatts <= 0) buildWatts = 60;

        // ---- Tension réelle sur la résistance ----
        // Régulé : V = √(P × R), bornée par la tension max du mod ; méca : tension batterie
        double voltage = _modType == "Regulated" ? Math.Min(modVoltage, Math.Sqrt(buildWatts * buildOhm)) : modVoltage;

        // ---- Courant total (batteries en //, en série chaque batterie porte tout le courant) ----
        int    enParallele = _modType == "Serie" ? 1 : _battCount;
        double totalCDR    = battCDR * enParallele;
        // Ohm's law on the coil: 4.2 V / 0.3 Ω = 14 A.
        double current     = voltage / buildOhm;

        // ---- Watts réels ----
        double actualWatts = (voltage * voltage) / buildOhm;

        // ---- Résistance minimum sûre ----
        double minOhm      = voltage / totalCDR;
        double optOhm      = voltage / (totalCDR * 0.8);
        double optOhmMax   = voltage / (totalCDR * 0.6);

        // ---- Autonomie batterie estimée ----
        // vape average = 2500mAh par batterie
        double capacity    = 2500 * enParallele; // en mAh
        double avgCurrent  = current * 0.5;      // utilisation estimée à 50%
        double battLifeMin = avgCurrent > 0
                             ? (capacity / 1000.0) / avgCurrent * 60
                             : 0;

        // ---- Statuts ----
        bool curWarn  = current > totalCDR * 0.8;
        bool curDanger= current > totalCDR;
        bool curOk    = !curWarn && !curDanger;

        bool wattsOk  = actualWatts <= modWatts;
        // OK needs a 10% margin above minOhm; between minOhm and 1.1 × minOhm is a warning, and
        // below minOhm is danger. With minOhm 0.21, OK starts at 0.231 Ω.
        bool ohmOk    = buildOhm    >= minOhm * 1.1;
        bool ohmWarn  = buildOhm    >= minOhm && !ohmOk;
        bool ohmDanger= !ohmOk      && !ohmWarn;

        // ---- UI courant ----
        LblCurrentDraw.Text   = $"{current:F1} A";
        LblVoltageDrop.Text   = $"{voltage:F2} V";
        LblActualWatts.Text   = $"{actualWatts:F0} W";
        LblMinOhm.Text        = $"{minOhm:F2} Ω";
        LblOptimalOhm.Text    = $"{optOhm:F2}-{optOhmMax:F2} Ω";
        // Past 120 minutes the time is shown in hours, so 180 min reads "~3h".
        LblBattLife.Text      = battLifeMin > 120
                                ? $"~{battLifeMin/60:F0}h"
                                : $"~{battLifeMin:F0} min";

        // ---- Badges ----
        SetBadge(BadgeCurrent,  LblCurrentStatus,
            curDanger ? "✗ DANGER" : curWarn ? "⚠ Limite" : "✓ OK",
            curDanger ? Red : curWarn ? Yellow : Green,
            curDanger ? "#FEE2E2" : curWarn ? "#FEF3C7" : "#D1FAE5");

        // Despite the name, this badge shows the resistance status (ohmDanger and ohmWarn), not a
        // voltage check.
        SetBadge(BadgeVoltage,  LblVoltageStatus,
            ohmDanger ? "✗ Trop bas" : ohmWarn ? "⚠ Attention" : "✓ OK",
            ohmDanger ? Red : ohmWarn ? Yellow : Green,
            ohmDanger ? "#FEE2E2" : ohmWarn ? "#FEF3C7" : "#D1FAE5");

        SetBadge(BadgeWatts,    LblWattsStatus,
            wattsOk ? "✓ OK" : "✗ Dépasse mod",
            wattsOk ? Green : Red,
            wattsOk ? "#D1FAE5" : "#FEE2E2");

        // ---- Résultat global ----
        bool safe = curOk && wattsOk && ohmOk;

        // Danger is tested before the general unsafe case so a red verdict is never downgraded to
        // yellow.
        if (curDanger || ohmDanger)
            SetGlobalResult("🚨", "Build DANGEREUX",
                "Ce build peut endommager votre batterie ou provoquer un incident thermique.",
                Red, "#FEF2F2");
        else if (!safe)
            SetGlobalResult("⚠", "Attention requise",
                "Certains paramètres sont à la limite. Vérifiez les alertes ci-dessous.",
                Yellow, "#FFFBEB");
        else
            SetGlobalResult("✓", "Build Compatible",
                "Votre configuration est sûre à utiliser.",
                Green, "#F0FDF4");

        // ---- Alertes détaillées ----
        BuildAlerts(current, totalCDR, actualWatts, modWatts, buildOhm, minOhm, voltage);

        // ---- Conseils ----
        BuildTips(current, totalCDR, buildOhm, minOhm);
    }

    /// <summary>
    /// Besides the texts and background, recolours the first child of the result grid when it is a
    /// Border, so this depends on that element's position in the layout.
    /// </summary>
    void SetGlobalResult(string icon, string status, string detail,
                         Color color, string bgHex)
    {
        LblGlobalIcon.Text   = icon;
        LblGlobalStatus.Text = status;
        LblGlobalStatus.TextColor = color;
        LblGlobalDetail.Text = detail;
        GlobalResultBorder.BackgroundColor = Color.FromArgb(bgHex);

        // Mettre à jour le cercle icône
        if (GlobalResultBorder.Content is Grid g && g.Children.Count > 0)
        {
            if (g.Children[0] is Border circle)
                circle.BackgroundColor = color;
        }
    }

    /// <summary>
    /// Text colour comes as a Color, but the badge background comes as a hex string parsed on each
    /// call.
    /// </summary>
    static void SetBadge(Border badge, Label lbl,
                         string text, Color textColor, string bgHex)
    {
        lbl.Text      = text;
        lbl.TextColor = textColor;
        badge.BackgroundColor = Color.FromArgb(bgHex);
    }

    // ============================================================
    // ALERTES DÉTAILLÉES
    // ============================================================
    void BuildAlerts(double current, double cdr, double watts,
                     double modWatts, double ohm, double minOhm, double voltage)
    {
        // Cleared first so alerts from earlier recalculations don't pile up.
        AlertsPanel.Children.Clear();

        var alerts = new List<(string icon, string msg, string bg, string fg)>();

        // Same thresholds as curDanger and curWarn in RecalcAll, so the alerts agree with the
        // current badge.
        if (current > cdr)
            alerts.Add(("🔴", $"Courant {current:F1}A dépasse la CDR ({cdr:F0}A) — risque de vent thermique !", "#FEE2E2", "#991B1B"));
        else if (current > cdr * 0.8)
            alerts.Add(("🟡", $"Courant {current:F1}A proche de la limite CDR ({cdr:F0}A).", "#FEF3C7", "#92400E"));

        // Mirrors ohmDanger (below minOhm) and ohmWarn (under 1.1 × minOhm).
        if (ohm < minOhm)
            alerts.Add(("🔴", $"Résistance {ohm:F2}Ω trop basse ! Minimum sûr : {minOhm:F2}Ω", "#FEE2E2", "#991B1B"));
        else if (ohm < minOhm * 1.1)
            alerts.Add(("🟡", $"Résistance {ohm:F2}Ω très proche du minimum sûr ({minOhm:F2}Ω).", "#FEF3C7", "#92400E"));

        if (watts > modWatts)
            alerts.Add(("🟠", $"Puissance réelle {watts:F0}W dépasse le max du mod ({modWatts:F0}W).", "#FFF7ED", "#9A3412"));

        // Always added in Mecha mode, so the "no alert" message below can never appear for a mecha
        // mod.
        if (_modType == "Mecha")
            alerts.Add(("ℹ️", "Mod méca : aucune protection électronique. Vérifiez votre CDR avec précision.", "#EFF6FF", "#1E40AF"));

        if (!alerts.Any())
            alerts.Add(("✅", "Aucune alerte — votre build est dans les paramètres sûrs.", "#F0FDF4", "#065F46"));

        // Each alert becomes a rounded, word-wrapped card, added in the order the checks ran.
        foreach (var (icon, msg, bg, fg) in alerts)
        {
            var b = new Border
            {
                BackgroundColor = Color.FromArgb(bg),
                StrokeThickness = 0,
                StrokeShape     = new RoundRectangle { CornerRadius = new CornerRadius(8) },
                Padding         = new Thickness(12, 8)
            };
            b.Content = new Label { Text = icon + "  " + msg, FontSize = 12,
                TextColor = Color.FromArgb(fg), LineBreakMode = LineBreakMode.WordWrap };
            AlertsPanel.Children.Add(b);
        }
    }

    // ============================================================
    // CONSEILS
    // ============================================================
    void BuildTips(double current, double cdr, double ohm, double minOhm)
    {
        // Tips are joined into a single label with newlines rather than built as separate views.
        var tips = new List<string>();

        if (_modType == "Mecha")
            tips.Add("• Sur un mod méca, le fusible et la qualité du wrap sont votre seule protection.");

        // This threshold (70% of CDR) is lower than the 80% warning, so the tip can appear while
        // the current badge still shows OK.
        if (current > cdr * 0.7)
            tips.Add("• Envisagez une batterie à CDR plus élevé (ex: Molicel P26A — 35A).");

        if (ohm < 0.2)
            tips.Add("• En sub-ohm extrême, privilégiez le TC (Temperature Control) pour éviter le dry-hit.");

        // These two general tips are always appended, so LblTips is never empty.
        tips.Add("• Toujours vérifier l'intégrité du wrapper batterie avant utilisation.");
        tips.Add("• Ne dépassez jamais 80% du CDR en usage continu.");

        LblTips.Text = string.Join("\n", tips);
    }
}
