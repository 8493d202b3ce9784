/*
 * Builds the whole page in code: a header with a back button and a days badge, a horizontally
 * scrolling tab strip, and one scrolling column holding five tab sections, of which only the
 * profile tab starts visible. Controls that other code fills, resizes or reads are kept in fields,
 * and inputs are wired to the page's handlers.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace MyDIY;

// ── Page ──────────────────────────────────────────────────────────────────────
public partial class SevrageTabagiquePage : ContentPage
{
    // ── NAMED ELEMENTS ─────────────────────────────────────────
    Border BadgeJours;
    Label LblJoursSansTabac;
    /// <summary>
    /// Starts empty inside a horizontal scroll view whose scroll bar is hidden.
    /// </summary>
    HorizontalStackLayout TabsPanel;
    VerticalStackLayout TabProfil;
    /// <summary>
    /// Created by NumEntry with default "15"; as with the other two numeric entries, every text
    /// change raises OnProfilChanged.
    /// </summary>
    Entry EntryCigJour;
    Entry EntryAnneesTabac;
    Entry EntryPrixPaquet;
    DatePicker DateDebutVape;
    FlexLayout TypeFumeurPanel;
    Border ProfilResultBorder;
    Label LblNiveauDep;
    Label LblNicReco;
    Label LblTabacCumule;
    /// <summary>
    /// Starts at WidthRequest 0 and is anchored to the start of its track, so it is invisible until
    /// a width is set.
    /// </summary>
    Border BarDependance;
    Label LblDepDetail;
    VerticalStackLayout MaterielConseille;
    VerticalStackLayout StrategiePanel;
    VerticalStackLayout TabCorps;
    VerticalStackLayout ChronologiePanel;
    VerticalStackLayout CerveauPanel;
    VerticalStackLayout SymptoPanel;
    VerticalStackLayout ChangementsPanel;
    VerticalStackLayout TabProgression;
    Border HeroProgBorder;
    Border ProgressCircle;
    Label LblProgPct;
    Label LblProgStatus;
    Label LblProgMessage;
    Border BarProgression;
    VerticalStackLayout JalonsPanel;
    Label LblEcoMois;
    Label LblEcoTotal;
    Label LblEco1An;
    Border EcoBonusBorder;
    Label LblEcoBonus;
    Label LblCigEvitees;
    Label LblSubstancesEvitees;
    Border MotivBorder;
    Label LblMotivation;
    VerticalStackLayout TabJournal;
    HorizontalStackLayout HumeurPanel;
    /// <summary>
    /// The range is 0 to 10 and the start value is 2, which matches LblEnvieVal's initial "2/10"
    /// text.
    /// </summary>
    Slider SliderEnvie;
    Label LblEnvieVal;
    Editor EditorNote;
    VerticalStackLayout JournalHistorique;
    VerticalStackLayout TabAide;
    VerticalStackLayout CrisePanel;
    VerticalStackLayout FaqPanel;
    VerticalStackLayout TemoignagesPanel;

    // ─────────────────────────────────────────────────────────
    // LAYOUT
    // ─────────────────────────────────────────────────────────
    void InitializeComponent()
    {
        var colMain   = Color.FromArgb("#1E293B");
        var colMuted  = Color.FromArgb("#64748B");
        var colGreen  = Color.FromArgb("#10B981");
        var colPurple = Color.FromArgb("#8B5CF6");
        var colBlue   = Color.FromArgb("#3B82F6");
        var colRose   = Color.FromArgb("#EC4899");
        var colOrange = Color.FromArgb("#F59E0B");
        var colRed    = Color.FromArgb("#F43F5E");

        var colSlate      = Color.FromArgb("#94A3B8");
        var colInputLine  = Color.FromArgb("#E2E8F0");
        var colDarkGreen  = Color.FromArgb("#065F46");
        var colDeepGreen  = Color.FromArgb("#064E3B");
        var colViolet     = Color.FromArgb("#6D28D9");
        var colBrownTitle = Color.FromArgb("#92400E");
        var colBrownText  = Color.FromArgb("#78350F");

        // ── Resources ──
        var resources = new ResourceDictionary();
        resources.Add("TMain", colMain);
        resources.Add("TMuted", colMuted);
        resources.Add("TGreen", colGreen);
        resources.Add("TPurple", colPurple);
        resources.Add("TBlue", colBlue);
        resources.Add("TRose", colRose);
        resources.Add("TOrange", colOrange);
        resources.Add("TRed", colRed);

        var cardStyle = new Style(typeof(Border));
        cardStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.White });
        cardStyle.Setters.Add(new Setter { Property = Border.StrokeThicknessProperty, Value = 0d });
        cardStyle.Setters.Add(new Setter { Property = Border.StrokeShapeProperty, Value = new RoundRectangle { CornerRadius = 16 } });
        cardStyle.Setters.Add(new Setter
        {
            Property = VisualElement.ShadowProperty,
            Value = new Shadow
            {
                Brush   = new SolidColorBrush(colSlate),
                Offset  = new Point(0, 4),
                Radius  = 12f,
                Opacity = 0.12f
            }
        });
        resources.Add("Card", cardStyle);

        var sectionStyle = new Style(typeof(Label));
        sectionStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 10d });
        sectionStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
        sectionStyle.Setters.Add(new Setter { Property = Label.CharacterSpacingProperty, Value = 0.8 });
        sectionStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = colMuted });
        resources.Add("SL", sectionStyle);

        var numEntryStyle = new Style(typeof(Entry));
        numEntryStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent });
        numEntryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = colMain });
        numEntryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = 15d });
        numEntryStyle.Setters.Add(new Setter { Property = Entry.FontAttributesProperty, Value = FontAttributes.Bold });
        numEntryStyle.Setters.Add(new Setter { Property = Entry.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
        numEntryStyle.Setters.Add(new Setter { Property = Entry.KeyboardProperty, Value = Keyboard.Numeric });
        resources.Add("NumEntry", numEntryStyle);

        BackgroundColor = Color.FromArgb("#F4F7FC");
        Shell.SetNavBarIsVisible(this, false);
        Resources = resources;

        // ── Helpers ──
        Label Section(string text, Color? color = null)
        {
            var label = new Label { Text = text, Style = sectionStyle };
            if (color != null) label.TextColor = color;
            return label;
        }

        Label CenteredSection(string text, Color? color = null)
        {
            var label = Section(text, color);
            label.HorizontalOptions = LayoutOptions.Center;
            return label;
        }

        Label CenteredText(string text, double size, Color color, bool bold = false) => new Label
        {
            Text              = text,
            FontSize          = size,
            FontAttributes    = bold ? FontAttributes.Bold : FontAttributes.None,
            TextColor         = color,
            HorizontalOptions = LayoutOptions.Center
        };

        VerticalStackLayout Stack(double spacing, params IView[] children)
        {
            var stack = new VerticalStackLayout { Spacing = spacing };
            foreach (var child in children) stack.Add(child);
            return stack;
        }

        VerticalStackLayout StatColumn(params IView[] children)
        {
            var stack = Stack(3, children);
            stack.HorizontalOptions = LayoutOptions.Center;
            return stack;
        }

        Border Card(View content, double padding = 20, Color? background = null)
        {
            var card = new Border { Style = cardStyle, Padding = padding, Content = content };
            if (background != null) card.BackgroundColor = background;
            return card;
        }

        Border InputFrame(View content) => new Border
        {
            Stroke          = new SolidColorBrush(colInputLine),
            StrokeThickness = 1,
            StrokeShape     = new RoundRectangle { CornerRadius = 10 },
            Padding         = new Thickness(8, 6),
            Content         = content
        };

        Entry NumEntry(string text)
        {
            var entry = new Entry { Text = text, Style = numEntryStyle };
            entry.TextChanged += OnProfilChanged;
            return entry;
        }

        Border GradientBar(double radius, double height, Color from, Color to) => new Border
        {
            HorizontalOptions = LayoutOptions.Start,
            WidthRequest      = 0,
            StrokeThickness   = 0,
            StrokeShape       = new RoundRectangle { CornerRadius = radius },
            HeightRequest     = height,
            Background        = new LinearGradientBrush
            {
                StartPoint    = new Point(0, 0),
                EndPoint      = new Point(1, 0),
                GradientStops =
                {
                    new GradientStop(from, 0f),
                    new GradientStop(to, 1f)
                }
            }
        };

        Border Track(Color background, double radius, double height, View bar) => new Border
        {
            BackgroundColor = background,
            StrokeThickness = 0,
            StrokeShape     = new RoundRectangle { CornerRadius = radius },
            HeightRequest   = height,
            Content         = bar
        };

        // ── Root ──
        var root = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };

        // ── Header ──
        var header = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            Padding       = new Thickness(20, 52, 20, 0),
            ColumnSpacing = 12
        };

        var backArrow = new Label
        {
            Text              = "←",
            FontSize          = 20,
            TextColor         = colMain,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions   = LayoutOptions.Center
        };
        var backTap = new TapGestureRecognizer();
        backTap.Tapped += OnBackClicked;
        backArrow.GestureRecognizers.Add(backTap);
        header.Add(new Border
        {
            Style           = cardStyle,
            WidthRequest    = 44,
            HeightRequest   = 44,
            VerticalOptions = LayoutOptions.Center,
            Content         = backArrow
        }, 0);

        var titleStack = Stack(1,
            new Label
            {
                Text             = "🌱 SEVRAGE TABAGIQUE",
                FontSize         = 11,
                FontAttributes   = FontAttributes.Bold,
                CharacterSpacing = 1,
                TextColor        = colGreen
            },
            new Label
            {
                Text           = "Guide complet de transition",
                FontSize       = 20,
                FontAttributes = FontAttributes.Bold,
                TextColor      = colMain
            });
        titleStack.VerticalOptions = LayoutOptions.Center;
        header.Add(titleStack, 1);

        LblJoursSansTabac = CenteredText("0", 20, colGreen, bold: true);
        var badgeContent = Stack(0, LblJoursSansTabac, CenteredText("jours 🌿", 9, Color.FromArgb("#6EE7B7")));
        badgeContent.HorizontalOptions = LayoutOptions.Center;
        BadgeJours = new Border
        {
            BackgroundColor = Color.FromArgb("#F0FDF4"),
            Stroke          = new SolidColorBrush(Color.FromArgb("#BBF7D0")),
            StrokeThickness = 1.5,
            StrokeShape     = new RoundRectangle { CornerRadius = 12 },
            Padding         = new Thickness(12, 8),
            VerticalOptions = LayoutOptions.Center,
            Content         = badgeContent
        };
        header.Add(BadgeJours, 2);
        root.Add(header, 0, 0);

        // ── Tabs ──
        TabsPanel = new HorizontalStackLayout { Spacing = 8 };
        root.Add(new ScrollView
        {
            Orientation                   = ScrollOrientation.Horizontal,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            Padding                       = new Thickness(20, 14, 20, 0),
            Content                       = TabsPanel
        }, 0, 1);

        // ── Content ──
        var content = new VerticalStackLayout
        {
            Padding = new Thickness(20, 16, 20, 30),
            Spacing = 16
        };

        // ── TAB PROFIL ──
        TabProfil = new VerticalStackLayout { Spacing = 14 };

        EntryCigJour     = NumEntry("15");
        EntryAnneesTabac = NumEntry("10");
        EntryPrixPaquet  = NumEntry("11.50");

        var habitsGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) },
            ColumnSpacing     = 12
        };
        habitsGrid.Add(Stack(4, Section("CIGARETTES / JOUR"), InputFrame(EntryCigJour)), 0);
        habitsGrid.Add(Stack(4, Section("DEPUIS (années)"), InputFrame(EntryAnneesTabac)), 1);

        DateDebutVape = new DatePicker
        {
            Format          = "dd/MM/yyyy",
            TextColor       = colMain,
            BackgroundColor = Colors.Transparent,
            FontSize        = 13
        };
        DateDebutVape.DateSelected += OnDateChanged;

        var priceGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) },
            ColumnSpacing     = 12
        };
        priceGrid.Add(Stack(4, Section("PRIX / PAQUET (€)"), InputFrame(EntryPrixPaquet)), 0);
        priceGrid.Add(Stack(4, Section("DATE DE DÉBUT VAPE"), InputFrame(DateDebutVape)), 1);

        var smokerTypeLabel = Section("TYPE DE FUMEUR");
        smokerTypeLabel.Margin = new Thickness(0, 4, 0, 0);

        TypeFumeurPanel = new FlexLayout
        {
            Wrap           = FlexWrap.Wrap,
            Direction      = FlexDirection.Row,
            JustifyContent = FlexJustify.Start
        };

        TabProfil.Add(Card(Stack(14,
            Section("👤 MON PROFIL FUMEUR", colRose),
            habitsGrid,
            priceGrid,
            smokerTypeLabel,
            TypeFumeurPanel)));

        LblNiveauDep   = CenteredText("—", 16, colRose, bold: true);
        LblNicReco     = CenteredText("—", 22, colPurple, bold: true);
        LblTabacCumule = CenteredText("—", 16, colRed, bold: true);

        var dependencyGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)
            },
            ColumnSpacing = 10
        };
        dependencyGrid.Add(StatColumn(CenteredSection("DÉPENDANCE"), LblNiveauDep), 0);
        dependencyGrid.Add(StatColumn(CenteredSection("NIC. RECOMMANDÉE"), LblNicReco, CenteredText("mg/ml", 10, colSlate)), 1);
        dependencyGrid.Add(StatColumn(CenteredSection("TABAC CUMULÉ"), LblTabacCumule), 2);

        var physicalLabel = Section("NIVEAU DE DÉPENDANCE PHYSIQUE");
        physicalLabel.Margin = new Thickness(0, 6, 0, 2);

        BarDependance = GradientBar(6, 12, colRose, colRed);

        LblDepDetail = new Label
        {
            Text          = "",
            FontSize      = 12,
            TextColor     = colMuted,
            LineBreakMode = LineBreakMode.WordWrap
        };

        ProfilResultBorder = Card(Stack(10,
            Section("📊 VOTRE PROFIL DE DÉPENDANCE", colRose),
            dependencyGrid,
            physicalLabel,
            Track(Color.FromArgb("#F1F5F9"), 6, 12, BarDependance),
            LblDepDetail), 20, Color.FromArgb("#FDF2F8"));
        TabProfil.Add(ProfilResultBorder);

        MaterielConseille = new VerticalStackLayout { Spacing = 10 };
        TabProfil.Add(Card(Stack(12,
            Section("🔧 MATÉRIEL CONSEILLÉ POUR VOTRE PROFIL", colBlue),
            MaterielConseille)));

        StrategiePanel = new VerticalStackLayout { Spacing = 8 };
        TabProfil.Add(Card(Stack(12,
            Section("🗺\uFE0F STRATÉGIE DE SWITCH RECOMMANDÉE", colOrange),
            StrategiePanel)));

        content.Add(TabProfil);

        // ── TAB CORPS ──
        TabCorps = new VerticalStackLayout { Spacing = 14, IsVisible = false };

        ChronologiePanel = new VerticalStackLayout { Spacing = 0 };
        TabCorps.Add(Card(Stack(14,
            Section("⏱\uFE0F CHRONOLOGIE DES BIENFAITS", colGreen),
            new Label
            {
                Text      = "Ce qui se passe dans votre corps dès l'arrêt ou la réduction :",
                FontSize  = 12,
                TextColor = colMuted
            },
            ChronologiePanel)));

        CerveauPanel = new VerticalStackLayout { Spacing = 12 };
        TabCorps.Add(Card(Stack(12,
            Section("🧠 LE CERVEAU & LA NICOTINE", colPurple),
            CerveauPanel)));

        SymptoPanel = new VerticalStackLayout { Spacing = 10 };
        TabCorps.Add(Card(Stack(12,
            Section("⚡ SYMPTÔMES DE MANQUE — COMPRENDRE & GÉRER", colOrange),
            SymptoPanel)));

        ChangementsPanel = new VerticalStackLayout { Spacing = 10 };
        TabCorps.Add(Card(Stack(12,
            Section("🔄 CE QUI CHANGE AVEC LA VAPE", colViolet),
            ChangementsPanel), 20, Color.FromArgb("#F5F3FF")));

        content.Add(TabCorps);

        // ── TAB PROGRESSION ──
        TabProgression = new VerticalStackLayout { Spacing = 14, IsVisible = false };

        LblProgPct = CenteredText("0%", 20, Colors.White, bold: true);
        var circleContent = Stack(0, LblProgPct, CenteredText("réussi", 9, Color.FromArgb("#A7F3D0")));
        circleContent.VerticalOptions   = LayoutOptions.Center;
        circleContent.HorizontalOptions = LayoutOptions.Center;

        ProgressCircle = new Border
        {
            WidthRequest    = 80,
            HeightRequest   = 80,
            BackgroundColor = colGreen,
            StrokeThickness = 0,
            StrokeShape     = new RoundRectangle { CornerRadius = 40 },
            VerticalOptions = LayoutOptions.Center,
            Content         = circleContent
        };

        LblProgStatus = new Label
        {
            Text           = "Vous êtes sur la bonne voie !",
            FontSize       = 17,
            FontAttributes = FontAttributes.Bold,
            TextColor      = colDarkGreen
        };
        LblProgMessage = new Label
        {
            Text          = "",
            FontSize      = 12,
            TextColor     = colDeepGreen,
            LineBreakMode = LineBreakMode.WordWrap
        };
        var statusStack = Stack(4, LblProgStatus, LblProgMessage);
        statusStack.VerticalOptions = LayoutOptions.Center;

        var heroGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
            ColumnSpacing     = 16
        };
        heroGrid.Add(ProgressCircle, 0);
        heroGrid.Add(statusStack, 1);

        BarProgression = GradientBar(8, 16, colGreen, colBlue);

        HeroProgBorder = Card(Stack(14,
            heroGrid,
            Stack(6,
                Section("PROGRESSION GLOBALE"),
                Track(Color.FromArgb("#DCFCE7"), 8, 16, BarProgression))), 24, Color.FromArgb("#F0FDF4"));
        TabProgression.Add(HeroProgBorder);

        JalonsPanel = new VerticalStackLayout { Spacing = 8 };
        TabProgression.Add(Card(Stack(14,
            Section("🏆 JALONS DE PROGRESSION", colOrange),
            JalonsPanel)));

        LblEcoMois  = CenteredText("—", 22, colGreen, bold: true);
        LblEcoTotal = CenteredText("—", 22, colBlue, bold: true);
        LblEco1An   = CenteredText("—", 22, colPurple, bold: true);

        var savingsGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)
            },
            ColumnSpacing = 12
        };
        savingsGrid.Add(StatColumn(CenteredSection("CE MOIS"), LblEcoMois, CenteredText("€", 10, colSlate)), 0);
        savingsGrid.Add(StatColumn(CenteredSection("DEPUIS LE DÉBUT"), LblEcoTotal, CenteredText("€", 10, colSlate)), 1);
        savingsGrid.Add(StatColumn(CenteredSection("PROJECTION 1 AN"), LblEco1An, CenteredText("€", 10, colSlate)), 2);

        LblEcoBonus = new Label
        {
            Text                    = "",
            FontSize                = 12,
            FontAttributes          = FontAttributes.Bold,
            TextColor               = colDarkGreen,
            HorizontalTextAlignment = TextAlignment.Center
        };
        EcoBonusBorder = new Border
        {
            BackgroundColor = Color.FromArgb("#D1FAE5"),
            StrokeThickness = 0,
            StrokeShape     = new RoundRectangle { CornerRadius = 10 },
            Padding         = new Thickness(14, 10),
            Content         = LblEcoBonus
        };

        TabProgression.Add(Card(Stack(12,
            Section("💰 VOS ÉCONOMIES", colDarkGreen),
            savingsGrid,
            EcoBonusBorder), 20, Color.FromArgb("#ECFDF5")));

        var colDarkRed = Color.FromArgb("#991B1B");
        LblCigEvitees        = CenteredText("—", 30, colRed, bold: true);
        LblSubstancesEvitees = CenteredText("—", 22, colDarkRed, bold: true);

        var avoidedGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) },
            ColumnSpacing     = 16
        };
        avoidedGrid.Add(StatColumn(
            CenteredSection("🚬 CIGARETTES ÉVITÉES", colRed),
            LblCigEvitees,
            CenteredText("depuis le début", 10, colSlate)), 0);
        avoidedGrid.Add(StatColumn(
            CenteredSection("☠\uFE0F SUBSTANCES ÉVITÉES", colDarkRed),
            LblSubstancesEvitees,
            CenteredText("composés toxiques", 10, colSlate)), 1);

        TabProgression.Add(Card(avoidedGrid, 20, Color.FromArgb("#FEF2F2")));

        LblMotivation = new Label
        {
            Text           = "",
            FontSize       = 14,
            TextColor      = colBrownText,
            LineBreakMode  = LineBreakMode.WordWrap,
            FontAttributes = FontAttributes.Italic
        };
        MotivBorder = Card(Stack(8,
            Section("💬 MESSAGE POUR VOUS", colBrownTitle),
            LblMotivation), 20, Color.FromArgb("#FFF7ED"));
        TabProgression.Add(MotivBorder);

        content.Add(TabProgression);

        // ── TAB JOURNAL ──
        TabJournal = new VerticalStackLayout { Spacing = 14, IsVisible = false };

        HumeurPanel = new HorizontalStackLayout
        {
            Spacing           = 10,
            HorizontalOptions = LayoutOptions.Center
        };

        SliderEnvie = new Slider
        {
            Minimum           = 0,
            Maximum           = 10,
            Value             = 2,
            MinimumTrackColor = colRose,
            MaximumTrackColor = colInputLine,
            ThumbColor        = colRose
        };
        SliderEnvie.ValueChanged += OnSliderChanged;

        var sliderGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 12
        };
        sliderGrid.Add(new Label { Text = "0", FontSize = 12, TextColor = colGreen, VerticalOptions = LayoutOptions.Center }, 0);
        sliderGrid.Add(SliderEnvie, 1);
        sliderGrid.Add(new Label { Text = "10", FontSize = 12, TextColor = colRed, VerticalOptions = LayoutOptions.Center }, 2);

        LblEnvieVal = CenteredText("Envie : 2/10 — Bien géré 👍", 12, colMuted);

        EditorNote = new Editor
        {
            Placeholder           = "Comment s'est passée votre journée ?",
            Background            = Brush.Transparent,
            TextColor             = colMain,
            FontSize              = 13,
            AutoSize              = EditorAutoSizeOption.TextChanges,
            MinimumHeightRequest  = 70
        };

        var saveButton = new Button
        {
            Text            = "💾  Enregistrer l'entrée",
            BackgroundColor = colBlue,
            TextColor       = Colors.White,
            FontAttributes  = FontAttributes.Bold,
            FontSize        = 13,
            CornerRadius    = 12,
            HeightRequest   = 46
        };
        saveButton.Clicked += OnSaveJournalEntry;

        TabJournal.Add(Card(Stack(14,
            Section("📝 ENTRÉE DU JOUR", colBlue),
            Stack(8, Section("COMMENT VOUS SENTEZ-VOUS ?"), HumeurPanel),
            Stack(6, Section("NIVEAU D'ENVIE DE FUMER (0–10)"), sliderGrid, LblEnvieVal),
            Stack(6,
                Section("NOTE DU JOUR (optionnel)"),
                new Border
                {
                    Stroke          = new SolidColorBrush(colInputLine),
                    StrokeThickness = 1,
                    StrokeShape     = new RoundRectangle { CornerRadius = 10 },
                    Padding         = new Thickness(12, 8),
                    Content         = EditorNote
                }),
            saveButton)));

        JournalHistorique = new VerticalStackLayout { Spacing = 8 };
        TabJournal.Add(Card(Stack(12,
            Section("📅 HISTORIQUE", colMuted),
            JournalHistorique)));

        content.Add(TabJournal);

        // ── TAB AIDE ──
        TabAide = new VerticalStackLayout { Spacing = 14, IsVisible = false };

        CrisePanel = new VerticalStackLayout { Spacing = 10 };
        TabAide.Add(Card(Stack(12,
            Section("🆘 J'AI ENVIE DE FUMER MAINTENANT", Color.FromArgb("#F97316")),
            new Label
            {
                Text      = "Une envie de fumer dure en moyenne 3 à 5 minutes. Voici comment la surmonter :",
                FontSize  = 12,
                TextColor = colBrownText
            },
            CrisePanel), 20, Color.FromArgb("#FFF7ED")));

        FaqPanel = new VerticalStackLayout { Spacing = 0 };
        TabAide.Add(Card(Stack(12,
            Section("❓ QUESTIONS FRÉQUENTES", colBlue),
            FaqPanel)));

        TemoignagesPanel = new VerticalStackLayout { Spacing = 12 };
        TabAide.Add(Card(Stack(12,
            Section("💬 ILS L'ONT FAIT — TÉMOIGNAGES", colViolet),
            TemoignagesPanel), 20, Color.FromArgb("#F5F3FF")));

        TabAide.Add(Card(Stack(8,
            Section("📞 RESSOURCES & AIDE PROFESSIONNELLE", colDarkGreen),
            new Label
            {
                FontSize      = 12,
                TextColor     = colDeepGreen,
                LineBreakMode = LineBreakMode.WordWrap,
                Text          = "• Tabac Info Service : 3989 (gratuit, lun-sam 8h-20h)\n• Application Tabac Info Service (iOS / Android)\n• Consultation tabacologue : remboursée par l'Assurance Maladie\n• Substituts nicotiniques remboursés jusqu'à 150 €/an\n• Mon espace santé : dossier de suivi avec votre médecin"
            }), 20, Color.FromArgb("#F0FDF4")));

        content.Add(TabAide);

        root.Add(new ScrollView { Content = content }, 0, 2);

        Content = root;
    }
}
