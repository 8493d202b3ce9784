using SQLite;

namespace MyDIY;

// Produits et fabricants du catalogue, dans le fichier SQLite de l'app
public class Database
{
    public static Database Instance { get; } = new();

    private readonly SQLiteConnection _db = DatabaseService.Ouvrir();

    private Database()
    {
        _db.CreateTable<ProductDIY>();
        _db.CreateTable<FabricantDIY>();
    }

    // ---------- Produits ----------

    public List<ProductDIY> GetAllProducts() => _db.Table<ProductDIY>().OrderBy(p => p.Nom).ToList();

    public bool TryAddProduct(string nom, string pseudo, decimal prix, int dosage, decimal contenance, int maturation,
                              string famille = "", bool isMixo = false)
        => _db.Insert(Remplir(new ProductDIY { CreeLeFmt = DateTime.Now.ToString("dd/MM/yyyy") },
                              nom, pseudo, prix, dosage, contenance, maturation, famille, isMixo)) == 1;

    public bool UpdateProduct(int id, string nom, string pseudo, decimal prix, int dosage, decimal contenance, int maturation,
                              string famille = "", bool isMixo = false)
    {
        var produit = _db.Find<ProductDIY>(id);
        return produit != null
            && _db.Update(Remplir(produit, nom, pseudo, prix, dosage, contenance, maturation, famille, isMixo)) == 1;
    }

    private static ProductDIY Remplir(ProductDIY p, string nom, string pseudo, decimal prix, int dosage,
                                      decimal contenance, int maturation, string famille, bool isMixo)
    {
        p.Nom           = nom;
        p.CreeParNom    = pseudo;
        p.Prix          = prix;
        p.Dosage        = dosage;
        p.DosageDisplay = $"{dosage} %";
        p.Contenance    = contenance;
        p.Maturation    = maturation;
        p.Famille       = famille;
        p.IsMixo        = isMixo;
        return p;
    }

    // ---------- Fabricants ----------

    public List<FabricantDIY> GetAllBrands() => _db.Table<FabricantDIY>().OrderBy(f => f.Nom).ToList();

    // false si un fabricant porte déjà ce nom
    public bool TryAddBrand(string nom)
    {
        if (_db.Table<FabricantDIY>().Count(f => f.Nom == nom) > 0) return false;
        _db.Insert(new FabricantDIY { Nom = nom });
        return true;
    }

    public void AddBrandAlias(int principalId, string nom)
        => _db.Insert(new FabricantDIY { Nom = nom, FabricantPrincipalId = principalId });

    public void UpdateBrand(int id, string nom)
        => _db.Execute("UPDATE Fabricants SET Nom = ? WHERE Id = ?", nom, id);
}
