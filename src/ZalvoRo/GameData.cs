/*
 * Holds cross-scene game state in a lazily created plain C# singleton and loads scenes by enum.
 * Flags, the current level and the prop lists live on one static instance that belongs to no
 * scene, so values set in one scene stay readable after a scene load.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace ZalvoRo
{
	public class GameData
	{
		static GameData mGameData;

		public LevelInfo currentLevelInfo;
		public bool isReplay = false;
		public bool isNextBtn = false;
		public bool isShowTip = false;
		public bool isHaveSpecialTip = false;
		private SenceType mGameSence;

		public bool isReplayFromExit = false;

		public List<PropsInfo> selectPropsList = new List<PropsInfo> ();

		public List<PropsInfo> rewardPropsList = new List<PropsInfo> ();

		public static GameData Instance {
			get {
				if (mGameData == null) {
					mGameData = new GameData ();
				}
				return mGameData;
			}
		}

		public SenceType GetCurrentSence ()
		{
			return mGameSence;
		}

		/// <summary>
		/// Each SenceType maps to the scene of the same name; any other value loads nothing.
		/// </summary>
		public void LoadSence (SenceType senceType)
		{
			if (senceType == SenceType.LevelMap) {
				SceneManager.LoadScene ("LevelMap");
			} else if (senceType == SenceType.Game) {
				SceneManager.LoadScene ("Game");
			} else if (senceType == SenceType.Level) {
				SceneManager.LoadScene ("Level");
			} else if (senceType == SenceType.DailySpinner) {
				SceneManager.LoadScene ("DailySpinner");
			}
		}
	}
}
