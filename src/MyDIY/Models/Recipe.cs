namespace MyDIY;

// Une recette telle que la page de formulation la lit et l'écrit
public class Recipe
{
    public int Id { get; set; }
    public string Nom { get; set; }
    public double VolumeTotal { get; set; }
    public string Categorie { get; set; }
    public int Statut { get; set; }   // 0=brouillon, 1=validé
}
