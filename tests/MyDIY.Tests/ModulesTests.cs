using System.Text.RegularExpressions;
using Microsoft.Maui.Controls;

namespace MyDIY.Tests;

public class ModulesTests
{
    [Fact]
    public void Installer_puis_supprimer_un_module_change_les_outils_listes()
    {
        Routing.RegisterRoute("modules", typeof(ModulesPage));
        var d = TestApp.Show(new OutilsPage());
        var modules = d.RunAll("tap GÉRER LES MODULES", "tap TÉLÉCHARGER", "tap TÉLÉCHARGER", "wait 3000", "tap SUPPRIMER", "wait 1500", "show");
        Assert.Contains("Label - Calculateur Nicotine\n    Label - Dosage boosters (Module léger).\n    Label - DISPONIBLE\n    Button - TÉLÉCHARGER\n", modules);
        Assert.Contains("Label - Assistant Dilution\n    Label - Calcul de pourcentages arômes.\n    Label - INSTALLÉ\n    Button - SUPPRIMER\n", modules);
        Assert.Contains("ALERT Désinstaller ? | Voulez-vous désactiver le module \"Calculateur Nicotine\" ? | Oui/Annuler -> Oui", modules);

        var outils = d.RunAll("back", "show");
        Assert.Contains("Label - DILUTION\n", outils);
        Assert.Single(Regex.Matches(outils, "OUVRIR"));
    }
}
