/*
 * Holds the static reference data for CoilProPage: wire materials with their electrical properties
 * and firing mode, gauge-to-diameter tables for SWG and AWG, coil layouts, wick materials and the
 * three tab definitions. All fields are static readonly, so one copy is shared by every page
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace MyDIY
{
    public partial class CoilProPage : ContentPage
    {
        /// <summary>
        /// Resistivity and TCR are stored as given. Mode is free text ("PWM", "TC", "PWM/TC",
        /// "PWM+TC"), and Color is a hex string.
        /// </summary>
        record MatData(string Nom, string Emoji, double Resistivity, int TCR, string Mode, string Desc, string Color);

        /// <summary>
        /// The clapton variants repeat the resistivity and TCR of their base wire, SS 316L or
        /// Kanthal, and differ only in text and emoji.
        /// </summary>
        static readonly MatData[] Materiaux =
        {
            new("Kanthal A1",  "🔴", 1.39, 55,   "PWM",     "Alliage FeCrAl. Pas de TC. Standard absolu du vaping. Très résistant à l'oxydation. Idéal pour le wattage fixe.", "#EF4444"),
            new("NiCr 80/20",  "⚪", 1.10, 100,  "PWM/TC",  "Alliage nickel-chrome. Léger TCR, peu utilisé en TC. Bonne inertie thermique.", "#94A3B8"),
            new("SS 316L",     "🔵", 0.74, 880,  "PWM+TC",  "Acier inox 316L. Polyvalent : utilisable en wattage ET en TC. TCR modéré. Saveur neutre.", "#3B82F6"),
            new("Ni200",       "🟢", 0.096,6000, "TC",     "Nickel pur 99,6%. TCR très élevé = excellente précision TC. Trop mou pour enroulage seul. Jamais en mode PWM — court-circuit.", "#10B981"),
            new("Titane Ti1",  "🟣", 0.42, 3500, "TC",     "Titane grade 1. Très bon TCR, léger, rigide. Ne jamais dépasser 370°C (oxydation TiO₂). Mode TC uniquement.", "#8B5CF6"),
            new("Clapton SS",  "🌀", 0.74, 880,  "PWM+TC",  "Fil SS316L clapton. Résistivité identique SS mais surface x3-5. Saveur et nuage décuplés.", "#3B82F6"),
            new("Fused Clapton","💎",1.39, 55,   "PWM",     "Âme Kanthal + enroulement Kanthal. Surface massive. Builder avancé. Chaleur lente mais dense.", "#F59E0B"),
        };

        // Calibres AWG/SWG disponibles
        static readonly Dictionary<int, double> SWGTable = new()
            {{22,0.711},{24,0.559},{26,0.457},{28,0.376},{30,0.315},{32,0.274},{34,0.234},{36,0.193}};
        /// <summary>
        /// The keys are only the even gauges from 22 to 36, the same keys as SWGTable. At equal
        /// gauge number the AWG diameter is always the smaller.
        /// </summary>
        static readonly Dictionary<int, double> AWGTable = new()
            {{22,0.644},{24,0.511},{26,0.405},{28,0.321},{30,0.255},{32,0.202},{34,0.160},{36,0.127}};

        static readonly string[] TypesCoil =
            { "Single", "Dual", "Triple", "Parallel", "Series" };

        static readonly string[] Meches =
            { "Coton japonais", "Cotton Bacon", "Cellucotton", "Hemp (chanvre)", "Rayon (viscose)" };

        /// <summary>
        /// Each entry is a tab label, its emoji and a hex accent colour.
        /// </summary>
        private static readonly (string, string, string)[] Tabs =
        {
            ("Matériau", "🧲", "#6366F1"),
            ("Coil", "🌀", "#8B5CF6"),
            ("Wattage", "⚡", "#F59E0B"),
        };
    }
}
