/// <summary>
/// The classic dress-up mode's manager. It shares CompareMode's item panel, notice popup and
/// SetUnlockedButtonStatus, so it adds nothing of its own. A camera holding a plain CompareMode
/// has no GameDressUp, so RewardVideoAds still takes its CompareMode branch there.
/// </summary>
public class GameDressUp : CompareMode
{
}
