using System.Collections.ObjectModel;
using System.Text.Json;

namespace MyDIY;

// Partie locale : le stock et les recettes de la base SQLite
public partial class DataService
{
    public static DataService Instance { get; } = new();

    public ObservableCollection<Ingredient> ObtenirIngredients()
    {
        using var db = DatabaseService.Ouvrir();
        return new ObservableCollection<Ingredient>(db.Table<Ingredient>().ToList());
    }

    public List<Recipe> ObtenirTouteRecettes()
    {
        using var db = DatabaseService.Ouvrir();
        return db.Table<RecetteLocal>().ToList().Select(r => new Recipe
        {
            Id = r.Id,
            Nom = r.Nom,
            VolumeTotal = r.TotalVolume,
            Categorie = r.Categorie,
            Statut = r.Statut == "Validé" ? 1 : 0,
        }).ToList();
    }

    public List<RecipeLine> ObtenirLignesRecette(int recetteId)
    {
        using var db = DatabaseService.Ouvrir();
        var json = db.Find<RecetteLocal>(recetteId)?.IngredientsJson;
        return string.IsNullOrEmpty(json) ? new() : JsonSerializer.Deserialize<List<RecipeLine>>(json);
    }

    // Crée ou met à jour la recette dans la table Recettes
    public void SauvegarderRecette(Recipe recette, ObservableCollection<RecipeLine> lignes)
    {
        using var db = DatabaseService.Ouvrir();
        var r = db.Find<RecetteLocal>(recette.Id) ?? new RecetteLocal();
        r.Nom = recette.Nom;
        r.TotalVolume = recette.VolumeTotal;
        r.Categorie = recette.Categorie;
        r.Statut = recette.Statut == 1 ? "Validé" : "Brouillon";
        r.IngredientsJson = JsonSerializer.Serialize(lignes);
        if (r.Id == 0) db.Insert(r); else db.Update(r);
    }
}
