/*
 * Drives a tabbed MAUI page that rates a smoker's nicotine dependence and suggests a starting
 * nicotine level for switching to vaping. The constructor sets the date picker, calls LoadJournal,
 * builds the tab chips and the static panels, then calls RefreshAll. RefreshAll reads the profile
 * entries into the fields and recomputes the profile view. Tab chips and smoker-type chips are
 * rebuilt from scratch on each tap so their highlight follows the selection. SwitchTab toggles
 * five panels and rebuilds or refreshes only the one being shown. RefreshProfil derives a
 * dependence score from 2 to 10 and passes it to the bar, the labels and the material and strategy
 * builders.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using System.Linq;
using System.Text.Json;

namespace MyDIY;

public partial class SevrageTabagiquePage : ContentPage
{
    /// <summary>
    /// Selected tab index, 0 to 4, in the same order as the panel visibility checks in SwitchTab.
    /// </summary>
    private int _activeTab = 0;
    /// <summary>
    /// These start values equal the defaults RefreshAll passes to ParseInt and ParseDbl, so an
    /// empty entry gives the same figures as the initial state.
    /// </summary>
    private int    _cigJour      = 15;
    private int    _anneesTabac  = 10;
    private double _prixPaquet   = 11.5;
    /// <summary>
    /// Compared as an exact string, both for chip highlighting and in RefreshProfil, where "Matin+"
    /// raises both the score and the nicotine level.
    /// </summary>
    private string _typeFumeur   = "Quotidien";
    private string _humeurJour   = "😊";
    private DateTime _dateDebut  = DateTime.Today;
    private List<JournalEntry> _journal = new();
    /// <summary>
    /// Kept so RefreshProfil can detach the previous SizeChanged handler before attaching a new
    /// one, otherwise every refresh would add another handler to the track.
    /// </summary>
    private EventHandler? _barDependanceResize, _barProgressionResize;

    public SevrageTabagiquePage()
    {
        InitializeComponent();
        // Set before RefreshAll, which reads DateDebutVape.Date into _dateDebut.
        DateDebutVape.Date = DateTime.Today;
        LoadJournal();
        BuildTabs();
        BuildTypesFumeurs();
        BuildHumeurSelector();
        BuildCorpsTab();
        BuildAideTab();
        // Called last so the profile labels are filled from the entries once the chips and panels
        // exist.
        RefreshAll();
    }

    private async void OnBackClicked(object s, TappedEventArgs e)
        => await Shell.Current.GoToAsync("..");

    // ── BUILD TABS ────────────────────────────────────────────
    private void BuildTabs()
    {
        // Cleared and rebuilt on every switch so only the chip at _activeTab gets the filled
        // colour and bold text.
        TabsPanel.Children.Clear();
        for (int i = 0; i < Tabs.Length; i++)
        {
            var (label, icon, color) = Tabs[i];
            bool isActive = i == _activeTab;
            var border = new Border
            {
                BackgroundColor = isActive ? Color.FromArgb(color) : Colors.White,
                Stroke = isActive ? Color.FromArgb(color) : Color.FromArgb("#E2E8F0"),
                StrokeThickness = 1.5,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new Microsoft.Maui.CornerRadius(20) },
                Padding = new Thickness(14, 7)
            };
            border.Content = new Label
            {
                Text = $"{icon} {label}", FontSize = 12,
                FontAttributes = isActive ? FontAttributes.Bold : FontAttributes.None,
                TextColor = isActive ? Colors.White : Color.FromArgb("#475569")
            };
            // Copy of the loop variable, because a lambda capturing i directly would see its final
            // value, Tabs.Length, on every tap.
            int cap = i;
            border.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SwitchTab(cap)) });
            TabsPanel.Children.Add(border);
        }
    }

    private void SwitchTab(int idx)
    {
        _activeTab = idx;
        BuildTabs();
        TabProfil.IsVisible     = idx == 0;
        TabCorps.IsVisible      = idx == 1;
        TabProgression.IsVisible= idx == 2;
        TabJournal.IsVisible    = idx == 3;
        TabAide.IsVisible       = idx == 4;
        // Only the panel becoming visible is rebuilt or refreshed, so hidden tabs can hold stale
        // content until selected.
        if (idx == 1) BuildCorpsTab();
        if (idx == 2) RefreshProgression();
        if (idx == 3) RefreshJournal();
        if (idx == 4) BuildAideTab();
    }

    // ── PROFIL ────────────────────────────────────────────────
    private void OnProfilChanged(object s, TextChangedEventArgs e) => RefreshAll();
    /// <summary>
    /// A null date falls back to today, which gives zero days; RefreshAll then re-reads the picker
    /// itself.
    /// </summary>
    private void OnDateChanged(object s, DateChangedEventArgs e) { _dateDebut = e.NewDate ?? DateTime.Today; RefreshAll(); }

    private void BuildTypesFumeurs()
    {
        TypeFumeurPanel.Children.Clear();
        foreach (var type in TypesFumeurs)
        {
            bool active = type == _typeFumeur;
            var border = new Border
            {
                BackgroundColor = active ? Color.FromArgb("#EC4899") : Colors.White,
                Stroke = active ? Color.FromArgb("#EC4899") : Color.FromArgb("#E2E8F0"),
                StrokeThickness = 1.5,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new Microsoft.Maui.CornerRadius(20) },
                Padding = new Thickness(12, 5),
                Margin = new Thickness(0, 0, 6, 6)
            };
            border.Content = new Label
            {
                Text = type, FontSize = 12,
                FontAttributes = active ? FontAttributes.Bold : FontAttributes.None,
                TextColor = active ? Colors.White : Color.FromArgb("#475569")
            };
            // The tap rebuilds the chips to move the highlight and refreshes the profile, since
            // the smoker type changes both scores.
            border.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { _typeFumeur = type; BuildTypesFumeurs(); RefreshAll(); }) });
            TypeFumeurPanel.Children.Add(border);
        }
    }

    private void OnSliderChanged(object s, ValueChangedEventArgs e)
    {
        int val = (int)SliderEnvie.Value;
        // Message bands break at 2, 4, 6 and 8 while the colour bands break at 3 and 6, so a 3
        // reads "modérée" in green.
        string msg = val <= 2 ? "Envie faible — Vous gérez bien 💪"
                   : val <= 4 ? "Envie modérée — Tenez bon, ça passe 👍"
                   : val <= 6 ? "Envie forte — Consultez l'onglet Aide 💡"
                   : val <= 8 ? "Très forte envie — Bougez, respirez 🌬\uFE0F"
                   : "Envie intense — C'est le plus dur 🆘";
        LblEnvieVal.Text = $"Envie : {val}/10 — {msg}";
        LblEnvieVal.TextColor = val <= 3 ? Color.FromArgb("#10B981") : val <= 6 ? Color.FromArgb("#F59E0B") : Color.FromArgb("#F43F5E");
    }

    // ── REFRESH ───────────────────────────────────────────────
    private void RefreshAll()
    {
        _cigJour      = ParseInt(EntryCigJour.Text, 15);
        _anneesTabac  = ParseInt(EntryAnneesTabac.Text, 10);
        _prixPaquet   = ParseDbl(EntryPrixPaquet.Text, 11.5);
        _dateDebut    = DateDebutVape.Date ?? DateTime.Today;
        // Clamped because a future start date gives a negative day count, which would otherwise
        // show as a minus value.
        int joursSans = Math.Max(0, (DateTime.Today - _dateDebut).Days);
        LblJoursSansTabac.Text = joursSans.ToString();
        RefreshProfil();
        // Progression is recomputed here only while its tab is open; SwitchTab refreshes it when
        // the tab is entered.
        if (_activeTab == 2) RefreshProgression();
    }

    private void RefreshProfil()
    {
        // Score dépendance
        int depScore = _cigJour switch { >= 31 => 10, >= 21 => 8, >= 11 => 6, >= 6 => 4, _ => 2 };
        if (_anneesTabac >= 20) depScore = Math.Min(10, depScore + 2);
        if (_typeFumeur == "Matin+") depScore = Math.Min(10, depScore + 1);

        string niveauLabel = depScore switch { >= 8 => "Très forte", >= 6 => "Forte", >= 4 => "Modérée", _ => "Faible" };
        var niveauColor = depScore switch
        {
            >= 8 => Color.FromArgb("#F43F5E"),
            >= 6 => Color.FromArgb("#F97316"),
            >= 4 => Color.FromArgb("#F59E0B"),
            _    => Color.FromArgb("#10B981")
        };
        LblNiveauDep.Text = niveauLabel;
        LblNiveauDep.TextColor = niveauColor;

        // Example: 25 a day gives 16, or 18 with "Matin+"; 20 is the cap and is reached only from
        // the top band.
        int nicReco = _cigJour switch { >= 31 => 18, >= 21 => 16, >= 16 => 12, >= 11 => 9, >= 6 => 6, _ => 3 };
        if (_typeFumeur == "Matin+") nicReco = Math.Min(20, nicReco + 2);
        LblNicReco.Text = nicReco.ToString();

        // Assumes 0.9 g per cigarette: 15 a day for 10 years gives 54750 × 0.9 / 1000 = 49.275,
        // shown as 49.3 kg, while totals under 1 kg are shown in grams.
        double tabacKg = _cigJour * _anneesTabac * 365 * 0.9 / 1000.0;
        LblTabacCumule.Text = tabacKg < 1 ? $"{tabacKg * 1000:F0} g" : $"{tabacKg:F1} kg";

        // Animate barre dépendance : largeur posée tout de suite, puis à chaque redimensionnement de la piste
        var track = BarDependance.Parent as Border;
        if (track != null)
        {
            track.SizeChanged -= _barDependanceResize;
            _barDependanceResize = (_, _) =>
            {
                // Width is the score's share of the track, with a floor of 4 so a low score or an
                // unmeasured track still shows a sliver.
                BarDependance.WidthRequest = Math.Max(4, track.Width * depScore / 10.0);
            };
            track.SizeChanged += _barDependanceResize;
            // Invoked at once so the bar is sized even if the track never resizes again.
            _barDependanceResize(track, EventArgs.Empty);
        }
        LblDepDetail.Text = depScore >= 8
            ? $"Dépendance très forte. Votre cerveau s'est adapté à {_cigJour} cigarettes/jour sur {_anneesTabac} ans. Le switch nécessitera une nicotine élevée et une stratégie progressive."
            : depScore >= 6
            ? "Dépendance forte. La nicotine est bien ancrée dans vos circuits de récompense. Une transition douce sur 4–8 semaines est recommandée."
            : depScore >= 4
            ? "Dépendance modérée. Vous avez une bonne fenêtre d'action. Un switch progressif sur 2–4 semaines est adapté."
            : "Dépendance faible à modérée. Vous avez de bonnes chances de switcher rapidement, parfois en quelques jours.";

        // Both builders receive the freshly computed scores, so they must run after the scoring
        // above.
        BuildMaterielConseille(nicReco, depScore);
        BuildStrategieSwitch(depScore);
    }
}
