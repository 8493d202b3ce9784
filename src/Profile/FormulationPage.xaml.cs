using Microsoft.Maui.Controls;
using MyDIY.Data;
using MyDIY.Helpers;
using MyDIY.Models;
using System.Collections.ObjectModel;

namespace MyDIY;

[QueryProperty(nameof(RecetteId), "id")]
public partial class FormulationPage : ContentPage
{
    public int RecetteId { get; set; }
    public ObservableCollection<OptionSelect<int>> FabricantsSelect { get; } = [];
    public ObservableCollection<OptionSelect> CategoriesSelect { get; } =
    [
        new("ArΟ¥me", "ArΟ¥me"), new("Eau", "Eau"),
        new("Glycol", "Glycol"), new("RΟ©gulateur", "RΟ©gulateur"), new("An", "An")
    ];

    public ObservableCollection<OptionSelect<StockArome>> AromesSelect { get; } =
        new([ new("Nouveau", new StockArome()) ]);

    private Dictionary<int, string> _dictFabricants = new();
    private Dictionary<string, string> _dictCategories =>
        CategoriesSelect.ToDictionary(c => c.Id, c => c.Nom);

    public string Periode { get; set; } = "PΟ©riode automatique ...";

    public FormulationPage()
    {
        InitializeComponent();

        _ = RemplirListes();
        BindingContext = this;
    }

    private async Task RemplirListes()
    {
        var fabricants = await App.Database.GetListeFabricants();
        _dictFabricants = fabricants.ToDictionary(f => f.Id, f => f.Nom);
        foreach (Fabricant f in fabricants)
            FabricantsSelect.Add(new OptionSelect<int>(f.Nom, f.Id));

        StockArome[] aromes = await App.Database.GetListeStockAromes();
        foreach (StockArome a in aromes)
            AromesSelect.Add(new OptionSelect<StockArome>(a.Nom, a));
    }
}
