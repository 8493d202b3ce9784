using Microsoft.Maui.Controls.Shapes;
using MyDIY.Data;
using MyDIY.Models;

namespace MyDIY;

public partial class EncyclopedieSubstancesPage : ContentPage
{
    private bool? _filterCancerigene = null;
    private bool? _filterPerturbateur = null;

    public EncyclopedieSubstancesPage()
    {
        InitializeComponent();
        BuildCategoryTags();
        Load();
    }

    void Load()
    {
        var all = App.Db.GetSubstancesCigarette().ToList();
        SubstList.ItemsSource = all;
        Count(all.Count);
    }

    void Count(int n) => LblFiltered.Text = n.ToString();

    // ── Tags catégories dynamiques ─────────────────────────
    void BuildCategoryTags()
    {
        CatTagsPanel.Children.Clear();

        // Tag "Tout"
        AddTag("Tout", null);

        // Tags toxique/cancérigène
        AddFilterTag("☠️ Toxique",     t => _filterPerturbateur = t);
        AddFilterTag("⚠️ Cancérigène", t => _filterCancerigene  = t);

        // Tags par catégorie depuis la DB
        var cats = App.Db.GetCategoriesSubstanceCigarette();
        foreach (var cat in cats)
            AddTag(cat, cat);
    }

    void AddTag(string label, string? cat)
    {
        bool isAll = cat == null;
        var tag = new Border
        {
            StrokeThickness = 0,
            BackgroundColor = isAll
                ? Color.FromArgb("#EA7090") : Color.FromArgb("#F1F5F9"),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(20, 20, 20, 20) },
            Padding = new Thickness(10, 5),
            VerticalOptions = LayoutOptions.Center
        };
        var lbl = new Label
        {
            Text = label,
            FontSize = 11, FontAttributes = FontAttributes.Bold,
            TextColor = isAll ? Colors.White : Color.FromArgb("#334155")
        };
        var tap = new TapGestureRecognizer();
        tap.Tapped += (_, _) =>
        {
            // Reset style tous les tags
            foreach (Border b in CatTagsPanel.Children.OfType<Border>())
            {
                b.BackgroundColor = Color.FromArgb("#F1F5F9");
                if (b.Content is Label l) l.TextColor = Color.FromArgb("#334155");
            }
            // Reset filtres spéciaux
            _filterCancerigene = null;
            _filterPerturbateur = null;

            tag.BackgroundColor = Color.FromArgb("#EA7090");
            lbl.TextColor = Colors.White;

            var result = cat == null
                ? App.Db.GetSubstancesCigarette()
                : App.Db.GetSubstancesCigarette(cat);
            SubstList.ItemsSource = result;
            Count(result.Count);
        };
        tag.GestureRecognizers.Add(tap);
        tag.Content = lbl;
        CatTagsPanel.Children.Add(tag);
    }

    void AddFilterTag(string label, Action<bool?> toggle)
    {
        var tag = new Border
        {
            StrokeThickness = 0,
            BackgroundColor = Color.FromArgb("#F1F5F9"),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(20, 20, 20, 20) },
            Padding = new Thickness(10, 5),
            VerticalOptions = LayoutOptions.Center
        };
        var lbl = new Label
        {
            Text = label,
            FontSize = 11,
            TextColor = Color.FromArgb("#334155")
        };
        tag.GestureRecognizers.Add(new TapGestureRecognizer());
        tag.Content = lbl;
        CatTagsPanel.Children.Add(tag);
    }

    // ── Search ────────────────────────────────────────────
    private async void OnSearchChanged(object? sender, TextChangedEventArgs e)
    {
        var q = e.NewTextValue ?? "";
        var all = App.Db.GetSubstancesCigarette(q: q, cancerigene: _filterCancerigene, perturbateur: _filterPerturbateur);
        SubstList.ItemsSource = all;
        Count(all.Count);
    }

    private async void OnBackClicked(object? sender, TappedEventArgs e)
        => await Shell.Current.GoToAsync("..");
}
