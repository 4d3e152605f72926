using ZalvoRo;

/// <summary>
/// The level's subject for activity observers (ActUpdateLevelStation.UpdateDate subscribes to
/// UpdateDate); GameController calls Notify when a level ends in a way the activities count.
/// </summary>
public class ActLevel
{
    public event VoidDelegate UpdateDate;

    public void Notify()
    {
        if (UpdateDate != null)
        {
            UpdateDate();
        }
    }
}
