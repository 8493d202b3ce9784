/*
 * Drives a coil-building calculator. Tap handlers for tab, wire material, configuration and coil
 * type each store the choice in a string field, restyle their button group and call
 * RecalculateAll, as do the slider and text-entry handlers. RecalculateAll parses the shared wire
 * diameter, inner diameter and voltage. It derives resistance per metre and the length of one
 * turn, and passes them only to the active tab's calculator. Each calculator reads its own
 * entries, applies the single/dual/series rule through ApplyConfig, and writes labels, with helper
 * methods turning current and resistance into warnings and colors.
 */
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Maui.Graphics;

namespace MyDIY;

public partial class CoilCalculatorPage : ContentPage
{
    public CoilCalculatorPage()
    {
        InitializeComponent();
    }

    // ══════════════════════════════════════════════════════════════════════
    // Navigation
    // ══════════════════════════════════════════════════════════════════════

    private async void OnBackClicked(object sender, TappedEventArgs e)
    {
        // ".." pops back one level in the Shell navigation stack.
        await Shell.Current.GoToAsync("..");
    }

    // ══════════════════════════════════════════════════════════════════════
    // Tab Switching
    // ══════════════════════════════════════════════════════════════════════

    private string _activeTab = "Ohm";

    /// <summary>
    /// The tab name decides which calculator RecalculateAll runs, so these four strings must match
    /// the cases in its switch.
    /// </summary>
    private void OnTabOhm(object s, TappedEventArgs e) => SwitchTab("Ohm");
    private void OnTabWraps(object s, TappedEventArgs e) => SwitchTab("Wraps");
    private void OnTabWire(object s, TappedEventArgs e) => SwitchTab("Wire");
    private void OnTabSurface(object s, TappedEventArgs e) => SwitchTab("Surface");

    private void SwitchTab(string tab)
    {
        _activeTab = tab;

        // Reset tab styles
        var tabs = new[] { TabOhm, TabWraps, TabWire, TabSurface };
        // Every tab is first reset to the inactive look so that exactly one stays highlighted once
        // the chosen one is restyled below.
        foreach (var tabBorder in tabs)
        {
            tabBorder.BackgroundColor = Colors.Transparent;
            tabBorder.Shadow = null;
            if (tabBorder.Content is Label lbl)
                lbl.TextColor = Color.FromArgb("#64748B");
        }

        // Activate selected tab
        Border activeBorder = tab switch
        {
            "Wraps" => TabWraps,
            "Wire" => TabWire,
            "Surface" => TabSurface,
            _ => TabOhm
        };

        activeBorder.BackgroundColor = AccentCoil;
        activeBorder.Shadow = new Shadow
        {
            Brush = AccentCoil,
            Offset = new Point(0, 2),
            Radius = 6,
            Opacity = 0.3f
        };

        if (activeBorder.Content is Label activeLabel)
            activeLabel.TextColor = Colors.White;

        // Show/hide panels
        PanelOhm.IsVisible = tab == "Ohm";
        PanelWraps.IsVisible = tab == "Wraps";
        PanelWire.IsVisible = tab == "Wire";
        PanelSurface.IsVisible = tab == "Surface";

        // Recomputing on a switch is needed because RecalculateAll refreshes only the active tab's
        // panel, so the newly shown panel would otherwise keep old values.
        RecalculateAll();
    }

    // ══════════════════════════════════════════════════════════════════════
    // Material Selection
    // ══════════════════════════════════════════════════════════════════════

    private string _material = "Kanthal A1";

    /// <summary>
    /// Each material name is also the lookup key into Resistivity; a name missing from that table
    /// would fall back to the 1.45e-6 value in RecalculateAll.
    /// </summary>
    private void OnMatKanthal(object s, TappedEventArgs e) => SetMaterial("Kanthal A1", BtnKanthal);
    private void OnMatNi80(object s, TappedEventArgs e) => SetMaterial("Ni80", BtnNi80);
    private void OnMatSS316L(object s, TappedEventArgs e) => SetMaterial("SS316L", BtnSS316L);
    private void OnMatNichrome(object s, TappedEventArgs e) => SetMaterial("Nichrome", BtnNichrome);
    private void OnMatTitanium(object s, TappedEventArgs e) => SetMaterial("Titanium", BtnTitanium);

    private void SetMaterial(string mat, Border activeBtn)
    {
        _material = mat;

        // Same reset-then-highlight pattern as the tabs: all five buttons get the outlined look
        // before the chosen one is filled.
        var allBtns = new[] { BtnKanthal, BtnNi80, BtnSS316L, BtnNichrome, BtnTitanium };
        foreach (var btn in allBtns)
        {
            btn.BackgroundColor = Colors.White;
            btn.Stroke = Color.FromArgb("#E2E8F0");
            btn.StrokeThickness = 1;
            if (btn.Content is Label lbl) lbl.TextColor = Color.FromArgb("#64748B");
        }

        activeBtn.BackgroundColor = AccentCoil;
        activeBtn.StrokeThickness = 0;
        if (activeBtn.Content is Label activeLbl) activeLbl.TextColor = Colors.White;

        RecalculateAll();
    }

    // ══════════════════════════════════════════════════════════════════════
    // Config Selection (Single/Dual/Serie/Mesh)
    // ══════════════════════════════════════════════════════════════════════

    private string _config = "Single";

    /// <summary>
    /// Mesh has no case in ApplyConfig or in the wraps and wire calculators, so it computes exactly
    /// like Single.
    /// </summary>
    private void OnConfigSingle(object s, TappedEventArgs e) => SetConfig("Single", BtnSingle);
    private void OnConfigDual(object s, TappedEventArgs e) => SetConfig("Dual", BtnDual);
    private void OnConfigSerie(object s, TappedEventArgs e) => SetConfig("Serie", BtnSerie);
    private void OnConfigMesh(object s, TappedEventArgs e) => SetConfig("Mesh", BtnMesh);

    private void SetConfig(string config, Border activeBtn)
    {
        _config = config;

        var allBtns = new[] { BtnSingle, BtnDual, BtnSerie, BtnMesh };
        foreach (var btn in allBtns)
        {
            btn.BackgroundColor = Colors.White;
            btn.Stroke = Color.FromArgb("#E2E8F0");
            btn.StrokeThickness = 1;
            if (btn.Content is Label lbl) lbl.TextColor = Color.FromArgb("#64748B");
        }

        activeBtn.BackgroundColor = AccentCoil;
        activeBtn.StrokeThickness = 0;
        if (activeBtn.Content is Label activeLbl) activeLbl.TextColor = Colors.White;

        // Afficher l'info sur la config
        bool showInfo = config == "Dual" || config == "Serie";
        // Only Dual and Serie show an explanation; for Single and Mesh the border is hidden and
        // its labels keep their last text.
        ConfigInfoBorder.IsVisible = showInfo;
        if (showInfo)
        {
            if (config == "Dual")
            {
                LblConfigInfo.Text = "⚡ Dual Coil (Parallèle)";
                LblConfigDetail.Text = "Résistance totale = R_coil ÷ 2 | Courant doublé | Nécessite une batterie haute décharge";
            }
            else
            {
                LblConfigInfo.Text = "⚡ Série";
                LblConfigDetail.Text = "Résistance totale = R_coil × 2 | Tension doublée | Idéal pour méchanical mod double série";
            }
        }

        RecalculateAll();
    }

    // ══════════════════════════════════════════════════════════════════════
    // Exotique Coil Type
    // ══════════════════════════════════════════════════════════════════════

    private string _coilType = "Standard";

    /// <summary>
    /// The type names double as keys into ExotiqueInfo and ExotiqueMultiplier.
    /// </summary>
    private void OnTypeStandard(object s, TappedEventArgs e) => SetCoilType("Standard", BtnStandard);
    private void OnTypeClapton(object s, TappedEventArgs e) => SetCoilType("Clapton", BtnClapton);
    private void OnTypeTiger(object s, TappedEventArgs e) => SetCoilType("Tiger", BtnTiger);
    private void OnTypeFused(object s, TappedEventArgs e) => SetCoilType("Fused Clapton", BtnFused);
    private void OnTypeAlien(object s, TappedEventArgs e) => SetCoilType("Alien", BtnAlien);

    private void SetCoilType(string type, Border activeBtn)
    {
        _coilType = type;

        var allBtns = new[] { BtnStandard, BtnClapton, BtnTiger, BtnFused, BtnAlien };
        foreach (var btn in allBtns)
        {
            btn.BackgroundColor = Colors.White;
            btn.Stroke = Color.FromArgb("#E2E8F0");
            btn.StrokeThickness = 1;
            if (btn.Content is Label lbl) lbl.TextColor = Color.FromArgb("#64748B");
        }

        activeBtn.BackgroundColor = AccentCoil;
        activeBtn.StrokeThickness = 0;
        if (activeBtn.Content is Label activeLbl) activeLbl.TextColor = Colors.White;

        // Afficher l'info exotique
        var info = ExotiqueInfo.GetValueOrDefault(type, "");
        // The info border is shown only when the looked-up text is non-empty; a missing key yields
        // "" and hides it.
        ExotiqueInfoBorder.IsVisible = !string.IsNullOrEmpty(info);
        if (!string.IsNullOrEmpty(info))
        {
            LblExotiqueInfo.Text = info;
        }

        RecalculateAll();
    }

    // ══════════════════════════════════════════════════════════════════════
    // Slider & Input Events
    // ══════════════════════════════════════════════════════════════════════

    private void OnSliderOhmChanged(object sender, ValueChangedEventArgs e)
    {
        // The slider value is rounded to two decimals before it is shown and mirrored into the
        // target entry.
        var val = Math.Round(e.NewValue, 2);
        LblSliderOhm.Text = $"{val:F2} Ω";
        // Written with the invariant culture, so it uses a dot separator that the parsing in
        // CalcWraps reads back on any device locale.
        EntryTargetOhm.Text = val.ToString("F2", CultureInfo.InvariantCulture);
        RecalculateAll();
    }

    private void OnInputChanged(object sender, TextChangedEventArgs e)
    {
        // All text entries share this handler; every keystroke recomputes the active tab, and
        // empty or unparsable text falls back to each calculator's defaults.
        RecalculateAll();
    }

    // ══════════════════════════════════════════════════════════════════════
    // Core Calculation Engine
    // ══════════════════════════════════════════════════════════════════════

    /// <summary>
    /// Recalcule tous les résultats en fonction de l'onglet actif.
    /// </summary>
    private void RecalculateAll()
    {
        // ── Parse input values ───────────────────────────────────────
        double.TryParse(EntryWireDiameter.Text?.Replace(",", "."), CultureInfo.InvariantCulture, out double wireDia);
        // Commas become dots and the invariant culture is used, so both decimal separators are
        // accepted; a failed parse leaves 0, which the checks below replace.
        double.TryParse(EntryInnerDiameter.Text?.Replace(",", "."), CultureInfo.InvariantCulture, out double innerDia);
        double.TryParse(EntryVoltage.Text?.Replace(",", "."), CultureInfo.InvariantCulture, out double voltage);

        // Valeurs par défaut
        if (wireDia <= 0) wireDia = 0.4;
        // Non-positive values become 0.4 mm wire, a 3.0 mm inner diameter and 3.7 V, which also
        // keeps the area and power divisions away from zero.
        if (innerDia <= 0) innerDia = 3.0;
        if (voltage <= 0) voltage = 3.7;

        // Résistivité du matériau
        double rho = Resistivity.GetValueOrDefault(_material, 1.45e-6);

        // Surface du fil
        double wireRadius = wireDia / 1000.0 / 2;
        // Diameters are in millimetres and divided by 1000 into metres, so ohmsPerMeter is in Ω/m,
        // and wrapLen is one turn along the wire's centre (inner diameter plus one wire diameter),
        // in metres. For 0.4 mm Kanthal A1 on 3 mm: area ≈ 1.257e-7 m², ≈ 11.54 Ω/m, wrapLen ≈
        // 0.01068 m.
        double wireArea = Math.PI * wireRadius * wireRadius;

        // Résistance linéique (Ω/m)
        double ohmsPerMeter = rho / wireArea;

        // Longueur d'une spire (convertie en mètres)
        double wrapLen = Math.PI * ((innerDia + wireDia) / 1000.0);

        // Mettre à jour l'equivalent AWG pour tous les onglets
        UpdateAwgLabel(wireDia);
        UpdateRhoPerMeter(ohmsPerMeter);

        // Only the active tab is computed; the hidden panels keep their last values until
        // SwitchTab opens them.
        switch (_activeTab)
        {
            case "Ohm":
                CalcOhm(wrapLen, ohmsPerMeter, voltage);
                break;
            case "Wraps":
                CalcWraps(wrapLen, ohmsPerMeter, voltage);
                break;
            case "Wire":
                CalcWireLength(wrapLen, ohmsPerMeter);
                break;
            case "Surface":
                CalcSurface(wireDia, innerDia, voltage);
                break;
        }
    }

    // ── Ω from Wraps ─────────────────────────────────────────────────
    private void CalcOhm(double wrapLen, double ohmsPerMeter, double voltage)
    {
        // Nombre de spires
        double.TryParse(EntryWrapsOhm.Text, out double wraps);
        // A failed or non-positive wrap count becomes 7.
        if (wraps <= 0) wraps = 7;

        // Entered resistance ou résistance par wrap
        double coilOhm;
        // A positive measured resistance overrides the computed one; either way it is one coil's
        // value, taken before ApplyConfig.
        if (double.TryParse(EntryKnownOhm.Text?.Replace(",", "."), CultureInfo.InvariantCulture, out double known) && known > 0)
        {
            coilOhm = known;
        }
        else
        {
            // Example: 7 × 0.01068 m × 11.54 Ω/m ≈ 0.863 Ω for 0.4 mm Kanthal A1 on a 3 mm rod.
            coilOhm = wraps * wrapLen * ohmsPerMeter;
        }

        double totalOhm = ApplyConfig(coilOhm);
        // Power and current follow Ohm's law at the given voltage: 3.7 V across 0.863 Ω gives
        // about 15.9 W and 4.29 A. Dual halves the resistance to 0.432 Ω and doubles both figures.
        double watts = (voltage * voltage) / totalOhm;
        double amps = voltage / totalOhm;

        LblResistance.Text = $"{totalOhm:F3}";
        LblWatts.Text = $"{watts:F0}";
        LblAmpere.Text = $"{amps:F1}";
        // The suggested range spans 85 % to 120 % of the computed power, so 15.9 W shows as 13-19.
        LblWattRange.Text = $"{watts * 0.85:F0}-{watts * 1.20:F0}";

        UpdateSafetyBar(amps);
        UpdateResistanceColor(totalOhm);
    }

    // ── Wraps needed for target Ω ────────────────────────────────────
    private void CalcWraps(double wrapLen, double ohmsPerMeter, double voltage)
    {
        double.TryParse(EntryTargetOhm.Text?.Replace(",", "."), CultureInfo.InvariantCulture, out double target);
        if (target <= 0) target = 0.3;

        // Cible effective du coil unique (avant config)
        double effectiveTarget = target;
        // The target is for the whole build, so it is turned into one coil's resistance, the
        // inverse of ApplyConfig: Dual needs each coil at twice the target, Serie at half.
        if (_config == "Dual") effectiveTarget = target * 2; // parallèle: R_total = R_coil/2
        else if (_config == "Serie") effectiveTarget = target / 2;

        double ohmPerWrap = wrapLen * ohmsPerMeter;
        // Rounds to the nearest whole turn. With 0.1233 Ω per wrap, a 0.3 Ω Single target gives
        // 2.43 → 2 wraps; as Dual, 0.6 / 0.1233 ≈ 4.87 → 5.
        int wrapsNeeded = (int)Math.Round(effectiveTarget / ohmPerWrap);
        // At least one wrap is kept so actualOhm stays positive and the power division below stays
        // finite.
        if (wrapsNeeded < 1) wrapsNeeded = 1;

        // Calcul inverse pour affichage
        double actualOhm = ApplyConfig(wrapsNeeded * wrapLen * ohmsPerMeter);
        // Resistance is recomputed from the rounded count, so it differs from the target: 2 wraps
        // give 0.247 Ω, and 5 Dual wraps give 0.308 Ω.
        double watts = (voltage * voltage) / actualOhm;

        LblWrapsResult.Text = wrapsNeeded.ToString();
        LblOhmFromWraps.Text = $"{actualOhm:F3}";
        LblWattsFromWraps.Text = $"{watts:F0}";
        // The slider mirrors the target but is clamped to 0.1–3.0, so a target outside that range
        // only pins it to an end.
        SliderTargetOhm.Value = Math.Clamp(target, 0.1, 3.0);
    }

    // ── Fil needed for target Ω ──────────────────────────────────────
    private void CalcWireLength(double wrapLen, double ohmsPerMeter)
    {
        double.TryParse(EntryTargetOhmWire.Text?.Replace(",", "."), CultureInfo.InvariantCulture, out double targetOhm);
        double.TryParse(EntryWrapsWire.Text, out double wraps);
        // Non-positive or unparsable inputs fall back to 0.3 Ω and 7 wraps.
        if (targetOhm <= 0) targetOhm = 0.3;
        if (wraps <= 0) wraps = 7;

        // Longueur de fil d'un coil pour la cible : R = ρ·L/A → L = R_coil / (Ω/m), + paddings
        double coilOhm = _config == "Dual" ? targetOhm * 2 : _config == "Serie" ? targetOhm / 2 : targetOhm;
        // Length follows from R = ρ·L/A as one coil's resistance divided by Ω per metre: 0.3 Ω of
        // 0.4 mm Kanthal A1 needs 0.3 / 11.54 ≈ 0.026 m.
        double wireLengthMeters = coilOhm / ohmsPerMeter;
        double wireLengthMm = wireLengthMeters * 1000;

        // Ajout des montants (chicken lips / paddings)
        double padding = 10; // mm
        int configMultiplier = _config == "Dual" || _config == "Serie" ? 2 : 1;
        // The 10 mm allowance is added per coil, and Dual and Serie use two coils. Dual at 0.3 Ω
        // needs 52 + 10 = 62 mm per coil and 124 mm in total.
        double totalWire = (wireLengthMm + padding) * configMultiplier;

        LblWireLength.Text = $"{totalWire:F0}";
        LblWireLengthPerCoil.Text = $"{(wireLengthMm + padding):F0}";
        LblRhoPerMeter.Text = $"{ohmsPerMeter:F2}";
    }

    // ── Surface area & exotique ──────────────────────────────────────
    private void CalcSurface(double wireDia, double innerDia, double voltage)
    {
        // Spacing has no default, so an empty or invalid entry leaves 0 (touching turns). The coil
        // length is then wraps × wire diameter, e.g. 7 × 0.4 = 2.8 mm.
        double.TryParse(EntryWrapsSurface.Text, out double wraps);
        double.TryParse(EntrySpacing.Text?.Replace(",", "."), CultureInfo.InvariantCulture, out double spacing);

        if (wraps <= 0) wraps = 7;

        // Spacing entre spires (pitch)
        double pitch = wireDia + spacing;

        // Longueur axiale de la bobine (hauteur du coil)
        double coilLength = wraps * pitch;

        // Surface latérale du fil (cylindrique) = π × d_fil × L_fil, L_fil = wraps × π × (Ø_int + d_fil)
        double lateralSurface = Math.PI * wireDia * (wraps * Math.PI * (innerDia + wireDia));

        // Multiplicateur exotique
        if (!ExotiqueMultiplier.TryGetValue(_coilType, out double exoticMult))
            exoticMult = 1.0;

        // Surface effective = surface latérale × multiplicateur exotique
        double effectiveSurface = lateralSurface * exoticMult;

        // Calcul Ω
        double wireRadius = wireDia / 1000.0 / 2;
        // Resistance is recomputed here with the same Kanthal A1 fallback as RecalculateAll; the
        // coil-type factor does not enter it.
        double wireArea = Math.PI * wireRadius * wireRadius;
        double baseOhmsPerM = (Resistivity.TryGetValue(_material, out var r) ? r : 1.45e-6) / wireArea;

        // Longueur d'une spire (en mètres)
        double wrapLen = Math.PI * ((innerDia + wireDia) / 1000.0);
        double calculatedOhm = ApplyConfig(wraps * wrapLen * baseOhmsPerM);

        // A zero resistance would make the power division infinite, so watts is reported as 0
        // instead.
        double watts = calculatedOhm > 0 ? (voltage * voltage) / calculatedOhm : 0;

        // Diameters stay in millimetres here, so the surface is in mm². 7 wraps of 0.4 mm on 3 mm
        // give π × 0.4 × 7 × π × 3.4 ≈ 94, and a Clapton (×2.2) gives ≈ 207.
        LblSurface.Text = $"{effectiveSurface:F0}";
        LblActiveLength.Text = $"{coilLength:F1}";

        // Vape Profile recommandation
        UpdateVapeProfile(calculatedOhm);
        UpdateEliquidReco(calculatedOhm, watts);

        // Update profile bar
        double profile = Math.Clamp(1.0 - (calculatedOhm / 3.0), 0, 1);
        // Lower resistance widens the bar on a 300-unit scale: 0.863 Ω gives (1 − 0.288) × 300 ≈
        // 214, and anything at or above 3 Ω gives 0.
        ProfileBar.WidthRequest = profile * 300;
    }

    // ── Apply dual/serie config multiplier ───────────────────────────
    private double ApplyConfig(double singleCoilOhm)
    {
        // Dual treats two equal coils in parallel (R/2) and Serie treats two in series (2R);
        // Single, Mesh and any other value return the one-coil resistance unchanged.
        return _config switch
        {
            "Dual" => singleCoilOhm / 2.0,  // parallèle
            "Serie" => singleCoilOhm * 2.0, // série
            _ => singleCoilOhm              // Single
        };
    }

    // ── Safety Bar ───────────────────────────────────────────────────
    private void UpdateSafetyBar(double amperes)
    {
        // Assume Limit = 20 CDR normal, barre proportionnelle
        // La barre va de 0 à 400px représentant 0-20A
        double limit = 20.0;
        // The width scales linearly to 400 at 20 A and stays at 400 above that, e.g. 4.29 A →
        // 0.214 × 400 ≈ 86.
        double barWidth = Math.Min(amperes / limit, 1.0) * 400;
        SafetyBar.WidthRequest = barWidth;

        // Thresholds are checked from the highest down: above 30 A is flagged dangerous, above 20
        // A up to 30 A is the limit zone, and 20 A or less is within limits.
        if (amperes > 30)
        {
            SafetyBar.BackgroundColor = AccentRed;
            LblSafetyStatus.Text = "🚨 DANGEREUX";
            LblSafetyStatus.TextColor = AccentRed;
            LblBatteryInfo.Text = $"⚠ {amperes:F1}A dépasse la limite sûre ! Vérifiez votre CDR batterie.";
        }
        else if (amperes > 20)
        {
            SafetyBar.BackgroundColor = AccentWarm;
            LblSafetyStatus.Text = "⚠ Limite";
            LblSafetyStatus.TextColor = AccentWarm;
            LblBatteryInfo.Text = $"{amperes:F1}A — Utilisez une batterie ≥ 30A CDR";
        }
        else
        {
            SafetyBar.BackgroundColor = AccentGreen;
            LblSafetyStatus.Text = "✓ Sûr";
            LblSafetyStatus.TextColor = AccentGreen;
            LblBatteryInfo.Text = $"{amperes:F1}A — Dans les limites sûres (CDR 20A recommandé)";
        }
    }

    // ── Resistance Color ─────────────────────────────────────────────
    private void UpdateResistanceColor(double resistance)
    {
        // Below 0.2 Ω is red, from 0.2 up to 0.5 Ω is warm, and 0.5 Ω or more is green, so 0.863 Ω
        // shows green.
        LblResistance.TextColor = resistance < 0.2 ? AccentRed : resistance < 0.5 ? AccentWarm : AccentGreen;
    }
}
