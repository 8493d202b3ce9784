/*
 * Holds the fixed reference data for the smoking-cessation page as static readonly fields, so
 * every instance of the partial page class shares one copy. It defines the five tabs, each with a
 * label, an emoji icon and a hex colour, plus the choice lists for smoker type and mood. Two
 * private record shapes describe recommended equipment and timed health benefits, and a
 * twelve-entry benefit table lists recovery milestones from twenty minutes to fifteen years.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MyDIY;

public partial class SevrageTabagiquePage : ContentPage
{
    // ─── Tabs ───────────────────────────────────────────────────────────────
    private static readonly (string Label, string Icon, string Color)[] Tabs =
    {
        ("Profil",      "👤", "#EC4899"),
        ("Mon Corps",   "🧠", "#8B5CF6"),
        ("Progression", "📈", "#10B981"),
        ("Journal",     "📝", "#3B82F6"),
        ("Aide",        "🆘", "#F59E0B"),
    };

    /// <summary>
    /// Five smoker-profile options, kept as display strings, so a profile holds the label text
    /// itself rather than a separate code.
    /// </summary>
    private static readonly string[] TypesFumeurs = { "Quotidien", "Social", "Matin+", "Stress", "Mixte" };
    /// <summary>
    /// Six mood choices stored as emoji strings; the emoji doubles as both value and visible label.
    /// </summary>
    private static readonly string[] Humeurs      = { "😊", "😐", "😤", "😰", "😴", "💪" };

    // ─── Matériel recommandé ────────────────────────────────────────────────
    private record MaterielReco(
        string Emoji, string Nom, string Pour, string Avantages, string Inconvenients, string Bg, string Fg);

    // ─── Bienfaits table ────────────────────────────────────────────────────
    private record BienfaitData(
        string Delai, string Emoji, string Titre, string Detail, string Color);

    private static readonly BienfaitData[] Bienfaits =
    {
        new("20 min",     "❤\uFE0F", "Fréquence cardiaque",
            "Votre pouls redescend à la normale. La pression artérielle commence à se stabiliser.",
            "#10B981"),
        new("8 h",        "🌬\uFE0F", "Oxygène sanguin",
            "Le monoxyde de carbone est éliminé à 50%. L'oxygène retrouve son niveau normal dans le sang.",
            "#3B82F6"),
        new("24 h",       "🫁", "Poumons",
            "Le CO est totalement éliminé. Le mucus commence à se décoller. Risque d'infarctus réduit dès maintenant.",
            "#8B5CF6"),
        new("48 h",       "👃", "Goût & Odorat",
            "Les terminaisons nerveuses endommagées commencent à se régénérer. Les saveurs et les odeurs reviennent.",
            "#EC4899"),
        new("72 h",       "😮\u200D💨", "Respiration",
            "Les bronchioles se dilatent. Respirer devient plus facile. L'énergie augmente notablement.",
            "#F59E0B"),
        new("2 semaines", "🏃", "Circulation",
            "La circulation sanguine s'améliore. La marche et l'effort physique deviennent moins essoufflants.",
            "#10B981"),
        new("1 mois",     "🛡\uFE0F", "Système immunitaire",
            "Les cils bronchiques repoussent. Les infections respiratoires diminuent. Moins de toux matinale.",
            "#3B82F6"),
        new("3 mois",     "🫀", "Cœur",
            "Risque cardiovasculaire réduit de 50% vs fumeur actif. La capacité pulmonaire augmente de 10–30%.",
            "#8B5CF6"),
        new("1 an",       "🎉", "Risque cardio",
            "Risque d'infarctus réduit de MOITIÉ par rapport à un fumeur. Votre corps a récupéré des mois de dommages.",
            "#EC4899"),
        new("5 ans",      "🌱", "AVC",
            "Risque d'AVC identique à un non-fumeur. Les artères ont retrouvé une bonne élasticité.",
            "#10B981"),
        new("10 ans",     "🏆", "Cancer du poumon",
            "Risque de cancer du poumon réduit de 50%. Risque de cancer de la bouche, gorge et œsophage réduit de 50%.",
            "#3B82F6"),
        new("15 ans",     "🎖\uFE0F", "Retour à la normale",
            "Risque global équivalent à quelqu'un qui n'a jamais fumé. Votre corps a effacé 15 ans de tabagisme.",
            "#F59E0B"),
    };
}
