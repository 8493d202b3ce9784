using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace MyDIY;

// Empreinte de l'appareil, envoyée avec la clé de licence
public class HardwareSecurityService
{
    public static HardwareSecurityService Instance { get; } = new();

    public string HardwareID { get; } = Fingerprint();

    private static string Fingerprint()
    {
        var device = $"{Environment.MachineName}|{Environment.UserName}|{Environment.ProcessorCount}|{RuntimeInformation.OSArchitecture}";
        var hex = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(device)));
        return string.Join("-", Enumerable.Range(0, 4).Select(i => hex.Substring(i * 4, 4)));
    }
}
