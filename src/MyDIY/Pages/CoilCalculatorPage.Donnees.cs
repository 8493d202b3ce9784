/*
 * Holds the page's static lookup data: resistivity per wire material, a surface factor and a
 * description per coil build, and the accent colors used when highlighting choices and results.
 * The calculation code reads these tables with the same string keys that the material and
 * coil-type handlers store, and falls back to a default when a key is absent.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Shapes;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;

namespace MyDIY;

public partial class CoilCalculatorPage : ContentPage
{
    /// <summary>
    /// Resistivity in Ω·m, keyed by material name; dividing it by a wire's cross-section in m²
    /// gives Ω per metre.
    /// </summary>
    private static readonly Dictionary<string, double> Resistivity = new()
    {
        { "Kanthal A1", 1.45e-6 }, { "Ni80", 1.10e-6 }, { "SS316L", 0.75e-6 },
        { "Nichrome", 1.10e-6 }, { "Titanium", 0.42e-6 }
    };

    /// <summary>
    /// Applied only to the computed lateral surface, never to resistance; keys must match the
    /// coil-type names the handlers store.
    /// </summary>
    private static readonly Dictionary<string, double> ExotiqueMultiplier = new()
    {
        { "Standard", 1.0 }, { "Clapton", 2.2 }, { "Tiger", 1.8 },
        { "Fused Clapton", 3.5 }, { "Alien", 4.0 }
    };

    private static readonly Dictionary<string, string> ExotiqueInfo = new()
    {
        { "Standard", "" },
        { "Clapton", "Fil intérieur enroulé d'un fil plus fin. +120% de surface. Excellent pour la saveur. Temps de chauffe légèrement plus long." },
        { "Tiger", "Fil plat torsadé. +80% de surface. Très bonne production de vapeur. Chauffe rapide." },
        { "Fused Clapton", "2 âmes + enroulement externe. +250% de surface. Maximum de saveur et vapeur. Nécessite plus de watts." },
        { "Alien", "Construction complexe à 3 brins. +300% de surface. Pour les cloud chasers. Nécessite une grosse box." }
    };

    /// <summary>
    /// Accent colors shared by the selection highlighting, the safety bar and the resistance
    /// coloring.
    /// </summary>
    private static readonly Color AccentCoil = Color.FromArgb("#0EA5E9");
    private static readonly Color AccentGreen = Color.FromArgb("#10B981");
    private static readonly Color AccentRed = Color.FromArgb("#F43F5E");
    private static readonly Color AccentWarm = Color.FromArgb("#F59E0B");
}
