using System;
using System.Collections.Generic;

namespace ZalvoRo
{
    /// <summary>
    /// One entry of LevelConfig.m_LevelList: the level's config, its saved progress (read from
    /// GameInfoManager) and its board (Resources/Level/levelId, loaded on first use).
    /// </summary>
    [Serializable]
    public class LevelInfo
    {
        public int levelId;
        public int chapterId;
        // Coins in the level's chest, given when isGrantGold is set.
        public int goldNum;
        public bool isGrantGold;
        // A win of this level may open the rate dialog.
        public bool needRateGuide;

        [NonSerialized]
        private LevelGameInfo mGameInfo;

        /// <summary>
        /// Best stars saved for this level.
        /// </summary>
        public int star
        {
            get { return GameInfoManager.CreateInstance().GetLevelStars(levelId); }
        }

        /// <summary>
        /// Highest score saved for this level.
        /// </summary>
        public int score
        {
            get { return GameInfoManager.CreateInstance().GetLevelHighestScore(levelId); }
        }

        public LevelStatus levelStatus
        {
            get { return GameInfoManager.CreateInstance().GetLevelStatus(levelId); }
        }

        /// <summary>
        /// The level's board, read once by LevelManager and kept for later reads.
        /// </summary>
        public LevelGameInfo gameInfo
        {
            get
            {
                if (mGameInfo == null)
                {
                    mGameInfo = LevelManager.Instance.GetLevelInfo(levelId);
                }
                return mGameInfo;
            }
        }

        /// <summary>
        /// Draws up to count different gift box ids from GiftBoxConfig at random; empty when no
        /// config is loaded.
        /// </summary>
        public List<int> GetRandomGiftBoxList(int count)
        {
            List<int> result = new List<int>();
            GiftBoxConfig config = GiftBoxConfig.Instance;
            if (config == null || config.m_GiftBoxList == null)
            {
                return result;
            }
            List<int> pool = new List<int>();
            foreach (GiftBoxConfig.GiftBoxInfo info in config.m_GiftBoxList)
            {
                if (!pool.Contains(info.giftBoxId))
                {
                    pool.Add(info.giftBoxId);
                }
            }
            while (result.Count < count && pool.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, pool.Count);
                result.Add(pool[index]);
                pool.RemoveAt(index);
            }
            return result;
        }

        /// <summary>
        /// A lost attempt: only the score is kept, if it beats the saved one.
        /// </summary>
        public void SaveResult(int score)
        {
            GameInfoManager.CreateInstance().SetLevelHighestScore(levelId, score);
        }

        /// <summary>
        /// A finished attempt: score and stars are kept when they beat the saved ones; isPassed
        /// raises the highest passed level to this one; moveHeadIcon also moves the map's avatar
        /// mark past it (the win dialog passes false: the map moves it after its animation).
        /// </summary>
        public void SaveResult(int score, int star, bool isPassed, bool moveHeadIcon)
        {
            GameInfoManager manager = GameInfoManager.CreateInstance();
            manager.SetLevelHighestScore(levelId, score);
            manager.SetLevelStars(levelId, star);
            if (isPassed)
            {
                manager.highestPassedLevel = levelId;
            }
            if (moveHeadIcon)
            {
                manager.headIconMoveLevel = levelId + 1;
            }
        }
    }
}
