using Microsoft.Maui.Controls;

namespace MyDIY.Tests;

[Collection("server")]
public class PartageTests
{
    public PartageTests() => Routing.RegisterRoute("share", typeof(SharePage));

    [Fact]
    public void Une_recette_partagee_apparait_dans_les_recettes_de_la_communaute()
    {
        var nom = "Fraise " + Guid.NewGuid().ToString("N")[..6];
        var d = TestApp.Show(new PartagePage());
        d.RunAll("wait 1000", "tap BtnShare", $"type EntryName {nom}", "type EntryAuthor Lea", "tap BtnMix", "type EditorContent Fraise 6 %", "tap ENVOYER", "wait 1000");
        Assert.Contains($"ALERT Succès | La recette \"{nom}\" a été publiée !", d.Alerts.Single());
        var shown = d.Run("show");
        Assert.Contains($"Label - {nom}\n    Label - par Lea\n", shown);
        Assert.Contains("Label - ⭐ 4.5 (12)", shown);
        Assert.Contains("Entry EntryAuthor Lea\n", d.RunAll("tap BtnShare", "show"));
    }

    [Fact]
    public void Le_partage_est_refuse_sans_nom_ni_auteur()
    {
        var d = TestApp.Show(new SharePage());
        d.RunAll("tap ENVOYER", "type EntryName Menthe", "type EntryAuthor", "tap ENVOYER");
        Assert.Equal(new[] { "ALERT Erreur | Le nom de la recette est obligatoire. | OK -> OK",
                             "ALERT Erreur | Le pseudo auteur est obligatoire. | OK -> OK" }, d.Alerts);
    }

    [Fact]
    public void Serveur_arrete_les_pages_affichent_leurs_erreurs()
    {
        var url = Environment.GetEnvironmentVariable("MYDIY_DEV_URL");
        Environment.SetEnvironmentVariable("MYDIY_DEV_URL", TestServer.FreeUrl());
        try
        {
            Assert.Contains("Label LblError Impossible de charger les recettes du serveur", TestApp.Show(new PartagePage()).RunAll("wait 500", "show"));
            var d = TestApp.Show(new SharePage());
            d.RunAll("type EntryName Menthe", "type EntryAuthor Lea", "tap ENVOYER", "wait 500");
            Assert.Contains("ALERT Oups | Échec de l'envoi.", d.Alerts.Single());
            Assert.Contains("Label - Information — Erreur de connexion au serveur", TestApp.Show(new SystemePage()).RunAll("wait 500", "tap BtnNews", "show"));
        }
        finally { Environment.SetEnvironmentVariable("MYDIY_DEV_URL", url); }
    }
}
