/*
 * SQLite-mapped recipe row stored in the Recettes table, plus display helpers derived from
 * Categorie and Statut.
 */
using Microsoft.Maui.Graphics;
using SQLite;

namespace MyDIY;

[Table("Recettes")]
public class RecetteLocal
{
    /// <summary>
    /// SQLite assigns Id on insert.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public string Nom { get; set; }
    public string Description { get; set; }
    public string IngredientsJson { get; set; }
    public string DateCreation { get; set; }
    public string Categorie { get; set; } = "DIY";
    public string Statut { get; set; } = "Brouillon";
    public string SteepStatus { get; set; }
    public double SteepProgress { get; set; }
    public string Note { get; set; }
    public double TotalVolume { get; set; }

    /// <summary>
    /// Any Categorie other than Mixologie, including null, gets the test-tube icon.
    /// </summary>
    public string CategorieIcon => Categorie == "Mixologie" ? "🍹" : "🧪";
    /// <summary>
    /// Only the exact string "Validé" counts as validated. Any other value, including null, shows
    /// as Brouillon, and the three colour properties below apply the same test.
    /// </summary>
    public string StatutLabel => Statut == "Validé" ? "Validé" : "Brouillon";

    public Color StatutColor => Statut == "Validé"
        ? Color.FromArgb("#10B981")
        : Color.FromArgb("#F59E0B");

    public Color StatutBadgeBg => Statut == "Validé"
        ? Color.FromArgb("#ECFDF5")
        : Color.FromArgb("#FFFBEB");

    public Color StatutBorderColor => Statut == "Validé"
        ? Color.FromArgb("#6EE7B7")
        : Color.FromArgb("#FCD34D");
}
