/*
 * Shows a searchable, filterable reference list of flavour molecules, built entirely in code from
 * a static in-memory array of Molecule records. The constructor builds a row of family chips and
 * then the card list. Two fields, the active family and the lowercased search text, hold all the
 * filter state. Tapping a chip or typing in the search box updates one of them, and RefreshList
 * then clears and rebuilds every card from scratch. Each card is a Border tree made by
 * BuildMolCard. Its hazard section opens and closes through a flag that belongs to that one card,
 * and it looks up the text for each H and P code in two switch tables.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace MyDIY;

// Base de connaissance molécules arômes Vape Liquide DIY

public partial class GlossaireMoleculairePage : ContentPage
{
    // ── Données moléculaires enrichies ────────────────────────────────────────
    static readonly Molecule[] AllMolecules =
    [
        // ── ESTERS ────────────────────────────────────────────────────────────
        new("Acétate d'éthyle", "Ethyl acetate", "141-78-6", "Ester", "#F59E0B",
            PointEbullition: 77.1, SeuilOlfactif: 880.0, UniteOlfactif: "ppm air",
            IndexRIFM: 0, StatutRIFM: "Non listé RIFM",
            MentionsH: ["H225", "H319", "H336", "EUH066"],
            MentionsP: ["P210", "P261", "P304+P340", "P403+P235"],
            NoteProfil: "Fruité, éthéré, légèrement ciré. Solvant avant tout, peu utilisé en arôme direct.",
            UtilisationVape: "⚠️ Solvant. Présent dans certains arômes industriels comme diluant. Éviter concentration > 1% en inhalation.",
            Color: "#F59E0B"),

        new("Acétate d'isoamyle", "Isoamyl acetate", "123-92-2", "Ester", "#F59E0B",
            PointEbullition: 142.0, SeuilOlfactif: 0.006, UniteOlfactif: "ppm air",
            IndexRIFM: 181, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H226", "H315", "H319", "H336"],
            MentionsP: ["P210", "P261", "P264", "P271", "P280"],
            NoteProfil: "Banane, poire, très fruité. Molécule de référence de l'arôme banane.",
            UtilisationVape: "✅ Sûr à doses modérées. Utilisé dans fruits tropicaux, bonbons, pâtisseries.",
            Color: "#F59E0B"),

        new("Acétate de linalyle", "Linalyl acetate", "115-95-7", "Ester", "#F59E0B",
            PointEbullition: 220.0, SeuilOlfactif: 0.001, UniteOlfactif: "ppm air",
            IndexRIFM: 1232, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H226", "H315", "H317", "H319"],
            MentionsP: ["P261", "P272", "P280", "P333+P313"],
            NoteProfil: "Bergamote, lavande, fleuri-fruité. Un des plus utilisés en parfumerie.",
            UtilisationVape: "✅ Sûr. Standard in fine fragrance. Utilisé dans arômes berry, thé, citrus.",
            Color: "#F59E0B"),

        // ── ALDÉHYDES AROMATIQUES ─────────────────────────────────────────────
        new("Vanilline", "4-Hydroxy-3-methoxybenzaldehyde", "121-33-5", "Aldéhyde", "#8B5CF6",
            PointEbullition: 285.0, SeuilOlfactif: 0.00022, UniteOlfactif: "mg/m³",
            IndexRIFM: 1411, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H302", "H317", "H319"],
            MentionsP: ["P261", "P280", "P302+P352", "P305+P351+P338"],
            NoteProfil: "Vanille, boisé-sucré, chaleureux. La molécule aromatique la plus utilisée au monde.",
            UtilisationVape: "✅ Sûr aux concentrations standard < 5%. À haute dose peut jaunir les coils SS316L.",
            Color: "#8B5CF6"),

        new("Éthyl maltol", "2-Ethyl-3-hydroxy-4H-pyran-4-one", "4940-11-8", "Aldéhyde", "#8B5CF6",
            PointEbullition: 160.0, SeuilOlfactif: 0.0001, UniteOlfactif: "mg/m³",
            IndexRIFM: 576, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H302", "H315", "H319"],
            MentionsP: ["P264", "P270", "P280", "P301+P312"],
            NoteProfil: "Caramel, coton brûlé, sucre, 4–6× plus puissant que le maltol.",
            UtilisationVape: "✅ Exhausteur de goût très efficace. Adoucit la gorge. Concentrations typiques 0.1–0.5%.",
            Color: "#8B5CF6"),

        new("Maltol", "3-Hydroxy-2-methyl-4H-pyran-4-one", "118-71-8", "Aldéhyde", "#8B5CF6",
            PointEbullition: 161.0, SeuilOlfactif: 0.008, UniteOlfactif: "mg/m³",
            IndexRIFM: 895, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H302", "H315", "H319"],
            MentionsP: ["P264", "P270", "P280", "P301+P312"],
            NoteProfil: "Caramel doux, pain grillé, moins puissant qu'éthyl maltol.",
            UtilisationVape: "✅ Sûr. Précurseur de Maillard en chauffant. Utilisé en pâtisserie, tabac, caramel.",
            Color: "#8B5CF6"),

        new("Benzaldéhyde", "Benzaldehyde", "100-52-7", "Aldéhyde", "#8B5CF6",
            PointEbullition: 178.1, SeuilOlfactif: 0.00094, UniteOlfactif: "mg/m³",
            IndexRIFM: 187, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H302", "H332"],
            MentionsP: ["P260", "P264", "P270", "P301+P312"],
            NoteProfil: "Amande, cerise, marzipan. Odeur caractéristique des amandes amères.",
            UtilisationVape: "✅ Sûr aux concentrations standards. Attention : peut masquer un DL50 bas chez les enfants.",
            Color: "#8B5CF6"),

        // ── DICÉTONES / CÉTONES ───────────────────────────────────────────────
        new("Diacétyle", "Butanedione", "431-03-8", "Cétone", "#F43F5E",
            PointEbullition: 88.0, SeuilOlfactif: 0.002, UniteOlfactif: "ppm air",
            IndexRIFM: 0, StatutRIFM: "Interdit inhalation",
            MentionsH: ["H225", "H302", "H332", "H335"],
            MentionsP: ["P210", "P260", "P271", "P301+P312", "P304+P340"],
            NoteProfil: "Beurre, crème, caramel. Molécule emblématique du bronziolite oblitérante ('Popcorn Lung').",
            UtilisationVape: "❌ FORMELLEMENT DÉCONSEILLÉ en vape. Lié à la bronziolite oblitérante. Remplacé par acétoïne.",
            Color: "#F43F5E"),

        new("Acétoïne", "(R,S)-3-hydroxy-2-butanone", "513-86-0", "Cétone", "#F97316",
            PointEbullition: 148.0, SeuilOlfactif: 0.03, UniteOlfactif: "ppm air",
            IndexRIFM: 0, StatutRIFM: "Précaution inhalation",
            MentionsH: ["H302", "H319", "H335"],
            MentionsP: ["P261", "P271", "P301+P312", "P304+P340"],
            NoteProfil: "Beurre, crème, légèrement fruité. Substitut du diacétyle mais risques similaires à explorer.",
            UtilisationVape: "⚠️ Alternatif au diacétyle mais profil risque inhalation non totalement établi. Modérer < 0.5%.",
            Color: "#F97316"),

        new("γ-Butyrolactone (GBL)", "Dihydrofuran-2(3H)-one", "96-48-0", "Lactone", "#F43F5E",
            PointEbullition: 204.0, SeuilOlfactif: 0.01, UniteOlfactif: "ppm air",
            IndexRIFM: 0, StatutRIFM: "Précurseur contrôlé",
            MentionsH: ["H302", "H315", "H319", "H336"],
            MentionsP: ["P261", "P271", "P280", "P301+P312"],
            NoteProfil: "Caramel, herbe coupée, crémeux. PRÉCURSEUR GHB en milieu alcalin.",
            UtilisationVape: "❌ Précurseur de GHB. Substances contrôlée EU. Ne jamais utiliser en DIY vape.",
            Color: "#F43F5E"),

        // ── LACTONES AROMATIQUES ──────────────────────────────────────────────
        new("δ-Décalactone", "Hexahydro-6-pentyl-2H-pyran-2-one", "705-86-2", "Lactone", "#10B981",
            PointEbullition: 260.0, SeuilOlfactif: 0.000011, UniteOlfactif: "mg/m³",
            IndexRIFM: 431, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H315", "H319"],
            MentionsP: ["P264", "P280", "P305+P351+P338"],
            NoteProfil: "Pêche, noix de coco, crémeux-lacté. Très naturel.",
            UtilisationVape: "✅ Sûr. Utilisé dans pêche, abricot, fraise, crème. Standard gourmand.",
            Color: "#10B981"),

        // ── TERPÈNES / TERPÉNOIDES ────────────────────────────────────────────
        new("Linalool", "(R)-3,7-dimethylocta-1,6-dien-3-ol", "78-70-6", "Terpène", "#3B82F6",
            PointEbullition: 198.0, SeuilOlfactif: 0.00088, UniteOlfactif: "mg/m³",
            IndexRIFM: 1182, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H315", "H317", "H319"],
            MentionsP: ["P261", "P272", "P280", "P333+P313"],
            NoteProfil: "Lavande, floral, légèrement épicé. Présent dans 200+ huiles essentielles.",
            UtilisationVape: "✅ Sûr standard. Allergisant possible sur peaux sensibles mais OK inhalation modérée.",
            Color: "#3B82F6"),

        new("Limonène", "(+)-Limonène", "5989-27-5", "Terpène", "#3B82F6",
            PointEbullition: 176.0, SeuilOlfactif: 0.0001, UniteOlfactif: "mg/m³",
            IndexRIFM: 1182, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H226", "H302", "H304", "H315", "H317", "H400", "H410"],
            MentionsP: ["P210", "P261", "P272", "P273", "P280", "P301+P330+P331"],
            NoteProfil: "Citron, orange, frais. Terpène le plus abondant dans les agrumes.",
            UtilisationVape: "✅ Sûr aux doses standard. S'oxyde à l'air en peroxyde irritant — conserver à l'abri. Écotoxique aquatique.",
            Color: "#3B82F6"),

        new("α-Pinène", "(1S)-(-)-alpha-Pinène", "7785-70-8", "Terpène", "#3B82F6",
            PointEbullition: 156.0, SeuilOlfactif: 0.00031, UniteOlfactif: "ppm air",
            IndexRIFM: 0, StatutRIFM: "Non RIFM listé",
            MentionsH: ["H225", "H302", "H304", "H315", "H317", "H400", "H410"],
            MentionsP: ["P210", "P261", "P273", "P280", "P301+P330+P331"],
            NoteProfil: "Résine de pin, frais, boisé. Présent dans pin, romarin, sauge.",
            UtilisationVape: "⚠️ Irritant respiratoire à hautes concentrations. Volatil, chauffe rapidement.",
            Color: "#3B82F6"),

        new("Myrcène", "(E)-7-methyl-3-methyleneocta-1,6-diene", "123-35-3", "Terpène", "#3B82F6",
            PointEbullition: 167.0, SeuilOlfactif: 0.000018, UniteOlfactif: "mg/m³",
            IndexRIFM: 0, StatutRIFM: "Précaution inhalation",
            MentionsH: ["H226", "H315", "H319", "H332", "H335"],
            MentionsP: ["P261", "P271", "P280", "P304+P340"],
            NoteProfil: "Houblon, terre, légèrement fruité. Terpène dominant du cannabis.",
            UtilisationVape: "⚠️ Présent dans les extraits cannabis. Précaution inhalation — peu d'études long terme.",
            Color: "#3B82F6"),

        new("Vanillyl alcool", "4-(Hydroxymethyl)guaiacol", "498-00-0", "Phénol", "#EC4899",
            PointEbullition: 266.0, SeuilOlfactif: 0.001, UniteOlfactif: "mg/m³",
            IndexRIFM: 1410, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H302", "H315", "H319"],
            MentionsP: ["P264", "P270", "P280", "P301+P312"],
            NoteProfil: "Vanille douce, boisé, légèrement fumé.",
            UtilisationVape: "✅ Sûr. Précurseur naturel de la vanilline. Moins puissant.",
            Color: "#EC4899"),

        // ── PHÉNOLS / ÉTHERS PHÉNOLIQUES ──────────────────────────────────────
        new("Cinnamaldéhyde", "(E)-3-phenylprop-2-enal", "104-55-2", "Phénol", "#F97316",
            PointEbullition: 251.0, SeuilOlfactif: 0.000004, UniteOlfactif: "mg/m³",
            IndexRIFM: 294, StatutRIFM: "RIFM GRAS — Restricté",
            MentionsH: ["H302", "H312", "H315", "H317", "H319", "H332"],
            MentionsP: ["P261", "P272", "P280", "P301+P312", "P302+P352", "P330"],
            NoteProfil: "Cannelle vive, épicé, chaleureux. Allergisant cutané et respiratoire.",
            UtilisationVape: "⚠️ RESTRICTÉ RIFM. Allergisant sensibilisant. Max 0.1–0.05% recommandé. Éviter si consommation quotidienne.",
            Color: "#F97316"),

        new("Eugénol", "2-methoxy-4-(prop-2-en-1-yl)phenol", "97-53-0", "Phénol", "#EC4899",
            PointEbullition: 253.0, SeuilOlfactif: 0.00006, UniteOlfactif: "mg/m³",
            IndexRIFM: 577, StatutRIFM: "RIFM GRAS — Restricté",
            MentionsH: ["H302", "H311", "H315", "H317", "H319"],
            MentionsP: ["P261", "P272", "P280", "P302+P352", "P330"],
            NoteProfil: "Clou de girofle, épicé. Huile essentielle de girofle à 70–80% eugénol.",
            UtilisationVape: "⚠️ Restricté RIFM. Sensibilisant. Limite 0.5% EU. Utilisé en arômes tabac, épicé.",
            Color: "#EC4899"),

        new("Méthyl-cinnamate", "Methyl (E)-3-phenylacrylate", "103-26-4", "Phénol", "#EC4899",
            PointEbullition: 263.0, SeuilOlfactif: 0.000002, UniteOlfactif: "mg/m³",
            IndexRIFM: 963, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H315", "H317", "H319"],
            MentionsP: ["P261", "P272", "P280", "P333+P313"],
            NoteProfil: "Fraise, cerise, floral doux. Moins piquant que cinnamaldéhyde.",
            UtilisationVape: "✅ Sûr aux doses standards. Utilisé en berry, fraise, floral.",
            Color: "#EC4899"),

        // ── TERPÉNOÏDES FRAÎCHEUR ─────────────────────────────────────────────
        new("l-Menthol", "(1R,2S,5R)-(-)-Menthol", "2216-51-5", "Terpenoïde", "#06B6D4",
            PointEbullition: 212.0, SeuilOlfactif: 0.00046, UniteOlfactif: "mg/m³",
            IndexRIFM: 955, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H302", "H312", "H315", "H317", "H319", "H332", "H411"],
            MentionsP: ["P261", "P272", "P273", "P280", "P301+P312", "P302+P352"],
            NoteProfil: "Menthe glaciale, fraîcheur. Sensation de froid via récepteur TRPM8.",
            UtilisationVape: "✅ Sûr. Standard vape menthe. Concentrations > 5% peuvent irriter les voies respiratoires. Écotoxique aquatique faible.",
            Color: "#06B6D4"),

        new("Eucalyptol (1,8-cinéole)", "1,3,3-Trimethyl-2-oxabicyclo[2.2.2]octane", "470-82-6", "Terpenoïde", "#06B6D4",
            PointEbullition: 176.0, SeuilOlfactif: 0.00036, UniteOlfactif: "mg/m³",
            IndexRIFM: 550, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H226", "H302", "H304", "H332"],
            MentionsP: ["P210", "P261", "P271", "P301+P330+P331", "P312"],
            NoteProfil: "Eucalyptus, frais, légèrement camphré.",
            UtilisationVape: "✅ Sûr aux concentrations < 2%. Présent dans arômes menthol-eucalyptus, tabac mentholé.",
            Color: "#06B6D4"),

        // ── ESTERS ALLYLIQUES ─────────────────────────────────────────────────
        new("Allyl hexanoate", "Allyl caproate", "123-68-2", "Ester allylique", "#F59E0B",
            PointEbullition: 186.0, SeuilOlfactif: 0.000008, UniteOlfactif: "ppm air",
            IndexRIFM: 48, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H226", "H302", "H315", "H317", "H319"],
            MentionsP: ["P261", "P272", "P280", "P301+P312"],
            NoteProfil: "Ananas, fruité-tropical extrême. Composé de l'ananas frais.",
            UtilisationVape: "✅ Sûr. Très puissant — dosage typique < 0.05% dans la formule finale.",
            Color: "#F59E0B"),

        // ── ACIDES ORGANIQUES ─────────────────────────────────────────────────
        new("Acide citrique", "2-hydroxypropane-1,2,3-tricarboxylic acid", "77-92-9", "Acide", "#10B981",
            PointEbullition: 175.0, SeuilOlfactif: 25.0, UniteOlfactif: "ppm (aq)",
            IndexRIFM: 0, StatutRIFM: "Non RIFM (alimentaire)",
            MentionsH: ["H319"],
            MentionsP: ["P264", "P280", "P305+P351+P338", "P337+P313"],
            NoteProfil: "Aigre, citrus. Modificateur de pH en DIY.",
            UtilisationVape: "✅ Sûr. Utilisé pour acidifier les base fruitées. Stabilise la nicotine freebase.",
            Color: "#10B981"),

        new("Acide benzoïque", "Benzoic acid", "65-85-0", "Acide", "#10B981",
            PointEbullition: 249.0, SeuilOlfactif: 0.03, UniteOlfactif: "mg/m³",
            IndexRIFM: 161, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H302", "H312", "H315", "H319", "H332"],
            MentionsP: ["P261", "P264", "P270", "P280", "P301+P312"],
            NoteProfil: "Baume du Pérou, aldéhyde doux, légèrement amande.",
            UtilisationVape: "✅ Agent de conversion en sel de nicotine (benzoate de nicotine). Base des nicotines salt.",
            Color: "#10B981"),

        // ── ALCOOLS AROMATIQUES ───────────────────────────────────────────────
        new("2-Phényléthanol", "2-phenylethanol", "60-12-8", "Alcool", "#8B5CF6",
            PointEbullition: 219.0, SeuilOlfactif: 0.00086, UniteOlfactif: "mg/m³",
            IndexRIFM: 1227, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H302", "H312", "H315", "H319", "H332"],
            MentionsP: ["P261", "P264", "P280", "P301+P312", "P302+P352"],
            NoteProfil: "Rose, fleuri, miel. L'un des alcools aromatiques les plus utilisés en parfumerie.",
            UtilisationVape: "✅ Sûr. Utilisé dans arômes rose, litchi, miel, tabac fruité.",
            Color: "#8B5CF6"),

        new("Alcool benzylique", "Phenylmethanol", "100-51-6", "Alcool", "#8B5CF6",
            PointEbullition: 205.0, SeuilOlfactif: 0.0035, UniteOlfactif: "mg/m³",
            IndexRIFM: 193, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H302", "H312", "H315", "H319", "H332"],
            MentionsP: ["P261", "P271", "P280", "P301+P312"],
            NoteProfil: "Jacinthe, légèrement amandé, boisé. Utilisé solvant et arôme.",
            UtilisationVape: "✅ Sûr standard. Solvant fréquent dans concentrés arômes. Limite 1% recommandée.",
            Color: "#8B5CF6"),

        // ── COMPOSÉS FURANIQUES + PYRAZINES ───────────────────────────────────
        new("Furfural", "Furan-2-carbaldehyde", "98-01-1", "Furanique", "#F43F5E",
            PointEbullition: 161.7, SeuilOlfactif: 0.002, UniteOlfactif: "ppm air",
            IndexRIFM: 639, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H301", "H311", "H331", "H315", "H319", "H335"],
            MentionsP: ["P260", "P261", "P271", "P280", "P301+P330+P331"],
            NoteProfil: "Amande, caramel, pain. Produit de Maillard naturel.",
            UtilisationVape: "⚠️ Toxique par inhalation (H331). Présent naturellement dans arômes chauffés. Limiter concentration.",
            Color: "#F43F5E"),

        new("2-Acétylpyrazine", "1-(pyrazin-2-yl)ethanone", "22047-25-2", "Pyrazine", "#F59E0B",
            PointEbullition: 199.0, SeuilOlfactif: 0.000004, UniteOlfactif: "mg/m³",
            IndexRIFM: 0, StatutRIFM: "Peu données inhalation",
            MentionsH: ["H302", "H315", "H319"],
            MentionsP: ["P261", "P280", "P305+P351+P338"],
            NoteProfil: "Pain grillé, noix, pop-corn. Composé de Maillard typique.",
            UtilisationVape: "⚠️ Peu de données inhalation long terme. Utiliser avec précaution < 0.1% final.",
            Color: "#F59E0B"),

        new("Massoia lactone", "5,6-dihydro-6-pentyl-2H-pyran-2-one", "51154-96-2", "Lactone", "#10B981",
            PointEbullition: 262.0, SeuilOlfactif: 0.000013, UniteOlfactif: "mg/m³",
            IndexRIFM: 0, StatutRIFM: "Précaution inhalation",
            MentionsH: ["H315", "H317", "H319"],
            MentionsP: ["P261", "P272", "P280", "P302+P352", "P305+P351+P338"],
            NoteProfil: "Lait de coco, crème fraîche, extrêmement puissant.",
            UtilisationVape: "⚠️ Sensibilisant potentiel. Puissance extrême — dosage typique < 0.02% dans liquide final.",
            Color: "#10B981"),

        new("γ-Octalactone", "Dihydro-6-propyl-2H-pyran-2-one", "104-50-7", "Lactone", "#10B981",
            PointEbullition: 237.0, SeuilOlfactif: 0.000007, UniteOlfactif: "mg/m³",
            IndexRIFM: 1035, StatutRIFM: "RIFM GRAS",
            MentionsH: ["H315", "H319"],
            MentionsP: ["P264", "P280", "P305+P351+P338"],
            NoteProfil: "Noix de coco, pêche, lacté. Note de fond crémeuse.",
            UtilisationVape: "✅ Sûr. Standard lactone en base crémeuse. Dosage 0.1–0.5%.",
            Color: "#10B981"),

        new("Nicotine", "(S)-3-(1-methylpyrrolidin-2-yl)pyridine", "54-11-5", "Alcaloïde", "#F43F5E",
            PointEbullition: 247.0, SeuilOlfactif: 0.001, UniteOlfactif: "mg/m³ air",
            IndexRIFM: 0, StatutRIFM: "Réglementé TPD",
            MentionsH: ["H300", "H310", "H330", "H400", "H410"],
            MentionsP: ["P260", "P262", "P264", "P270", "P271", "P272", "P273", "P280", "P284"],
            NoteProfil: "Légèrement âcre, piquant en gorge (freebase). Molécule addictive centrale du tabac.",
            UtilisationVape: "⚠️ Très toxique si ingestion. DL50 oral rat : 50 mg/kg. Manipuler avec gants. TPD max 20mg/ml (UE). Sels = moins irritants.",
            Color: "#F43F5E"),
    ];

    // ── Familles disponibles ──────────────────────────────────────────────────
    static readonly string[] Familles = ["Toutes", "Ester", "Aldéhyde", "Cétone", "Lactone", "Terpène", "Terpenoïde", "Phénol", "Alcool", "Acide", "Furanique", "Pyrazine", "Alcaloïde"];
    /// <summary>
    /// Maps a family name to the hex colour used when its chip is active. A missing key falls back
    /// to slate grey in BuildFamilles. Keys must match the Familles strings exactly, accents
    /// included, for the lookup to hit.
    /// </summary>
    static readonly Dictionary<string, string> FamilleColors = new()
    {
        ["Toutes"] = "#64748B", ["Ester"] = "#F59E0B", ["Aldéhyde"] = "#8B5CF6",
        ["Cétone"] = "#F43F5E", ["Lactone"] = "#10B981", ["Terpène"] = "#3B82F6",
        ["Terpenoïde"] = "#06B6D4", ["Phénol"] = "#EC4899", ["Alcool"] = "#8B5CF6",
        ["Acide"] = "#10B981", ["Furanique"] = "#F43F5E", ["Pyrazine"] = "#F59E0B",
        ["Alcaloïde"] = "#F43F5E", ["Ester allylique"] = "#F59E0B",
    };

    /// <summary>
    /// Family chosen by the chip row. "Toutes" turns family filtering off. Any other value is
    /// compared against Molecule.Famille in RefreshList and decides which chip BuildFamilles draws
    /// as active.
    /// </summary>
    string _filtreActif = "Toutes";
    /// <summary>
    /// Search text, already lowercased. An empty string means no text filtering, so all molecules
    /// that pass the family filter are shown.
    /// </summary>
    string _recherche = "";

    /// <summary>
    /// The order matters: InitializeComponent must run first so that FamillePanel, MoleculeList and
    /// LblCount exist before BuildFamilles and RefreshList fill them. The first RefreshList runs
    /// with "Toutes" and an empty query, so every molecule is listed on open.
    /// </summary>
    public GlossaireMoleculairePage()
    {
        InitializeComponent();
        BuildFamilles();
        RefreshList();
    }

    /// <summary>
    /// Shell navigation to ".." goes back one level in the route stack. The handler is async void
    /// because it is an event handler, so an exception thrown there is not returned to any caller.
    /// </summary>
    async void OnBackClicked(object s, TappedEventArgs e)
        => await Shell.Current.GoToAsync("..");

    void OnSearchChanged(object s, TextChangedEventArgs e)
    {
        // Lowercasing here matches the lowercased fields in RefreshList, which makes the search
        // case-insensitive. A null NewTextValue becomes "", which counts as no query. Every
        // keystroke triggers a full rebuild of the list.
        _recherche = e.NewTextValue?.ToLower() ?? "";
        RefreshList();
    }

    /// <summary>
    /// Recreates every chip on each call rather than restyling the existing ones, so the active
    /// styling always follows _filtreActif. The method runs once from the constructor and again
    /// after each chip tap.
    /// </summary>
    void BuildFamilles()
    {
        // Clearing first stops chips from piling up, since the method adds the full set each time
        // it runs.
        FamillePanel.Children.Clear();
        foreach (var cat in Familles)
        {
            // A chip is active when its text equals the current filter exactly. For example, after
            // tapping "Lactone", only that chip gets the filled background and white bold text.
            var isActive = cat == _filtreActif;
            // The colour fills both the background and the border of an active chip. Inactive
            // chips use white with a light grey border.
            var fg = FamilleColors.TryGetValue(cat, out var fc) ? fc : "#64748B";
            var chip = new Border
            {
                BackgroundColor = isActive ? Color.FromArgb(fg) : Colors.White,
                Stroke          = isActive ? Color.FromArgb(fg) : Color.FromArgb("#E2E8F0"),
                StrokeThickness = 1.5,
                StrokeShape     = new RoundRectangle { CornerRadius = new CornerRadius(20) },
                Padding         = new Thickness(12, 6),
            };
            // Label colours swap with the state: white on the coloured fill when active, dark
            // slate on white otherwise.
            chip.Content = new Label
            {
                Text = cat, FontSize = 11,
                FontAttributes = isActive ? FontAttributes.Bold : FontAttributes.None,
                TextColor = isActive ? Colors.White : Color.FromArgb("#475569"),
            };
            // In C#, a foreach variable is fresh for each pass, so every Command keeps its own
            // chip's name. On tap, the command sets the filter, redraws the chips to move the
            // highlight, and then rebuilds the list.
            chip.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { _filtreActif = cat; BuildFamilles(); RefreshList(); }),
            });
            FamillePanel.Children.Add(chip);
        }
    }

    /// <summary>
    /// Rebuilds the whole card list from AllMolecules using both filter fields, and updates the
    /// count label.
    /// </summary>
    void RefreshList()
    {
        // Old cards are removed first, so the panel always holds exactly the current result set.
        MoleculeList.Children.Clear();
        // The family test passes on "Toutes", on an exact match, or on a prefix. Because of the
        // prefix, the "Ester" chip also shows Allyl hexanoate, whose family is "Ester allylique".
        // The text test is a substring match on the lowercased name, IUPAC name, family and
        // profile. The CAS number is compared without lowercasing since it holds only digits and
        // hyphens. For example, the query "vanille" finds Vanilline and Vanillyl alcool through
        // their profile text, and "121-33" finds Vanilline by CAS.
        var filtered = from m in AllMolecules where
            (_filtreActif == "Toutes" || m.Famille == _filtreActif || m.Famille.StartsWith(_filtreActif)) &&
            (string.IsNullOrEmpty(_recherche) ||
             m.Nom.ToLower().Contains(_recherche) ||
             m.NomIUPAC.ToLower().Contains(_recherche) ||
             m.CAS.Contains(_recherche) ||
             m.Famille.ToLower().Contains(_recherche) ||
             m.NoteProfil.ToLower().Contains(_recherche))
            select m;

        // The query is materialised once, so the count and the loop use the same results without
        // running the filter twice.
        var list = filtered.ToList();
        // Shows how many molecules passed both filters, for example "4 mol." when the "Lactone"
        // chip is active and the query is empty.
        LblCount.Text = $"{list.Count} mol.";

        foreach (var mol in list)
            MoleculeList.Children.Add(BuildMolCard(mol));
    }

    /// <summary>
    /// Builds one card: a 4-unit coloured stripe on the left, and on the right a name and family
    /// header, four data cells, a RIFM status badge, the profile and vape texts, and a collapsible
    /// H and P hazard section. Two flags worked out up front control the warning colours.
    /// </summary>
    View BuildMolCard(Molecule mol)
    {
        // True when any hazard code is among the acute toxicity or aspiration codes H300, H301,
        // H304, H310, H311, H330 or H331. Limonène has H304, so it is flagged. Vanilline, with
        // H302, H317 and H319, is not. The flag turns the hazard toggle orange.
        bool H3XX_Critique = mol.MentionsH.Any(h => h is "H300" or "H301" or "H304" or "H310" or "H311")
                             || mol.MentionsH.Contains("H331") || mol.MentionsH.Contains("H330");
        // A plain substring test on the status text. "RIFM GRAS — Restricté" (Cinnamaldéhyde,
        // Eugénol) and "Interdit inhalation" (Diacétyle) set it, which switches the status badge
        // to red on pale red. Statuses without these words keep the green badge.
        bool Restricte     = mol.StatutRIFM.Contains("Restricté") || mol.StatutRIFM.Contains("Prohib") || mol.StatutRIFM.Contains("Interdit");

        // The outer card has no border stroke and a soft grey shadow. Its content is the
        // two-column grid built below.
        var card = new Border
        {
            BackgroundColor = Colors.White,
            StrokeThickness = 0,
            StrokeShape     = new RoundRectangle { CornerRadius = new CornerRadius(14) },
            Shadow          = new Shadow { Brush = new SolidColorBrush(Color.FromArgb("#94A3B8")), Offset = new Point(0, 2), Radius = 8, Opacity = 0.1f },
        };

        // Column 0 is fixed at 4 units for the colour stripe, and column 1 takes all the remaining
        // width for the content.
        var outer = new Grid { ColumnDefinitions = { new ColumnDefinition(new GridLength(4)), new ColumnDefinition(GridLength.Star) } };

        // Colored accent stripe
        outer.Add(new Border
        {
            BackgroundColor  = Color.FromArgb(mol.Color),
            StrokeThickness  = 0,
            StrokeShape      = new RoundRectangle { CornerRadius = new CornerRadius(4) },
            WidthRequest     = 4,
        }, 0, 0);

        // Sections are stacked vertically with zero spacing. Each section adds its own bottom
        // margin to separate it from the next.
        var content = new VerticalStackLayout { Padding = new Thickness(16, 14), Spacing = 0 };

        // ── Header row ──
        var headerRow = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(100)) },
            ColumnSpacing = 10,
            Margin = new Thickness(0, 0, 0, 6),
        };
        // Holds the common name in bold above the IUPAC name in small italic grey. It sits in the
        // star-sized header column, so long names wrap there and not under the badge.
        var nameBlock = new VerticalStackLayout { Spacing = 2 };
        nameBlock.Add(new Label
        {
            Text = mol.Nom, FontSize = 15, FontAttributes = FontAttributes.Bold,
            TextColor = Color.FromArgb("#1E293B"),
        });
        nameBlock.Add(new Label
        {
            Text = mol.NomIUPAC, FontSize = 10,
            TextColor = Color.FromArgb("#94A3B8"),
            FontAttributes = FontAttributes.Italic,
        });
        // Column 0 of the header; column 1 is a fixed 100 units wide for the family badge.
        headerRow.Add(nameBlock, 0, 0);

        // Color.FromRgba reads an 8-digit hex string as RRGGBBAA, so appending "22" gives the
        // molecule colour at alpha 0x22 (34 of 255, about 13%). For example, "#F59E0B" becomes
        // "#F59E0B22". This only works while mol.Color is a 6-digit "#RRGGBB" string.
        var badge = new Border
        {
            BackgroundColor  = Color.FromRgba(mol.Color + "22"),
            StrokeThickness  = 0,
            StrokeShape      = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Padding          = new Thickness(8, 4),
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions  = LayoutOptions.Start,
        };
        // The badge text uses the same colour at full opacity, so it reads clearly on its own
        // tinted background.
        badge.Content = new Label
        {
            Text = mol.Famille, FontSize = 9, FontAttributes = FontAttributes.Bold,
            TextColor = Color.FromArgb(mol.Color),
        };
        // Placed in column 1, aligned to the end and top so it stays in the right-hand corner.
        headerRow.Add(badge, 1, 0);
        content.Add(headerRow);

        // ── Data grid ──
        var dataGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star),
                                  new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) },
            ColumnSpacing = 8,
            Margin = new Thickness(0, 0, 0, 10),
        };

        // A local function that closes over dataGrid. Each call puts a small caption above a bold
        // value in the given column of row 0, and both labels are centred.
        void AddCell(int col, string label, string value, string fg)
        {
            var vs = new VerticalStackLayout { HorizontalOptions = LayoutOptions.Center, Spacing = 1 };
            vs.Add(new Label { Text = label, FontSize = 8, FontAttributes = FontAttributes.Bold,
                               CharacterSpacing = 0.5, TextColor = Color.FromArgb("#94A3B8"), HorizontalOptions = LayoutOptions.Center });
            vs.Add(new Label { Text = value, FontSize = 11, FontAttributes = FontAttributes.Bold,
                               TextColor = Color.FromArgb(fg), HorizontalOptions = LayoutOptions.Center });
            dataGrid.Add(vs, col, 0);
        }

        // The CAS number is shown as stored.
        AddCell(0, "N° CAS",   mol.CAS, "#475569");
        // The F0 format rounds to whole degrees, so 77.1 shows as "77°C" and 161.7 as "162°C".
        AddCell(1, "ÉBULL.",   $"{mol.PointEbullition:F0}°C", "#6366F1");
        // Values below 0.001 switch to scientific notation with up to two decimals: 0.00022 gives
        // "2.2E-4" and 0.0001 gives "1E-4". Larger values use G3: 880.0 gives "880", and 0.001
        // itself gives "0.001". Both formats use the current culture's decimal separator.
        AddCell(2, "SEUIL OLF.", mol.SeuilOlfactif < 0.001 ? $"{mol.SeuilOlfactif:0.##E+0}" : $"{mol.SeuilOlfactif:G3}", "#10B981");
        // An index of 0 shows as "N/A". A positive index is prefixed with "#", for example 181
        // becomes "#181".
        AddCell(3, "RIFM",     mol.IndexRIFM > 0 ? $"#{mol.IndexRIFM}" : "N/A", "#8B5CF6");
        content.Add(dataGrid);

        // ── RIFM badge ──
        string rifmBg = Restricte ? "#FEF2F2" : "#F0FDF4";
        // Paired with rifmBg so that text and background switch together between the red and green
        // schemes, based on Restricte.
        string rifmFg = Restricte ? "#F43F5E"  : "#10B981";
        // The badge is left-aligned, so it shrinks to fit the status text instead of filling the
        // row.
        content.Add(new Border
        {
            BackgroundColor  = Color.FromArgb(rifmBg),
            StrokeThickness  = 0,
            StrokeShape      = new RoundRectangle { CornerRadius = new CornerRadius(6) },
            Padding          = new Thickness(8, 4),
            HorizontalOptions = LayoutOptions.Start,
            Margin           = new Thickness(0, 0, 0, 8),
            Content = new Label { Text = mol.StatutRIFM, FontSize = 10, FontAttributes = FontAttributes.Bold,
                                  TextColor = Color.FromArgb(rifmFg) },
        });

        // ── Profil noté ──
        content.Add(new Label { Text = "👃 PROFIL", FontSize = 9, FontAttributes = FontAttributes.Bold,
                                CharacterSpacing = 0.5, TextColor = Color.FromArgb("#94A3B8"),
                                Margin = new Thickness(0, 0, 0, 2) });
        // WordWrap lets long profile text run over several lines inside the card width.
        content.Add(new Label { Text = mol.NoteProfil, FontSize = 12, TextColor = Color.FromArgb("#475569"),
                                Margin = new Thickness(0, 0, 0, 8), LineBreakMode = LineBreakMode.WordWrap });

        // ── Utilisation vape ──
        content.Add(new Label { Text = "💨 VAPE", FontSize = 9, FontAttributes = FontAttributes.Bold,
                                CharacterSpacing = 0.5, TextColor = Color.FromArgb("#94A3B8"),
                                Margin = new Thickness(0, 0, 0, 2) });
        // The same RRGGBBAA trick as the family badge, with alpha 0x14 (20 of 255, about 8%). This
        // gives a fainter tint behind the vape advice.
        content.Add(new Border
        {
            BackgroundColor  = Color.FromRgba(mol.Color + "14"),
            StrokeThickness  = 0,
            StrokeShape      = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Padding          = new Thickness(10, 8),
            Margin           = new Thickness(0, 0, 0, 8),
            Content = new Label { Text = mol.UtilisationVape, FontSize = 11, TextColor = Color.FromArgb("#1E293B"), LineBreakMode = LineBreakMode.WordWrap },
        });

        // ── H&P expandable ──
        var hpTap = new TapGestureRecognizer();
        // Starts hidden, so every card is built collapsed. Its children are all created up front,
        // and the tap only changes IsVisible.
        var hpSection = new VerticalStackLayout { Spacing = 6, IsVisible = false };
        // A local variable captured by the tap handler below. Each BuildMolCard call gets its own
        // copy, so cards open and close independently. The state is lost when RefreshList rebuilds
        // the cards.
        bool hpOpen = false;

        // Toggle button
        var hpToggle = new Border
        {
            BackgroundColor  = H3XX_Critique ? Color.FromArgb("#FFF7ED") : Color.FromArgb("#F8FAFC"),
            StrokeThickness  = 0,
            StrokeShape      = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Padding          = new Thickness(10, 8),
        };

        // Label in the star column and chevron in a fixed 20-unit column, which keeps the chevron
        // at the right edge.
        var hpToggleRow = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(20)) },
        };
        // The counts come from the array lengths. Nicotine, for example, shows "(5 H · 9 P)". The
        // text turns amber when H3XX_Critique is set.
        var hpLabel = new Label
        {
            Text = $"⚠️ Mentions H&P ({mol.MentionsH.Length} H · {mol.MentionsP.Length} P)",
            FontSize = 11, FontAttributes = FontAttributes.Bold,
            TextColor = Color.FromArgb(H3XX_Critique ? "#D97706" : "#64748B"),
        };
        // The chevron starts as "›" for collapsed. The tap handler switches it between "›" and "⌄"
        // to match hpOpen.
        var hpChevron = new Label { Text = "›", FontSize = 16, TextColor = Color.FromArgb("#94A3B8"),
                                    HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
        hpToggleRow.Add(hpLabel, 0, 0);
        hpToggleRow.Add(hpChevron, 1, 0);
        hpToggle.Content = hpToggleRow;

        // H&P details
        var hpDetail = new VerticalStackLayout { Spacing = 4 };
        // The H list comes first, under a red caption, then the P list under a blue one, in the
        // order the codes are stored on the molecule.
        hpDetail.Add(new Label { Text = "MENTIONS DE DANGER (H)", FontSize = 9, FontAttributes = FontAttributes.Bold,
                                  CharacterSpacing = 0.5, TextColor = Color.FromArgb("#F43F5E"), Margin = new Thickness(0, 4, 0, 2) });
        // One pale red chip per hazard code, shown as "code — text". Duplicate codes would show up
        // as duplicate chips.
        foreach (var h in mol.MentionsH)
        {
            // Codes missing from the table still get a chip, with the generic safety data sheet
            // text.
            var hDesc = GetHStatement(h);
            hpDetail.Add(new Border
            {
                BackgroundColor  = Color.FromArgb("#FEF2F2"),
                StrokeThickness  = 0,
                StrokeShape      = new RoundRectangle { CornerRadius = new CornerRadius(6) },
                Padding          = new Thickness(8, 4),
                Content = new Label { Text = $"{h} — {hDesc}", FontSize = 10, TextColor = Color.FromArgb("#991B1B"), LineBreakMode = LineBreakMode.WordWrap },
            });
        }
        hpDetail.Add(new Label { Text = "CONSEILS DE PRUDENCE (P)", FontSize = 9, FontAttributes = FontAttributes.Bold,
                                  CharacterSpacing = 0.5, TextColor = Color.FromArgb("#3B82F6"), Margin = new Thickness(0, 4, 0, 2) });
        // One pale blue chip per precautionary code. Combined codes such as "P301+P312" are looked
        // up as a single string.
        foreach (var p in mol.MentionsP)
        {
            // An exact-string lookup. A code that is not in the table, including a standalone one
            // like "P312", gets the default text.
            var pDesc = GetPStatement(p);
            hpDetail.Add(new Border
            {
                BackgroundColor  = Color.FromArgb("#EFF6FF"),
                StrokeThickness  = 0,
                StrokeShape      = new RoundRectangle { CornerRadius = new CornerRadius(6) },
                Padding          = new Thickness(8, 4),
                Content = new Label { Text = $"{p} — {pDesc}", FontSize = 10, TextColor = Color.FromArgb("#1E40AF"), LineBreakMode = LineBreakMode.WordWrap },
            });
        }
        // The details are wrapped in hpSection so that a single IsVisible flag shows or hides the
        // whole block.
        hpSection.Add(hpDetail);

        // Each tap flips the card's own hpOpen and then sets both the visibility and the chevron
        // from it, so the two always match.
        hpTap.Tapped += (_, _) => { hpOpen = !hpOpen; hpSection.IsVisible = hpOpen; hpChevron.Text = hpOpen ? "⌄" : "›"; };
        hpToggle.GestureRecognizers.Add(hpTap);
        // The toggle is added before the section, so the details open just below the button, at
        // the bottom of the card.
        content.Add(hpToggle);
        content.Add(hpSection);

        // The content goes into column 1, next to the stripe in column 0.
        outer.Add(content, 1, 0);
        card.Content = outer;
        return card;
    }

    /// <summary>
    /// Maps a GHS hazard code to its French wording by exact, case-sensitive string match. Any code
    /// not listed, including a misspelt one, returns the generic "see the safety data sheet" text,
    /// so the card always has something to show.
    /// </summary>
    static string GetHStatement(string code) => code switch
    {
        "H225"   => "Liquide et vapeurs très facilement inflammables",
        "H226"   => "Liquide et vapeurs inflammables",
        "H300"   => "Mortel en cas d'ingestion",
        "H301"   => "Toxique en cas d'ingestion",
        "H302"   => "Nocif en cas d'ingestion",
        "H304"   => "Peut être mortel en cas d'ingestion et de pénétration dans les voies respiratoires",
        "H310"   => "Mortel par contact cutané",
        "H311"   => "Toxique par contact cutané",
        "H312"   => "Nocif par contact cutané",
        "H315"   => "Provoque une irritation cutanée",
        "H317"   => "Peut provoquer une allergie cutanée",
        "H319"   => "Provoque une sévère irritation des yeux",
        "H330"   => "Mortel par inhalation",
        "H331"   => "Toxique par inhalation",
        "H332"   => "Nocif par inhalation",
        "H335"   => "Peut irriter les voies respiratoires",
        "H336"   => "Peut provoquer somnolence ou vertiges",
        "H400"   => "Très toxique pour les organismes aquatiques",
        "H410"   => "Très toxique pour les organismes aquatiques, entraîne des effets néfastes à long terme",
        "H411"   => "Toxique pour les organismes aquatiques, entraîne des effets néfastes à long terme",
        "EUH066" => "L'exposition répétée peut provoquer dessèchement ou gerçures de la peau",
        _        => "Voir fiche de données de sécurité",
    };

    /// <summary>
    /// Maps precautionary codes to French wording. Combined statements are their own keys, so
    /// "P305+P351+P338" matches as a whole and is never split into parts. Unmatched codes return
    /// the generic safety data sheet text.
    /// </summary>
    static string GetPStatement(string code) => code switch
    {
        "P210"         => "Tenir à l'écart de la chaleur, des étincelles, des flammes nues",
        "P260"         => "Ne pas respirer les vapeurs/aérosols",
        "P261"         => "Éviter de respirer les vapeurs",
        "P262"         => "Éviter tout contact avec les yeux, la peau ou les vêtements",
        "P264"         => "Se laver soigneusement les mains après manipulation",
        "P270"         => "Ne pas manger, boire ou fumer en manipulant le produit",
        "P271"         => "Utiliser seulement en plein air ou dans un endroit bien ventilé",
        "P272"         => "Les vêtements de travail contaminés ne devraient pas sortir du lieu de travail",
        "P273"         => "Éviter le rejet dans l'environnement",
        "P280"         => "Porter des gants de protection/des vêtements de protection/un équipement de protection des yeux",
        "P284"         => "En cas de ventilation insuffisante, porter un équipement respiratoire",
        "P301+P312"    => "EN CAS D'INGESTION: appeler un CENTRE ANTIPOISON si vous ne vous sentez pas bien",
        "P301+P330+P331" => "EN CAS D'INGESTION: rincer la bouche. NE PAS faire vomir",
        "P302+P352"    => "EN CAS DE CONTACT AVEC LA PEAU: laver abondamment à l'eau",
        "P304+P340"    => "EN CAS D'INHALATION: transporter la personne à l'extérieur",
        "P305+P351+P338" => "EN CAS DE CONTACT AVEC LES YEUX: rincer avec précaution à l'eau, retirer les lentilles",
        "P333+P313"    => "En cas d'irritation ou d'éruption cutanée: consulter un médecin",
        "P337+P313"    => "Si l'irritation des yeux persiste: consulter un médecin",
        "P403+P235"    => "Stocker dans un endroit bien ventilé. Tenir au frais",
        _              => "Voir fiche de données de sécurité (FDS)",
    };

    /// <summary>
    /// Immutable data for one molecule, built by position and named arguments in AllMolecules.
    /// Color drives the stripe, the family badge and the vape tint, and must be a 6-digit "#RRGGBB"
    /// string. Famille is what the chip filter compares against. IndexRIFM 0 displays as "N/A".
    /// SeuilOlfactif is a raw number whose unit is given in UniteOlfactif. The H and P arrays are
    /// shown in their stored order.
    /// </summary>
    record Molecule(
        string Nom, string NomIUPAC, string CAS, string Famille, string FamilleColor,
        double PointEbullition, double SeuilOlfactif, string UniteOlfactif,
        int IndexRIFM, string StatutRIFM,
        string[] MentionsH, string[] MentionsP,
        string NoteProfil, string UtilisationVape, string Color);
}
