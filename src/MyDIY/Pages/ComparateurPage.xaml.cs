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

    private void Recalculer()
    {
        if (!double.TryParse(EntryCigJour.Text, out double cigJour) || !double.TryParse(EntryPrixPaquet.Text, out double prix)
            || !double.TryParse(EntryVapeMois.Text, out double vapeMois))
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
