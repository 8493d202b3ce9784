/*
 * Builds the app's Shell from its XAML markup, then maps string route names to page types so that
 * Shell navigation by URI can create those pages on demand. The routes are registered in the
 * constructor, so they exist before any navigation request can use them.
 */
namespace MyDIY;

public partial class AppShell : Shell
{
    public AppShell()
    {
        // Loads the shell's XAML layout before the routes are added.
        InitializeComponent();
        
        // Each name becomes a route segment, and navigating to it builds a new instance of the
        // given page type.
        Routing.RegisterRoute("recettes", typeof(RecettesPage));
        Routing.RegisterRoute("aromes", typeof(AromesPage));
        Routing.RegisterRoute("partage", typeof(PartagePage));
        Routing.RegisterRoute("fabricants", typeof(FabricantsPage));
        Routing.RegisterRoute("outils", typeof(OutilsPage));
        Routing.RegisterRoute("modules", typeof(ModulesPage));

        Routing.RegisterRoute("systeme", typeof(SystemePage));
        Routing.RegisterRoute("formulation", typeof(FormulationPage));
        Routing.RegisterRoute("nicotine", typeof(NicotinePage));
        Routing.RegisterRoute("dilution", typeof(DilutionPage));
        // Both pgvg and pgvgpro resolve to PgVgProPage, so either route name opens the same page.
        Routing.RegisterRoute("pgvg", typeof(PgVgProPage));
        Routing.RegisterRoute("convert", typeof(ConvertPage));
        Routing.RegisterRoute("labels", typeof(LabelsPage));
        Routing.RegisterRoute("coil", typeof(CoilCalculatorPage));
        Routing.RegisterRoute("safety", typeof(SafetyCheckerPage));
        Routing.RegisterRoute("ventilation", typeof(VentilationPage));
        Routing.RegisterRoute("danger", typeof(DangerousAromasPage));
        Routing.RegisterRoute("toxicomp", typeof(ToxiComparateurPage));
        Routing.RegisterRoute("encyclopedie", typeof(EncyclopedieSubstancesPage));
        Routing.RegisterRoute("analyseur", typeof(AnalyseurIngredientPage));
        Routing.RegisterRoute("scoresante", typeof(ScoreSantePage));
        Routing.RegisterRoute("entretien", typeof(EntretienPage));
        Routing.RegisterRoute("comparmat", typeof(ComparateurMaterielPage));
        Routing.RegisterRoute("anticontref", typeof(AntiContrefaconPage));
        Routing.RegisterRoute("sevrage", typeof(SevragePage));
        Routing.RegisterRoute("pgvgpro", typeof(PgVgProPage));
        // The sevragecomplet route opens a different page type than sevrage.
        Routing.RegisterRoute("sevragecomplet", typeof(SevrageTabagiquePage));
        Routing.RegisterRoute("coilpro", typeof(CoilProPage));
        Routing.RegisterRoute("accupro", typeof(AccuProPage));
        Routing.RegisterRoute("glossairemol", typeof(GlossaireMoleculairePage));
        Routing.RegisterRoute("share", typeof(SharePage));
        Routing.RegisterRoute("comparateur", typeof(ComparateurPage));
        Routing.RegisterRoute("autonomie", typeof(AutonomiePage));
    }
}
