/*
 * Builds, in code, a page that lists the products of the current DIY or Mixo mode and all brands
 * from Database.Instance, with a strip of family tags, two search boxes and a modal overlay for
 * adding or editing brands and Mixo recipes. The constructor builds the controls and then calls
 * LoadData, which fills the caches _allProducts and _allBrands; the family filter and both
 * searches work from these caches rather than from the database. The mode toggles flip
 * _isMixoMode, recolour the page through ApplyModeTheme and reload. _editingBrand and
 * _modalIsFabricant, set when the modal opens, decide what OnConfirmModal saves.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace MyDIY;

public partial class FabricantsPage : ContentPage
{
    /// <summary>
    /// Products of the current mode only, replaced on each LoadData; the family filter and product
    /// search both start again from this list.
    /// </summary>
    private List<ProductDIY> _allProducts = new();
    /// <summary>
    /// All brands, with no mode filter; the base list for the brand search.
    /// </summary>
    private List<FabricantDIY> _allBrands = new();
    /// <summary>
    /// False means DIY. LoadData filters products on it, and the colour choices throughout the page
    /// depend on it.
    /// </summary>
    private bool _isMixoMode = false;

    /// <summary>
    /// Assigned only in InitializeComponent; the MemberNotNull attribute there lets the compiler
    /// treat them as set after the constructor.
    /// </summary>
    private Label LblModeTag;
    private Border ToggleDIY;
    private Label LblDIYTab;
    private Border ToggleMixo;
    private Label LblMixoTab;
    private Border BtnAddBorder;
    private HorizontalStackLayout FamilleTagsPanel;
    private Label LblCatalogueTitle;
    private Label LblCatalogueCount;
    private SearchBar SearchProducts;
    private CollectionView ProductsList;
    private SearchBar SearchBrands;
    private CollectionView BrandsList;
    private Grid ModalOverlay;
    private Grid ModalHeader;
    private Label LblModalMode;
    private Label LblModalTitle;
    private HorizontalStackLayout ModalTypePanel;
    private Entry EntryPseudo;
    private VerticalStackLayout ModalFieldsPanel;
    private Border BtnConfirmBorder;
    private Label LblConfirm;

    /// <summary>
    /// InitializeComponent must run first, because LoadData writes into the controls it creates.
    /// </summary>
    public FabricantsPage()
    {
        InitializeComponent();
        LoadData();
    }

    // ---------- Mise en page ----------

    [MemberNotNull(
        nameof(LblModeTag), nameof(ToggleDIY), nameof(LblDIYTab), nameof(ToggleMixo), nameof(LblMixoTab),
        nameof(BtnAddBorder), nameof(FamilleTagsPanel), nameof(LblCatalogueTitle), nameof(LblCatalogueCount),
        nameof(SearchProducts), nameof(ProductsList), nameof(SearchBrands), nameof(BrandsList),
        nameof(ModalOverlay), nameof(ModalHeader), nameof(LblModalMode), nameof(LblModalTitle),
        nameof(ModalTypePanel), nameof(EntryPseudo), nameof(ModalFieldsPanel), nameof(BtnConfirmBorder),
        nameof(LblConfirm))]
    private void InitializeComponent()
    {
        static void AddTap(View view, EventHandler<TappedEventArgs> handler)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += handler;
            view.GestureRecognizers.Add(tap);
        }

        var textMain    = Color.FromArgb("#1E293B");
        var textMuted   = Color.FromArgb("#64748B");
        var accentDIY   = Color.FromArgb("#8B5CF6");
        var accentMixo  = Color.FromArgb("#F59E0B");
        var textHint    = Color.FromArgb("#94A3B8");
        var inputStroke = Color.FromArgb("#E2E8F0");

        var cardStyle = new Style(typeof(Border))
        {
            Setters =
            {
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.White },
                new Setter { Property = Border.StrokeThicknessProperty,        Value = 0d },
                new Setter
                {
                    Property = Border.StrokeShapeProperty,
                    Value    = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 16 },
                },
                new Setter
                {
                    Property = VisualElement.ShadowProperty,
                    Value    = new Shadow
                    {
                        Brush   = new SolidColorBrush(textHint),
                        Offset  = new Point(0, 4),
                        Radius  = 12,
                        Opacity = 0.12f,
                    },
                },
            },
        };

        var sectionLabelStyle = new Style(typeof(Label))
        {
            Setters =
            {
                new Setter { Property = Label.FontSizeProperty,         Value = 10d },
                new Setter { Property = Label.FontAttributesProperty,   Value = FontAttributes.Bold },
                new Setter { Property = Label.CharacterSpacingProperty, Value = 0.8 },
                new Setter { Property = Label.TextColorProperty,        Value = textMuted },
            },
        };

        Resources = new ResourceDictionary
        {
            { "TMain",      textMain },
            { "TMuted",     textMuted },
            { "AccentDIY",  accentDIY },
            { "AccentMixo", accentMixo },
            { "Card",       cardStyle },
            { "SL",         sectionLabelStyle },
        };

        BackgroundColor = Color.FromArgb("#F4F7FC");
        Shell.SetNavBarIsVisible(this, false);

        // En-tête : retour
        var backLabel = new Label
        {
            Text              = "←",
            FontSize          = 20,
            TextColor         = textMain,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions   = LayoutOptions.Center,
        };
        AddTap(backLabel, OnBackClicked);
        var backButton = new Border
        {
            Style           = cardStyle,
            WidthRequest    = 44,
            HeightRequest   = 44,
            VerticalOptions = LayoutOptions.Center,
            Content         = backLabel,
        };

        // En-tête : titre
        LblModeTag = new Label
        {
            Text             = "🧪 CATALOGUE DIY",
            FontSize         = 11,
            FontAttributes   = FontAttributes.Bold,
            CharacterSpacing = 1,
            TextColor        = accentDIY,
        };
        var titleStack = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.Center,
            Spacing         = 1,
            Margin          = new Thickness(10, 0),
            Children =
            {
                LblModeTag,
                new Label
                {
                    Text           = "Fabricants & Produits",
                    FontSize       = 22,
                    FontAttributes = FontAttributes.Bold,
                    TextColor      = textMain,
                },
            },
        };

        // En-tête : bascule DIY / Mixo
        LblDIYTab = new Label
        {
            Text            = "DIY",
            TextColor       = Colors.White,
            FontSize        = 12,
            FontAttributes  = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
        };
        ToggleDIY = new Border
        {
            StrokeThickness = 0,
            StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 10 },
            BackgroundColor = accentDIY,
            Shadow          = new Shadow
            {
                Brush   = new SolidColorBrush(accentDIY),
                Offset  = new Point(0, 2),
                Radius  = 6,
                Opacity = 0.3f,
            },
            Content = new HorizontalStackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions   = LayoutOptions.Center,
                Spacing           = 5,
                Padding           = new Thickness(10, 0),
                Children =
                {
                    new Label { Text = "🧪", FontSize = 13, VerticalOptions = LayoutOptions.Center },
                    LblDIYTab,
                },
            },
        };
        AddTap(ToggleDIY, OnToggleDIY);

        LblMixoTab = new Label
        {
            Text            = "Mixo",
            TextColor       = textHint,
            FontSize        = 12,
            FontAttributes  = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
        };
        ToggleMixo = new Border
        {
            StrokeThickness = 0,
            StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 10 },
            BackgroundColor = Colors.Transparent,
            Content = new HorizontalStackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions   = LayoutOptions.Center,
                Spacing           = 5,
                Padding           = new Thickness(10, 0),
                Children =
                {
                    new Label { Text = "🍹", FontSize = 13, VerticalOptions = LayoutOptions.Center },
                    LblMixoTab,
                },
            },
        };
        AddTap(ToggleMixo, OnToggleMixo);

        var toggleGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) },
            ColumnSpacing     = 4,
            WidthRequest      = 180,
        };
        toggleGrid.Add(ToggleDIY, 0);
        toggleGrid.Add(ToggleMixo, 1);

        var toggleBorder = new Border
        {
            BackgroundColor = Color.FromArgb("#F1F5F9"),
            StrokeThickness = 0,
            StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 14 },
            Padding         = new Thickness(4),
            HeightRequest   = 44,
            VerticalOptions = LayoutOptions.Center,
            Content         = toggleGrid,
        };

        // En-tête : bouton Ajouter
        BtnAddBorder = new Border
        {
            BackgroundColor = Color.FromArgb("#EDE9FE"),
            StrokeThickness = 0,
            StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 14 },
            Padding         = new Thickness(14, 0),
            HeightRequest   = 44,
            VerticalOptions = LayoutOptions.Center,
            Content = new HorizontalStackLayout
            {
                Spacing         = 6,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        Text            = "+",
                        FontSize        = 18,
                        FontAttributes  = FontAttributes.Bold,
                        TextColor       = accentDIY,
                        VerticalOptions = LayoutOptions.Center,
                    },
                    new Label
                    {
                        Text            = "Ajouter",
                        FontSize        = 12,
                        FontAttributes  = FontAttributes.Bold,
                        TextColor       = accentDIY,
                        VerticalOptions = LayoutOptions.Center,
                    },
                },
            },
        };
        AddTap(BtnAddBorder, OnShowAddModal);

        var header = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
            },
            ColumnSpacing = 10,
        };
        header.Add(backButton, 0);
        header.Add(titleStack, 1);
        header.Add(toggleBorder, 2);
        header.Add(BtnAddBorder, 3);

        // Bandeau des familles
        FamilleTagsPanel = new HorizontalStackLayout { Spacing = 8 };
        var tagsScroll = new ScrollView
        {
            Orientation                   = ScrollOrientation.Horizontal,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            Content                       = FamilleTagsPanel,
        };

        // Carte produits
        LblCatalogueTitle = new Label { Text = "ARÔMES DIY", Style = sectionLabelStyle, TextColor = accentDIY };
        LblCatalogueCount = new Label { Text = "0 produit(s)", FontSize = 12, TextColor = textMuted };

        SearchProducts = new SearchBar
        {
            Placeholder      = "Rechercher…",
            PlaceholderColor = textHint,
            TextColor        = textMain,
            BackgroundColor  = Colors.Transparent,
            FontSize         = 12,
        };
        SearchProducts.TextChanged += OnProductSearchChanged;

        var productsHeader = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
            Padding           = new Thickness(20, 16, 16, 12),
        };
        productsHeader.Add(new VerticalStackLayout
        {
            Spacing  = 1,
            Children = { LblCatalogueTitle, LblCatalogueCount },
        }, 0);
        productsHeader.Add(new Border
        {
            Stroke          = new SolidColorBrush(inputStroke),
            StrokeThickness = 1,
            StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 10 },
            Padding         = new Thickness(8, 0),
            HeightRequest   = 36,
            WidthRequest    = 200,
            Content         = SearchProducts,
        }, 1);

        ProductsList = new CollectionView
        {
            ItemTemplate = CreateProduitTemplate(),
            EmptyView = new Label
            {
                Text                    = "Aucun produit.\nAppuyez sur ＋ pour en ajouter.",
                FontSize                = 13,
                TextColor               = textHint,
                HorizontalOptions       = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin                  = new Thickness(0, 30),
            },
        };

        var productsGrid = new Grid
        {
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) },
        };
        productsGrid.Add(productsHeader, 0, 0);
        productsGrid.Add(ProductsList, 0, 1);

        var productsCard = new Border { Style = cardStyle, Padding = new Thickness(0), Content = productsGrid };

        // Carte fabricants
        SearchBrands = new SearchBar
        {
            Placeholder      = "Marque…",
            PlaceholderColor = textHint,
            TextColor        = textMain,
            BackgroundColor  = Colors.Transparent,
            FontSize         = 12,
        };
        SearchBrands.TextChanged += OnBrandSearchChanged;

        var brandsHeader = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
            Padding           = new Thickness(20, 16, 16, 12),
        };
        brandsHeader.Add(new Label { Text = "FABRICANTS", Style = sectionLabelStyle }, 0);
        brandsHeader.Add(new Border
        {
            Stroke          = new SolidColorBrush(inputStroke),
            StrokeThickness = 1,
            StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 10 },
            Padding         = new Thickness(8, 0),
            HeightRequest   = 36,
            WidthRequest    = 140,
            Content         = SearchBrands,
        }, 1);

        BrandsList = new CollectionView
        {
            SelectionMode = SelectionMode.Single,
            EmptyView = new Label
            {
                Text                    = "Aucun fabricant.\nAppuyez sur ＋ pour en créer un.",
                FontSize                = 13,
                TextColor               = textHint,
                HorizontalOptions       = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin                  = new Thickness(0, 30),
            },
        };

        BrandsList.SelectionChanged += OnBrandSelected;

        var brandsGrid = new Grid
        {
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) },
        };
        brandsGrid.Add(brandsHeader, 0, 0);
        brandsGrid.Add(BrandsList, 0, 1);

        var brandsCard = new Border { Style = cardStyle, Padding = new Thickness(0), Content = brandsGrid };

        var listsGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(3, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
            },
            ColumnSpacing = 16,
        };
        listsGrid.Add(productsCard, 0);
        listsGrid.Add(brandsCard, 1);

        var mainGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
            },
            Padding    = new Thickness(20, 52, 20, 20),
            RowSpacing = 14,
        };
        mainGrid.Add(header, 0, 0);
        mainGrid.Add(tagsScroll, 0, 1);
        mainGrid.Add(listsGrid, 0, 2);

        // ---------- Modale ----------

        LblModalMode = new Label
        {
            Text             = "🧪 MODE DIY",
            FontSize         = 10,
            FontAttributes   = FontAttributes.Bold,
            CharacterSpacing = 0.8,
            TextColor        = accentDIY,
        };
        LblModalTitle = new Label
        {
            Text           = "Nouveau fabricant",
            FontSize       = 18,
            FontAttributes = FontAttributes.Bold,
            TextColor      = textMain,
        };

        var closeLabel = new Label
        {
            Text              = "✕",
            FontSize          = 14,
            FontAttributes    = FontAttributes.Bold,
            TextColor         = accentDIY,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions   = LayoutOptions.Center,
        };
        AddTap(closeLabel, OnCloseModal);

        ModalHeader = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
            Padding           = new Thickness(24, 20, 20, 16),
            BackgroundColor   = Color.FromArgb("#F5F3FF"),
        };
        ModalHeader.Add(new VerticalStackLayout
        {
            Spacing  = 2,
            Children = { LblModalMode, LblModalTitle },
        }, 0);
        ModalHeader.Add(new Border
        {
            WidthRequest    = 32,
            HeightRequest   = 32,
            BackgroundColor = Color.FromArgb("#EDE9FE"),
            StrokeThickness = 0,
            StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 16 },
            VerticalOptions = LayoutOptions.Center,
            Content         = closeLabel,
        }, 1);

        ModalTypePanel = new HorizontalStackLayout { Spacing = 8 };

        EntryPseudo = new Entry
        {
            Placeholder      = "Votre pseudo ou prénom",
            PlaceholderColor = textHint,
            TextColor        = textMain,
            FontSize         = 14,
            BackgroundColor  = Colors.Transparent,
        };

        ModalFieldsPanel = new VerticalStackLayout { Spacing = 14 };

        var modalBody = new ScrollView
        {
            Padding = new Thickness(24, 20),
            Content = new VerticalStackLayout
            {
                Spacing = 16,
                Children =
                {
                    new VerticalStackLayout
                    {
                        Spacing = 6,
                        Children =
                        {
                            new Label
                            {
                                Text             = "TYPE DE FICHE",
                                FontSize         = 10,
                                FontAttributes   = FontAttributes.Bold,
                                CharacterSpacing = 0.8,
                                TextColor        = textMuted,
                            },
                            ModalTypePanel,
                        },
                    },
                    new VerticalStackLayout
                    {
                        Spacing = 6,
                        Children =
                        {
                            new Label
                            {
                                Text             = "VOTRE PSEUDO  *",
                                FontSize         = 10,
                                FontAttributes   = FontAttributes.Bold,
                                CharacterSpacing = 0.8,
                                TextColor        = textMuted,
                            },
                            new Border
                            {
                                Stroke          = new SolidColorBrush(inputStroke),
                                StrokeThickness = 1.5,
                                StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 10 },
                                Padding         = new Thickness(12, 0),
                                HeightRequest   = 46,
                                Content         = EntryPseudo,
                            },
                        },
                    },
                    ModalFieldsPanel,
                },
            },
        };

        var cancelLabel = new Label
        {
            Text              = "Annuler",
            FontSize          = 14,
            FontAttributes    = FontAttributes.Bold,
            TextColor         = textMuted,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions   = LayoutOptions.Center,
        };
        AddTap(cancelLabel, OnCloseModal);

        LblConfirm = new Label
        {
            Text              = "✓  Enregistrer",
            FontSize          = 14,
            FontAttributes    = FontAttributes.Bold,
            TextColor         = Colors.White,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions   = LayoutOptions.Center,
        };
        AddTap(LblConfirm, OnConfirmModal);

        BtnConfirmBorder = new Border
        {
            BackgroundColor = accentDIY,
            StrokeThickness = 0,
            StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 12 },
            HeightRequest   = 46,
            Content         = LblConfirm,
        };

        var modalFooter = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) },
            ColumnSpacing     = 12,
            Padding           = new Thickness(24, 16),
            BackgroundColor   = Color.FromArgb("#FAFBFF"),
        };
        modalFooter.Add(new Border
        {
            BackgroundColor = Color.FromArgb("#F1F5F9"),
            StrokeThickness = 0,
            StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 12 },
            HeightRequest   = 46,
            Content         = cancelLabel,
        }, 0);
        modalFooter.Add(BtnConfirmBorder, 1);

        var modalGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
            },
        };
        modalGrid.Add(ModalHeader, 0, 0);
        modalGrid.Add(modalBody, 0, 1);
        modalGrid.Add(modalFooter, 0, 2);

        var modalCard = new Border
        {
            BackgroundColor       = Colors.White,
            StrokeThickness       = 0,
            StrokeShape           = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 20 },
            Padding               = new Thickness(0),
            WidthRequest          = 500,
            MaximumHeightRequest  = 700,
            HorizontalOptions     = LayoutOptions.Center,
            VerticalOptions       = LayoutOptions.Center,
            Shadow                = new Shadow
            {
                Brush   = new SolidColorBrush(Colors.Black),
                Offset  = new Point(0, 20),
                Radius  = 40,
                Opacity = 0.25f,
            },
            Content = modalGrid,
        };

        ModalOverlay = new Grid
        {
            IsVisible       = false,
            BackgroundColor = Color.FromArgb("#88000000"),
            Children        = { modalCard },
        };

        Content = new Grid
        {
            Children = { mainGrid, ModalOverlay },
        };
    }

    // ─── Adaptation au mode DIY / Mixo ─────────────────────────────────
    private void ApplyModeTheme()
    {
        // The Mixo colour here differs from the amber accentMixo used at build time; both mode
        // colours are repeated literally in the methods below.
        var mainColor = _isMixoMode
            ? Color.FromArgb("#EC4899") // Rose (Mixo)
            : Color.FromArgb("#8B5CF6"); // Violet (DIY)

        // Mettre à jour les accents dans les ressources de la page
        this.Resources["AccentDIY"] = mainColor;

        // Mettre à jour les toggles principaux
        if (_isMixoMode)
        {
            // In Mixo mode the DIY tab goes transparent with muted text and the Mixo tab takes the
            // solid accent; the else branch mirrors this.
            ToggleDIY.BackgroundColor = Colors.Transparent;
            LblDIYTab.TextColor = Color.FromArgb("#94A3B8");

            ToggleMixo.BackgroundColor = mainColor;
            LblMixoTab.TextColor = Colors.White;
        }
        else
        {
            // Only lookups by key see the resource entry changed above; controls that were given
            // the colour directly keep it, hence these explicit assignments.
            ToggleDIY.BackgroundColor = mainColor;
            LblDIYTab.TextColor = Colors.White;

            ToggleMixo.BackgroundColor = Colors.Transparent;
            LblMixoTab.TextColor = Color.FromArgb("#94A3B8");
        }

        // Adapter les textes
        LblModeTag.Text = _isMixoMode ? "🍹 CATALOGUE MIXO" : "🧪 CATALOGUE DIY";
        LblCatalogueTitle.Text = _isMixoMode ? "RECETTES MIXO" : "ARÔMES DIY";
        // The three casts that follow rely on each search bar and the pseudo entry sitting
        // directly inside the Border built for it in InitializeComponent.
        BtnAddBorder.BackgroundColor = _isMixoMode ? Color.FromArgb("#FDF2F8") : Color.FromArgb("#EDE9FE");

        // Adapter les couleurs des bordures explicites (pour éviter les {}{} inline résiduels)
        ((VisualElement)SearchProducts.Parent).BackgroundColor = _isMixoMode
            ? Color.FromArgb("#FDF2F8")
            : Color.FromArgb("#F1F5F9");

        ((VisualElement)SearchBrands.Parent).BackgroundColor = _isMixoMode
            ? Color.FromArgb("#FDF2F8")
            : Color.FromArgb("#F1F5F9");

        ((VisualElement)EntryPseudo.Parent).BackgroundColor = _isMixoMode
            ? Color.FromArgb("#FDF2F8")
            : Color.FromArgb("#F1F5F9");

        // Boutons de sélection du type de fiche dans la modale
        if (ModalTypePanel != null && ModalTypePanel.Children.Count >= 2)
        {
            // Mettre à jour les boutons du Type de Fiche (DIY / Mixo)
            var btnDIY = ModalTypePanel.Children[0] as Border;
            // Index 0 is the DIY tab and index 1 the Mixo tab, in the order BuildModalTypePanel
            // adds them.
            var btnMix = ModalTypePanel.Children[1] as Border;

            // These backgrounds follow the page mode, whereas BuildModalTypePanel colours the tabs
            // by _modalIsFabricant; the next BuildModalTypePanel call recreates the tabs.
            if (btnDIY != null && btnMix != null)
            {
                if (_isMixoMode)
                {
                    btnDIY.BackgroundColor = Color.FromArgb("#F8FAFC");
                    if (btnDIY.Content is HorizontalStackLayout hslDIY && hslDIY.Children.Count >= 2)
                    {
                        (hslDIY.Children[0] as Label).TextColor = Color.FromArgb("#94A3B8");
                        (hslDIY.Children[1] as Label).TextColor = Color.FromArgb("#94A3B8");
                    }

                    btnMix.BackgroundColor = Color.FromArgb("#EC4899");
                    if (btnMix.Content is HorizontalStackLayout hslMix && hslMix.Children.Count >= 2)
                    {
                        (hslMix.Children[0] as Label).TextColor = Colors.White;
                        (hslMix.Children[1] as Label).TextColor = Colors.White;
                    }
                }
                else
                {
                    btnDIY.BackgroundColor = Color.FromArgb("#8B5CF6");
                    if (btnDIY.Content is HorizontalStackLayout hslDIY && hslDIY.Children.Count >= 2)
                    {
                        (hslDIY.Children[0] as Label).TextColor = Colors.White;
                        (hslDIY.Children[1] as Label).TextColor = Colors.White;
                    }

                    btnMix.BackgroundColor = Color.FromArgb("#F8FAFC");
                    if (btnMix.Content is HorizontalStackLayout hslMix && hslMix.Children.Count >= 2)
                    {
                        (hslMix.Children[0] as Label).TextColor = Color.FromArgb("#94A3B8");
                        (hslMix.Children[1] as Label).TextColor = Color.FromArgb("#94A3B8");
                    }
                }
            }
        }
    }

    /// <summary>
    /// The guard skips the recolour and the database reload when DIY is already active. The reload
    /// is needed because _allProducts holds only the products of one mode.
    /// </summary>
    private void OnToggleDIY(object? sender, EventArgs e)
    {
        if (_isMixoMode)
        {
            _isMixoMode = false;
            ApplyModeTheme();
            LoadData();
        }
    }

    /// <summary>
    /// Same pattern as OnToggleDIY: act only on a real change of mode, then recolour and reload.
    /// </summary>
    private void OnToggleMixo(object? sender, EventArgs e)
    {
        if (!_isMixoMode)
        {
            _isMixoMode = true;
            ApplyModeTheme();
            LoadData();
        }
    }

    // ---------- Données ----------

    private void LoadData()
    {
        var db = Database.Instance;
        // Cleared before the tags are built, so MakeFamilleTag highlights "Tout" and any earlier
        // family choice is dropped.
        _familySelected = "";
        // For example, in Mixo mode a product with IsMixo false is left out, so the counter and
        // the tags only reflect Mixo products.
        _allProducts = db.GetAllProducts().Where(p => p.IsMixo == _isMixoMode).ToList();
        _allBrands   = db.GetAllBrands();

        // Compteur
        LblCatalogueCount.Text = $"{_allProducts.Count} produit(s)";
        // A new collection is assigned each time; the list is replaced rather than edited in
        // place, and the search handlers do the same.
        ProductsList.ItemsSource = new ObservableCollection<ProductDIY>(_allProducts);

        // Bandeau non-arômes
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // "Tout" comes first with an empty key, which FilterByFamily reads as "no filter".
        var tagButtons = new List<View>
        {
            MakeFamilleTag("Tout", () => FilterByFamily("").FireAndForget())
        };

        // Liste pré-définie de familles communes (affichées même vides)
        string[] standardFamilies = { "Nicotine", "PG/VG", "Support", "Machine", "Autre" };

        // seen removes duplicates case-insensitively across all three sources, and the first
        // spelling wins: a product family "nicotine" adds nothing because "Nicotine" was added
        // first. The key k is captured by the tap closure.
        void AddFamilyTag(string? fam)
        {
            var k = fam ?? "";
            if (seen.Add(k))
                tagButtons.Add(MakeFamilleTag(
                    string.IsNullOrEmpty(k) ? "Sans type" : k,
                    () => FilterByFamily(k).FireAndForget()));
        }

        // The standard families are added before any product is read, so their tags always appear,
        // even with no matching product.
        foreach (var sf in standardFamilies)
            AddFamilyTag(sf);

        // Families other than "Arôme", with blanks skipped, one tag each in alphabetical order.
        foreach (var fam in _allProducts
            .Where(p => p.Famille != "Arôme")
            .Select(p => p.Famille)
            .Where(f => !string.IsNullOrWhiteSpace(f))
            .Distinct()
            .OrderBy(f => f))
            AddFamilyTag(fam);

        // Arôme products contribute their SousFamille instead; a blank one becomes "Sans famille",
        // a value that FilterByFamily handles as a special case.
        foreach (var fam in _allProducts
            .Where(p => p.Famille == "Arôme")
            .Select(p => string.IsNullOrWhiteSpace(p.SousFamille) ? "Sans famille" : p.SousFamille)
            .Distinct()
            .OrderBy(f => f))
            AddFamilyTag(fam);

        // The strip is cleared and refilled in full, so tags from the previous mode do not remain.
        FamilleTagsPanel.Children.Clear();
        foreach (var tag in tagButtons)
            FamilleTagsPanel.Children.Add(tag);

        BrandsList.ItemsSource = new ObservableCollection<FabricantDIY>(_allBrands);
        // When a box still holds text, clearing it raises TextChanged, and the handlers then reset
        // the lists from the new caches.
        SearchProducts.Text = "";
        SearchBrands.Text   = "";
    }

    /// <summary>
    /// Builds a tappable pill whose colours follow the selection at build time; FilterByFamily
    /// later recolours the same pills in place using the same rule.
    /// </summary>
    private View MakeFamilleTag(string text, Action onClick)
    {
        // With no family selected, both "Tout" and "Sans type" count as selected.
        bool isSelected = (text == "Tout" && string.IsNullOrEmpty(_familySelected)) ||
                          (text == "Sans type" && string.IsNullOrEmpty(_familySelected)) ||
                          (text == _familySelected);

        // The active pill is filled with the mode colour; inactive pills use a light background
        // with mode-coloured text.
        var bgColor = isSelected
            ? (_isMixoMode ? Color.FromArgb("#EC4899") : Color.FromArgb("#8B5CF6")) // Actif
            : (_isMixoMode ? Color.FromArgb("#FDF2F8") : Color.FromArgb("#F1F5F9"));  // Inactif

        var textColor = isSelected
            ? Colors.White
            : (_isMixoMode ? Color.FromArgb("#EC4899") : Color.FromArgb("#8B5CF6"));

        var label = new Label
        {
            Text                    = text,
            TextColor               = textColor,
            FontSize                = 11,
            FontAttributes          = FontAttributes.Bold,
            VerticalOptions         = LayoutOptions.Center,
            VerticalTextAlignment   = TextAlignment.Center,
        };
        var pill = new Border
        {
            Padding         = new Thickness(12, 3),
            BackgroundColor = bgColor,
            Content         = label,
            StrokeThickness = 0,
            StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 12 },
            VerticalOptions = LayoutOptions.Center,
        };
        // The tap just runs the closure supplied by LoadData, which starts FilterByFamily without
        // awaiting it.
        var tap = new TapGestureRecognizer();
        tap.Tapped += (_, _) => onClick();
        pill.GestureRecognizers.Add(tap);
        return pill;
    }

    /// <summary>
    /// An empty string means no family filter is active.
    /// </summary>
    private string _familySelected = "";
    /// <summary>
    /// Matching is a case-insensitive substring test on Famille or SousFamille. For example,
    /// "Nicotine" becomes "nicotine" and matches any product whose family contains it; "Sans
    /// famille" also matches Arôme products with a blank SousFamille, since no stored value carries
    /// that text.
    /// </summary>
    private async Task FilterByFamily(string famille)
    {
        _familySelected = famille;
        var filter = famille.ToLowerInvariant();
        var filtered = _allProducts.Where(p =>
            string.IsNullOrEmpty(filter) ||
            (famille == "Sans famille" && p.Famille == "Arôme" && string.IsNullOrWhiteSpace(p.SousFamille)) ||
            (p.Famille                   ?? "").ToLowerInvariant().Contains(filter) ||
            (p.SousFamille               ?? "").ToLowerInvariant().Contains(filter)
        ).ToList();

        // Mettre à jour l'affichage des tags pour marquer le tag sélectionné en violet
        foreach (var child in FamilleTagsPanel.Children)
        {
            // Pills are matched by their label text, so the pill whose text equals famille is
            // highlighted; with an empty famille, "Tout" and "Sans type" are highlighted.
            if (child is Border b && b.Content is Label lbl)
            {
                bool isSelected = (lbl.Text == "Tout" && string.IsNullOrEmpty(_familySelected)) ||
                                  (lbl.Text == "Sans type" && string.IsNullOrEmpty(_familySelected)) ||
                                  (lbl.Text == famille);

                b.BackgroundColor = isSelected
                    ? (_isMixoMode ? Color.FromArgb("#EC4899") : Color.FromArgb("#8B5CF6"))
                    : (_isMixoMode ? Color.FromArgb("#FDF2F8") : Color.FromArgb("#F1F5F9"));
                lbl.TextColor = isSelected
                    ? Colors.White
                    : (_isMixoMode ? Color.FromArgb("#EC4899") : Color.FromArgb("#8B5CF6"));
            }
        }

        await Task.Yield(); // évite VirtualizedOperationException sur UWP
        // The counter and the list both show the filtered result, not the full cache.
        LblCatalogueCount.Text = $"{filtered.Count} produit(s)";
        ProductsList.ItemsSource = new ObservableCollection<ProductDIY>(filtered);
    }

    /// <summary>
    /// Searches name, family and subfamily case-insensitively. It starts again from _allProducts,
    /// so it does not combine with a selected family tag, and the tag highlight stays as it was.
    /// </summary>
    private async void OnProductSearchChanged(object? sender, TextChangedEventArgs e)
    {
        var q = (e.NewTextValue ?? "").ToLowerInvariant();
        var filtered = string.IsNullOrEmpty(q)
            ? _allProducts
            : _allProducts.Where(p =>
                (p.Nom         ?? "").ToLowerInvariant().Contains(q) ||
                (p.Famille     ?? "").ToLowerInvariant().Contains(q) ||
                (p.SousFamille ?? "").ToLowerInvariant().Contains(q)
            ).ToList();
        await Task.Yield();
        LblCatalogueCount.Text = $"{filtered.Count} produit(s)";
        ProductsList.ItemsSource = new ObservableCollection<ProductDIY>(filtered);
    }

    /// <summary>
    /// Brands are matched on Nom only, as a case-insensitive substring; empty text restores the
    /// full list.
    /// </summary>
    private async void OnBrandSearchChanged(object? sender, TextChangedEventArgs e)
    {
        var q = (e.NewTextValue ?? "").ToLowerInvariant();
        var filtered = string.IsNullOrEmpty(q)
            ? _allBrands
            : _allBrands.Where(b => b.Nom.ToLowerInvariant().Contains(q)).ToList();
        await Task.Yield();
        BrandsList.ItemsSource = new ObservableCollection<FabricantDIY>(filtered);
    }

    // ---------- Navigation ----------

    // Sans page dessous (ouverte par "//CataloguePage"), le retour mène à l'accueil
    private async void OnBackClicked(object? sender, EventArgs e)
        => await Shell.Current.GoToAsync(Navigation.NavigationStack.Count > 1 ? ".." : "//main");

    // ---------- Modale Fabricant ----------

    // Mode : true = fabricant, false = recette Mixo
    private bool _modalIsFabricant = true;
    /// <summary>
    /// Null means the modal creates a new record. Otherwise its Id selects the record to update,
    /// and the value -1 sends the fabricant path to AddBrandAlias. For product edits it is a
    /// temporary holder built by OnProduitTapped.
    /// </summary>
    private FabricantDIY? _editingBrand;

    /// <summary>
    /// The flags are set before BuildModalTypePanel and RebuildModalFields because both read them.
    /// </summary>
    private void OnShowAddModal(object? sender, EventArgs e)
    {
        _editingBrand         = null;
        _modalIsFabricant     = true;
        EntryPseudo.Text      = "";
        LblModalMode.Text     = "🧪  NOUVEAU FABRICANT";
        LblModalTitle.Text    = "Ajouter un fabricant";
        ModalFieldsPanel.IsVisible = true;
        BuildModalTypePanel();
        RebuildModalFields();
        ModalOverlay.IsVisible = true;
    }

    // Un fabricant touché s'ouvre à l'édition ; la sélection est vidée pour pouvoir le retoucher
    private void OnBrandSelected(object? sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is not FabricantDIY brand) return;
        BrandsList.SelectedItem = null;
        ShowEditBrandModal(brand);
    }

    /// <summary>
    /// RebuildModalFields(brand) fills the name field and then sets the title again from
    /// _editingBrand, replacing the title assigned just above.
    /// </summary>
    private void ShowEditBrandModal(FabricantDIY brand)
    {
        _editingBrand         = brand;
        _modalIsFabricant     = true;
        LblModalMode.Text     = "🧪  NOUVEAU FABRICANT";
        LblModalTitle.Text    = "Modifier fabricant";
        ModalFieldsPanel.IsVisible = true;
        BuildModalTypePanel();
        RebuildModalFields(brand);
        ModalOverlay.IsVisible = true;
    }

    /// <summary>
    /// Recreates both tabs from scratch, so their colours always match _modalIsFabricant.
    /// </summary>
    private void BuildModalTypePanel()
    {
        ModalTypePanel.Children.Clear();

        // Le type ne change que pour une nouvelle fiche : une fiche modifiée garde le sien
        var btnDIY = MakeModalTypeTab("MODE DIY", _modalIsFabricant ? Color.FromArgb("#8B5CF6") : Color.FromArgb("#F8FAFC"), _modalIsFabricant ? Colors.White : Color.FromArgb("#94A3B8"), "🧪");
        var tapDIY = new TapGestureRecognizer();
        tapDIY.Tapped += (_, _) =>
        {
            // After a switch, the fields are rebuilt with no brand, so the new field holds its
            // default value. The panel then rebuilds itself to show the new active tab.
            if (!_modalIsFabricant && _editingBrand is null) { _modalIsFabricant = true; RebuildModalFields(); BuildModalTypePanel(); }
        };
        btnDIY.GestureRecognizers.Add(tapDIY);

        var btnMix = MakeModalTypeTab("MIXO", _modalIsFabricant ? Color.FromArgb("#F8FAFC") : Color.FromArgb("#EC4899"), _modalIsFabricant ? Color.FromArgb("#94A3B8") : Colors.White, "🍹");
        var tapMix = new TapGestureRecognizer();
        tapMix.Tapped += (_, _) =>
        {
            if (_modalIsFabricant && _editingBrand is null) { _modalIsFabricant = false; RebuildModalFields(); BuildModalTypePanel(); }
        };
        btnMix.GestureRecognizers.Add(tapMix);

        ModalTypePanel.Children.Add(btnDIY);
        ModalTypePanel.Children.Add(btnMix);
    }

    /// <summary>
    /// The tab holds a single Label that combines the emoji and the title; the caller attaches the
    /// tap gesture.
    /// </summary>
    private Border MakeModalTypeTab(string title, Color bg, Color textColor, string emoji)
    {
        var label = new Label
        {
            Text          = $"{emoji}  {title}",
            FontSize      = 13,
            FontAttributes = FontAttributes.Bold,
            TextColor     = textColor,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions   = LayoutOptions.Center,
        };
        return new Border
        {
            BackgroundColor = bg,
            StrokeThickness = 0,
            StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 12 },
            Padding         = new Thickness(12, 10),
            Content         = label,
        };
    }

    /// <summary>
    /// Clears the panel and adds exactly one field row, so OnConfirmModal can find the field in a
    /// known place.
    /// </summary>
    private void RebuildModalFields(FabricantDIY? brand = null)
    {
        ModalFieldsPanel.Children.Clear();

        if (!_modalIsFabricant)
        {
            var modPanel = new VerticalStackLayout { Spacing = 4 };
            var (_, modEntry) = MakeFieldRow(modPanel, "PRODUIT *", "Ex : Vanille Bourbon");
            // A new Mixo recipe starts with the default "Open Mixologie"; an edit shows the stored
            // name instead.
            modEntry.Text = brand?.Nom ?? "Open Mixologie";
            ModalFieldsPanel.Children.Add(modPanel);
        }
        else
        {
            var ePanel = new VerticalStackLayout { Spacing = 4 };
            var (_, eEntry) = MakeFieldRow(ePanel, "FABRICANT *", "Ex : TPA, DreamzOn…");
            eEntry.Text = brand?.Nom ?? "";
            // Stored so that OnConfirmModal can read the fabricant name directly.
            _currentFabricantEntry = eEntry;
            ModalFieldsPanel.Children.Add(ePanel);
        }

        // For example, with _editingBrand null and _modalIsFabricant false the title is "Ajouter
        // une recette Mixo"; with an Id of -1 it is "Ajouter alias", whatever the type.
        LblModalTitle.Text = _editingBrand is null
            ? _modalIsFabricant ? "Ajouter un fabricant" : "Ajouter une recette Mixo"
            : _editingBrand.Id == -1
                ? "Ajouter alias"
                : _modalIsFabricant ? "Modifier fabricant" : "Modifier recette";
    }

    /// <summary>
    /// Set only by the fabricant branch of RebuildModalFields; OnConfirmModal reads it only in that
    /// branch.
    /// </summary>
    private Entry? _currentFabricantEntry;

    /// <summary>
    /// Branches on _modalIsFabricant. Every success goes through HandleSaved, and a failure or an
    /// empty name shows an alert and leaves the modal open.
    /// </summary>
    private async void OnConfirmModal(object? sender, EventArgs e)
    {
        if (!_modalIsFabricant)
        {
            // Finds the field through the layout built by MakeFieldRow: the first
            // VerticalStackLayout, then its first Border, then that Border's Entry.
            var fields = ModalFieldsPanel.Children.OfType<VerticalStackLayout>().FirstOrDefault();
            var nom = (fields?.Children.OfType<Border>().FirstOrDefault()?.Content as Entry)?.Text?.Trim() ?? "";
            if (string.IsNullOrEmpty(nom))
            {
                await DisplayAlert("Champs manquants", "Veuillez remplir le PRODUIT.", "OK");
                return;
            }

            // La modale ne montre que le nom et le pseudo : une fiche modifiée garde le reste
            bool saved = _editingBrand is null
                ? Database.Instance.TryAddProduct(
                    nom, EntryPseudo.Text?.Trim() ?? "", 9.90m, 5, 10m, 30,
                    famille: "Arôme", isMixo: true)
                : _allProducts.FirstOrDefault(p => p.Id == _editingBrand.Id) is { } produit
                  && Database.Instance.UpdateProduct(
                    _editingBrand.Id, nom, EntryPseudo.Text?.Trim() ?? "", produit.Prix, produit.Dosage, produit.Contenance, produit.Maturation,
                    famille: produit.Famille, isMixo: produit.IsMixo);

            // On an edit, saved is also false when the Id is not found in _allProducts, which
            // holds only the current mode's products; the error alert then appears.
            if (saved) HandleSaved();
            else await DisplayAlert("Erreur", "Impossible de sauvegarder.", "OK");
        }
        else
        {
            // A name that is only spaces trims to empty and is rejected below.
            var nom = _currentFabricantEntry?.Text?.Trim() ?? "";
            if (string.IsNullOrEmpty(nom))
            {
                await DisplayAlert("Champ manquant", "Veuillez saisir un nom de fabricant.", "OK");
                return;
            }

            if (_editingBrand is null)
            {
                // A failed add keeps the modal open so the user can correct the name.
                if (Database.Instance.TryAddBrand(nom)) HandleSaved();
                else await DisplayAlert("Erreur", "Impossible d'enregistrer la marque.", "OK");
            }
            else if (_editingBrand.Id == -1)
            {
                // FabricantPrincipalId must hold a value here, because reading .Value on a null
                // Nullable throws.
                Database.Instance.AddBrandAlias(_editingBrand.FabricantPrincipalId!.Value, nom);
                HandleSaved();
            }
            else
            {
                // An existing brand is renamed by its Id.
                Database.Instance.UpdateBrand(_editingBrand.Id, nom);
                HandleSaved();
            }
        }
    }

    private void OnCloseModal(object? sender, EventArgs e)
    {
        // Clearing _editingBrand means the next open is a create, unless the caller sets it again.
        // The fields are left as they are; they are rebuilt on the next open.
        ModalOverlay.IsVisible = false;
        _editingBrand = null;
    }

    // Après chaque enregistrement réussi : fermer la modale et recharger les listes
    private void HandleSaved()
    {
        // The modal closes first, and then LoadData refreshes the caches, the tags and both lists.
        OnCloseModal(null, EventArgs.Empty);
        LoadData();
    }

    // Un champ de la modale : libellé, puis l'Entry dans sa bordure (relue par OnConfirmModal)
    private static (Label, Entry) MakeFieldRow(VerticalStackLayout panel, string label, string placeholder)
    {
        // The caption uses the same size, weight and spacing as the section labels in
        // InitializeComponent.
        var lbl = new Label
        {
            Text             = label,
            FontSize         = 10,
            FontAttributes   = FontAttributes.Bold,
            CharacterSpacing = 0.8,
            TextColor        = Color.FromArgb("#64748B"),
        };
        var entry = new Entry
        {
            Placeholder      = placeholder,
            PlaceholderColor = Color.FromArgb("#94A3B8"),
            TextColor        = Color.FromArgb("#1E293B"),
            FontSize         = 14,
            BackgroundColor  = Colors.Transparent,
        };
        panel.Children.Add(lbl);
        // The Border must hold the Entry directly, because OnConfirmModal finds the Mixo field
        // through this structure.
        panel.Children.Add(new Border
        {
            Stroke          = new SolidColorBrush(Color.FromArgb("#E2E8F0")),
            StrokeThickness = 1.5,
            StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 10 },
            Padding         = new Thickness(12, 0),
            HeightRequest   = 46,
            Content         = entry,
        });
        return (lbl, entry);
    }

    // Double tap sur une fiche : la modifier (recette Mixo, enregistrée par UpdateProduct)
    private void OnProduitTapped(ProduitCatalogue produit)
    {
        // Only ProductDIY items can be edited; any other ProduitCatalogue is ignored.
        if (produit is not ProductDIY p) return;
        // A temporary FabricantDIY carries the product Id and name, so the shared modal paths
        // treat this as an edit and OnConfirmModal finds the product by Id.
        _editingBrand         = new FabricantDIY { Id = p.Id, Nom = p.Nom };
        _modalIsFabricant     = false;
        // The pseudo is filled from the product's creator, and the save writes it back through
        // UpdateProduct.
        EntryPseudo.Text      = p.CreeParNom;
        ModalFieldsPanel.IsVisible = true;
        BuildModalTypePanel();
        RebuildModalFields(_editingBrand);
        ModalOverlay.IsVisible = true;
    }
}

/// <summary>
/// File-scoped helper, visible only inside this file.
/// </summary>
file static class TaskExtensions
{
    /// <summary>
    /// The task is not awaited, so its synchronous part runs at the call, up to FilterByFamily's
    /// Task.Yield. The continuation runs only on fault and writes the exception to the debug
    /// output.
    /// </summary>
    public static void FireAndForget(this Task task)
        => _ = task.ContinueWith(t =>
            System.Diagnostics.Debug.WriteLine($"[FabricantsPage] {t.Exception}"),
            TaskContinuationOptions.OnlyOnFaulted);
}
