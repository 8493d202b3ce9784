namespace MyDIY;

public partial class RecettesPage : ContentPage
{
    private readonly DatabaseService _db;

    public RecettesPage(DatabaseService db)
    {
        InitializeComponent();
        _db = db;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        RecettesList.ItemsSource = await _db.GetRecettesAsync();
    }

    private async void OnBackClicked(object s, TappedEventArgs e) =>
        await Shell.Current.GoToAsync("..");

    private async void OnNouvelleClicked(object sender, EventArgs e) => await Ouvrir(0);

    private async void OnRecetteTapped(object sender, TappedEventArgs e) =>
        await Ouvrir(((RecetteLocal)((View)sender).BindingContext).Id);

    // FormulationPage charge la recette dont l'id est dans "EditRecetteId"
    private static Task Ouvrir(int id)
    {
        Preferences.Set("EditRecetteId", id.ToString());
        return Shell.Current.GoToAsync($"formulation?id={id}");
    }

    // ── Partage : nom, composition et description vers SharePage ──
    private async void OnShareClicked(object sender, EventArgs e)
    {
        var r = (RecetteLocal)((Button)sender).BindingContext;
        var composition = string.Join("\n", DataService.Instance.ObtenirLignesRecette(r.Id)
            .Select(l => $"{l.Nom} : {l.PourcentageIngredient:0.#} %"));
        await Shell.Current.GoToAsync($"share?name={Uri.EscapeDataString(r.Nom)}"
            + $"&composition={Uri.EscapeDataString(composition)}&desc={Uri.EscapeDataString(r.Description ?? "")}");
    }
}
