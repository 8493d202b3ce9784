/*
 * Shows the substance list and filters it by a category chip and by free-text search. `_all` is
 * built once. `ApplyFilter` refills the bound `_filtered` collection in place, so the list updates
 * without rebinding. Tapping a chip sets `_catFilter`, rebuilds the chips so the highlight moves,
 * then refilters.
 */
using System.Collections.ObjectModel;

namespace MyDIY;

public partial class EncyclopedieSubstancesPage : ContentPage
{
    private readonly List<SubstanceEntry> _all = BuildDatabase();
    private ObservableCollection<SubstanceEntry> _filtered = new();
    private string _catFilter = "";

    public EncyclopedieSubstancesPage()
    {
        InitializeComponent();
        // The list stays bound to this one collection instance, so `ApplyFilter` must mutate it
        // rather than assign a new one.
        SubstList.ItemsSource = _filtered;
        BuildCatTags();
        ApplyFilter();
    }

    private async void OnBackClicked(object s, TappedEventArgs e) => await Shell.Current.GoToAsync("..");
    private void OnSearchChanged(object s, TextChangedEventArgs e) => ApplyFilter();

    private void ApplyFilter()
    {
        // Trimming and lowercasing make matching case-insensitive; for example, "  Plomb " becomes
        // "plomb". An empty search keeps every entry.
        string search = (SearchBox.Text ?? "").Trim().ToLower();
        // An empty `_catFilter` keeps all categories. Results sort by highest `Danger` first, with
        // ties broken alphabetically by `Nom`.
        var results = _all
            .Where(x => string.IsNullOrEmpty(_catFilter) || x.Categorie == _catFilter)
            .Where(x => string.IsNullOrEmpty(search)
                || x.Nom.ToLower().Contains(search)
                || x.NomScientifique.ToLower().Contains(search)
                || x.Description.ToLower().Contains(search))
            .OrderByDescending(x => x.Danger)
            .ThenBy(x => x.Nom)
            .ToList();

        // Clearing and re-adding raises collection notifications, which refresh the bound list.
        _filtered.Clear();
        foreach (SubstanceEntry entry in results) _filtered.Add(entry);
        LblFiltered.Text = results.Count.ToString();
    }

    private void BuildCatTags()
    {
        // Clearing first stops each rebuild from appending a second set of chips.
        CatTagsPanel.Children.Clear();
        (string Label, string Val)[] cats =
        [
            ("Toutes", ""),
            ("☠ Cancérigène", "Cancérigène"),
            ("☢ Toxique", "Toxique"),
            ("⚡ Irritant", "Irritant"),
            ("🔩 Métaux", "Métaux"),
            ("💨 Gaz", "Gaz"),
        ];

        foreach ((string label, string val) in cats)
        {
            // "Toutes" has an empty value, so it is the highlighted chip at startup and whenever
            // no category is chosen.
            bool active = _catFilter == val;
            var bg     = active ? Color.FromArgb("#F43F5E") : Colors.White;
            var fg     = active ? Colors.White               : Color.FromArgb("#475569");
            var border = active ? Color.FromArgb("#F43F5E") : Color.FromArgb("#E2E8F0");

            var chip = new Border
            {
                BackgroundColor = bg,
                Stroke          = border,
                StrokeThickness = 1.5,
                StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                    { CornerRadius = new CornerRadius(20) },
                Padding         = new Thickness(14, 6),
                Content         = new Label
                {
                    Text           = label,
                    FontSize       = 12,
                    FontAttributes = active ? FontAttributes.Bold : FontAttributes.None,
                    TextColor      = fg,
                },
            };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (_, _) =>
            {
                // Each handler captures its own `val`. The chips are rebuilt before refiltering so
                // the highlight matches the new filter.
                _catFilter = val;
                BuildCatTags();
                ApplyFilter();
            };
            chip.GestureRecognizers.Add(tap);
            CatTagsPanel.Children.Add(chip);
        }
    }
}
