/// <summary>
/// Build flags. A build that is not a release shows the saved screenshot's full path.
/// </summary>
public static class GameVersion
{
    public const bool RELEASE = false;
}
