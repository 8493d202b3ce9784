using System.Text.Json;

namespace MyDIY;

public partial class DangerousAromasPage : ContentPage
{
    private readonly List<DangerousAroma> _all = Charger();

    public DangerousAromasPage()
    {
        InitializeComponent();
        ApplyFilter();
    }

    // Liste livrée avec l'application (DangerousAromas.json, ressource incorporée)
    internal static List<DangerousAroma> Charger()
    {
        using var stream = typeof(DangerousAromasPage).Assembly.GetManifestResourceStream("DangerousAromas.json")!;
        return JsonSerializer.Deserialize<List<DangerousAroma>>(stream)!;
    }

    private async void OnBackClicked(object s, TappedEventArgs e) => await Shell.Current.GoToAsync("..");
    private void OnSearchChanged(object s, TextChangedEventArgs e) => ApplyFilter();

    private void OnAromaTapped(object s, TappedEventArgs e)
    {
        if (((BindableObject)s).BindingContext is DangerousAroma a) a.IsExpanded = !a.IsExpanded;
    }

    private void ApplyFilter()
    {
        string search = (SearchBox.Text ?? "").Trim().ToLower();
        var results = _all
            .Where(x => x.Nom.ToLower().Contains(search)
                || x.Aliases.ToLower().Contains(search)
                || x.Categorie.ToLower().Contains(search))
            .ToList();
        AromaList.ItemsSource = results;
        LblCount.Text = $"{results.Count} substance(s) sur {_all.Count}";
    }
}
