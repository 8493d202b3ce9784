using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Microsoft.Maui.Graphics;
#if WINDOWS
using Microsoft.UI.Xaml;
using Microsoft.UI.Windowing;
using WinRT.Interop;
using System.Runtime.InteropServices;
#endif
using Microsoft.Data.Sqlite;
using static MyDIY.MainPage;

namespace MyDIY;

public partial class FabricantsPage : ContentPage
{
private DatabaseModif db;
ObservableCollection<FabricantVm> Fabricants = new();

public FabricantsPage()
{
    InitializeComponent();

    var MaPage = Application.Current.Windows[0].Page as AppShell;
    if (MaPage != null)
    {
        // ⚙️ On crée la page et on l’assigne au conteneur
        var db = MaPage.CurrentPage as DatabaseModif; // récupère la page active
        if (db == null)
        {
            // si DatabaseModif n'est pas encore affichée, on la crée simplement
            db = new DatabaseModif();
        }

        MaPage.ModifContent.Content = db; // juste assigné à la PropertyDescriptor ContentView de la MainPage qui permettre d'alterner vers un nouveau “contenu interne” sans changer tout l’environnement.
    }
}

#region Load

protected override void OnAppearing()
{
    base.OnAppearing();// Important : code de base MAUI
    MaximizeWindow();    // Chargement des fabricants

    dgvFabricants.ItemsSource = Fabricants;//Collection observables sont faites pour les affichages en DataGrid
    LoadFabricants();
}

private void MaximizeWindow(double extraHeight = 40, double minHeight = 0)// Maximiser la fenêtre avec paramètre
{
#if WINDOWS
    var mauiWindow = this.Window?.Handler?.PlatformView;
    if (mauiWindow is Microsoft.UI.Xaml.Window nativeWindow)
    {
        var hwnd = WindowNative.GetWindowHandle(nativeWindow);
        var windowId = Win32Interop.GetWindowIdFromWindow(hwnd);
        var appWindow = AppWindow.GetFromWindowId(windowId);

        if (appWindow.Presenter is OverlappedPresenter presenter)
        {
            var screen = DisplayArea.GetFromWindowId(windowId, DisplayAreaFallback.Primary);
            var area = screen.WorkArea;

            appWindow.MoveAndResize(new Windows.Graphics.RectInt32(
                area.X,
                area.Y,
                area.Width,
                (int)Math.Max(minHeight, area.Height - (int)extraHeight)
            ));
            presenter.Maximize();
        }
    }
#endif
}

#endregion

#region Fabricants

private void LoadFabricants()
{
    try
    {
        Fabricants.Clear();

        string connectionString = $"Data Source={MainPage.RemoteDatabasePath}";
        using var conn = new SqliteConnection(connectionString);
        conn.Open();

        string query = @"
SELECT fs.id_fabricant,
       fs.nom,
       fs.categorie,
       fs.pays,
       fs.cree_par,
       fs.cree_le,
       COALESCE(COUNT(p.id_produit), 0) AS nb_produits
FROM Fabricant_perso fs
LEFT JOIN Produit p ON p.id_objet = fs.id_fabricant
GROUP BY fs.id_fabricant, fs.nom, fs.categorie, fs.pays, fs.cree_par, fs.cree_le
ORDER BY fs.cree_le DESC, fs.nom;";      

        using var cmd = new SqliteCommand(query, conn);
        using var reader = cmd.ExecuteReader();

        while (reader.Read())
        {
            var categorie = reader["categorie"]?.ToString() ?? "";

            Color badgeColor = categorie switch
            {
                "Parfum"            => Color.FromArgb("#7A5BC2"),
                "Cosmetique"      => Color.FromArgb("#e0f7fa"),
                _                => Color.FromArgb("#BDBDBD")
            };

            Fabricants.Add(new FabricantVm
            {
                CodeFabricant = reader["id_fabricant"]?.ToString() ?? "",
                Nom           = reader["nom"]?.ToString() ?? "",
                CategorieBadge = categorie,
                CategorieBg    = badgeColor,
                Pays       = reader["pays"]?.ToString() ?? "",
                CreeParNom = reader["cree_par"]?.ToString() ?? "",
                CreeLeFmt  = FormatDate(reader["cree_le"]),
                NbProduits = reader["nb_produits"]?.ToString() ?? "0"
            });
        }

        int totalFabricants = Fabricants.Count;
        int totalParfums    = Fabricants.Count(f => f.CategorieBadge == "Parfum");
        int totalCosmetique  = Fabricants.Count(f => f.CategorieBadge == "Cosmetique");

        lblFabricantsTitre.Text =
            $"Fabricants Total {totalFabricants} | " +
            $"Parfum {totalParfums} | " +
            $"Cosmétique {totalCosmetique}";
    }
    catch (Exception ex)
    {
        Debug.WriteLine("Erreur LoadFabricants : " + ex.Message);
    }
}

#endregion

}

#region Format specifiques

public class FabricantVm
{
public string CodeFabricant { get; set; } = "";
public string Nom { get; set; } = "";
public string CategorieBadge { get; set; } = "";   // libellé écrit
public string Initial { get; set; } = "";
public Color InitialBg { get; set; } = Colors.Transparent;
public Color InitialFg { get; set; } = Colors.White;

// couleurs pour le badge catégorie (Parfum / Cosmetique)
public Color CategorieBg { get; set; } = Colors.Transparent;
public Color CategorieFg { get; set; } = Colors.White;
public string Pays { get; set; } = "";
public string CreeParNom { get; set; } = "";
public string CreeLeFmt { get; set; } = "";

public string NbProduits { get; set; } = "0";
}

#endregion
