namespace MyDIY;

// Textes de l'application
public class LangResources
{
    public static LangResources Instance { get; } = new();

    private readonly Dictionary<string, string> _fr = new()
    {
        ["MemberCurrentRole"] = "Utilisateur Standard",
        ["NoNewsTitle"] = "Aucune actualité",
        ["NoNewsContent"] = "Le serveur n'a publié aucune actualité pour le moment.",
        ["NoVersionRegistered"] = "Aucune version enregistrée",
        ["ServerManagementInfo"] = "Les versions publiées sur le serveur apparaîtront ici.",
    };

    // Le texte français de la clé, ou la clé elle-même si elle est inconnue
    public string T(string key) => _fr.TryGetValue(key, out var text) ? text : key;
}
