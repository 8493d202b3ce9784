/*
 * Shows the flavour (arôme) catalogue from the ingredient database, split into a DIY world and a
 * finished-product world by the _isDiy flag. OnAppearing initialises and seeds the database, then
 * LoadData builds the family list and FilterList fills the visible list. FilterList combines the
 * family, stock state, brand and text filters and colours each row by its stock level.
 * RefreshAromeTags redraws the sidebar chips, and each chip tap changes a selection set before
 * running FilterList and RefreshAromeTags again. A modal form adds new flavours through the
 * database service and then reloads everything.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System;
using Microsoft.Maui.Controls;

namespace MyDIY;

public partial class AromesPage : ContentPage
{
    /// <summary>
    /// Source of every list on the page: each load and filter reads its DbIngredients, so it must
    /// have finished InitAsync first, as OnAppearing ensures.
    /// </summary>
    private readonly ProductDatabaseService _db;
    /// <summary>
    /// Bound as the list's ItemsSource; FilterList clears and refills this same instance instead of
    /// replacing it, so the binding stays attached.
    /// </summary>
    public ObservableCollection<Ingredient> Aromates { get; set; } = new();
    public ObservableCollection<Ingredient> AvailableChassis { get; set; } = new();
    /// <summary>
    /// Distinct families of the current world, sorted, taken from the whole world rather than the
    /// filtered rows, so family chips stay visible while other filters narrow the list.
    /// </summary>
    public ObservableCollection<string> Familles { get; set; } = new();
    /// <summary>
    /// An empty selection set means no filtering on that criterion; the same holds for
    /// SelectedEtats and SelectedMarques.
    /// </summary>
    public ObservableCollection<string> SelectedFamilles { get; set; } = new();
    public ObservableCollection<string> SelectedEtats { get; set; } = new();
    public ObservableCollection<string> SelectedMarques { get; set; } = new();

    private string _searchText = string.Empty;
    private string _selectedFamille = string.Empty;  // '' = all (legacy, kept for sidebar highlight)
    private bool _isDiy = true;   // DIY world by default

    /// <summary>
    /// Sets ItemsSource once here; later refreshes only change the collection's contents.
    /// </summary>
    public AromesPage(ProductDatabaseService db)
    {
        InitializeComponent();
        _db = db;
        AromesList.ItemsSource = Aromates;
    }

    /// <summary>
    /// Active buttons take the world accent colour and inactive ones become transparent; a null
    /// button is ignored.
    /// </summary>
    static void SetActiveBackground(Button b, bool active, Microsoft.Maui.Graphics.Color accent)
    {
        if (b is null) return;
        b.BackgroundColor = active ? accent : Microsoft.Maui.Graphics.Colors.Transparent;
    }

    /// <summary>
    /// Order matters: the database must be initialised and seeded before LoadData reads
    /// DbIngredients, and the chips need Familles, which LoadData fills.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await _db.InitAsync();
        await _db.SeedMeldavoDemoDataAsync();
        LoadData();
        RefreshAromeTags();
    }

    /// <summary>
    /// The first loop only supplies the world's rows to the family list; FilterList then rebuilds
    /// Aromates with the active filters applied.
    /// </summary>
    private void LoadData()
    {
        Aromates.Clear();
        foreach (var ing in _db.DbIngredients)
        {
            if (ing.Type == "Arôme"
                && ing.IsDiy == _isDiy
                && !string.IsNullOrWhiteSpace(ing.FamilleArome)
                && !ing.IsAchat)
            {
                Aromates.Add(ing);
            }
        }

        Familles.Clear();
        foreach (var fam in Aromates.Select(a => a.FamilleArome).Distinct().OrderBy(s => s))
        {
            Familles.Add(fam);
        }

        FilterList();
        OnPropertyChanged(nameof(Aromates));
        OnPropertyChanged(nameof(Familles));

        // World is set via OnWorldDiy/OnWorldMix buttons — no need to sync here
    }

    /// <summary>
    /// Builds a short descriptor from Notes for the text search; the keyword checks run in order,
    /// so notes holding both "folier" and "isolat" yield "Folier".
    /// </summary>
    private string AromeMeta(Ingredient data)
    {
        var raw = data.Notes ?? string.Empty;
        var lower = raw.ToLowerInvariant();

        if (lower.Contains("extrait naturel")) return "Extrait naturel";
        if (lower.Contains("folier")) return "Folier";
        if (lower.Contains("vegetal") || lower.Contains("végétal")) return "Végétal";
        if (lower.Contains("isolat")) return "Isolat";

        // Without a keyword, the text before the first "•" or "Arôme" separator is used; for
        // example "Gourmand • Arôme vanille" gives "Gourmand ".
        var firstToken = raw.Split(new[] { "•", "Arôme" }, StringSplitOptions.RemoveEmptyEntries)
            .FirstOrDefault();

        var normalized = firstToken?.Trim();
        // Null or empty notes leave no token, so this falls back to "Arôme" for flavour rows,
        // which is every row FilterList passes in.
        if (string.IsNullOrWhiteSpace(normalized))
        {
            return data.Type == "Arôme" ? "Arôme" : "Référence terminal";
        }

        return normalized;
    }

    /// <summary>
    /// Rebuilds the visible list from the database on each call, so filters never stack on an
    /// already filtered list. Each active criterion adds a Where clause, and a row must satisfy all
    /// of them.
    /// </summary>
    private void FilterList()
    {
        // Same world and type conditions as LoadData, so the filters start from the same set the
        // family chips came from.
        var filtered = _db.DbIngredients
            .Where(ing => ing.Type == "Arôme" && ing.IsDiy == _isDiy
                && !string.IsNullOrWhiteSpace(ing.FamilleArome) && !ing.IsAchat)
            .ToList()
            .AsEnumerable();

        // Multi-family filter (SelectedFamilles)
        if (SelectedFamilles.Count > 0)
            filtered = filtered.Where(a => SelectedFamilles.Contains(a.FamilleArome));

        // Legacy single-family filter (keep for compatibility if needed)
        else if (!string.IsNullOrWhiteSpace(_selectedFamille))
            filtered = filtered.Where(a => a.FamilleArome == _selectedFamille);

        // State filter (SelectedEtats)
        if (SelectedEtats.Count > 0)
        {
            // Stock states exclude each other. Stock at or below zero is out; stock above zero but
            // at or below StockAlerteSeuil is low; anything else is ideal. With a threshold of 10,
            // stock 0 is out, 5 is low and 15 is ideal.
            filtered = filtered.Where(a =>
            {
                bool isOut = a.QuantiteStock <= 0;
                bool isLow = !isOut && a.QuantiteStock <= a.StockAlerteSeuil;
                bool isIdeal = !isOut && !isLow;
                // Etats entries are matched by position: index 0 is ideal, 1 is low and 2 is out,
                // so reordering that array changes what each chip selects.
                return (SelectedEtats.Contains(AromesFilterDefinitions.Etats[0]) && isIdeal) ||
                       (SelectedEtats.Contains(AromesFilterDefinitions.Etats[1]) && isLow) ||
                       (SelectedEtats.Contains(AromesFilterDefinitions.Etats[2]) && isOut);
            });
        }

        // Brand filter (SelectedMarques)
        if (SelectedMarques.Count > 0)
            filtered = filtered.Where(a => !string.IsNullOrWhiteSpace(a.Marque) && SelectedMarques.Contains(a.Marque));

        // Text search
        if (!string.IsNullOrWhiteSpace(_searchText))
        {
            // Matching ignores case and surrounding spaces; a query such as " Vanille" hits names,
            // brands, families or the AromeMeta text that contain "vanille".
            var query = _searchText.Trim().ToLowerInvariant();
            filtered = filtered.Where(arom =>
                arom.Nom.ToLowerInvariant().Contains(query) ||
                (arom.Marque ?? string.Empty).ToLowerInvariant().Contains(query) ||
                arom.FamilleArome.ToLowerInvariant().Contains(query) ||
                AromeMeta(arom).ToLowerInvariant().Contains(query)
            );
        }

        // Only rows that passed every filter reach this loop, and their display properties are
        // computed here before they are shown.
        Aromates.Clear();
        foreach (var arom in filtered)
        {
            // Out of stock is red and low stock is orange. Ideal rows take a colour chosen by
            // premium status and world.
            arom.StockColor =
                arom.QuantiteStock <= 0 ? Microsoft.Maui.Graphics.Colors.Red :
                arom.QuantiteStock <= arom.StockAlerteSeuil ? Microsoft.Maui.Graphics.Colors.Orange :
                arom.EstPremium
                    ? (_isDiy ? Microsoft.Maui.Graphics.Color.FromArgb("#8B5CF6") : Microsoft.Maui.Graphics.Color.FromArgb("#F43F5E"))
                    : (_isDiy ? Microsoft.Maui.Graphics.Color.FromArgb("#9A3412") : Microsoft.Maui.Graphics.Color.FromArgb("#00BFA5"));
            // These labels must stay equal to the Etats strings that RefreshAromeTags compares
            // against when it colours state chips.
            arom.StatusLabel =
                arom.QuantiteStock <= 0 ? "Solde" :
                arom.QuantiteStock <= arom.StockAlerteSeuil ? "Stock Bas" : "Idéal";
            arom.StatusBgColor =
                arom.QuantiteStock <= 0 ? Microsoft.Maui.Graphics.Color.FromArgb("#FEF2F2") :
                arom.QuantiteStock <= arom.StockAlerteSeuil ? Microsoft.Maui.Graphics.Color.FromArgb("#FFF7ED") :
                arom.EstPremium
                    ? (_isDiy ? Microsoft.Maui.Graphics.Color.FromArgb("#F5F3FF") : Microsoft.Maui.Graphics.Color.FromArgb("#FFF1F2"))
                    : (_isDiy ? Microsoft.Maui.Graphics.Color.FromArgb("#FFF7ED") : Microsoft.Maui.Graphics.Color.FromArgb("#E0F2F1"));
            arom.StatusTextColor =
                arom.QuantiteStock <= 0 ? Microsoft.Maui.Graphics.Color.FromArgb("#FF2D55") :
                arom.QuantiteStock <= arom.StockAlerteSeuil ? Microsoft.Maui.Graphics.Color.FromArgb("#FF9500") :
                arom.EstPremium
                    ? (_isDiy ? Microsoft.Maui.Graphics.Color.FromArgb("#8B5CF6") : Microsoft.Maui.Graphics.Color.FromArgb("#F43F5E"))
                    : (_isDiy ? Microsoft.Maui.Graphics.Color.FromArgb("#9A3412") : Microsoft.Maui.Graphics.Color.FromArgb("#00BFA5"));
            Aromates.Add(arom);
        }
        // The count badge shows the filtered total, not the world total.
        LblCount.Text = Aromates.Count.ToString();
    }

    /// <summary>
    /// Clears and rebuilds all three chip panels from the current selections on every call, so each
    /// tap handler updates its selection set and then calls this method to redraw.
    /// </summary>
    private void RefreshAromeTags()
    {
        TagsFamilles.Children.Clear();

        // Chip builder: labeled border chip with multi-select
        static Border MakeChip(string label, bool isSelected) => new Border
        {
            StrokeThickness = 1,
            StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new Microsoft.Maui.CornerRadius(16) },
            Padding = new Microsoft.Maui.Thickness(14, 5),
            Margin = new Microsoft.Maui.Thickness(0, 0, 6, 8),
            Content = new Label
            {
                Text = label,
                FontSize = 11,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            }.WithChipStyle(isSelected)
        };

        // Families
        var allSelected = SelectedFamilles.Count == 0;
        // "Tous" appears selected when no family is selected, and tapping it clears the family
        // selection.
        var allChip = MakeChip("Tous", allSelected);
        allChip.Content.WithChipStyle(allSelected);
        if (allSelected)
        {
            allChip.Stroke = Microsoft.Maui.Controls.Brush.Transparent;
            allChip.BackgroundColor = _isDiy ? DiyLight : MixLight;
        }
        var allTap = new TapGestureRecognizer();
        allTap.Tapped += (s, e) => { SelectedFamilles.Clear(); FilterList(); RefreshAromeTags(); };
        allChip.GestureRecognizers.Add(allTap);
        TagsFamilles.Children.Add(allChip);

        foreach (var fam in Familles)
        {
            var isSelected = SelectedFamilles.Contains(fam);
            // The chip shows the display form of the family, while the raw value is what gets
            // stored and compared in SelectedFamilles.
            var chip = MakeChip(AromesFilterDefinitions.GetFamilleDisplay(fam), isSelected);
            chip.Content.WithChipStyle(isSelected);
            if (isSelected)
            {
                chip.Stroke = Microsoft.Maui.Controls.Brush.Transparent;
                chip.BackgroundColor = _isDiy ? DiyLight : MixLight;
            }
            // The foreach variable is a fresh copy on each pass, so every lambda toggles its own
            // family.
            chip.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { ToggleFamille(fam); FilterList(); RefreshAromeTags(); }) });
            TagsFamilles.Children.Add(chip);
        }

        // Etats
        TagsEtat.Children.Clear();
        foreach (var etat in AromesFilterDefinitions.Etats)
        {
            var isSelected = SelectedEtats.Contains(etat);
            var chip = MakeChip(etat, isSelected);
            chip.Content.WithChipStyle(isSelected);
            if (isSelected)
            {
                chip.Stroke = Microsoft.Maui.Controls.Brush.Transparent;
                // State chips use tints that match the row status colours: red for "Solde", orange
                // for "Stock Bas", and a world-dependent colour for the ideal state.
                chip.BackgroundColor =
                    etat == "Solde" ? Microsoft.Maui.Graphics.Color.FromArgb("#FEF2F2") :
                    etat == "Stock Bas" ? Microsoft.Maui.Graphics.Color.FromArgb("#FFF7ED") :
                    (_isDiy ? Microsoft.Maui.Graphics.Color.FromArgb("#FDF2F8") : Microsoft.Maui.Graphics.Color.FromArgb("#F0FDF4"));
            }
            chip.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { if (SelectedEtats.Contains(etat)) SelectedEtats.Remove(etat); else SelectedEtats.Add(etat); FilterList(); RefreshAromeTags(); }) });
            TagsEtat.Children.Add(chip);
        }

        // Marques
        TagsMarques.Children.Clear();
        // Brands are taken from the current world's flavours, blank brands are dropped, and each
        // brand appears once in sorted order.
        var marques = _db.DbIngredients
            .Where(ing => ing.Type == "Arôme" && ing.IsDiy == _isDiy && !ing.IsAchat)
            .Select(a => a.Marque).Where(m => !string.IsNullOrWhiteSpace(m))
            .Distinct().OrderBy(m => m).ToList();
        foreach (var marque in marques)
        {
            var isSelected = SelectedMarques.Contains(marque!);
            var chip = MakeChip(marque!, isSelected);
            chip.Content.WithChipStyle(isSelected);
            if (isSelected)
            {
                chip.Stroke = Microsoft.Maui.Controls.Brush.Transparent;
                chip.BackgroundColor = _isDiy ? DiyLight : MixLight;
            }
            chip.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { if (SelectedMarques.Contains(marque!)) SelectedMarques.Remove(marque!); else SelectedMarques.Add(marque!); FilterList(); RefreshAromeTags(); }) });
            TagsMarques.Children.Add(chip);
        }
    }
    /// <summary>
    /// Filters again on every keystroke; the chips do not change, because the search text is not
    /// one of their criteria.
    /// </summary>
    private void OnSearchTextChanged(object? sender, TextChangedEventArgs e)
    {
        _searchText = e.NewTextValue ?? string.Empty;
        FilterList();
    }

    private void ToggleFamille(string fam)
    {
        if (SelectedFamilles.Contains(fam))
            SelectedFamilles.Remove(fam);
        else
            SelectedFamilles.Add(fam);
    }

    /// <summary>
    /// Clears every criterion, including the legacy single-family value, then rebuilds the list and
    /// the chips.
    /// </summary>
    private void OnResetFilters(object? sender, EventArgs e)
    {
        _searchText = string.Empty;
        _selectedFamille = string.Empty;
        SelectedFamilles.Clear();
        SelectedEtats.Clear();
        SelectedMarques.Clear();
        FilterList();
        RefreshAromeTags();
    }

    /// <summary>
    /// Switching to the world that is already active does nothing. Otherwise this repeats the
    /// LoadData steps for DIY rows and redraws the chips. Existing selections are kept across the
    /// switch.
    /// </summary>
    private void OnWorldDiy(object? sender, EventArgs e)
    {
        if (_isDiy) return;
        _isDiy = true;
        UpdateWorldButtons();
        Aromates.Clear();
        foreach (var ing in _db.DbIngredients)
        {
            if (ing.Type == "Arôme" && ing.IsDiy == true
                && !string.IsNullOrWhiteSpace(ing.FamilleArome) && !ing.IsAchat)
                Aromates.Add(ing);
        }
        Familles.Clear();
        foreach (var fam in Aromates.Select(a => a.FamilleArome).Distinct().OrderBy(s => s))
            Familles.Add(fam);
        FilterList();
        RefreshAromeTags();
        OnPropertyChanged(nameof(Aromates));
        OnPropertyChanged(nameof(Familles));
    }

    /// <summary>
    /// Mirror of OnWorldDiy for the finished-product world, where IsDiy is false.
    /// </summary>
    private void OnWorldMix(object? sender, EventArgs e)
    {
        if (!_isDiy) return;
        _isDiy = false;
        UpdateWorldButtons();
        Aromates.Clear();
        foreach (var ing in _db.DbIngredients)
        {
            if (ing.Type == "Arôme" && ing.IsDiy == false
                && !string.IsNullOrWhiteSpace(ing.FamilleArome) && !ing.IsAchat)
                Aromates.Add(ing);
        }
        Familles.Clear();
        foreach (var fam in Aromates.Select(a => a.FamilleArome).Distinct().OrderBy(s => s))
            Familles.Add(fam);
        FilterList();
        RefreshAromeTags();
        OnPropertyChanged(nameof(Aromates));
        OnPropertyChanged(nameof(Familles));
    }

    /// <summary>
    /// Returns early while the buttons do not exist yet. After that it recolours the toggle, the
    /// subtitle, the add button, the modal header and the count badge for the current world.
    /// </summary>
    private void UpdateWorldButtons()
    {
        if (BtnDiy is null || BtnMix is null) return;
        SetActiveBackground(BtnDiy, _isDiy, DiyAccent);
        SetActiveBackground(BtnMix, !_isDiy, MixAccent);
        BtnDiy.TextColor = _isDiy ? Microsoft.Maui.Graphics.Colors.White : Microsoft.Maui.Graphics.Color.FromArgb("#64748B");
        BtnMix.TextColor = !_isDiy ? Microsoft.Maui.Graphics.Colors.White : Microsoft.Maui.Graphics.Color.FromArgb("#64748B");
        if (!_isDiy)
        {
            LblSubtitle.Text = "Catalogue Terminal — arômes finis";
            BtnAjouter.BackgroundColor = MixAccent;
            ModalHeader.BackgroundColor = MixAccent;
        }
        else
        {
            LblSubtitle.Text = "Catalogue DIY — arômes concentrés";
            BtnAjouter.BackgroundColor = DiyAccent;
            ModalHeader.BackgroundColor = DiyAccent;
        }

        // Update sidebar accent bar
        SidebarAccentBar.Color = _isDiy
            ? DiyAccent
            : MixAccent;
        CountBadge.BackgroundColor = _isDiy
            ? DiyLight
            : MixLight;
        CountBadge.Stroke = _isDiy
            ? DiyBorder
            : MixBorder;
        LblCount.TextColor = _isDiy
            ? DiyAccent
            : MixAccent;
    }

    /// <summary>
    /// Uses Shell routing when a Shell exists. Otherwise it replaces the main page with a new
    /// navigation stack.
    /// </summary>
    private void OnBackClicked(object? sender, EventArgs e)
    {
        if (Shell.Current != null)
            Shell.Current.GoToAsync("//CataloguePage");
        else
            Application.Current?.MainPage = new NavigationPage(new FabricantsPage());
    }

    /// <summary>
    /// Resets the form on every open. The default dosage is 5 for DIY and 2 for the other world,
    /// and the quantity starts at 30.
    /// </summary>
    private void OnAddClicked(object? sender, EventArgs e)
    {
        EntryNom.Text = string.Empty;
        EntryMarque.Text = string.Empty;
        // Default selection: first family if available
        SelectedFamilleAdd = Familles.FirstOrDefault() ?? string.Empty;
        RefreshFamilleSelector();
        EntryQuantite.Text = "30";
        EntryDosage.Text = _isDiy ? "5" : "2";
        EntryDescription.Text = string.Empty;

        // Update modal header color based on world
        var accentColor = _isDiy ? DiyAccent : MixAccent;
        var subtitleText = _isDiy ? "🧪 Ajouter un arôme DIY" : "🍹 Ajouter un arôme Mixology";
        ModalHeader.BackgroundColor = accentColor;
        ModalTitle.Text = subtitleText;

        AddModal.IsVisible = true;
    }

    /// <summary>
    /// Holds the single family chosen in the add form; it is separate from the sidebar's
    /// multi-select SelectedFamilles.
    /// </summary>
    private string SelectedFamilleAdd { get; set; } = string.Empty;

    /// <summary>
    /// Offers every defined family, not only those already in stock, so a new flavour can start a
    /// family the list does not show yet.
    /// </summary>
    private void RefreshFamilleSelector()
    {
        FamilleSelector.Children.Clear();
        var allFamilles = AromesFilterDefinitions.Familles;

        // Chip helper: single-select + visually matched with the sidebar tags
        // Active chip: saturated fill + matching stroke. Inactive: neutral.
        static Border MakeFamilleChip(string label, bool isSelected, Microsoft.Maui.Graphics.Color accent) => new Border
        {
            StrokeThickness = isSelected ? 1.4 : 1,
            StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new Microsoft.Maui.CornerRadius(16) },
            Padding = new Microsoft.Maui.Thickness(14, 6),
            Margin = new Microsoft.Maui.Thickness(0, 0, 6, 6),
            Stroke = isSelected ? accent : Microsoft.Maui.Graphics.Color.FromArgb("#E2E8F0"),
            BackgroundColor = isSelected
                ? accent.WithAlpha(0.1f)
                : Microsoft.Maui.Graphics.Color.FromArgb("#F8FAFC"),
            Content = new Label
            {
                Text = label,
                FontSize = 11,
                FontAttributes = isSelected ? FontAttributes.Bold : FontAttributes.None,
                TextColor = isSelected ? accent : Microsoft.Maui.Graphics.Color.FromArgb("#64748B"),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            }
        };

        foreach (var fam in allFamilles)
        {
            var isSelected = SelectedFamilleAdd == fam;
            var chip = MakeFamilleChip(AromesFilterDefinitions.GetFamilleDisplay(fam), isSelected,
                _isDiy ? DiyAccent : MixAccent);
            // Single-select: tapping a chip replaces the choice and rebuilds the whole selector so
            // that only that chip is highlighted.
            chip.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { SelectedFamilleAdd = fam; RefreshFamilleSelector(); }) });
            FamilleSelector.Children.Add(chip);
        }
    }

    private void OnModalClose(object? sender, EventArgs e) => AddModal.IsVisible = false;

    /// <summary>
    /// An empty name stops the add before the database is touched, and the modal stays open.
    /// </summary>
    private async void OnConfirmAdd(object? sender, EventArgs e)
    {
        if (string.IsNullOrWhiteSpace(EntryNom.Text))
        {
            (Application.Current?.MainPage ?? Shell.Current?.CurrentPage)?.DisplayAlertAsync("Erreur", "Veuillez saisir le nom de l'arôme.", "OK");
            return;
        }

        // Input that does not parse falls back to 10 for quantity and 5 for dosage, whatever the
        // world; for example "abc" gives quantity 10.
        int quantiteStock = int.TryParse(EntryQuantite.Text, out int q) ? q : 10;
        double dosage = double.TryParse(EntryDosage.Text, out double d) ? d : 5;

        try
        {
            // A blank brand is saved as "DIY Maison". The alert threshold is fixed at 10, so the
            // default quantity of 30 shows as Idéal.
            await _db.AddAromeAsync(new Ingredient
            {
                Nom = EntryNom.Text,
                Type = "Arôme",
                Marque = string.IsNullOrWhiteSpace(EntryMarque.Text) ? "DIY Maison" : EntryMarque.Text,
                FamilleArome = SelectedFamilleAdd,
                QuantiteStock = quantiteStock,
                StockAlerteSeuil = 10,
                DosageRecommande = dosage,
                Quantite = 0,
                Notes = EntryDescription.Text,
                EstPremium = false,
                IsDiy = _isDiy
            });
        }
        catch (Exception ex)
        {
            // On failure the modal stays open with its input, so the user can correct it and
            // retry.
            await DisplayAlertAsync("Erreur", ex.Message, "OK");
            return;
        }

        // On success the modal closes, LoadData picks up the new row and any new family, and
        // RefreshAromeTags adds its family and brand chips.
        AddModal.IsVisible = false;
        LoadData();
        RefreshAromeTags();
    }
}
