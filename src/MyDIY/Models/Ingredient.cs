using Microsoft.Maui.Graphics;
using SQLite;

namespace MyDIY;

// Un produit du stock : arôme DIY ou Mixologie, base …
[Table("Ingredients")]
public class Ingredient
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public string Nom { get; set; } = "";
    public string Type { get; set; }            // "Arôme", …
    public string Marque { get; set; }
    public string FamilleArome { get; set; }
    public int QuantiteStock { get; set; }
    public int StockAlerteSeuil { get; set; }
    public double DosageRecommande { get; set; }
    public double Quantite { get; set; }
    public string Notes { get; set; }
    public bool EstPremium { get; set; }
    public bool IsDiy { get; set; }
    public bool IsAchat { get; set; }

    // Filtre du stock de la formulation : "DIY" ou "Mixo"
    [Ignore] public string Categorie => IsDiy ? "DIY" : "Mixo";

    // Affichage de l'état du stock (calculé par la page)
    [Ignore] public Color StockColor { get; set; }
    [Ignore] public string StatusLabel { get; set; }
    [Ignore] public Color StatusBgColor { get; set; }
    [Ignore] public Color StatusTextColor { get; set; }
}
