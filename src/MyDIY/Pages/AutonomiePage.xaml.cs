using System.Globalization;

namespace MyDIY;

public partial class AutonomiePage : ContentPage
{
    public AutonomiePage()
    {
        InitializeComponent();
        Recalculer();
    }

    private async void OnBackClicked(object s, TappedEventArgs e) => await Shell.Current.GoToAsync("..");
    private void OnInputChanged(object s, TextChangedEventArgs e) => Recalculer();

    // Valeur saisie (virgule ou point), strictement positive
    private static bool Lire(Entry e, out double v)
        => double.TryParse((e.Text ?? "").Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out v) && v > 0;

    private void Recalculer()
    {
        if (!Lire(EntryMah, out double mah) || !Lire(EntryWatts, out double watts)
            || !Lire(EntryDuree, out double duree) || !Lire(EntryTireesJour, out double parJour))
        {
            LblTirees.Text = LblJours.Text = "—";
            return;
        }

        // Énergie de l'accu (J) = mAh / 1000 × 3,7 V × 3600 ; une tirée consomme W × s
        double tirees = Math.Floor(mah / 1000 * 3.7 * 3600 / (watts * duree));
        LblTirees.Text = $"{tirees:0}";
        LblJours.Text  = $"{tirees / parJour:0.#}";
    }
}
