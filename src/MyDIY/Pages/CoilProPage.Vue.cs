/*
 * Builds the whole coil page in code: six styles go into the page's Resources, then a header with
 * a back button and mode badge, a horizontal tab strip, and three tab stacks (material, coil,
 * wattage) placed in one scroll view, with the coil and wattage tabs hidden at start. The named
 * fields keep the labels, entries and panels that the rest of the page fills or reads once layout
 * exists. Each entry gets its TextChanged handler at creation, and the chip panels are built
 * empty. The static helpers at the end turn repeated label, grid-column and input-box markup into
 * single calls.
 */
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

    #region Layout

    /// <summary>
    /// Every field marked null! is only valid after this runs, so it must run before any handler or
    /// update touches those views.
    /// </summary>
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

    /// <summary>
    /// A colour passed here is set as a local value, which takes precedence over the style's grey
    /// TextColor setter.
    /// </summary>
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

    /// <summary>
    /// The Grid.Column attached value is set on the stack itself, so it lands in that column once a
    /// Grid adds it.
    /// </summary>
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

    /// <summary>
    /// Columns are all equal stars, e.g. a count of 3 gives each a third of the width after
    /// spacing; children without their own column value all stack in column 0.
    /// </summary>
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
        // Text is set before the handler is attached, so the initial value never fires onChanged.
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

    /// <summary>
    /// Wrapping rows let any number of chips flow onto new lines instead of overflowing.
    /// </summary>
    private static FlexLayout ChipPanel() => new()
    {
        Wrap = FlexWrap.Wrap,
        Direction = FlexDirection.Row,
        JustifyContent = FlexJustify.Start
    };

    #endregion
}
