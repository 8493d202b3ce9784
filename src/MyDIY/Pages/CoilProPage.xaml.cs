/*
 * Builds a MAUI page for designing a resistance-wire coil. It lets the user pick a wire material,
 * convert between SWG and AWG gauges, compute coil resistance and a temperature curve, and
 * estimate a wattage range. The selected material, coil type, wick and tab are kept in fields, and
 * each chip row is rebuilt from scratch whenever a selection changes. Each rebuild is followed by
 * the matching recalculation. RefreshCoil writes its resistance and surface into EntryResWatt and
 * EntrySurface, and RefreshWattage parses those same entries back, so the coil results feed the
 * wattage tab.
 */
using Microsoft.Maui.Controls.Shapes;

namespace MyDIY;

public partial class CoilProPage : ContentPage
{
    // ── Matériaux ─────────────────────────────────────────────────
    private string _materiau = "Kanthal A1";
    private string _typeCoil = "Single";
    private string _meche    = "Coton japonais";
    /// <summary>
    /// Index 0, 1 and 2 select TabMateriau, TabCoil and TabWattage in SwitchTab; it starts at 0.
    /// </summary>
    private int    _activeTab;

    // ── Constructor ───────────────────────────────────────────────
    public CoilProPage()
    {
        // InitializeComponent has to run first, because every Build method below reads named XAML
        // elements such as TabsPanel.
        InitializeComponent();
        BuildTabs();
        BuildMateriauxPanel();
        BuildTypeCoilPanel();
        BuildMechePanel();
        RefreshAll();
    }

    private async void OnBackClicked(object s, TappedEventArgs e) =>
        await Shell.Current.GoToAsync("..");

    // ── Tabs ──────────────────────────────────────────────────────
    private void BuildTabs()
    {
        // The row is cleared and rebuilt on every switch so that only the chip matching _activeTab
        // is drawn filled; skipping the clear would duplicate the chips.
        TabsPanel.Children.Clear();
        for (int i = 0; i < Tabs.Length; i++)
        {
            var (label, emoji, color) = Tabs[i];
            bool active = i == _activeTab;
            var border = new Border
            {
                BackgroundColor = active ? Color.FromArgb(color) : Colors.White,
                Stroke = active ? Color.FromArgb(color) : Color.FromArgb("#E2E8F0"),
                StrokeThickness = 1.5,
                StrokeShape = new RoundRectangle { CornerRadius = 20 },
                Padding = new Thickness(14,7)
            };
            border.Content = new Label
            {
                Text = $"{emoji} {label}",
                FontSize = 12,
                FontAttributes = active ? FontAttributes.Bold : FontAttributes.None,
                TextColor = active ? Colors.White : Color.FromArgb("#475569")
            };
            // The for loop's i is shared by every lambda, so without this copy each tap would call
            // SwitchTab(Tabs.Length).
            int cap = i;
            border.GestureRecognizers.Add(new TapGestureRecognizer
            { Command = new Command(() => SwitchTab(cap)) });
            TabsPanel.Children.Add(border);
        }
    }

    /// <summary>
    /// Only the coil and wattage tabs recompute on entry, so their values are current when shown;
    /// tab 0 only changes visibility.
    /// </summary>
    private void SwitchTab(int idx)
    {
        _activeTab = idx;
        BuildTabs();
        TabMateriau.IsVisible = idx == 0;
        TabCoil.IsVisible     = idx == 1;
        TabWattage.IsVisible  = idx == 2;
        if (idx == 1) RefreshCoil();
        if (idx == 2) RefreshWattage();
    }

    // ── Matériaux panel ───────────────────────────────────────────
    private void BuildMateriauxPanel()
    {
        MateriauxPanel.Children.Clear();
        foreach (var mat in Materiaux)
        {
            // Chips are matched to the selection by name, so the active one is drawn in the
            // material's own colour.
            bool active = mat.Nom == _materiau;
            var border = new Border
            {
                BackgroundColor = active ? Color.FromArgb(mat.Color) : Colors.White,
                Stroke = active ? Color.FromArgb(mat.Color) : Color.FromArgb("#E2E8F0"),
                StrokeThickness = 1.5,
                StrokeShape = new RoundRectangle { CornerRadius = 20 },
                Padding = new Thickness(12,6),
                Margin = new Thickness(0,0,6,6)
            };
            border.Content = new Label
            {
                Text = $"{mat.Emoji} {mat.Nom}",
                FontSize = 12,
                FontAttributes = active ? FontAttributes.Bold : FontAttributes.None,
                TextColor = active ? Colors.White : Color.FromArgb("#475569")
            };
            border.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    _materiau = mat.Nom;
                    BuildMateriauxPanel();
                    RefreshFicheMat();
                    RefreshAll();
                })
            });
            MateriauxPanel.Children.Add(border);
        }
        RefreshFicheMat();
    }

    private void RefreshFicheMat()
    {
        // First throws if _materiau matches no entry, so the initial "Kanthal A1" has to exist in
        // Materiaux.
        var mat = Materiaux.First(m => m.Nom == _materiau);
        LblMatNom.Text       = mat.Nom;
        LblMatResist.Text    = $"{mat.Resistivity:F3}";
        LblMatTCR.Text       = $"{mat.TCR:N0}";
        LblMatMode.Text      = mat.Mode;
        LblMatDesc.Text      = mat.Desc;
        LblModeTC.Text       = mat.Mode;
        // Materials with a TCR above 1000 get a green mode label; all others get indigo.
        LblModeTC.TextColor  = mat.TCR > 1000 ? Color.FromArgb("#10B981") : Color.FromArgb("#6366F1");
        // Two hex digits are appended as an alpha channel: a six-digit colour such as #AABBCC
        // becomes #AABBCC22, the same hue at alpha 0x22 (34/255).
        FicheMatBorder.BackgroundColor = Color.FromRgba($"{mat.Color}22");
    }

    // ── AWG/SWG convert ───────────────────────────────────────────
    private bool _swgEditing, _awgEditing;
    private void OnSWGChanged(object s, TextChangedEventArgs e)
    {
        // Setting EntryAWG.Text below raises OnAWGChanged, and that handler returns early on
        // _swgEditing. The paired flags stop the two converters from rewriting each other's field
        // in a loop.
        if (_awgEditing) return;
        _swgEditing = true;
        // Only known gauges update the display; unparseable or unlisted input leaves the previous
        // labels unchanged.
        if (int.TryParse(EntrySWG.Text, out int g) && SWGTable.TryGetValue(g, out double diam))
        {
            // Cross-section is π(d/2)²; for example, 0.405 mm gives π × 0.2025² ≈ 0.1288 mm².
            double section = Math.PI * Math.Pow(diam/2, 2);
            LblDiametre.Text = $"{diam:F3} mm";
            LblSection.Text  = $"{section:F4} mm²";
            // The nearest gauge is found by absolute diameter difference, and ties go to the entry
            // enumerated first.
            var closestAWG = AWGTable.OrderBy(kv => Math.Abs(kv.Value - diam)).First();
            EntryAWG.Text = closestAWG.Key.ToString();
        }
        _swgEditing = false;
    }

    private void OnAWGChanged(object s, TextChangedEventArgs e)
    {
        if (_swgEditing) return;
        _awgEditing = true;
        // Mirror of OnSWGChanged, guarded by _awgEditing in the other direction.
        if (int.TryParse(EntryAWG.Text, out int gauge) && AWGTable.TryGetValue(gauge, out double diam))
        {
            double section = Math.PI * Math.Pow(diam/2, 2);
            LblDiametre.Text = $"{diam:F3} mm";
            LblSection.Text  = $"{section:F4} mm²";
            var closestSWG = SWGTable.OrderBy(kv => Math.Abs(kv.Value - diam)).First();
            EntrySWG.Text = closestSWG.Key.ToString();
        }
        _awgEditing = false;
    }

    // ── Coil / ATO ────────────────────────────────────────────────
    private void BuildTypeCoilPanel()
    {
        TypeCoilPanel.Children.Clear();
        foreach (var t in TypesCoil)
        {
            bool active = t == _typeCoil;
            var border = MakeChip(t, active, "#6366F1");
            // A tap stores the type, redraws the chips and recomputes only the coil results.
            border.GestureRecognizers.Add(new TapGestureRecognizer
            { Command = new Command(() => { _typeCoil = t; BuildTypeCoilPanel(); RefreshCoil(); }) });
            TypeCoilPanel.Children.Add(border);
        }
    }

    private void OnCoilChanged(object s, TextChangedEventArgs e) => RefreshCoil();

    private void RefreshCoil()
    {
        var mat = Materiaux.First(m => m.Nom == _materiau);
        // The 1e-6 factor treats Resistivity as µΩ·m, so that with length in metres and section in
        // m² the result is in ohms.
        double res = mat.Resistivity * 1e-6;

        // The gauge comes only from the AWG entry, falling back to 26; the diameter falls back to
        // 0.405 mm when the gauge is not in AWGTable, and is converted to metres.
        int gauge = int.TryParse(EntryAWG?.Text, out int ga) ? ga : 26;
        double diamFil = AWGTable.TryGetValue(gauge, out double d) ? d / 1000.0 : 0.405 / 1000;
        double sectionFil = Math.PI * Math.Pow(diamFil/2, 2);

        // Parse avec InvariantCulture : accepte "3.03" et "3,03" indifféremment
        int    wraps        = int.TryParse(EntryWraps?.Text, out int w) ? w : 7;
        double diamInt      = double.TryParse(EntryDiamInterne?.Text?.Replace(",", "."),
                                  System.Globalization.NumberStyles.Any,
                                  System.Globalization.CultureInfo.InvariantCulture,
                                  out double di) ? di : 3;
        double legs         = double.TryParse(EntryLegs?.Text?.Replace(",", "."),
                                  System.Globalization.NumberStyles.Any,
                                  System.Globalization.CultureInfo.InvariantCulture,
                                  out double lg) ? lg : 5;
        // A coil count of zero or less is raised to 1.
        int    nbCoils      = int.TryParse(EntryNbCoils?.Text, out int nb) ? Math.Max(1, nb) : 1;

        // One wrap is measured at the wire centreline: inner diameter plus one wire diameter. For
        // example, 3 mm and 0.405 mm give π × 3.405 ≈ 10.697 mm, or 0.010697 m.
        double spire     = Math.PI * (diamInt + diamFil*1000) / 1000.0;
        // Both legs are added, converted from mm to metres; 7 wraps plus two 5 mm legs give
        // 0.07488 + 0.010 = 0.08488 m.
        double longFil   = (wraps * spire) + (legs * 2 / 1000.0);
        double totalLong = longFil * nbCoils;

        // R = ρL/A for one coil.
        double resTotal  = res * longFil / sectionFil;

        // Parallel and Series scale by nbCoils, Dual and Triple always divide by 2 and 3 whatever
        // nbCoils is, and any other name keeps the single-coil value.
        double resInScheme = _typeCoil switch {
            "Parallel" => resTotal / nbCoils,
            "Series"   => resTotal * nbCoils,
            "Dual"     => resTotal / 2,
            "Triple"   => resTotal / 3,
            _          => resTotal
        };

        // Unlike resInScheme, this is always the series total, regardless of _typeCoil.
        double resFinal = resTotal * nbCoils;

        // Update outputs
        if (LblRes1 is not null)         LblRes1.Text         = $"{resTotal:F3}";
        if (LblResParallel is not null)   LblResParallel.Text  = $"{resInScheme:F3}";
        if (LblResSerie is not null)      LblResSerie.Text     = $"{resFinal:F3}";
        if (LblLongueurFil is not null)   LblLongueurFil.Text  = $"{totalLong*1000:F1}";
        // Surface is the wire's lateral area in mm²: length × π × diameter × coils. For example,
        // 84.88 mm × π × 0.405 mm ≈ 108.0 mm² for one coil.
        if (LblSurface is not null)       LblSurface.Text      = $"{longFil*1000*Math.PI*diamFil*1000*nbCoils:F1}";

        // These writes are the inputs RefreshWattage parses, which is how a coil change reaches
        // the wattage figures.
        if (EntryResWatt is not null)  EntryResWatt.Text  = $"{resInScheme:F3}";
        if (EntrySurface is not null)  EntrySurface.Text  = $"{longFil*1000*Math.PI*diamFil*1000*nbCoils:F1}";

        // The curve uses the single-coil cold resistance, not the scheme value.
        BuildTCCurve(resTotal, mat);
    }

    private void BuildTCCurve(double resBase, MatData mat)
    {
        // The panel is cleared first so that rows from a previous material never linger.
        if (TCurvePanel is null) return;
        TCurvePanel.Children.Clear();

        // Below a TCR of 200 only the warning is shown and no rows are drawn.
        if (mat.TCR < 200)
        {
            LblTcNote.Text = $"⚠️ {mat.Nom} a un TCR trop faible ({mat.TCR} ppm/°C) pour être utilisé en mode TC. Utilisez ce matériau en wattage fixe (PWM) uniquement.";
            TcBorder.BackgroundColor = Color.FromArgb("#FFF7ED");
            return;
        }

        LblTcNote.Text = $"Courbe de résistance en fonction de la température pour {mat.Nom} (TCR = {mat.TCR} ppm/°C). Résistance à froid : {resBase:F3} Ω.";
        TcBorder.BackgroundColor = Colors.White;

        int[] temps = { 20, 100, 150, 200, 250, 300, 350, 400 };
        // A linear model R(T) = R0(1 + TCR·1e-6·(T − 20)) is used, with the 400 °C value serving
        // as the bar scale's maximum.
        double maxR = resBase * (1 + mat.TCR * 1e-6 * (temps.Last() - 20));

        foreach (int t in temps)
        {
            double r = resBase * (1 + mat.TCR * 1e-6 * (t - 20));
            // The fraction runs from 0 at 20 °C to 1 at 400 °C; 200 °C gives 180/380 ≈ 0.47. Bars
            // are green below 200 °C, amber below 300 °C and red above.
            double pct = (r - resBase) / (maxR - resBase);

            // Single row : [label °C | barre proportionnelle | valeur Ω]
            var row = new Grid { ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = 55 },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = 55 }
            }, ColumnSpacing = 10 };

            row.Add(new Label { Text = $"{t}°C", FontSize = 11, TextColor = Color.FromArgb("#475569"),
                VerticalOptions = LayoutOptions.Center }, 0, 0);

            // Piste de fond (fond indigo clair)
            var trackOuter = new Border {
                BackgroundColor = Color.FromArgb("#EEF2FF"),
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 4 },
                HeightRequest = 10,
                VerticalOptions = LayoutOptions.Center
            };

            // Barre de progression vers l'intérieur de la piste — couleur selon zone thermique
            var bar = new Border {
                BackgroundColor = t < 200 ? Color.FromArgb("#10B981") : t < 300 ? Color.FromArgb("#F59E0B") : Color.FromArgb("#F43F5E"),
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 4 },
                HeightRequest = 10,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 0
            };

            // Mesure la largeur réelle disponible pour convertir pct → pixels
            trackOuter.SizeChanged += (_, _) =>
                bar.WidthRequest = Math.Max(2, trackOuter.Width * Math.Max(0.02, pct));

            // The bar's width is set in SizeChanged because the track's width is known only after
            // layout; the 2 % and 2-pixel floors keep the 20 °C bar visible.
            trackOuter.Content = bar;
            row.Add(trackOuter, 1, 0);

            row.Add(new Label { Text = $"{r:F4} Ω", FontSize = 11, FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromArgb("#6366F1"), VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End }, 2, 0);

            TCurvePanel.Children.Add(row);
        }
    }

    // ── Mèches ────────────────────────────────────────────────────
    private void BuildMechePanel()
    {
        MechePanel.Children.Clear();
        foreach (var m in Meches)
        {
            bool active = m == _meche;
            var border = MakeChip(m, active, "#F59E0B");
            // The wick only changes the wattage factor, so only RefreshWattage runs.
            border.GestureRecognizers.Add(new TapGestureRecognizer
            { Command = new Command(() => { _meche = m; BuildMechePanel(); RefreshWattage(); }) });
            MechePanel.Children.Add(border);
        }
    }

    private void OnWattageChanged(object s, TextChangedEventArgs e) => RefreshWattage();

    private void RefreshWattage()
    {
        // Fallbacks of 0.3 Ω and 150 mm² apply when an entry is empty or unparseable.
        double resInit  = ParseDbl(EntryResWatt?.Text, 0.3);
        double surface  = ParseDbl(EntrySurface?.Text, 150);

        double mecheFactor = _meche switch {
            "Cotton Bacon"     => 1.15,
            "Cellucotton"      => 1.20,
            "Hemp (chanvre)"   => 0.90,
            "Rayon (viscose)"  => 1.10,
            _                  => 1.00
        };

        // P = k × surface × facteur_mèche / résistance
        double optimal = 0.0035 * surface * mecheFactor / Math.Max(0.05, resInit);
        // The wattage range is 65 %–145 % of the optimum. Any wick name not listed, including the
        // default "Coton japonais", uses a factor of 1.0, so 150 mm² at 0.3 Ω gives 0.0035 × 150 /
        // 0.3 = 1.75 W, a minimum of 1.14 W and a maximum of 2.54 W.
        double minW    = optimal * 0.65;
        double maxW    = optimal * 1.45;
        // From P = V²/R and P = I²R: at 1.75 W and 0.3 Ω, V ≈ 0.72 V and I ≈ 2.42 A.
        double volts   = Math.Sqrt(optimal * resInit);
        double amps    = Math.Sqrt(optimal / Math.Max(0.01, resInit));

        // Estimation température ATO optimale (empirique)
        double tempEst = 180 + (optimal - 20) * 2.5;
        // The estimate is clamped to 120–400 °C; 1.75 W gives 180 + (1.75 − 20) × 2.5 ≈ 134 °C,
        // which stays within range.
        tempEst = Math.Max(120, Math.Min(400, tempEst));

        if (LblWattMin is not null)  LblWattMin.Text  = $"{minW:F0}";
        if (LblWattOpt is not null)  LblWattOpt.Text  = $"{optimal:F0}";
        if (LblWattMax is not null)  LblWattMax.Text  = $"{maxW:F0}";
        if (LblAmpere is not null)   LblAmpere.Text   = $"{amps:F2} A";
        if (LblVolt is not null)     LblVolt.Text     = $"{volts:F2} V";
        if (LblTempEst is not null)  LblTempEst.Text  = $"{tempEst:F0}°C";

        // The advice and the range bar are drawn from the same computed values that fill the
        // labels above.
        BuildWattageAdvice(optimal, resInit, surface, tempEst);
        BuildWattBar(minW, optimal, maxW);
    }
}
