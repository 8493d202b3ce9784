namespace MyDIY;

// Une ligne des listes de la page Système
public class NewsItem
{
    public string Titre { get; set; }
    public string Info { get; set; }

    // La liste des actualités n'a pas de modèle : elle affiche ce texte
    public override string ToString() => $"{Titre} — {Info}";
}
