/*
 * Suggests one vaping device for the chosen style, priority and monthly budget, and lists every
 * device that fits. The constructor binds the list to a collection, builds the two tag selectors
 * and runs Recalc once. After that, each tag tap and each budget text change stores the choice and
 * runs Recalc again. Recalc filters the fixed catalogue, flags one recommended item through
 * IsReco, refills the list with that item first and writes both recommendation labels.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace MyDIY;

public partial class ComparateurMaterielPage : ContentPage
{
    /// <summary>
    /// The items are static, so every page instance shares them and sees the IsReco flags left by
    /// the last Recalc.
    /// </summary>
    static readonly MaterielItem[] AllMateriels = new MaterielItem[]
    {
        new MaterielItem { Emoji="🚬", Nom="Cigarette Électronique", SousType="Jetable / Puff", Saveur=2, Vapeur=2, CoutMin=40, CoutMax=80, Entretien="Facile", StyleVape="MTL", Priorites=new[]{"Budget","Simplicité"} },
        new MaterielItem { Emoji="📱", Nom="Pod Système", SousType="Cartouche préremplie", Saveur=4, Vapeur=3, CoutMin=15, CoutMax=35, Entretien="Facile", StyleVape="MTL", Priorites=new[]{"Saveur","Simplicité","Budget"} },
        new MaterielItem { Emoji="💎", Nom="Pod Open System", SousType="Pod rechargeable", Saveur=5, Vapeur=3, CoutMin=10, CoutMax=25, Entretien="Moyen", StyleVape="MTL", Priorites=new[]{"Saveur","Economie"} },
        new MaterielItem { Emoji="🔧", Nom="Clearomiseur", SousType="Tank + résistance", Saveur=4, Vapeur=4, CoutMin=12, CoutMax=30, Entretien="Moyen", StyleVape="Both", Priorites=new[]{"Saveur","Vapeur"} },
        new MaterielItem { Emoji="🌀", Nom="Sub-ohm Tank", SousType="DL / Cloud chasing", Saveur=4, Vapeur=5, CoutMin=15, CoutMax=35, Entretien="Exigeant", StyleVape="DTL", Priorites=new[]{"Vapeur","Expérience"} },
        new MaterielItem { Emoji="⚙\uFE0F", Nom="RDA (Rebuildable)", SousType="Dripper — bobine faite main", Saveur=5, Vapeur=5, CoutMin=8, CoutMax=20, Entretien="Exigeant", StyleVape="DTL", Priorites=new[]{"Saveur","Vapeur","Economie"} },
        new MaterielItem { Emoji="🏆", Nom="RTA (Tank Rebuildable)", SousType="Tank + bobine faite main", Saveur=5, Vapeur=4, CoutMin=8, CoutMax=22, Entretien="Exigeant", StyleVape="Both", Priorites=new[]{"Saveur","Economie","Expérience"} },
        new MaterielItem { Emoji="🔬", Nom="RDTA", SousType="Dripper-tank hybride", Saveur=5, Vapeur=5, CoutMin=8, CoutMax=20, Entretien="Exigeant", StyleVape="DTL", Priorites=new[]{"Vapeur","Expérience"} },
    };

    string _style    = "MTL";
    string _priorite = "Saveur";

    /// <summary>
    /// Recalc clears and refills this collection instead of replacing it, so the ItemsSource
    /// binding set in the constructor stays valid.
    /// </summary>
    readonly ObservableCollection<MaterielItem> _filtered = new();

    public ComparateurMaterielPage()
    {
        InitializeComponent();
        MaterielList.ItemsSource = _filtered;
        BuildStyleSelector();
        BuildPrioriteSelector();
        // Fills the list and labels before the user has entered anything, using the default budget
        // of 30.
        Recalc();
    }

    async void OnBackClicked(object s, TappedEventArgs e)
        => await Shell.Current.GoToAsync("..");

    void OnChanged(object s, TextChangedEventArgs e) => Recalc();

    void BuildStyleSelector()
    {
        StylePanel.Children.Clear();
        foreach (var opt in new[] { "MTL", "DTL", "Both" })
        {
            bool active = opt == _style;
            var tag = MakeTag(opt, active, "#8B5CF6");
            tag.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { _style = opt; BuildStyleSelector(); Recalc(); })
            });
            StylePanel.Children.Add(tag);
        }
    }

    void BuildPrioriteSelector()
    {
        PrioritePanel.Children.Clear();
        foreach (var opt in new[] { "Saveur", "Vapeur", "Economie", "Simplicité", "Expérience" })
        {
            bool active = opt == _priorite;
            var tag = MakeTag(opt, active, "#EC4899");
            tag.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { _priorite = opt; BuildPrioriteSelector(); Recalc(); })
            });
            PrioritePanel.Children.Add(tag);
        }
    }

    static Border MakeTag(string label, bool active, string hex) => new Border
    {
        BackgroundColor  = active ? Color.FromArgb(hex) : Colors.White,
        Stroke           = active ? Color.FromArgb(hex) : Color.FromArgb("#E2E8F0"),
        StrokeThickness  = 1.5,
        StrokeShape      = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 20 },
        Padding          = new Thickness(12, 5),
        Margin           = new Thickness(0, 0, 0, 4),
        Content          = new Label
        {
            Text            = label,
            FontSize        = 12,
            FontAttributes  = active ? FontAttributes.Bold : FontAttributes.None,
            TextColor       = active ? Colors.White : Color.FromArgb("#475569"),
        }
    };

    void Recalc()
    {
        // The comma is swapped for a dot, then the text is parsed with the invariant culture, so
        // "25,5" gives 25.5. Null, empty or unparsable text falls back to 30.
        double budget = double.TryParse(
            EntryBudget.Text?.Replace(",", "."),
            System.Globalization.NumberStyles.Any,
            System.Globalization.CultureInfo.InvariantCulture,
            out var b) ? b : 30;

        // Choosing "Both" accepts every style; any other style also accepts "Both" items. Items
        // may cost up to 10 over budget, so a budget of 30 keeps items with a CoutMin of 40 and
        // drops those at 41.
        var eligible = AllMateriels
            .Where(m => _style == "Both" || m.StyleVape == _style || m.StyleVape == "Both")
            .Where(m => m.CoutMin <= budget + 10)
            .ToList();

        // Only items that list the priority compete. Saveur ranks by Saveur, Vapeur ranks by
        // Vapeur, and any other priority ranks by the lowest CoutMin. The sort is stable, so ties
        // go to catalogue order. Example: MTL, Saveur, budget 30 leaves Pod Open System and RTA
        // tied at 5, so Pod Open System wins.
        var best = eligible
            .Where(m => m.Priorites.Contains(_priorite))
            .OrderByDescending(m => _priorite == "Saveur"  ? m.Saveur :
                                    _priorite == "Vapeur"  ? m.Vapeur :
                                    -m.CoutMin)
            .FirstOrDefault();

        // Every catalogue item is reset, not only eligible ones, so a previous pick that is now
        // filtered out loses its flag.
        foreach (var m in AllMateriels) m.IsReco = false;
        if (best != null) best.IsReco = true;

        _filtered.Clear();
        // The recommended item comes first, then the rest by descending Saveur.
        foreach (var m in eligible.OrderByDescending(m => m.IsReco).ThenByDescending(m => m.Saveur))
            _filtered.Add(m);

        if (best != null)
        {
            LblReco.Text       = $"{best.Emoji} {best.Nom}";
            LblRecoDetail.Text = $"Idéal pour votre profil {_style} orienté « {_priorite} » avec un budget de {budget:F0} €/mois. Coût estimé : {best.CoutMin:F0}–{best.CoutMax:F0} €.";
        }
        else
        {
            // This is reached when no eligible item lists the priority, including when no item is
            // within budget.
            LblReco.Text       = "Aucun matériel pour ce profil.";
            LblRecoDetail.Text = "";
        }
    }
}
