/// <summary>
/// Writing the screenshot needs no asking here, so the share goes straight ahead.
/// </summary>
public class Permission
{
    public static Permission Instance = new Permission();

    public void AskWritePermission()
    {
        SocialService.Instance.Share(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.shared_title)),
            Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.download_this_amazing_game)));
    }
}
