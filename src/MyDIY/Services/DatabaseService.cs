using SQLite;

namespace MyDIY;

// La base locale : un seul fichier SQLite dans le dossier de l'application
public class DatabaseService
{
    public static string CheminBase => Path.Combine(FileSystem.AppDataDirectory, "mydiy.db3");

    // Ouvre le fichier et crée les tables qui manquent
    public static SQLiteConnection Ouvrir()
    {
        var db = new SQLiteConnection(CheminBase);
        db.CreateTable<RecetteLocal>();
        db.CreateTable<Ingredient>();
        return db;
    }

    public Task<List<RecetteLocal>> GetRecettesAsync() =>
        Lire(db => db.Table<RecetteLocal>().ToList());

    // Les arômes du stock (ceux qu'ajoute la page Arômes)
    public Task<List<Ingredient>> GetStockAromesAsync() =>
        Lire(db => db.Table<Ingredient>().Where(i => i.Type == "Arôme" && !i.IsAchat).ToList());

    private static Task<T> Lire<T>(Func<SQLiteConnection, T> requete)
    {
        using var db = Ouvrir();
        return Task.FromResult(requete(db));
    }
}
