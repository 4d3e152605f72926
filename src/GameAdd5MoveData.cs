public class GameAdd5MoveData
{
    /// <summary>
    /// False until the ad code reports success, so no extra moves are offered before then.
    /// </summary>
    public bool isRewardVideoRequestSuccessful;
    public static GameAdd5MoveData _instance;

    // CREATE CLASS INSTANCE
    // This function 1st checks if an instance is available, if not creates it
    public static GameAdd5MoveData Instance()
    {
        // Every caller gets this one object, so they all share one flag.
        if (_instance == null)
        {
            _instance = new GameAdd5MoveData();
        }

        return _instance;
    }

    public bool IsRewardVideoRequestSuccessFull()
    {
        return this.isRewardVideoRequestSuccessful;
    }

    public void SetRewardVideoRequestSuccessFull(bool isSuccess)
    {
        this.isRewardVideoRequestSuccessful = isSuccess;
    }
}
