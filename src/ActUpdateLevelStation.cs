/// <summary>
/// An activity's observer of level results: ActLevel calls UpdateDate when a level result
/// changes the activity's progress (WSLevelUpdate for the win streak).
/// </summary>
public abstract class ActUpdateLevelStation
{
    public abstract void UpdateDate();
}
