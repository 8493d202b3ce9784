namespace MyDIY;

public class LicencePrivileges
{
    public bool can_check_update { get; set; }
}

// Les droits que donne la licence activée
public class LicenceDecoderService
{
    public static LicenceDecoderService Instance { get; } = new();

    // null tant qu'aucune licence activée ne les accorde
    public LicencePrivileges Privileges { get; private set; }

    public void Decode(LicenceResult result)
    {
        Privileges = result.SecurityState == "Valid" ? result.privileges : null;
    }
}
