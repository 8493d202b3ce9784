using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace MyDIY;

public partial class CoilProPage : ContentPage
{
    // ── Named views ───────────────────────────────────────────
    private Label LblModeTC = null!;
    private HorizontalStackLayout TabsPanel = null!;
    private VerticalStackLayout TabMateriau = null!;
    private FlexLayout MateriauxPanel = null!;
    private Border FicheMatBorder = null!;
    private Label LblMatNom = null!;
    private Label LblMatResist = null!;
    private Label LblMatTCR = null!;
    private Label LblMatMode = null!;
    private Label LblMatDesc = null!;
    private Entry EntrySWG = null!;
    private Entry EntryAWG = null!;
    private Label LblDiametre = null!;
    private Label LblSection = null!;
    private VerticalStackLayout TabCoil = null!;
    private FlexLayout TypeCoilPanel = null!;
    private Entry EntryWraps = null!;
    private Entry EntryDiamInterne = null!;
    private Entry EntryLegs = null!;
    private Entry EntryNbCoils = null!;
    private Label LblRes1 = null!;
    private Label LblResParallel = null!;
    private Label LblResSerie = null!;
    private Label LblLongueurFil = null!;
    private Label LblSurface = null!;
    private Border TcBorder = null!;
    private VerticalStackLayout TCurvePanel = null!;
    private Label LblTcNote = null!;
    private VerticalStackLayout TabWattage = null!;
    private Entry EntryResWatt = null!;
    private Entry EntrySurface = null!;
    private FlexLayout MechePanel = null!;
    private Label LblWattMin = null!;
    private Label LblWattOpt = null!;
    private Label LblWattMax = null!;
    private Label LblAmpere = null!;
    private Label LblVolt = null!;
    private Label LblTempEst = null!;
    private VerticalStackLayout WattageAdvicePanel = null!;
    private VerticalStackLayout WattBarPanel = null!;

    // ── Database cache (loaded at startup) ───────────────────
    private static List<Database.Material> _materials = new();
    private static List<Database.TCCurve> _tcCurveData = new();

    // ── State ─────────────────────────────────────────────────
    private Database.Material? _selectedMaterial;
    private List<PointF?> _currentCurvePoints = new();
    private float _resistance = 0.30f;
    private int _activeTabIndex = 0;

    bool _isCoil = false;
    public CoilProPage()
    {
        InitializeComponent();
        NavigationPage.SetHasNavigationBar(this, false);

        Shell.SetNavBarIsVisible(this, false);
        Shell.SetNavBarHasShadow(this, false);
        SystemUiFlags.HideStatusBar(this);

        _ = LoadMaterialsAsync();
    }

    private async void OnWattageChanged(object? sender, TextChangedEventArgs e)
    {
        if (!_isCoilModeActive)
        {
            await DisplayAlert(
                "Mode incompatible",
                "Veuillez activer le mode Coil pour afficher les résultats.",
                "OK");
            return;
        }

        double.TryParse(EntrySurface.Text,
            NumberStyles.Any,
            CultureInfo.InvariantCulture,
            out double surface);

        bool isMeche = _selectedMaterial?.IsMeche == true;

        // ================= SURFACE =================
        if (_activeTabIndex == 0)
        {
            if (surface <= 0 || _resistance <= 0 || Voltage <= 0)
            {
                ClearResults();
                return;
            }

            double puissance, ampere, volt, minW, maxW, optW, dissip;

            if (isMeche)
            {
                puissance = (((2.0 * Voltage) *
                             ((surface / 100.0) * 10.0) *
                             Voltage) / 16.0);

                ampere = puissance / Voltage;
                volt = puissance / ampere;

                minW = puissance * 0.90;
                maxW = puissance * 1.025;
                optW = puissance;

                dissip = minW * 0.9;
            }
            else
            {
                minW = (surface / 100.0 * 35) - 10;
                maxW = (surface / 100.0 * 35) + 15;
                optW = (surface / 100.0 * 35) + 5;

                puissance = (surface / 100.0 * 35);
                ampere = puissance / Voltage;
                Puissance = optW;

                dissip = minW * 0.9;
            }

            string reglage = _selectedMaterial?.IsInox == true
                ? "⚠️ Réglage : 230°C – 245°C"
                : "Température conseillée : Safe & Recommandée";

            LblWattMin.Text = $"{minW:F0}W";
            LblWattOpt.Text = $"{optW:F0}W";
            LblWattMax.Text = $"{maxW:F0}W";
            LblAmpere.Text = $"{ampere:F1}A";
            LblVolt.Text = $"{Voltage}V";
            LblTempEst.Text = reglage;

            LearningTracker.Instance.RecordRawSession(
                nbCoils: (int)CoilTurns,
                material: _selectedMaterial?.Nom ?? "Inconnu",
                watts: optW,
                durationSeconds: 0);

            RenderWattageBar(minW, maxW, optW, _selectedMaterial, Puissance);
        }
        else
        {
            EntryResWatt.Text = _resistance.ToString("F2");
            _resistance = _resistance < 0.15f ? 0.15f : _resistance;

            if (isMeche)
            {
                Voltage =
                (float)Math.Sqrt((_resistance / 225.0) * surface);
            }
            else
            {
                Voltage =
                (float)Math.Sqrt((_resistance / 25.0) * surface);
            }

            LblRes1.Text = $"{Voltage}W";
        }

        UpdateAdvice(
            Voltage,
            (_selectedMaterial?.Nom ?? "KA1").ToUpperInvariant(),
            _resistance,
            _activeTabIndex);
    }

    private void OnCoilChanged(object? sender, TextChangedEventArgs e)
    {
        if (!_isCoilModeActive)
        {
            _ = DisplayAlert(
                "Mode incompatible",
                "Veuillez activer le mode Coil pour afficher les résultats.",
                "OK");
            return;
        }

        double.TryParse(EntrySWG.Text, out double SWGText);

        double.TryParse(EntryAWG.Text, out double AWGText);
        double.TryParse(EntryWraps.Text, out double result);
        // Coil
        if (_isCoil == true)
        {
            CoilTurns = result < 1 ? 1 : result;

            double.TryParse(EntryDiamInterne.Text, out double PinIntText);

            double.TryParse(EntryLegs.Text, out double PinText);

            LblDiametre.Text = $"{(PinIntText + ((CoilTurns * ((SWGText / 24.8) * 25.4)) / 2) + PinText) * 2} mm";
            LblSection.Text = $"{(SWGText / 24.8) * 25.4 * Math.PI} mm²";

            Voltage = (float)(((SWGText / 24.8) * 25.4 * Math.PI) * CoilTurns);
            LblRes1.Text = $"{Voltage} W";

            OnWattageChanged(null, null);

            return;
        }
    }

    private async Task LoadMaterialsAsync()
    {
        await Database.DataService.InitAsync();
        _materials = await Database.DataService.GetMaterialsAsync();
        _tcCurveData = await Database.DataService.GetAllTCCurvesAsync();
    }

    private void LoadTCCurve(Database.Material mat)
    {
        try
        {
            if (_tcCurveData?.Count > 0)
            {
                // Pick the curve whose MaterialId matches mat.ID and whose Resistivity is
                // within ±0.15 of the material's resistivity.
                var curve = _tcCurveData.FirstOrDefault(c =>
                    c.MaterialId == mat.ID && Math.Abs(c.Resistivity - mat.Resistivite) < 0.15);
                if (curve != null)
                {
                    _resistance = curve.Resistivity;
                    // Interpolate the sparse data points so the curve is smooth.
                    List<PointF?>? interpolated = null;
                    if (curve.Points?.Count > 1)
                        interpolated = InterpolatePoints(
                            curve.Points.Select(p => (x: (float)p.X, y: (float)p.Y)).ToList());
                    _currentCurvePoints = interpolated
                        ?? curve.Points?.Select(p => (PointF?)new PointF((float)p.X, (float)p.Y)).ToList()
                        ?? new List<PointF?>();
                    if (LblTcNote != null)
                    {
                        LblTcNote.Text = curve.Points?.Count > 0
                            ? "✏️ simulée — points TCOEF réels non disponibles"
                            : "ℹ️ Aucun point de courbe disponible pour ce matériau.";
                    }
                    return;
                }
            }
            throw new Exception("fallback_mode");
        }
        catch
        {
            // Fallback: use stored Resistivite even if TC curve data missing/invalid
            if (TCurvePanel != null)
            {
                _resistance = mat.Resistivite;
            }
        }
    }

    /// <summary>
    /// Linear interpolation: takes N sparse points and returns 20 evenly-sampled points
    /// along the curve. Preserves the first and last points of the input unchanged.
    /// </summary>
    private List<PointF?> InterpolatePoints(List<(float x, float y)> data)
    {
        if (data.Count <= 1)
            return new List<PointF?>();

        var minX = data.Min(p => p.x);
        var maxX = data.Max(p => p.x);
        var step = (maxX - minX) / 19f; // (n-1) gaps across 20 sampled points
        var result = new List<PointF?>();
        float rangeX = maxX - minX;

        for (int n = 0; n < 20; n++)
        {
            float curX = minX + n * step;
            // Find the two points that bracket curX and compute linear y
            var idx = 0;
            while (idx + 1 < data.Count && data[idx + 1].x <= curX)
                idx++;

            if (idx >= data.Count - 1)
            {
                result.Add(new PointF(curX, data.Last().y));
            }
            else
            {
                float x0 = data[idx].x, y0 = data[idx].y;
                float x1 = data[idx + 1].x, y1 = data[idx + 1].y;
                float t = rangeX > 0.0001f ? (curX - x0) / (x1 - x0) : 0.5f;
                result.Add(new PointF(curX, y0 + t * (y1 - y0)));
            }
        }
        return result;
    }

    private void OnBackClicked(object? sender, TappedEventArgs? e)
    {
        GoBack();
    }

    #region Coil Efficiency & Learning Loop

    // ── Recommended watts per material ──────────────────────────────
    private static double RecommendedWatts(string material) => material.ToUpperInvariant() switch
    {
        "NICHROME" => 30,
        "TI_GR2" => 27,
        "SS316L" => 28,
        "KANTHAL" => 27,
        _ => 30
    };

    /// <summary>
    /// Efficiency Score: 100 − (deviation / rec × 40) − ((1 − surfaceRatio) × 30)
    /// Clamped to [0, 100], rounded to 0.1.
    /// </summary>
    private double ComputeCoilEfficiency(double watts, string materialKey, double surfaceRatio)
    {
        var rec = RecommendedWatts(materialKey);
        var deviation = Math.Abs(watts - rec);
        var score = 100
            - (deviation / rec * 40)
            - ((1.0 - surfaceRatio) * 30);

        if (double.IsNaN(score) || double.IsInfinity(score))
            return 50.0;

        return Math.Clamp(Math.Round(score, 1), 0, 100);
    }

    // ── UpdateAdvice — Recommendation System ────────────────────────

    private void UpdateAdvice(double watts, string materialKey, double resistance, int activeTab)
    {
        try
        {
            float surfaceValue = activeTab == 0 ? float.Parse(EntrySurface.Text) : float.Parse(EntryResWatt.Text);
            var rec = RecommendedWatts(materialKey);
            var deviation = Math.Abs(watts - rec);
            var dev = deviation / rec * 40;
            var surfaceRatio = surfaceValue > 0 ? watts / surfaceValue : 0.3;
            var score = 100.0
                - dev
                - ((1.0 - surfaceRatio) * 30);

            var adjustedScore = LearningTracker.AdjustedEfficiencyScore(score);

            LblWattMin.Text = $"{dev:F0}W";
            LblWattOpt.Text = $"{rec:F0}W";

            // ── Color-code results panel based on the efficiency score ──
            string message;
            Color panelColor;

            if (adjustedScore >= 95)
            {
                message = $"🎯 Optimal — {score}/100 (bien réglé)";
                panelColor = Color.Parse("#10B981");
            }
            else if (adjustedScore >= 80)
            {
                message = $"✅ Bon rendement — score {score}/100. Légèrement ajustable.";
                panelColor = Color.Parse("#34D399");
            }
            else if (adjustedScore >= 60)
            {
                message = $"⚠️ Rendement acceptable — score {score}/100. Surveillez la surchauffe.";
                panelColor = Color.Parse("#F59E0B");
            }
            else
            {
                message = $"❌ Rendement faible — score {score}/100. Risque de burn percolation.";
                panelColor = Color.Parse("#EF4444");
            }

            // Colour the result panel
            WattageAdvicePanel.BackgroundColor = panelColor.WithAlpha(0.12f);
            WattageAdvicePanel.Children.Clear();
            WattageAdvicePanel.Children.Add(new Label
            {
                Text = message,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                TextColor = panelColor,
                Margin = new Thickness(8, 4)
            });

            // ── Colour-code watt values in results section ──
            LblWattMin.TextColor = watts >= (rec * 0.9) && watts <= (rec * 1.05)
                ? Color.Parse("#10B981") // green
                : Color.Parse("#EF4444");  // red

            LblWattMax.TextColor = watts < (rec * 1.2)
                ? Color.Parse("#F59E0B") // amber if approaching limit
                : Color.Parse("#EF4444"); // red if over

            // Learning suggestion (only when avgWatts deviation > 2W)
            var session = LearningTracker.Instance.GetSession();
            if (session.avgWatts > 0)
            {
                var devLearn = Math.Abs(session.avgWatts - rec);
                if (devLearn > 2)
                {
                    var suggestion = session.avgWatts > rec
                        ? $"📌 Vos sessions passées montrent une préférence pour {session.avgWatts:F1}W en moyenne. Guidage intelligent activé."
                        : $"📌 Vous chauffez plus bas que recommandé habituellement ({session.avgWatts:F1}W). Pensez à +2W pour tirer pleins.";
                    LblTempEst.Text = suggestion;
                }
            }

            // Append session summary to display
            var sessionSum = LearningTracker.Instance.GetSessionSummary();
            LblTempEst.Text += "\n" + sessionSum;
        }
        catch (Exception ex)
        {
            LblWattMin.Text = "0W";
            LblWattOpt.Text = "0W";
            LblWattMax.Text = "0W";
            LblTempEst.Text = "Congrats you broke it...";

            Console.WriteLine($"Error computing efficiency score: {ex.Message}");
        }
    }

    #endregion

    private void OnSWGChanged(object? sender, TextChangedEventArgs e)
    {
        if (string.IsNullOrWhiteSpace(EntrySWG.Text) && string.IsNullOrWhiteSpace(EntryAWG.Text))
            return;

        double swg;

        // Si valeur invalide -> prend valeur min
        if (!double.TryParse(EntrySWG.Text, out swg) || swg == 0)
            swg = SWGMin;

        EntryAWG.Text = AWGToSWGMatrix[(int)swg];
    }

    private void OnAWGChanged(object? sender, TextChangedEventArgs e)
    {
        if (string.IsNullOrWhiteSpace(EntrySWG.Text) && string.IsNullOrWhiteSpace(EntryAWG.Text))
            return;

        double awg;

        // Si valeur invalide -> prend valeur min
        if (!double.TryParse(EntryAWG.Text, out awg) || awg == 0)
            awg = AWGMin;

        EntryAWG.Text = awg.ToString();

        EntrySWG.Text = SWGToAWGMatrix[(int)awg];
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        if (_materials.Count == 0)
        {
            await LoadMaterialsAsync();
            ShowMaterialSelection();
        }
    }

    #region Layout

    private void InitializeComponent()
    {
        // ── Page resources ────────────────────────────────────
        var cardStyle = new Style(typeof(Border))
        {
            Setters =
            {
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.White },
                new Setter { Property = Border.StrokeThicknessProperty, Value = 0d },
                new Setter { Property = Border.StrokeShapeProperty, Value = new RoundRectangle { CornerRadius = 16 } },
                new Setter
                {
                    Property = VisualElement.ShadowProperty,
                    Value = new Shadow
                    {
                        Brush = new SolidColorBrush(Color.FromArgb("#94A3B8")),
                        Offset = new Point(0, 4),
                        Radius = 12,
                        Opacity = 0.12f
                    }
                }
            }
        };

        var sectionLabelStyle = new Style(typeof(Label))
        {
            Setters =
            {
                new Setter { Property = Label.FontSizeProperty, Value = 10d },
                new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                new Setter { Property = Label.CharacterSpacingProperty, Value = 0.8 },
                new Setter { Property = Label.TextColorProperty, Value = Color.FromArgb("#64748B") }
            }
        };

        var valueLabelStyle = new Style(typeof(Label))
        {
            Setters =
            {
                new Setter { Property = Label.FontSizeProperty, Value = 22d },
                new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center }
            }
        };

        var inputBorderStyle = new Style(typeof(Border))
        {
            Setters =
            {
                new Setter { Property = Border.StrokeProperty, Value = new SolidColorBrush(Color.FromArgb("#E2E8F0")) },
                new Setter { Property = Border.StrokeThicknessProperty, Value = 1d },
                new Setter { Property = Border.StrokeShapeProperty, Value = new RoundRectangle { CornerRadius = 10 } },
                new Setter { Property = Border.PaddingProperty, Value = new Thickness(8, 6) },
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent }
            }
        };

        var fieldEntryStyle = new Style(typeof(Entry))
        {
            Setters =
            {
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent },
                new Setter { Property = Entry.TextColorProperty, Value = Color.FromArgb("#1E293B") },
                new Setter { Property = Entry.FontSizeProperty, Value = 14d },
                new Setter { Property = Entry.FontAttributesProperty, Value = FontAttributes.Bold },
                new Setter { Property = Entry.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                new Setter { Property = Entry.KeyboardProperty, Value = Keyboard.Numeric }
            }
        };

        var tabButtonStyle = new Style(typeof(Border))
        {
            Setters =
            {
                new Setter { Property = Border.StrokeThicknessProperty, Value = 1.5 },
                new Setter { Property = Border.StrokeShapeProperty, Value = new RoundRectangle { CornerRadius = 20 } },
                new Setter { Property = Border.PaddingProperty, Value = new Thickness(14, 7) }
            }
        };

        Resources = new ResourceDictionary
        {
            { "Card", cardStyle },
            { "SL", sectionLabelStyle },
            { "ValLabel", valueLabelStyle },
            { "InputBorder", inputBorderStyle },
            { "FieldEntry", fieldEntryStyle },
            { "TabBtn", tabButtonStyle }
        };

        BackgroundColor = Color.FromArgb("#F4F7FC");
        Shell.SetNavBarIsVisible(this, false);

        // ── Header ────────────────────────────────────────────
        var backLabel = new Label
        {
            Text = "←",
            FontSize = 20,
            TextColor = Color.FromArgb("#1E293B"),
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        var backTap = new TapGestureRecognizer();
        backTap.Tapped += OnBackClicked;
        backLabel.GestureRecognizers.Add(backTap);

        var backButton = new Border
        {
            Style = cardStyle,
            WidthRequest = 44,
            HeightRequest = 44,
            VerticalOptions = LayoutOptions.Center,
            Content = backLabel
        };
        Grid.SetColumn(backButton, 0);

        var titleStack = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.Center,
            Spacing = 1,
            Children =
            {
                new Label
                {
                    Text = "⚙️ COIL PRO",
                    FontSize = 11,
                    FontAttributes = FontAttributes.Bold,
                    CharacterSpacing = 1,
                    TextColor = Color.FromArgb("#6366F1")
                },
                new Label
                {
                    Text = "Simulateur de résistance avancé",
                    FontSize = 20,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromArgb("#1E293B")
                }
            }
        };
        Grid.SetColumn(titleStack, 1);

        LblModeTC = new Label
        {
            Text = "PWM",
            FontSize = 12,
            FontAttributes = FontAttributes.Bold,
            TextColor = Color.FromArgb("#6366F1")
        };
        var modeBadge = new Border
        {
            BackgroundColor = Color.FromArgb("#EEF2FF"),
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = 12 },
            Padding = new Thickness(12, 8),
            VerticalOptions = LayoutOptions.Center,
            Content = LblModeTC
        };
        Grid.SetColumn(modeBadge, 2);

        var header = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            Padding = new Thickness(20, 52, 20, 0),
            ColumnSpacing = 12,
            Children = { backButton, titleStack, modeBadge }
        };
        Grid.SetRow(header, 0);

        // ── Tabs ──────────────────────────────────────────────
        TabsPanel = new HorizontalStackLayout { Spacing = 8 };
        var tabsScroll = new ScrollView
        {
            Orientation = ScrollOrientation.Horizontal,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            Padding = new Thickness(20, 14, 20, 0),
            Content = TabsPanel
        };
        Grid.SetRow(tabsScroll, 1);

        // ── Material tab ──────────────────────────────────────
        MateriauxPanel = ChipPanel();

        LblMatNom = new Label
        {
            Text = "Kanthal A1",
            FontSize = 15,
            FontAttributes = FontAttributes.Bold,
            TextColor = Color.FromArgb("#4338CA")
        };
        LblMatResist = ValueLabel("—", 14, "#6366F1");
        LblMatTCR = ValueLabel("—", 14, "#8B5CF6");
        LblMatMode = ValueLabel("—", 14, "#EC4899");
        LblMatDesc = new Label
        {
            Text = "",
            FontSize = 11,
            TextColor = Color.FromArgb("#4338CA"),
            LineBreakMode = LineBreakMode.WordWrap
        };

        FicheMatBorder = new Border
        {
            BackgroundColor = Color.FromArgb("#EEF2FF"),
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = 12 },
            Padding = new Thickness(16, 12),
            Content = new VerticalStackLayout
            {
                Spacing = 6,
                Children =
                {
                    LblMatNom,
                    StarColumns(3, 8,
                        GridColumn(0, 2, true,
                            SectionLabel(sectionLabelStyle, "RÉSISTIVITÉ", centered: true),
                            LblMatResist,
                            UnitLabel("Ω·m ×10⁻⁶", 9)),
                        GridColumn(1, 2, true,
                            SectionLabel(sectionLabelStyle, "COEFF. TEMP.", centered: true),
                            LblMatTCR,
                            UnitLabel("ppm/°C", 9)),
                        GridColumn(2, 2, true,
                            SectionLabel(sectionLabelStyle, "MODE", centered: true),
                            LblMatMode)),
                    LblMatDesc
                }
            }
        };

        var gaugeTitle = SectionLabel(sectionLabelStyle, "🔢 CONVERSION CALIBRE");
        gaugeTitle.Margin = new Thickness(0, 8, 0, 0);

        EntrySWG = InputEntry(fieldEntryStyle, "28", OnSWGChanged, "28");
        EntryAWG = InputEntry(fieldEntryStyle, "26", OnAWGChanged, "26");

        var gaugeArrow = new Label
        {
            Text = "⇄",
            FontSize = 20,
            TextColor = Color.FromArgb("#94A3B8"),
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(gaugeArrow, 1);

        var gaugeGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            },
            ColumnSpacing = 12,
            Children =
            {
                GridColumn(0, 4, false,
                    SectionLabel(sectionLabelStyle, "SWG", centered: true),
                    InputBox(inputBorderStyle, EntrySWG)),
                gaugeArrow,
                GridColumn(2, 4, false,
                    SectionLabel(sectionLabelStyle, "AWG", centered: true),
                    InputBox(inputBorderStyle, EntryAWG))
            }
        };

        LblDiametre = ValueLabel("— mm", 16, "#6366F1");
        LblSection = ValueLabel("— mm²", 16, "#8B5CF6");

        var gaugeResult = new Border
        {
            BackgroundColor = Color.FromArgb("#F8FAFF"),
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = 10 },
            Padding = new Thickness(14, 10),
            Content = StarColumns(2, 12,
                GridColumn(0, 2, true,
                    SectionLabel(sectionLabelStyle, "DIAMÈTRE", centered: true),
                    LblDiametre),
                GridColumn(1, 2, true,
                    SectionLabel(sectionLabelStyle, "SECTION", centered: true),
                    LblSection))
        };

        TabMateriau = new VerticalStackLayout
        {
            Spacing = 14,
            Children =
            {
                new Border
                {
                    Style = cardStyle,
                    Padding = new Thickness(20),
                    Content = new VerticalStackLayout
                    {
                        Spacing = 14,
                        Children =
                        {
                            SectionLabel(sectionLabelStyle, "🧲 MATÉRIAU DU FIL", "#6366F1"),
                            MateriauxPanel,
                            FicheMatBorder,
                            gaugeTitle,
                            gaugeGrid,
                            gaugeResult
                        }
                    }
                }
            }
        };

        // ── Coil tab ──────────────────────────────────────────
        TypeCoilPanel = ChipPanel();

        EntryWraps = InputEntry(fieldEntryStyle, "7", OnCoilChanged);
        EntryDiamInterne = InputEntry(fieldEntryStyle, "3.0", OnCoilChanged);
        EntryLegs = InputEntry(fieldEntryStyle, "5", OnCoilChanged);
        EntryNbCoils = InputEntry(fieldEntryStyle, "1", OnCoilChanged);

        var coilConfigCard = new Border
        {
            Style = cardStyle,
            Padding = new Thickness(20),
            Content = new VerticalStackLayout
            {
                Spacing = 14,
                Children =
                {
                    SectionLabel(sectionLabelStyle, "🌀 CONFIGURATION DU COIL", "#6366F1"),
                    SectionLabel(sectionLabelStyle, "TYPE DE COIL"),
                    TypeCoilPanel,
                    StarColumns(2, 12,
                        GridColumn(0, 4, false,
                            SectionLabel(sectionLabelStyle, "WRAPS (tours)"),
                            InputBox(inputBorderStyle, EntryWraps)),
                        GridColumn(1, 4, false,
                            SectionLabel(sectionLabelStyle, "DIAMÈTRE INTERNE (mm)"),
                            InputBox(inputBorderStyle, EntryDiamInterne))),
                    StarColumns(2, 12,
                        GridColumn(0, 4, false,
                            SectionLabel(sectionLabelStyle, "JAMBES (legs mm)"),
                            InputBox(inputBorderStyle, EntryLegs)),
                        GridColumn(1, 4, false,
                            SectionLabel(sectionLabelStyle, "NB COILS (deck)"),
                            InputBox(inputBorderStyle, EntryNbCoils)))
                }
            }
        };

        LblRes1 = StyledValueLabel(valueLabelStyle, "#6366F1");
        LblResParallel = StyledValueLabel(valueLabelStyle, "#8B5CF6");
        LblResSerie = StyledValueLabel(valueLabelStyle, "#EC4899");
        LblLongueurFil = ValueLabel("—", 16, "#6366F1");
        LblSurface = ValueLabel("—", 16, "#8B5CF6");

        var resistanceCard = new Border
        {
            Style = cardStyle,
            Padding = new Thickness(20),
            BackgroundColor = Color.FromArgb("#EEF2FF"),
            Content = new VerticalStackLayout
            {
                Spacing = 12,
                Children =
                {
                    SectionLabel(sectionLabelStyle, "⚡ RÉSISTANCE CALCULÉE", "#4338CA"),
                    StarColumns(3, 10,
                        GridColumn(0, 3, true,
                            SectionLabel(sectionLabelStyle, "1 COIL", centered: true),
                            LblRes1,
                            UnitLabel("Ω", 10)),
                        GridColumn(1, 3, true,
                            SectionLabel(sectionLabelStyle, "PARALLÈLE", centered: true),
                            LblResParallel,
                            UnitLabel("Ω", 10)),
                        GridColumn(2, 3, true,
                            SectionLabel(sectionLabelStyle, "SÉRIE", centered: true),
                            LblResSerie,
                            UnitLabel("Ω", 10))),
                    new BoxView { HeightRequest = 1, Color = Color.FromArgb("#C7D2FE") },
                    StarColumns(2, 10,
                        GridColumn(0, 3, true,
                            SectionLabel(sectionLabelStyle, "LONGUEUR FIL", centered: true),
                            LblLongueurFil,
                            UnitLabel("mm total", 10)),
                        GridColumn(1, 3, true,
                            SectionLabel(sectionLabelStyle, "SURFACE DE CHAUFFE", centered: true),
                            LblSurface,
                            UnitLabel("mm²", 10)))
                }
            }
        };

        TCurvePanel = new VerticalStackLayout { Spacing = 6 };
        LblTcNote = new Label
        {
            Text = "",
            FontSize = 11,
            TextColor = Color.FromArgb("#64748B"),
            LineBreakMode = LineBreakMode.WordWrap
        };

        TcBorder = new Border
        {
            Style = cardStyle,
            Padding = new Thickness(20),
            Content = new VerticalStackLayout
            {
                Spacing = 12,
                Children =
                {
                    SectionLabel(sectionLabelStyle, "🌡️ COURBE TC — RÉSISTANCE VS TEMPÉRATURE", "#F59E0B"),
                    TCurvePanel,
                    LblTcNote
                }
            }
        };

        TabCoil = new VerticalStackLayout
        {
            Spacing = 14,
            IsVisible = false,
            Children = { coilConfigCard, resistanceCard, TcBorder }
        };

        // ── Wattage tab ───────────────────────────────────────
        EntryResWatt = InputEntry(fieldEntryStyle, "0.30", OnWattageChanged);
        EntrySurface = InputEntry(fieldEntryStyle, "150", OnWattageChanged);
        MechePanel = ChipPanel();

        var heatingCard = new Border
        {
            Style = cardStyle,
            Padding = new Thickness(20),
            Content = new VerticalStackLayout
            {
                Spacing = 14,
                Children =
                {
                    SectionLabel(sectionLabelStyle, "⚡ PARAMÈTRES DE CHAUFFE", "#F59E0B"),
                    StarColumns(2, 12,
                        GridColumn(0, 4, false,
                            SectionLabel(sectionLabelStyle, "RÉSISTANCE (Ω)"),
                            InputBox(inputBorderStyle, EntryResWatt)),
                        GridColumn(1, 4, false,
                            SectionLabel(sectionLabelStyle, "SURFACE CHAUFFE (mm²)"),
                            InputBox(inputBorderStyle, EntrySurface))),
                    SectionLabel(sectionLabelStyle, "TYPE DE MÈCHE"),
                    MechePanel
                }
            }
        };

        LblWattMin = StyledValueLabel(valueLabelStyle, "#10B981");
        LblWattOpt = StyledValueLabel(valueLabelStyle, "#F59E0B");
        LblWattMax = StyledValueLabel(valueLabelStyle, "#F43F5E");
        LblAmpere = ValueLabel("—", 16, "#6366F1");
        LblVolt = ValueLabel("—", 16, "#8B5CF6");
        LblTempEst = ValueLabel("—", 16, "#F97316");
        WattageAdvicePanel = new VerticalStackLayout { Spacing = 6 };

        var wattageRangeCard = new Border
        {
            Style = cardStyle,
            Padding = new Thickness(20),
            BackgroundColor = Color.FromArgb("#FFFBEB"),
            Content = new VerticalStackLayout
            {
                Spacing = 12,
                Children =
                {
                    SectionLabel(sectionLabelStyle, "🎯 PLAGE WATTAGE OPTIMALE", "#D97706"),
                    StarColumns(3, 10,
                        GridColumn(0, 3, true,
                            SectionLabel(sectionLabelStyle, "MINIMUM", centered: true),
                            LblWattMin,
                            UnitLabel("W", 10)),
                        GridColumn(1, 3, true,
                            SectionLabel(sectionLabelStyle, "OPTIMAL", centered: true),
                            LblWattOpt,
                            UnitLabel("W", 10)),
                        GridColumn(2, 3, true,
                            SectionLabel(sectionLabelStyle, "MAXIMUM", centered: true),
                            LblWattMax,
                            UnitLabel("W", 10))),
                    new BoxView { HeightRequest = 1, Color = Color.FromArgb("#FDE68A") },
                    StarColumns(3, 10,
                        GridColumn(0, 3, true,
                            SectionLabel(sectionLabelStyle, "COURANT (A)", centered: true),
                            LblAmpere),
                        GridColumn(1, 3, true,
                            SectionLabel(sectionLabelStyle, "TENSION (V)", centered: true),
                            LblVolt),
                        GridColumn(2, 3, true,
                            SectionLabel(sectionLabelStyle, "TEMP EST.", centered: true),
                            LblTempEst,
                            UnitLabel("°C", 9))),
                    WattageAdvicePanel
                }
            }
        };

        WattBarPanel = new VerticalStackLayout { Spacing = 8 };

        var wattBarCard = new Border
        {
            Style = cardStyle,
            Padding = new Thickness(20),
            Content = new VerticalStackLayout
            {
                Spacing = 10,
                Children =
                {
                    SectionLabel(sectionLabelStyle, "📊 VISUALISATION PLAGE WATTAGE", "#64748B"),
                    WattBarPanel
                }
            }
        };

        TabWattage = new VerticalStackLayout
        {
            Spacing = 14,
            IsVisible = false,
            Children = { heatingCard, wattageRangeCard, wattBarCard }
        };

        // ── Body ──────────────────────────────────────────────
        var bodyScroll = new ScrollView
        {
            Content = new VerticalStackLayout
            {
                Padding = new Thickness(20, 16, 20, 30),
                Spacing = 16,
                Children = { TabMateriau, TabCoil, TabWattage }
            }
        };
        Grid.SetRow(bodyScroll, 2);

        Content = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            },
            Children = { header, tabsScroll, bodyScroll }
        };
    }

    private static Label SectionLabel(Style style, string text, string? color = null, bool centered = false)
    {
        var label = new Label { Text = text, Style = style };
        if (color != null)
            label.TextColor = Color.FromArgb(color);
        if (centered)
            label.HorizontalOptions = LayoutOptions.Center;
        return label;
    }

    private static Label ValueLabel(string text, double fontSize, string color) => new()
    {
        Text = text,
        FontSize = fontSize,
        FontAttributes = FontAttributes.Bold,
        TextColor = Color.FromArgb(color),
        HorizontalOptions = LayoutOptions.Center
    };

    private static Label StyledValueLabel(Style style, string color) => new()
    {
        Text = "—",
        Style = style,
        TextColor = Color.FromArgb(color)
    };

    private static Label UnitLabel(string text, double fontSize) => new()
    {
        Text = text,
        FontSize = fontSize,
        TextColor = Color.FromArgb("#94A3B8"),
        HorizontalOptions = LayoutOptions.Center
    };

    private static VerticalStackLayout GridColumn(int column, double spacing, bool centered, params IView[] children)
    {
        var stack = new VerticalStackLayout { Spacing = spacing };
        if (centered)
            stack.HorizontalOptions = LayoutOptions.Center;
        foreach (var child in children)
            stack.Children.Add(child);
        Grid.SetColumn(stack, column);
        return stack;
    }

    private static Grid StarColumns(int count, double spacing, params IView[] children)
    {
        var grid = new Grid { ColumnSpacing = spacing };
        for (int i = 0; i < count; i++)
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        foreach (var child in children)
            grid.Children.Add(child);
        return grid;
    }

    private static Entry InputEntry(Style style, string text, EventHandler<TextChangedEventArgs> onChanged, string? placeholder = null)
    {
        var entry = new Entry { Text = text, Style = style };
        entry.TextChanged += onChanged;
        if (placeholder != null)
            entry.Placeholder = placeholder;
        return entry;
    }

    private static Border InputBox(Style style, Entry entry) => new()
    {
        Style = style,
        Content = entry
    };

    private static FlexLayout ChipPanel() => new()
    {
        Wrap = FlexWrap.Wrap,
        Direction = FlexDirection.Column,
        JustifyContent = FlexJustify.Start
    };

    #endregion
}
