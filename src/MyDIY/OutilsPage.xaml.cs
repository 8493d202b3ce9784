/*
 * Shows the tools the user has installed and opens the page for the one they tap. The constructor
 * builds a fixed catalogue of ToolItem entries and binds the CollectionView to VisibleTools once.
 * Each time the page appears, RefreshToolsList rebuilds VisibleTools from the catalogue, keeping
 * only entries that ModuleService.IsInstalled accepts, in catalogue order. A tap on a tool button
 * plays a short press animation, then maps the button's string CommandParameter to a Shell route
 * with the same text, showing an alert for unknown ids or navigation errors. Two other handlers go
 * to the "modules" route or back one level.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics; 
using Microsoft.Maui.ApplicationModel; 

namespace MyDIY
{
    public partial class OutilsPage : ContentPage
    {
        // 1. LES DÉFINITIONS DE TOUS TES OUTILS DISPONIBLES
        private List<ToolItem> _allToolsDefinition;

        // 2. LA LISTE QUI S'AFFICHE (Filtrée)
        public ObservableCollection<ToolItem> VisibleTools { get; set; } = new();

        /// <summary>
        /// Catalogue entries are built once per page instance, and each Id must match both the name
        /// ModuleService checks and a case in OnToolClicked; otherwise the tool never shows, or it
        /// opens the unknown-tool alert.
        /// </summary>
        public OutilsPage()
        {
            // Runs first so that ToolsCollection, declared in the XAML, exists before ItemsSource
            // is set below.
            InitializeComponent();

            // Catalogue complet des outils
            _allToolsDefinition = new List<ToolItem>
            {
                new ToolItem { Id = "dilution", Title = "DILUTION", Description = "Calculer % arôme", Icon = "🧪" },
                new ToolItem { Id = "pgvg", Title = "PG / VG", Description = "Équilibre viscosité", Icon = "⚖️" },
                new ToolItem { Id = "nicotine", Title = "NICOTINE", Description = "Boosters & mg/ml", Icon = "⚡" },
                new ToolItem { Id = "convert", Title = "UNITÉS", Description = "Gouttes ⇄ ML", Icon = "🔄" },
                new ToolItem { Id = "labels", Title = "ÉTIQUETTES", Description = "Générateur Print", Icon = "🏷️" },
                new ToolItem { Id = "coil", Title = "COILS", Description = "Calculateur de résistances", Icon = "🌀" },
                new ToolItem { Id = "safety", Title = "SÉCURITÉ BUILD", Description = "Vérification CDR & Accus", Icon = "🔋" },
                new ToolItem { Id = "ventilation", Title = "VENTILATION", Description = "Qualité air & extraction", Icon = "💨" },
                new ToolItem { Id = "danger",      Title = "TOXICITÉ",         Description = "Substances à éviter", Icon = "☣️" },
                new ToolItem { Id = "comparateur", Title = "COMPARATEUR",    Description = "Vape vs Cigarette — coût & santé", Icon = "💰" },
                new ToolItem { Id = "sevrage",     Title = "SEVRAGE NICOTINE",Description = "Plan de réduction progressif", Icon = "📉" },
                new ToolItem { Id = "pgvgpro",     Title = "MIXEUR PG/VG",   Description = "Ratio, densité, viscosité", Icon = "🧮" },
                new ToolItem { Id = "autonomie",   Title = "AUTONOMIE",       Description = "Estimateur batterie & tirées", Icon = "🔌" },
                new ToolItem { Id = "toxicomp",    Title = "TOXICITÉ COMPARÉE",Description = "Vape vs Cigarette — substances", Icon = "⚗️" },
                new ToolItem { Id = "encyclopedie",Title = "ENCYCLOPÉDIE",    Description = "7 000+ substances cigarette", Icon = "📚" },
                new ToolItem { Id = "analyseur",   Title = "ANALYSEUR",       Description = "Ingrédients vape & fiche sécu", Icon = "🔬" },
                new ToolItem { Id = "scoresante",  Title = "SCORE SANTÉ",     Description = "Index de risque — liquide DIY", Icon = "🌿" },
                new ToolItem { Id = "entretien",   Title = "ENTRETIEN",       Description = "Guide maintenance matériel", Icon = "🔧" },
                new ToolItem { Id = "comparmat",   Title = "COMPARATEUR MAT.",Description = "Puissance vs conso vs saveur", Icon = "📱" },
                new ToolItem { Id = "anticontref", Title = "ANTI-CONTREFAÇON",Description = "Vérification authenticité", Icon = "🔍" },
                new ToolItem { Id = "sevragecomplet", Title = "SEVRAGE TABAGIQUE", Description = "Guide complet — corps, matériel, journal", Icon = "🌱" },
                new ToolItem { Id = "coilpro",    Title = "COIL PRO",       Description = "Simulateur résistance · TC · multi-coil", Icon = "🌀" },
                new ToolItem { Id = "accupro",    Title = "ACCU PRO",        Description = "CDR · courbes · anti-rewrap", Icon = "🔋" },
                new ToolItem { Id = "glossairemol", Title = "GLOSSAIRE MOL.", Description = "CAS · H&P · RIFM · olfactif", Icon = "🔬" },
            };

            // Le CollectionView peut maintenant écouter VisibleTools
            ToolsCollection.ItemsSource = VisibleTools;
        }

        /// <summary>
        /// Filtering runs here rather than in the constructor, so a module installed or removed
        /// elsewhere shows up correctly when the user comes back, without rebuilding the page.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            RefreshToolsList();
        }

        private void RefreshToolsList()
        {
            // Clearing and re-adding in place keeps the same collection instance bound as
            // ItemsSource, so the CollectionView updates through change notifications; assigning a
            // new collection to VisibleTools would leave the view bound to the old one.
            VisibleTools.Clear();

            // Pour chaque outil défini, on demande au Manager s'il est installé
            foreach (var tool in _allToolsDefinition)
            {
                // For example, if only "dilution" and "coil" are installed, VisibleTools ends up
                // holding just those two items in that order; with nothing installed it stays
                // empty.
                if (ModuleService.IsInstalled(tool.Id))
                {
                    VisibleTools.Add(tool);
                }
            }
        }

        // --- NAVIGATION ---
        private async void OnToolClicked(object sender, EventArgs e)
        {
            // The event is ignored unless it comes from a Button whose CommandParameter is a
            // string; any other sender does nothing and shows no alert.
            if (sender is Button btn && btn.CommandParameter is string toolId)
            {
                // Animation de pression
                await btn.ScaleTo(0.95, 50, Easing.CubicOut);
                // Both 50 ms scale steps are awaited, so navigation starts only after about 100
                // ms, once the button is back at full size.
                await btn.ScaleTo(1.0, 50, Easing.CubicIn);

                // Catches exceptions from GoToAsync, such as a route Shell cannot resolve, and
                // shows the message instead of letting it escape this async void handler.
                try
                {
                    // Each case passes its id unchanged as a relative route, e.g. "coilpro"
                    // navigates to "coilpro", so adding a tool to the catalogue also needs a case
                    // here.
                    switch (toolId)
                    {
                        case "dilution":    await Shell.Current.GoToAsync("dilution"); break;
                        case "pgvg":        await Shell.Current.GoToAsync("pgvg"); break;
                        case "nicotine":    await Shell.Current.GoToAsync("nicotine"); break;
                        case "convert":     await Shell.Current.GoToAsync("convert"); break;
                        case "labels":      await Shell.Current.GoToAsync("labels"); break;
                        case "coil":        await Shell.Current.GoToAsync("coil"); break;
                        case "safety":      await Shell.Current.GoToAsync("safety"); break;
                        case "ventilation": await Shell.Current.GoToAsync("ventilation"); break;
                        case "danger":      await Shell.Current.GoToAsync("danger"); break;
                        case "comparateur":    await Shell.Current.GoToAsync("comparateur"); break;
                        case "sevrage":        await Shell.Current.GoToAsync("sevrage"); break;
                        case "pgvgpro":        await Shell.Current.GoToAsync("pgvgpro"); break;
                        case "autonomie":      await Shell.Current.GoToAsync("autonomie"); break;
                        case "toxicomp":       await Shell.Current.GoToAsync("toxicomp"); break;
                        case "encyclopedie":   await Shell.Current.GoToAsync("encyclopedie"); break;
                        case "analyseur":      await Shell.Current.GoToAsync("analyseur"); break;
                        case "scoresante":     await Shell.Current.GoToAsync("scoresante"); break;
                        case "entretien":      await Shell.Current.GoToAsync("entretien"); break;
                        case "comparmat":      await Shell.Current.GoToAsync("comparmat"); break;
                        case "anticontref":    await Shell.Current.GoToAsync("anticontref"); break;
                        case "sevragecomplet": await Shell.Current.GoToAsync("sevragecomplet"); break;
                        case "coilpro":        await Shell.Current.GoToAsync("coilpro"); break;
                        case "accupro":        await Shell.Current.GoToAsync("accupro"); break;
                        case "glossairemol":   await Shell.Current.GoToAsync("glossairemol"); break;
                        // Reached by an id with no case, e.g. "xyz" shows "Outil « xyz »
                        // inconnu.".
                        default:        await DisplayAlert("Erreur", $"Outil « {toolId} » inconnu.", "OK"); break;
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Erreur", ex.Message, "OK");
                }
            }
        }
        

        private async void OnGoToModules(object sender, EventArgs e)
        {
            // Coming back from this page triggers OnAppearing, which refreshes the list with any
            // newly installed tools.
            await Shell.Current.GoToAsync("modules");
        }

        private async void OnBackClicked(object sender, EventArgs e)
        {
            // ".." pops one level off the Shell navigation stack.
            await Shell.Current.GoToAsync("..");
        }
    }

    // --- MODÈLE DE DONNÉES ---
    public class ToolItem
    {
        /// <summary>
        /// Id is the only property this file's logic reads: it is the key for the installed check
        /// and, through the button's CommandParameter, the route choice.
        /// </summary>
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
    }
}
