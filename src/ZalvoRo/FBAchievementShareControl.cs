// The achievement share control: decides when a won level earns an
// achievement share, opens the share dialog and shares it to Facebook (Facebook.Unity).
using System;
using Facebook.Unity;
using UnityEngine;

namespace ZalvoRo
{
    /// <summary>
    /// GameController sets the achievement of a level being won (a boss beaten, or many moves
    /// left); the end-of-level dialog then reports the play, and a win with an achievement opens
    /// AchievementShareUI. Each level offers its share on its first win only.
    /// </summary>
    public class FBAchievementShareControl : MonoBehaviour
    {
        public enum AchievementShareType
        {
            None,
            Roar_Defeat,
            Moves_5,
            Moves_10,
            Moves_15,
        }

        public static FBAchievementShareControl _instance;

        private AchievementShareType mShareType = AchievementShareType.None;

        void Awake()
        {
            _instance = this;
        }

        public void InitAchievementShareType()
        {
            mShareType = AchievementShareType.None;
        }

        public void SetAchievementShareType(AchievementShareType type)
        {
            mShareType = type;
        }

        /// <summary>
        /// The move achievement a win with this many moves left earns: 15, 10 or 5 and more.
        /// </summary>
        public void SetAchievementShareType(int remainingMoves)
        {
            if (remainingMoves >= 15)
            {
                mShareType = AchievementShareType.Moves_15;
            }
            else if (remainingMoves >= 10)
            {
                mShareType = AchievementShareType.Moves_10;
            }
            else if (remainingMoves >= 5)
            {
                mShareType = AchievementShareType.Moves_5;
            }
            else
            {
                mShareType = AchievementShareType.None;
            }
        }

        /// <summary>
        /// True once the current level has been won: its share was due then, and not again.
        /// </summary>
        public bool IsLevelShowDone()
        {
            return ArchiveManager.GetBoolean(DoneKey(), false);
        }

        /// <summary>
        /// A play of the current level ended. A win marks the level done and opens the share
        /// dialog when it earned an achievement; a loss drops any achievement set.
        /// </summary>
        public void AddPlayLevelTime(bool success)
        {
            if (!success)
            {
                InitAchievementShareType();
                return;
            }
            ArchiveManager.SetBoolean(DoneKey(), true);
            if (mShareType != AchievementShareType.None)
            {
                Sprite sprite = Resources.Load<Sprite>("Textures/Achievement/" + mShareType);
                CommonTipUI.Instance.ShowAchievementShareUI(sprite, GetTerm(mShareType));
            }
        }

        /// <summary>
        /// Shares the game's store link with the achievement's text, then clears the achievement.
        /// </summary>
        public void AchievementShare()
        {
            string description = LanguageUtils.Get(GetTerm(mShareType));
            InitAchievementShareType();
            FBManager.Instance.Init(() =>
            {
                FB.ShareLink(new Uri(CommonDefine.FruitGoGpURl + CommonDefine.FBShareReffer), LanguageUtils.Get(LanguageUtils.App_Name), description, null, result =>
                {
                    Debug.Log("FBAchievementShareControl share cancelled = " + result.Cancelled + " error = " + result.Error);
                });
            });
        }

        // The dialog text term of each achievement.
        private static string GetTerm(AchievementShareType type)
        {
            switch (type)
            {
                case AchievementShareType.Roar_Defeat:
                    return "Little_Roar_defeated";
                case AchievementShareType.Moves_15:
                    return "Achievement_Moves_15";
                case AchievementShareType.Moves_10:
                    return "Achievement_Moves_10";
                default:
                    return "Achievement_Moves_5";
            }
        }

        private static string DoneKey()
        {
            int levelId = GameController.Instance != null ? GameController.Instance.levelInfo.levelId : CommonDefine.DEFAULT_LEVEL;
            return "fb_share_level_done_" + levelId;
        }
    }
}
