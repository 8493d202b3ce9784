namespace MyDIY;

public record ToxiCategorie(string Categorie, int NbCigarette, int NbVape, string ListeCigarette, string ListeVape);

public partial class ToxiComparateurPage : ContentPage
{
    // Substances signalées dans l'aérosol de vape, rangées dans les catégories de l'encyclopédie
    // (Goniewicz, Tob Control 2014 ; Williams, PLoS One 2013 ; Sleiman, Environ Sci Technol 2016 ;
    //  Allen, Environ Health Perspect 2016 ; El-Hellani, Chem Res Toxicol 2018 ; Olmedo, Environ Health Perspect 2018)
    private static readonly (string Nom, string Categorie)[] Vape =
    [
        ("Formaldéhyde", "Cancérigène"), ("Acétaldéhyde", "Cancérigène"), ("Glycidol", "Cancérigène"),
        ("NNN (traces)", "Cancérigène"), ("NNK (traces)", "Cancérigène"), ("Cadmium", "Cancérigène"),
        ("Nickel", "Cancérigène"), ("Plomb", "Cancérigène"), ("Chrome", "Cancérigène"), ("Arsenic", "Cancérigène"),
        ("Toluène", "Toxique"), ("Xylènes (m-, p-)", "Toxique"), ("Acétone", "Toxique"), ("Diacétyle", "Toxique"),
        ("Acroléine", "Irritant"), ("Propionaldéhyde", "Irritant"),
        ("Cuivre", "Métaux"), ("Zinc", "Métaux"), ("Étain", "Métaux"), ("Manganèse", "Métaux"), ("Aluminium", "Métaux"),
        ("Monoxyde de carbone (traces)", "Gaz"),
    ];

    public ToxiComparateurPage()
    {
        InitializeComponent();
        var cigarette = EncyclopedieSubstancesPage.BuildDatabase();
        CatList.ItemsSource = new[] { "Cancérigène", "Toxique", "Irritant", "Métaux", "Gaz" }.Select(cat =>
        {
            var c = cigarette.Where(x => x.Categorie == cat).Select(x => x.Nom).ToList();
            var v = Vape.Where(x => x.Categorie == cat).Select(x => x.Nom).ToList();
            return new ToxiCategorie(cat, c.Count, v.Count, string.Join(", ", c), string.Join(", ", v));
        }).ToList();
    }

    private async void OnBackClicked(object s, TappedEventArgs e) => await Shell.Current.GoToAsync("..");

    private void OnCategorieTapped(object s, TappedEventArgs e)
    {
        if (((BindableObject)s).BindingContext is not ToxiCategorie c) return;
        LblDetailTitre.Text     = $"{c.Categorie} — 🚬 {c.NbCigarette} / 💨 {c.NbVape}";
        LblDetailVape.Text      = c.ListeVape;
        LblDetailCigarette.Text = c.ListeCigarette;
        DetailCard.IsVisible    = true;
    }
}
