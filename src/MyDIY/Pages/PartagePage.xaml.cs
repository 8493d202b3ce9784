using System.Collections.ObjectModel;

namespace MyDIY;

public partial class PartagePage : ContentPage
{
    private readonly DataService _dataService = new DataService();

    public ObservableCollection<RecettePartage> Recettes { get; } = new();

    public PartagePage()
    {
        InitializeComponent();
        RecettesList.ItemsSource = Recettes;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Recharger à chaque retour (après un partage par exemple)
        await LoadRecettesAsync();
    }

    private async Task LoadRecettesAsync()
    {
        Spinner.IsVisible = Spinner.IsRunning = true;
        LblError.IsVisible = false;
        try
        {
            var recettes = await _dataService.GetRemoteRecipesAsync();
            Recettes.Clear();
            foreach (var recette in recettes) Recettes.Add(recette);
            LblCount.Text = $"{Recettes.Count} recettes en ligne";
        }
        catch (Exception ex)
        {
            LblCount.Text = "Hors ligne";
            LblError.Text = $"Impossible de charger les recettes du serveur : {ex.Message}";
            LblError.IsVisible = true;
        }
        finally
        {
            Spinner.IsVisible = Spinner.IsRunning = false;
        }
    }

    private async void OnShareClicked(object sender, EventArgs e) { await Shell.Current.GoToAsync("share"); }

    private async void OnBackClicked(object sender, EventArgs e) { await Shell.Current.GoToAsync(".."); }
}
