/*
 * Shows a fixed catalog of modules, filters it by search text, and installs or uninstalls a module
 * when its button is pressed. _allModules is the master list built once in the constructor.
 * DisplayedModules is the bound subset that the search handler rebuilds from that master list.
 * Module actions go through ModuleService, with IsBusy set around the work. Each item's
 * NotifyChange is called after an action and again whenever the page reappears.
 */
using System.Collections.ObjectModel;
namespace MyDIY;

public partial class ModulesPage : ContentPage
{
    /// <summary>
    /// Master catalog; it is filled only in the constructor, and every search filters it rather
    /// than the displayed collection, so hidden modules can come back.
    /// </summary>
    private List<ModuleItem> _allModules;
    public ObservableCollection<ModuleItem> DisplayedModules { get; set; }

    public ModulesPage()
    {
        InitializeComponent();

        // --- Initialisation de la liste complète des modules ---
        _allModules = new List<ModuleItem>
        {
            new ModuleItem { Id = "nicotine", Nom = "Calculateur Nicotine", Description = "Dosage boosters (Module léger).", Icon = "⚡" },
            new ModuleItem { Id = "dilution", Nom = "Assistant Dilution", Description = "Calcul de pourcentages arômes.", Icon = "🧪" },
            new ModuleItem { Id = "pgvg", Nom = "Équilibreur PG/VG", Description = "Gestion de la viscosité.", Icon = "⚖\uFE0F" },
            new ModuleItem { Id = "convert", Nom = "Convertisseur Unités", Description = "Gouttes vers Millilitres.", Icon = "🔄" },
            new ModuleItem { Id = "labels", Nom = "Générateur Étiquettes", Description = "Export PDF pour impression.", Icon = "🏷\uFE0F" },
            new ModuleItem { Id = "coil", Nom = "Calculateur de Coils", Description = "Loi d'Ohm, Wraps, Surface et Chauffe.", Icon = "🌀" },
            new ModuleItem { Id = "safety", Nom = "Sécurité Batterie", Description = "Check Mod Méca, limites CDR et risques.", Icon = "🔋" },
            new ModuleItem { Id = "ventilation", Nom = "Qualité de l'Air", Description = "Estimation et calcul du renouvellement d'air.", Icon = "💨" },
            new ModuleItem { Id = "danger", Nom = "Lexique Toxique", Description = "Liste des arômes et substances dangereuses.", Icon = "☣\uFE0F" },
            new ModuleItem { Id = "comparateur", Nom = "Comparateur de Prix", Description = "Trouvez le meilleur prix pour vos bases et arômes.", Icon = "🛒" },
            new ModuleItem { Id = "sevrage", Nom = "Suivi Sevrage", Description = "Planifiez et suivez votre réduction de nicotine.", Icon = "🚭" },
            new ModuleItem { Id = "pgvgpro", Nom = "PG/VG Pro", Description = "Calculs thermiques avancés de la viscosité.", Icon = "⚗\uFE0F" },
            new ModuleItem { Id = "autonomie", Nom = "Simulateur Autonomie", Description = "Estimez le nombre de puffs selon votre matériel.", Icon = "⏱\uFE0F" },
            new ModuleItem { Id = "toxicomp", Nom = "Analyse Toxi-Comp", Description = "Comparateur détaillé des alertes toxicologiques.", Icon = "☠\uFE0F" },
            new ModuleItem { Id = "encyclopedie", Nom = "Encyclopédie DIY", Description = "Dictionnaire complet des termes de la vape.", Icon = "📚" },
            new ModuleItem { Id = "analyseur", Nom = "Analyseur Recettes", Description = "Vérifiez l'équilibre aromatique de vos créations.", Icon = "🔬" },
            new ModuleItem { Id = "scoresante", Nom = "Score Santé", Description = "Évaluez l'impact théorique de vos e-liquides.", Icon = "❤\uFE0F" },
            new ModuleItem { Id = "entretien", Nom = "Guide d'Entretien", Description = "Tutoriels de nettoyage pour votre matériel.", Icon = "🧽" },
            new ModuleItem { Id = "comparmat", Nom = "Comparateur Hardware", Description = "Comparez les caractéristiques des box et atos.", Icon = "📱" },
            new ModuleItem { Id = "anticontref", Nom = "Anti-Contrefaçon", Description = "Outil de vérification des batchs et numéros de série.", Icon = "🛡\uFE0F" },
            new ModuleItem { Id = "sevragecomplet", Nom = "Sevrage Tabagique", Description = "Guide complet : corps, matériel, journal de bord.", Icon = "🌱" },
            new ModuleItem { Id = "coilpro", Nom = "Coil Pro", Description = "Simulateur résistance avancé : TC, multi-coil, matériaux.", Icon = "🌀" },
            new ModuleItem { Id = "accupro", Nom = "Accu Pro", Description = "Comparateur accus CDR, courbes de décharge, anti-rewrap.", Icon = "🔋" },
            new ModuleItem { Id = "glossairemol", Nom = "Glossaire Mol.", Description = "35+ molécules aromatiques : CAS, H&P, RIFM, seuil olfactif.", Icon = "🔬" }
        };

        // Copies the catalog into an observable collection so the list sees the Clear and Add
        // calls made by the search handler.
        DisplayedModules = new ObservableCollection<ModuleItem>(_allModules);
        ModulesList.ItemsSource = DisplayedModules;
        // Binding to the page itself lets XAML bindings reach DisplayedModules and other page
        // properties.
        BindingContext = this;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Rafraîchir les textes des boutons à l'ouverture du menu
        foreach (var m in _allModules) m.NotifyChange();
    }

    private void OnSearchChanged(object sender, TextChangedEventArgs e)
    {
        // A null text becomes an empty string, and Contains("") is true, so clearing the box shows
        // every module again.
        string search = e.NewTextValue?.ToLower() ?? "";
        // Matching is a lowercase substring test on name or description, kept in catalog order;
        // for example "PG" becomes "pg" and matches only Équilibreur PG/VG and PG/VG Pro.
        var filtered = _allModules.Where(m => m.Nom.ToLower().Contains(search) || m.Description.ToLower().Contains(search));

        // Clearing and re-adding updates the existing bound collection in place instead of
        // replacing it.
        DisplayedModules.Clear();
        foreach (var m in filtered) DisplayedModules.Add(m);
    }

    private async void OnModuleActionClicked(object sender, EventArgs e)
    {
        // Runs only when the button's CommandParameter carries a ModuleItem; any other sender or
        // parameter is ignored.
        if (sender is Button btn && btn.CommandParameter is ModuleItem module)
        {
            // Petit effet visuel de pression sur le bouton
            await btn.ScaleTo(0.9, 50);
            await btn.ScaleTo(1.0, 50);

            // The busy flag is set before the confirmation dialog or the delay, so it stays on
            // while the user is deciding.
            module.IsBusy = true;

            // An installed module takes the uninstall path, and any other module takes the install
            // path.
            if (module.IsInstalled)
            {
                bool confirm = await DisplayAlert("Désinstaller ?", $"Voulez-vous désactiver le module \"{module.Nom}\" ?", "Oui", "Annuler");
                // If the user picks Annuler, nothing is uninstalled, but the busy flag is still
                // cleared and the item still notified below.
                if (confirm)
                {
                    await ModuleService.UninstallModuleAsync(module.Id);
                }
            }
            else
            {
                // Simulation d'installation
                await Task.Delay(600);
                // The install call only happens after the 600 ms delay, and the success alert is
                // shown only after the call completes.
                await ModuleService.InstallModuleAsync(module.Id);
                await DisplayAlert("Succès", $"{module.Nom} est maintenant prêt à l'emploi.", "OK");
            }

            // Both branches reach this point, so the item is refreshed whether it was installed,
            // uninstalled, or left unchanged.
            module.IsBusy = false;
            module.NotifyChange();
        }
    }

    private async void OnBackClicked(object sender, EventArgs e)
    {
        // The ".." route pops this page back to the previous Shell location.
        await Shell.Current.GoToAsync("..");
    }
}
