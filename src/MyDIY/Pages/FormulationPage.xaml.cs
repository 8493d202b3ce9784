/*
 * Builds and drives a recipe formulation screen. The left column holds the recipe name, category
 * and status, a target volume and the editable ingredient lines. The right column lists stock
 * ingredients, filtered by search text and category. The whole layout is built in code, and the
 * named controls it creates are kept in fields that later handlers restyle and read. On appearing,
 * the page reads a stored recipe id, loads that recipe and its lines, and recomputes totals. Line
 * values are kept consistent through a fixed 0.92 ml-to-gram factor and the target volume, and
 * saving validates the input before passing the recipe to the data service.
 */
using Microsoft.Maui.Controls.Shapes;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MyDIY;

[QueryProperty(nameof(RecetteId), "id")]
public partial class FormulationPage : ContentPage, INotifyPropertyChanged
{
    // ── Propriétés bindées ───────────────────────────────────
    public ObservableCollection<RecipeLine> RecipeLines { get; } = new();
    /// <summary>
    /// Full ingredient list from the data service; StockFiltré is always rebuilt from it, never
    /// edited directly.
    /// </summary>
    private ObservableCollection<Ingredient> _tousIngredients;
    public ObservableCollection<Ingredient> StockFiltré { get; } = new();

    /// <summary>
    /// Holds "DIY" or "Mixologie", as set by the category buttons, and is saved as the recipe
    /// category.
    /// </summary>
    private string _categorieActive = "DIY";
    public string CategorieActive
    {
        get => _categorieActive;
        set { _categorieActive = value; OnPropertyChanged(); }
    }

    /// <summary>
    /// Only 0 and 1 are ever assigned, by the two status buttons.
    /// </summary>
    private int _statut = 0;  // 0=brouillon, 1=validé
    public int Statut
    {
        get => _statut;
        set { _statut = value; OnPropertyChanged(); }
    }

    // Stock filter
    private string _categorieFiltre = "Tous";
    /// <summary>
    /// Set while Dispatch or RecalculerDepuisPourcentages runs, so any call made during that work
    /// returns at once instead of recalculating again.
    /// </summary>
    private bool _recalculEnCours;  // guard against infinite recursion

    // ── Contrôles nommés ─────────────────────────────────────
    private Entry EntryNomRecette;
    /// <summary>
    /// These fields are assigned inside InitializeComponent, so nothing may touch them before it
    /// has run.
    /// </summary>
    private Button BtnCatDIY;
    private Button BtnCatMixo;
    private Button BtnStatutBrouillon;
    private Button BtnStatutValide;
    private Entry TotalVolumeEntry;
    private CollectionView RecipeCollection;
    private Border TotalPercentBadge;
    private Ellipse TotalDot;
    private Label LblTotalPercent;
    private Label LblTotalPct2;
    private Label LblTotalMl;
    private Label LblTotalGrams;
    private Label LblTotalHint;
    private SearchBar SearchStock;
    private Button BtnStockAll;
    private Button BtnStockDiy;
    private Button BtnStockMixo;

    // ── Init ─────────────────────────────────────────────────
    public FormulationPage()
    {
        // Must come first: the lines below use BtnStockAll, Resources and the stock controls that
        // this call creates.
        InitializeComponent();
        BindingContext = this;
        // The list filled here is cleared and refilled by AppliquerFiltreCategorie just below.
        _tousIngredients = DataService.Instance.ObtenirIngredients();
        foreach (var i in _tousIngredients) StockFiltré.Add(i);
        BtnStockAll.Style = (Style)Resources["CatChip"];
        AppliquerFiltreCategorie();
    }

    // ── Mise en page ─────────────────────────────────────────
    private void InitializeComponent()
    {
        var labText = Color.FromArgb("#1E293B");
        var labMuted = Color.FromArgb("#64748B");
        var labAccent = Color.FromArgb("#EC4899");
        var labGreen = Color.FromArgb("#10B981");
        var labBlue = Color.FromArgb("#3B82F6");
        var labOrange = Color.FromArgb("#F59E0B");
        var bordure = Color.FromArgb("#E2E8F0");
        var ombre = Color.FromArgb("#94A3B8");

        var roundBtn = new Style(typeof(Button))
        {
            Setters =
            {
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.White },
                new Setter { Property = Button.CornerRadiusProperty, Value = 20 },
                new Setter { Property = VisualElement.WidthRequestProperty, Value = 40d },
                new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d },
                new Setter { Property = Button.BorderColorProperty, Value = bordure },
                new Setter { Property = Button.BorderWidthProperty, Value = 1d },
                new Setter { Property = Button.TextColorProperty, Value = labText },
            }
        };
        var tabChip = new Style(typeof(Button))
        {
            Setters =
            {
                new Setter { Property = Button.FontSizeProperty, Value = 11d },
                new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold },
                new Setter { Property = VisualElement.HeightRequestProperty, Value = 28d },
                new Setter { Property = Button.CornerRadiusProperty, Value = 14 },
                new Setter { Property = Button.BorderWidthProperty, Value = 0d },
                new Setter { Property = Button.PaddingProperty, Value = new Thickness(12, 0) },
            }
        };
        var catChip = new Style(typeof(Button))
        {
            Setters =
            {
                new Setter { Property = Button.FontSizeProperty, Value = 11d },
                new Setter { Property = VisualElement.HeightRequestProperty, Value = 26d },
                new Setter { Property = Button.CornerRadiusProperty, Value = 13 },
                new Setter { Property = Button.BorderWidthProperty, Value = 1d },
                new Setter { Property = Button.PaddingProperty, Value = new Thickness(10, 0) },
            }
        };
        var fieldEntry = new Style(typeof(Entry))
        {
            Setters =
            {
                new Setter { Property = Entry.KeyboardProperty, Value = Keyboard.Numeric },
                new Setter { Property = Entry.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                new Setter { Property = Entry.FontSizeProperty, Value = 13d },
                new Setter { Property = Entry.FontAttributesProperty, Value = FontAttributes.Bold },
                new Setter { Property = Entry.TextColorProperty, Value = labText },
                new Setter { Property = VisualElement.BackgroundProperty, Value = Brush.Transparent },
            }
        };

        Resources = new ResourceDictionary
        {
            { "LabText", labText },
            { "LabMuted", labMuted },
            { "LabAccent", labAccent },
            { "LabGreen", labGreen },
            { "LabBlue", labBlue },
            { "LabOrange", labOrange },
            { "RoundBtn", roundBtn },
            { "TabChip", tabChip },
            { "CatChip", catChip },
            { "FieldEntry", fieldEntry },
        };

        BackgroundColor = Color.FromArgb("#F4F7FC");
        Shell.SetNavBarIsVisible(this, false);

        Shadow Ombre(double dy, float rayon, float opacite) => new Shadow
        {
            Brush = new SolidColorBrush(ombre),
            Offset = new Point(0, dy),
            Radius = rayon,
            Opacity = opacite
        };

        Border Carte(double rayon, Thickness padding, Shadow shadow, View contenu) => new Border
        {
            BackgroundColor = Colors.White,
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(rayon) },
            Padding = padding,
            Shadow = shadow,
            Content = contenu
        };

        VerticalStackLayout EnTete(string titre, Color couleur, string sousTitre) => new VerticalStackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            Spacing = 0,
            Children =
            {
                new Label { Text = titre, FontSize = 11, FontAttributes = FontAttributes.Bold, TextColor = couleur, HorizontalOptions = LayoutOptions.Center },
                new Label { Text = sousTitre, FontSize = 8, TextColor = labMuted, HorizontalOptions = LayoutOptions.Center }
            }
        };

        Label Total(string texte, Color couleur) => new Label
        {
            Text = texte,
            FontSize = 13,
            FontAttributes = FontAttributes.Bold,
            TextColor = couleur,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        // En-tête : retour, nom, catégorie et statut
        var btnRetour = new Button { Text = "←", Style = roundBtn };
        btnRetour.Clicked += OnBackClicked;

        EntryNomRecette = new Entry
        {
            Placeholder = "Nom de la recette...",
            FontSize = 20,
            FontAttributes = FontAttributes.Bold,
            TextColor = labText,
            Background = Brush.Transparent,
            Margin = new Thickness(-5, 0, 0, 0)
        };

        BtnCatDIY = new Button { Text = "🧪 DIY", Style = tabChip, BackgroundColor = labAccent, TextColor = Colors.White };
        BtnCatDIY.Clicked += OnCatDiyClicked;
        BtnCatMixo = new Button { Text = "🍹 Mixo", Style = tabChip, BackgroundColor = Colors.Transparent, TextColor = labMuted };
        BtnCatMixo.Clicked += OnCatMixoClicked;

        BtnStatutBrouillon = new Button { Text = "🟠 Brouillon", Style = tabChip, BackgroundColor = labOrange, TextColor = Colors.White };
        BtnStatutBrouillon.Clicked += OnStatutBrouillonClicked;
        BtnStatutValide = new Button { Text = "✅ Validé", Style = tabChip, BackgroundColor = Colors.Transparent, TextColor = labMuted };
        BtnStatutValide.Clicked += OnStatutValideClicked;

        var enTete = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 12
        };
        enTete.Add(btnRetour, 0);
        enTete.Add(new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.Center,
            Spacing = 4,
            Children =
            {
                new Label { Text = "FORMULATION", CharacterSpacing = 1.5, FontAttributes = FontAttributes.Bold, TextColor = labMuted, FontSize = 10 },
                EntryNomRecette
            }
        }, 1);
        enTete.Add(new VerticalStackLayout
        {
            Spacing = 6,
            VerticalOptions = LayoutOptions.Center,
            Children =
            {
                Carte(10, new Thickness(4), Ombre(2, 6, 0.08f),
                    new HorizontalStackLayout { Spacing = 4, Children = { BtnCatDIY, BtnCatMixo } }),
                Carte(10, new Thickness(4), Ombre(2, 6, 0.08f),
                    new HorizontalStackLayout { Spacing = 4, Children = { BtnStatutBrouillon, BtnStatutValide } })
            }
        }, 2);

        // Volume cible
        TotalVolumeEntry = new Entry
        {
            Text = "100",
            Keyboard = Keyboard.Numeric,
            HorizontalTextAlignment = TextAlignment.Center,
            FontSize = 15,
            FontAttributes = FontAttributes.Bold,
            TextColor = labText,
            Background = Brush.Transparent
        };
        TotalVolumeEntry.TextChanged += OnTotalChanged;

        var grilleVolume = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(new GridLength(90)),
                new ColumnDefinition(GridLength.Star)
            },
            ColumnSpacing = 12
        };
        grilleVolume.Add(new Label
        {
            Text = "🎯 Volume cible (ml)",
            VerticalOptions = LayoutOptions.Center,
            TextColor = labMuted,
            FontSize = 13,
            FontAttributes = FontAttributes.Bold
        }, 0);
        grilleVolume.Add(new Border
        {
            Stroke = new SolidColorBrush(bordure),
            StrokeThickness = 1,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Padding = new Thickness(8, 0),
            HeightRequest = 38,
            Content = TotalVolumeEntry
        }, 1);
        grilleVolume.Add(new Label
        {
            Text = "💡 Modifiez %, ml ou g — les autres s'adaptent. Bouton ⇡ = compléter à 100%.",
            TextColor = labMuted,
            FontSize = 11,
            VerticalOptions = LayoutOptions.Center
        }, 2);

        // Formule
        var enTeteFormule = new Grid
        {
            ColumnDefinitions = ColonnesFormule(),
            Padding = new Thickness(16, 11),
            BackgroundColor = Color.FromArgb("#FDF2F8"),
            ColumnSpacing = 6
        };
        enTeteFormule.Add(new Label
        {
            Text = "INGRÉDIENT",
            FontSize = 10,
            TextColor = labAccent,
            FontAttributes = FontAttributes.Bold,
            CharacterSpacing = 0.5,
            VerticalOptions = LayoutOptions.Center
        }, 0);
        enTeteFormule.Add(EnTete("%", labAccent, "pourcentage"), 1);
        enTeteFormule.Add(EnTete("ml", labBlue, "volume"), 2);
        enTeteFormule.Add(EnTete("g", labText, "grammes"), 3);
        enTeteFormule.Add(new Label
        {
            Text = "⇡",
            FontSize = 11,
            TextColor = labGreen,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        }, 4);
        enTeteFormule.Add(new Label
        {
            Text = "×",
            FontSize = 11,
            TextColor = Color.FromArgb("#F43F5E"),
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        }, 5);

        RecipeCollection = new CollectionView
        {
            ItemTemplate = new DataTemplate(LigneRecette),
            EmptyView = new VerticalStackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 8,
                Margin = new Thickness(0, 30),
                Children =
                {
                    new Label { Text = "🧫", FontSize = 36, HorizontalOptions = LayoutOptions.Center },
                    new Label { Text = "Ajoutez des ingrédients depuis le stock →", TextColor = labMuted, FontSize = 13, HorizontalOptions = LayoutOptions.Center }
                }
            }
        };
        RecipeCollection.SetBinding(ItemsView.ItemsSourceProperty, new Binding(nameof(RecipeLines)));

        // Totaux
        TotalDot = new Ellipse
        {
            WidthRequest = 7,
            HeightRequest = 7,
            Fill = new SolidColorBrush(labGreen),
            VerticalOptions = LayoutOptions.Center
        };
        LblTotalPercent = new Label { Text = "0.0 %", FontSize = 13, FontAttributes = FontAttributes.Bold, TextColor = labGreen };
        TotalPercentBadge = new Border
        {
            BackgroundColor = Color.FromArgb("#F0FDF4"),
            Stroke = new SolidColorBrush(Color.FromArgb("#6EE7B7")),
            StrokeThickness = 1,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Padding = new Thickness(10, 4),
            Content = new HorizontalStackLayout { Spacing = 4, Children = { TotalDot, LblTotalPercent } }
        };
        LblTotalPct2 = Total("0.0", labAccent);
        LblTotalMl = Total("0.0", labBlue);
        LblTotalGrams = Total("0.00", labText);

        var btnSauver = new Button
        {
            Text = "💾 SAUVEGARDER",
            BackgroundColor = labAccent,
            TextColor = Colors.White,
            FontAttributes = FontAttributes.Bold,
            FontSize = 12,
            CornerRadius = 10,
            HeightRequest = 40,
            Padding = new Thickness(16, 0)
        };
        btnSauver.Clicked += OnSaveClicked;

        var grilleTotaux = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(new GridLength(76)),
                new ColumnDefinition(new GridLength(76)),
                new ColumnDefinition(new GridLength(80)),
                new ColumnDefinition(new GridLength(68)),
                new ColumnDefinition(GridLength.Auto)
            },
            Padding = new Thickness(16, 12),
            BackgroundColor = Color.FromArgb("#F8FAFC"),
            ColumnSpacing = 6
        };
        grilleTotaux.Add(new Label
        {
            Text = "TOTAL",
            FontAttributes = FontAttributes.Bold,
            FontSize = 11,
            TextColor = labMuted,
            CharacterSpacing = 0.5,
            VerticalOptions = LayoutOptions.Center
        }, 0);
        grilleTotaux.Add(TotalPercentBadge, 1);
        grilleTotaux.Add(LblTotalPct2, 2);
        grilleTotaux.Add(LblTotalMl, 3);
        grilleTotaux.Add(LblTotalGrams, 4);
        grilleTotaux.Add(new Label(), 5);
        grilleTotaux.Add(btnSauver, 6);

        var grilleFormule = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            }
        };
        grilleFormule.Add(enTeteFormule, 0, 0);
        grilleFormule.Add(RecipeCollection, 0, 1);
        grilleFormule.Add(grilleTotaux, 0, 2);

        LblTotalHint = new Label
        {
            Text = "",
            FontSize = 11,
            TextColor = labOrange,
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(0, -8, 0, 0)
        };

        var colonneGauche = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            },
            RowSpacing = 14
        };
        colonneGauche.Add(enTete, 0, 0);
        colonneGauche.Add(Carte(14, new Thickness(16, 12), Ombre(4, 10, 0.1f), grilleVolume), 0, 1);
        colonneGauche.Add(Carte(16, new Thickness(0), Ombre(4, 12, 0.15f), grilleFormule), 0, 2);
        colonneGauche.Add(LblTotalHint, 0, 3);

        // Stock
        var titreStock = new Grid { Padding = new Thickness(16, 14), BackgroundColor = labAccent };
        titreStock.Add(new Label
        {
            Text = "📦 STOCK ARÔMES",
            TextColor = Colors.White,
            FontAttributes = FontAttributes.Bold,
            FontSize = 13,
            CharacterSpacing = 0.5
        });

        SearchStock = new SearchBar
        {
            Placeholder = "Rechercher...",
            PlaceholderColor = labMuted,
            TextColor = labText,
            Background = Brush.Transparent,
            CancelButtonColor = labAccent
        };
        SearchStock.TextChanged += OnStockSearchChanged;

        var zoneRecherche = new Border
        {
            Stroke = new SolidColorBrush(bordure),
            StrokeThickness = 0,
            Padding = new Thickness(10, 8),
            BackgroundColor = Color.FromArgb("#FAFAFA"),
            Content = new Border
            {
                Stroke = new SolidColorBrush(bordure),
                StrokeThickness = 1,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
                Padding = new Thickness(8, 0),
                HeightRequest = 36,
                Content = SearchStock
            }
        };

        BtnStockAll = new Button { Text = "Tous", Style = catChip, BackgroundColor = labAccent, TextColor = Colors.White, BorderColor = labAccent };
        BtnStockAll.Clicked += OnStockFilterAll;
        BtnStockDiy = new Button { Text = "🧪 DIY", Style = catChip, BackgroundColor = Colors.White, TextColor = labMuted, BorderColor = bordure };
        BtnStockDiy.Clicked += OnStockFilterDiy;
        BtnStockMixo = new Button { Text = "🍹 Mixo", Style = catChip, BackgroundColor = Colors.White, TextColor = labMuted, BorderColor = bordure };
        BtnStockMixo.Clicked += OnStockFilterMixo;

        var filtresStock = new HorizontalStackLayout
        {
            Spacing = 6,
            Padding = new Thickness(10, 6),
            BackgroundColor = Color.FromArgb("#FAFAFA"),
            Children = { BtnStockAll, BtnStockDiy, BtnStockMixo }
        };

        var listeStock = new CollectionView
        {
            SelectionMode = SelectionMode.Single,
            ItemTemplate = new DataTemplate(ArticleStock),
            EmptyView = new VerticalStackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 6,
                Margin = new Thickness(0, 20),
                Children =
                {
                    new Label { Text = "🔍", FontSize = 28, HorizontalOptions = LayoutOptions.Center },
                    new Label { Text = "Aucun résultat", TextColor = labMuted, FontSize = 12, HorizontalOptions = LayoutOptions.Center }
                }
            }
        };
        listeStock.SetBinding(ItemsView.ItemsSourceProperty, new Binding(nameof(StockFiltré)));
        listeStock.SelectionChanged += OnStockSelected;

        var grilleStock = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };
        grilleStock.Add(titreStock, 0, 0);
        grilleStock.Add(zoneRecherche, 0, 1);
        grilleStock.Add(filtresStock, 0, 2);
        grilleStock.Add(listeStock, 0, 3);

        // Racine
        var racine = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(2.3, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(1, GridUnitType.Star))
            },
            Padding = new Thickness(20),
            ColumnSpacing = 16
        };
        racine.Add(colonneGauche, 0);
        racine.Add(Carte(16, new Thickness(0), Ombre(4, 12, 0.15f), grilleStock), 1);

        Content = racine;
    }

    /// <summary>
    /// Every time the page appears it resets the edit-field trackers and empties the formula before
    /// reloading anything.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        editFieldGrams = editFieldMl = editFieldPercent = null;
        RecipeLines.Clear();

        // A missing preference gives "0", which means a new, empty recipe and ends loading here.
        var recetteId = int.Parse(
            Preferences.Get("EditRecetteId", "0"));

        if (recetteId == 0) return;

        var recette = DataService.Instance
            .ObtenirTouteRecettes()
            .FirstOrDefault(r => r.Id == recetteId);

        // An id with no matching recipe also leaves the formula empty.
        if (recette == null) return;

        LastLoadedRecipeId = recette.Id;

        // Remplir les champs
        EntryNomRecette.Text = recette.Nom;
        // Setting this text fires OnTotalChanged, but RecipeLines is still empty at this point, so
        // the real recalculation happens after the lines are loaded.
        TotalVolumeEntry.Text = recette.VolumeTotal.ToString();
        // The click handlers are reused so the button styling stays in step with the loaded
        // category and status.
        if (recette.Categorie == "Mixologie") OnCatMixoClicked(this, EventArgs.Empty); else OnCatDiyClicked(this, EventArgs.Empty);
        if (recette.Statut == 1) OnStatutValideClicked(this, EventArgs.Empty); else OnStatutBrouillonClicked(this, EventArgs.Empty);

        // Rafraîchir le stock selon la catégorie
        _tousIngredients = DataService.Instance.ObtenirIngredients();
        // Refreshes the stock list so it shows ingredients added since the page was built, with
        // the current search and filter still applied.
        AppliquerFiltreCategorie();

        // Charger les lignes de formule
        foreach (var line in DataService.Instance
            .ObtenirLignesRecette(recetteId))
            RecipeLines.Add(line);

        // Recalculer
        MettreAJourTotaux();
    }

    // ── PropertyChanged ───────────────────────────────────────
    public new event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// The class lists INotifyPropertyChanged itself, so the interface exposes this new event and
    /// not the inherited one, and the bindings on this page listen to it.
    /// </summary>
    private void OnPropertyChanged([CallerMemberName] string? name = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    // ── Recalcul ml → g → % ──────────────────────────────────
    private double TotalVolume =>
        double.TryParse(TotalVolumeEntry.Text, out var v) ? v : 0;

    /// <summary>
    /// Lines with no gram value are given one from their ml (10 ml gives 9.2 g) before the computed
    /// grams are summed.
    /// </summary>
    private double CalculerTotalGrammes()
    {
        double total = 0;
        foreach (var line in RecipeLines)
        {
            if (line.GramsRequis <= 0)
                line.GramsRequis = line.VolumeDispenseMl * 0.92;
            total += line.GramsCalcules;
        }
        return total;
    }

    /// <summary>
    /// Percent is each line's share of the target volume: 15 ml in 100 ml gives 15 %. A volume of
    /// zero or less leaves the percentages unchanged.
    /// </summary>
    private void RecalculerPourcentages(double volume)
    {
        if (volume <= 0) return;
        foreach (var line in RecipeLines)
        {
            if (line.GramsRequis <= 0)
                line.GramsRequis = line.VolumeDispenseMl * 0.92;
            line.PourcentageIngredient = line.VolumeDispenseMl / volume * 100.0;
        }
    }

    private void MettreAJourTotaux()
    {
        // Summing grams first fills any missing gram values before the percentages are recomputed.
        var totalGrammes = CalculerTotalGrammes();

        // Volume cible
        var volumeCible = TotalVolume;
        RecalculerPourcentages(volumeCible);

        // With no grams at all, every total label is reset to zero and the hint text keeps its
        // previous value.
        if (totalGrammes > 0)
        {
            // Sommes des lignes
            double pctTotal = RecipeLines.Sum(l => l.PourcentageIngredient);
            double mlCible = RecipeLines.Sum(l => l.VolumeDispenseMl);

            LblTotalGrams.Text = totalGrammes.ToString("0.##");
            LblTotalMl.Text = mlCible.ToString("0.#");
            LblTotalPercent.Text = $"{pctTotal:0.#} %";
            LblTotalPct2.Text = pctTotal.ToString("0.#");

            // Note cible vs réel
            LblTotalHint.Text = volumeCible == 0
                ? "💡 Modifiez %, ml ou g — les autres s'adaptent."
                : $"💡 Raisin: 15 % → {15 / 100.0 * volumeCible * 0.92:0.##} g cible vs {totalGrammes:0.##} g réel ({volumeCible:0.#} ml).";
        }
        else
        {
            LblTotalPercent.Text = "0.0 %";
            LblTotalPct2.Text = "0.0";
            LblTotalGrams.Text = "0.0";
            LblTotalMl.Text = "0.0";
        }

        // Trier les lignes par grammes décroissants pour l'affichage
        var triees = RecipeLines.OrderByDescending(l => l.GramsCalcules).ToList();
        // Each pass moves the i-th heaviest line to position i, so earlier positions are already
        // settled. Move keeps the same item objects and only reorders the view.
        for (int i = 0; i < triees.Count; i++)
        {
            // Réordonner dans la collection observable
            var old = RecipeLines.IndexOf(triees[i]);
            if (old >= 0 && old != i)
                RecipeLines.Move(old, i);
        }
    }

    // ── Recalcul depuis la formule (% → tout) ────────────
    private void RecalculerDepuisPourcentages()
    {
        if (_recalculEnCours) return;
        _recalculEnCours = true;
        try
        {
            var volume = TotalVolume;
            // Returning inside the try still clears the flag in the finally block.
            if (volume <= 0) return;
            foreach (var line in RecipeLines)
            {
                // Percent drives ml, then grams: 20 % of 50 ml gives 10 ml and 9.2 g.
                line.VolumeDispenseMl = line.PourcentageIngredient * volume / 100.0;
                line.GramsRequis = line.VolumeDispenseMl * 0.92;
            }
        }
        finally { _recalculEnCours = false; }
    }

    // ── Dispatch générique ────────────────────────────────
    // field: "PCT" | "ML" | "G"
    private void Dispatch(string field, double value, RecipeLine line)
    {
        // Values of zero or less, and calls made during another recalculation, change nothing.
        if (_recalculEnCours || value <= 0) return;
        _recalculEnCours = true;
        try
        {
            // "PCT": 15 % of 100 ml sets 15 ml and 13.8 g. "ML": 10 ml sets 9.2 g. Any other field
            // string is treated as "G": 9.2 g sets 10 ml.
            if (field == "PCT")
            {
                line.PourcentageIngredient = value;
                var volume = TotalVolume;
                line.VolumeDispenseMl = value * volume / 100.0;
                line.GramsRequis = line.VolumeDispenseMl * 0.92;
            }
            else if (field == "ML")
            {
                line.VolumeDispenseMl = value;
                line.GramsRequis = value * 0.92;
            }
            else  // "G"
            {
                line.GramsRequis = value;
                line.VolumeDispenseMl = value / 0.92;
            }
        }
        finally { _recalculEnCours = false; }
    }

    // ── Totaux ───────────────────────────────────────────────
    public void OnTotalChanged(object? sender, TextChangedEventArgs e)
    {
        // Line volumes are rescaled from their percentages before the totals and the sort are
        // refreshed.
        RecalculerDepuisPourcentages();
        MettreAJourTotaux();
    }

    // ── ←  ────────────────────────────────────────────────────
    private async void OnBackClicked(object sender, EventArgs e)
    {
        try
        {
            // Records the type name of the window's root page for the debug trace. A failed pop is
            // only logged, and the page stays open.
            var router = Application.Current?.Windows[0]?.Page?.GetType().Name ?? "<unknown>";
            await Navigation.PopAsync();
            System.Diagnostics.Debug.WriteLine($"PopAsync OK — root: {router}");
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"PopAsync FAILED: {ex.Message}");
        }
    }

    // ── Catégories ──────────────────────────────────────────
    private void OnCatDiyClicked(object sender, EventArgs e)
    {
        CategorieActive = "DIY";
        BtnCatDIY.Style = (Style)Resources["TabChip"];
        BtnCatDIY.BackgroundColor = ColorLab("LabAccent");
        BtnCatDIY.TextColor = Colors.White;
        BtnCatMixo.Style = (Style)Resources["TabChip"];
        BtnCatMixo.BackgroundColor = Colors.White;
        BtnCatMixo.TextColor = ColorLab("LabMuted");
    }
    /// <summary>
    /// Writes "Mixologie", the same value OnAppearing tests for when loading a recipe.
    /// </summary>
    private void OnCatMixoClicked(object sender, EventArgs e)
    {
        CategorieActive = "Mixologie";
        BtnCatDIY.Style = (Style)Resources["TabChip"];
        BtnCatDIY.BackgroundColor = Colors.White;
        BtnCatDIY.TextColor = ColorLab("LabMuted");
        BtnCatMixo.Style = (Style)Resources["TabChip"];
        BtnCatMixo.BackgroundColor = ColorLab("LabAccent");
        BtnCatMixo.TextColor = Colors.White;
    }

    private void OnStatutBrouillonClicked(object sender, EventArgs e)
    {
        Statut = 0;
        ActivateStatutButton(BtnStatutBrouillon);
        DeactivateStatutButton(BtnStatutValide);
    }
    private void OnStatutValideClicked(object sender, EventArgs e)
    {
        Statut = 1;
        ActivateStatutButton(BtnStatutValide);
        DeactivateStatutButton(BtnStatutBrouillon);
    }
    /// <summary>
    /// Both status buttons use the orange colour when active, whichever one is chosen.
    /// </summary>
    private void ActivateStatutButton(Button btn)
    {
        btn.Style = (Style)Resources["TabChip"];
        btn.BackgroundColor = ColorLab("LabOrange");
        btn.TextColor = Colors.White;
    }
    private void DeactivateStatutButton(Button btn)
    {
        btn.Style = (Style)Resources["TabChip"];
        btn.BackgroundColor = Colors.White;
        btn.TextColor = ColorLab("LabMuted");
    }

    // ── Stock ────────────────────────────────────────────────
    private void AppliquerFiltreCategorie()
    {
        // The search matches the name or the category, ignoring case. The category filter then
        // keeps exact matches only, unless it is "Tous".
        IEnumerable<Ingredient> q = _tousIngredients;
        var recherche = SearchStock.Text?.ToLower().Trim() ?? "";
        if (recherche.Length > 0)
            q = q.Where(i => i.Nom.ToLower().Contains(recherche)
                          || (i.Categorie ?? "").ToLower().Contains(recherche));
        if (_categorieFiltre != "Tous")
            q = q.Where(i => i.Categorie == _categorieFiltre);
        StockFiltré.Clear();
        foreach (var i in q) StockFiltré.Add(i);
    }
    private void OnStockSearchChanged(object? sender, TextChangedEventArgs e)
    {
        // The ingredient list is fetched again from the data service on every change to the search
        // text.
        _tousIngredients = DataService.Instance.ObtenirIngredients();
        AppliquerFiltreCategorie();
    }
    private void OnStockFilterAll(object sender, EventArgs e)
    {
        _categorieFiltre = "Tous";
        BtnStockAll.Style = (Style)Resources["CatChip"];
        BtnStockAll.BackgroundColor = ColorLab("LabAccent");
        BtnStockAll.TextColor = Colors.White;
        BtnStockAll.BorderColor = ColorLab("LabAccent");
        DeactiveStockFilter(BtnStockDiy);
        DeactiveStockFilter(BtnStockMixo);
        AppliquerFiltreCategorie();
    }
    private void OnStockFilterDiy(object sender, EventArgs e)
    {
        _categorieFiltre = "DIY";
        BtnStockDiy.Style = (Style)Resources["CatChip"];
        BtnStockDiy.BackgroundColor = ColorLab("LabAccent");
        BtnStockDiy.TextColor = Colors.White;
        BtnStockDiy.BorderColor = ColorLab("LabAccent");
        DeactiveStockFilter(BtnStockAll);
        DeactiveStockFilter(BtnStockMixo);
        AppliquerFiltreCategorie();
    }
    private void OnStockFilterMixo(object sender, EventArgs e)
    {
        // The filter compares Categorie with this exact string.
        _categorieFiltre = "Mixo";
        BtnStockMixo.Style = (Style)Resources["CatChip"];
        BtnStockMixo.BackgroundColor = ColorLab("LabAccent");
        BtnStockMixo.TextColor = Colors.White;
        BtnStockMixo.BorderColor = ColorLab("LabAccent");
        DeactiveStockFilter(BtnStockAll);
        DeactiveStockFilter(BtnStockDiy);
        AppliquerFiltreCategorie();
    }
    private void DeactiveStockFilter(Button btn)
    {
        btn.Style = (Style)Resources["CatChip"];
        btn.BackgroundColor = Colors.White;
        btn.TextColor = ColorLab("LabMuted");
        btn.BorderColor = Color.FromArgb("#E2E8F0");
    }

    // ── Sauvegarde ───────────────────────────────────────────
    public async void OnSaveClicked(object? sender, EventArgs? e)
    {
        // The checks run in order: name, then at least one line, then a positive volume. The first
        // one that fails shows an alert and stops the save.
        var nom = EntryNomRecette.Text?.Trim();
        if (string.IsNullOrWhiteSpace(nom))
        {
            await Shell.Current.DisplayAlertAsync(
                "Validation", "Le nom est obligatoire.", "OK");
            return;
        }
        if (RecipeLines.Count == 0)
        {
            await Shell.Current.DisplayAlertAsync(
                "Stock", "Ajoutez au moins un ingrédient.", "OK");
            return;
        }

        var volume = TotalVolume;
        if (volume <= 0)
        {
            await Shell.Current.DisplayAlertAsync(
                "Validation",
                "Le volume total doit être supérieur à 0.", "OK");
            return;
        }

        // The id of the last loaded recipe is passed in, so the data service receives the id of
        // the recipe that was opened.
        var recette = new Recipe
        {
            Id = LastLoadedRecipeId,
            Nom = nom,
            VolumeTotal = volume,
            Categorie = CategorieActive,
            Statut = Statut,
        };

        try
        {
            // If saving throws, the message is shown and the page stays open with its edits
            // intact. If it succeeds, the page is popped after the confirmation.
            DataService.Instance.SauvegarderRecette(recette, RecipeLines);
            await Shell.Current.DisplayAlertAsync(
                "Sauvegardé", $"'{nom}' enregistré !", "OK");
            await Navigation.PopAsync();
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlertAsync(
                "Erreur", ex.Message, "OK");
        }
    }
}
