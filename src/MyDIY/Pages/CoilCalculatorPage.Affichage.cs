/*
 * Turns a coil's resistance, wire diameter and resistivity into text and colours on the calculator
 * page's labels. Two methods split resistance with the same thresholds (above 1.0, 0.5 and 0.2),
 * so the profile label and the e-liquid advice agree. Wire diameter picks an approximate AWG
 * string, and resistivity is shown with two decimals. The methods write only to UI elements and
 * keep no state.
 */
namespace MyDIY
{
    public partial class CoilCalculatorPage : ContentPage
    {
        // ── Vape profile (RDL / DL / MTL détection) ───────
        private void UpdateVapeProfile(double resistance)
        {
            // The bounds are exclusive, so exactly 1.0 gives RDL, 0.5 gives DL and 0.2 gives
            // Cloud. These cut-offs must match UpdateEliquidReco.
            if (resistance > 1.0)
            {
                LblVapeProfile.Text = "MTL";
                LblVapeProfileDesc.Text = "Mouth To Lung";
                LblVapeProfile.TextColor = Color.FromArgb("#3B82F6");
            }
            else if (resistance > 0.5)
            {
                LblVapeProfile.Text = "RDL";
                LblVapeProfileDesc.Text = "Restricted Direct Lung";
                LblVapeProfile.TextColor = Color.FromArgb("#8B5CF6");
            }
            else if (resistance > 0.2)
            {
                LblVapeProfile.Text = "DL";
                LblVapeProfileDesc.Text = "Direct Lung";
                LblVapeProfile.TextColor = AccentWarm;
            }
            else
            {
                LblVapeProfile.Text = "Cloud";
                LblVapeProfileDesc.Text = "Cloud Chasing";
                LblVapeProfile.TextColor = AccentRed;
            }
        }

        // ── E-liquide recommendations ─────────────────────
        private void UpdateEliquidReco(double resistance, double watts)
        {
            string reco;
            Color bgColor;

            // Uses the same thresholds as UpdateVapeProfile. The watts argument is not read, so
            // the advice depends only on resistance.
            if (resistance > 1.0)
            {
                reco = "💧 MTL : Recommandé 50/50 PG/VG ou plus PG. Taux d'arômes 10-15%. Nicotine 12-20mg/ml ou sel de nic.";
                bgColor = Color.FromArgb("#EFF6FF");
            }
            else if (resistance > 0.5)
            {
                reco = "🌊 RDL : 60/40 à 70/30 VG/PG. Taux d'arômes 8-12%. Nicotine 3-6mg/ml recommandé.";
                bgColor = Color.FromArgb("#F5F3FF");
            }
            else if (resistance > 0.2)
            {
                reco = "🌪 DL : 70/30 à 80/20 VG/PG. Taux d'arômes 6-10%. Nicotine 0-3mg/ml. Production de vapeur élevée.";
                bgColor = Color.FromArgb("#FFF7ED");
            }
            else
            {
                reco = "☁ Cloud : Max VG (80-100%). Taux d'arômes 4-8%. Sans nicotine conseillé. Consommation importante.";
                bgColor = Color.FromArgb("#FFF1F2");
            }

            LblEliquidReco.Text = reco;
            EliquidRecoBorder.BackgroundColor = bgColor;
        }

        // ── AWG equivalent display ────────────────────────
        private void UpdateAwgLabel(double wireDiam)
        {
            string awgText;
            // The upper bounds are inclusive and checked in ascending order. For example, 0.30
            // passes 0.20 and 0.25 and lands on 28 AWG. Any diameter above 0.64 shows 20 AWG.
            if (wireDiam <= 0.20) awgText = "≈ 32 AWG";
            else if (wireDiam <= 0.25) awgText = "≈ 30 AWG";
            else if (wireDiam <= 0.32) awgText = "≈ 28 AWG";
            else if (wireDiam <= 0.40) awgText = "≈ 26 AWG";
            else if (wireDiam <= 0.51) awgText = "≈ 24 AWG";
            else if (wireDiam <= 0.64) awgText = "≈ 22 AWG";
            else awgText = "≈ 20 AWG";

            LblAwgEquiv.Text = awgText;
        }

        // ── Resistivity per meter display ───────────────────
        private void UpdateRhoPerMeter(double ohmsPerMeter)
        {
            // Skips the update while LblRhoPerMeter is null. F2 rounds, so 5.237 shows as 5.24.
            if (LblRhoPerMeter is not null)
                LblRhoPerMeter.Text = $"{ohmsPerMeter:F2}";
        }
    }
}
