/*
 * Describes one piece of vaping gear (ratings, monthly cost range, upkeep level) and derives
 * display strings and colours from it for data binding. Only IsReco raises change notifications.
 * The other settable properties are plain auto-properties, so a bound view sees their new values
 * only when it reads again. The derived stars, labels and colours are recomputed on every read.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace MyDIY
{
    public class MaterielItem : INotifyPropertyChanged
    {
        public string Emoji { get; set; } = "";
        public string Nom { get; set; } = "";
        public string SousType { get; set; } = "";
        public int Saveur { get; set; }
        public int Vapeur { get; set; }
        public string Entretien { get; set; } = "";
        public double CoutMin { get; set; }
        public double CoutMax { get; set; }
        public string StyleVape { get; set; } = "";
        public string[] Priorites { get; set; } = Array.Empty<string>();
        private bool _isReco;
        public bool IsReco
        {
            get => _isReco;
            // Also raises a notification for IsRecoColor so bindings on it refresh, even though
            // that colour does not depend on the flag.
            set { _isReco = value; OnPropertyChanged(nameof(IsReco)); OnPropertyChanged(nameof(IsRecoColor)); }
        }

        // Étoiles
        public string SaveurStars => string.Concat(Enumerable.Repeat("⭐", Saveur))
                                   + string.Concat(Enumerable.Repeat("☆", 5 - Saveur));
        /// <summary>
        /// Any score other than 2 to 5, including 0 or 1, falls through to "Basique".
        /// </summary>
        public string SaveurLabel => Saveur switch { 5 => "Excellente", 4 => "Très bonne", 3 => "Bonne", 2 => "Correcte", _ => "Basique" };

        /// <summary>
        /// Vapeur must stay between 0 and 5, because Enumerable.Repeat rejects a negative count.
        /// For example, 2 gives two 💨 followed by three ○.
        /// </summary>
        public string VapeurStars => string.Concat(Enumerable.Repeat("💨", Vapeur))
                                   + string.Concat(Enumerable.Repeat("○", 5 - Vapeur));
        public string VapeurLabel => Vapeur switch { 5 => "Nuage dense", 4 => "Abondante", 3 => "Correcte", 2 => "Légère", _ => "Minime" };

        /// <summary>
        /// Both ends are rounded to whole numbers, so 12.4 and 20.6 show as "12–21 €".
        /// </summary>
        public string CoutMensuel => $"{CoutMin:F0}–{CoutMax:F0} €";
        public string EntretienLabel => Entretien;
        /// <summary>
        /// Only the exact strings "Facile" and "Moyen" get green or amber. Any other value,
        /// including empty, gets rose.
        /// </summary>
        public Color EntretienColor => Color.FromArgb(Entretien switch { "Facile" => "#10B981", "Moyen" => "#F59E0B", _ => "#F43F5E" });

        public Color IsRecoColor => Color.FromArgb("#EDE9FE");

        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? n = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(n));
    }
}
