/*
 * SQLite-mapped stock row in the StockAromes table. Id is generated on insert, and Categorie,
 * Famille and Statut default to DIY, Autre and OPTIMAL for new instances.
 */
using SQLite;

namespace MyDIY;

[Table("StockAromes")]
public class StockArome
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public string Nom { get; set; }
    public string Marque { get; set; }
    public string Type { get; set; }
    public string Categorie { get; set; } = "DIY";   // "DIY" ou "Mixologie"
    public string Famille { get; set; } = "Autre";
    public int Quantite { get; set; }
    public string Statut { get; set; } = "OPTIMAL";  // OPTIMAL, FAIBLE, CRITIQUE
}
