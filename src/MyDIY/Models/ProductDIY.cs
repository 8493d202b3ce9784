using SQLite;

namespace MyDIY;

// Produit enregistré du catalogue (arôme DIY ou recette Mixo) : une fiche ProduitCatalogue
[Table("Produits")]
public class ProductDIY : ProduitCatalogue
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public string SousFamille { get; set; } = "";
    public bool IsMixo { get; set; }
    public decimal Prix { get; set; }
    public int Dosage { get; set; }
    public decimal Contenance { get; set; }
    public int Maturation { get; set; }
}

// Fabricant (marque) ; un alias pointe vers son fabricant principal
[Table("Fabricants")]
public class FabricantDIY
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public string Nom { get; set; } = "";
    public int? FabricantPrincipalId { get; set; }

    public override string ToString() => Nom;
}
