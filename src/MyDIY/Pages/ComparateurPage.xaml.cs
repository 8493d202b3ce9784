using System.Globalization;

namespace MyDIY;

public partial class ComparateurPage : ContentPage
{
    public ComparateurPage()
    {
        InitializeComponent();
        Recalculer();
    }

    private async void OnBackClicked(object s, TappedEventArgs e) => await Shell.Current.GoToAsync("..");
    private void OnInputChanged(object s, TextChangedEventArgs e) => Recalculer();

    // Valeur saisie, avec virgule ou point
    private static bool Lire(Entry e, out double v)
        => double.TryParse((e.Text ?? "").Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out v);

    private void Recalculer()
    {
        if (!Lire(EntryCigJour, out double cigJour) || !Lire(EntryPrixPaquet, out double prix)
            || !Lire(EntryVapeMois, out double vapeMois))
        {
            LblCoutCigarette.Text = LblCoutVape.Text = LblEconomie.Text = LblCigEvitees.Text = "—";
            return;
        }

        // Paquet de 20 ; un mois = 365 / 12 jours
        double cigAn = cigJour / 20 * prix * 365, vapeAn = vapeMois * 12;
        LblCoutCigarette.Text = $"{cigAn / 12:0.##} € / {cigAn:0.##} €";
        LblCoutVape.Text      = $"{vapeMois:0.##} € / {vapeAn:0.##} €";
        LblEconomie.Text      = $"{(cigAn - vapeAn) / 12:0.##} € / {cigAn - vapeAn:0.##} €";
        LblCigEvitees.Text    = $"{cigJour * 365:0}";
    }
}
