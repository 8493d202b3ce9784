using System.Collections.ObjectModel;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Graphics;

namespace MyDIY;

[QueryProperty(nameof(RecetteId), "id")]
public partial class FormulationPage : ContentPage
{
    public ObservableCollection<Ingredient> ListeColorants { get; set; } = new();
    public ObservableCollection<LigneIngredient> ListeOmbres { get; set; } = new();
    
    private int _masseBaseGrammes = 100; 
    public int MasseBaseGrammes 
    { 
        get => _masseBaseGrammes;
        set { _masseBaseGrammes = value; OnPropertyChanged(); } 
    }

    private int _recetteId; 
    public int RecetteId 
    { 
        get => _recetteId; 
        set 
        { 
            _recetteId = value; 
            ChargerRecetteSecurisee(); 
        } 
    }

    public FormulationPage()
    {
        InitializeComponent();
        BindingContext = this;
    }

    private async void ChargerRecetteSecurisee()
    {
        ListeOmbres.Clear(); 
        try
        {
            // On charge la recette ciblée par l'ID !
            var recette = await App.Database.GetRecetteByIdAsync(_recetteId);
            recette ??= await App.Database.GetRecetteByNomAsync("Betterav"); // Sécurité si ID introuvable

            if (recette != null)
            {
                MasseBaseGrammes = recette.MasseBaseGrammes;
                await ChargerIngredientsAsync();
                await ChargerLignesRecetteAsync(recette.Id);
            }
        }
        catch (Exception ex) { await DisplayAlertAsync("Erreur", ex.Message, "OK"); }
    }

    private async Task ChargerLignesRecetteAsync(int idRecette)
    {
        var lignesSauvegardees = await App.Database.GetLignesPourRecetteAsync(idRecette);
        foreach (var ligneSauvée in lignesSauvegardees)
        {
            var colorantMatch = ListeColorants.FirstOrDefault(c => c.Id == ligneSauvée.IngredientId);
            if (colorantMatch != null)
            {
                ListeOmbres.Add(new LigneIngredient { IngredientSelectionne = colorantMatch, Grammes = ligneSauvée.Grammes });
            }
        }
    }

    private async void OnSaveClicked(object sender, EventArgs e)
    {
        try
        {
            var recette = await App.Database.GetRecetteByIdAsync(_recetteId);
            recette ??= await App.Database.GetRecetteByNomAsync("Betterav");
            
            if (recette != null)
            {
                await App.Database.SauvegarderRecetteAsync(recette, ListeOmbres);
                await DisplayAlertAsync("Validé ✅", $"La matière de base et {ListeOmbres.Count} colorant(s) sont enregistrés.", "OK");
            }
        }
        catch (Exception ex) { await DisplayAlertAsync("Erreur", ex.Message, "OK"); }
    }

    private void OnAddColorantClicked(object sender, EventArgs e) { ListeOmbres.Add(new LigneIngredient()); }
    private void OnRemoveColorantClicked(object sender, EventArgs e)
    {
        if (sender is Button btn && btn.CommandParameter is LigneIngredient l) ListeOmbres.Remove(l);
    }
    private void OnScannerClicked(object sender, EventArgs e)
    {
        try
        {
            int compteur = ListeColorants.Count + 1;
            var nouveauColorant = new Ingredient {
                Nom = "Nouveau Colorant " + compteur,
                Couleur = new Teinte { Rouge = 128, Vert = 128, Bleu = 128, Gris = 50 },
                Professionnel = true
            };
            ListeColorants.Add(nouveauColorant);
            PanelMelangeurAvance.IsExpanded = true;
        }
        catch (Exception ex) { DisplayAlertAsync("Erreur", ex.Message, "OK"); }
    }
}
public class LigneIngredient : BasePropertyChanged
{
    private Ingredient? _ingredientSelectionne;
    public Ingredient? IngredientSelectionne { get => _ingredientSelectionne; set { _ingredientSelectionne = value; OnPropertyChanged(); } }

    private int _grammes;
    public int Grammes { get => _grammes; set { _grammes = value; OnPropertyChanged(); } }
}
