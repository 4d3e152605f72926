/*
 * Lazily creates a single shared instance that picks the first scene to load after loading. A
 * player who has passed no level and still has lives goes straight into level 1, and everyone else
 * goes to the level map.
 */
using UnityEngine;
using ZalvoRo;
using I2.Loc;

public class SceneLoadManager
{
	public SceneLoadManager()
    {
	}

	private static SceneLoadManager mInstance;

	public static SceneLoadManager GetInstance
    {
		get
        {
			if (mInstance == null)
            {
				mInstance = new SceneLoadManager();
			}

			return mInstance;
		}
	}

	private void LoadLevelMap()
    {
		GaAnalyticsV4.SendGAData (GaAnalyticsV4.CATEGORY_Map_Show, string.Empty, string.Empty);

		GameMapData.SetIsFromLoadingScene(true);

		// The key is written only once at least one level has been passed.
		if (GameInfoManager.CreateInstance().highestPassedLevel > 0)
        {
			ZalvoRo.ArchiveManager.SetString("ISFIRSTENTER", "1");
		}

		GameData.Instance.LoadSence(SenceType.LevelMap);
	}

	private void LoadGameLevel()
    {
		GameMapData.SetIsFromLoadingScene(false);

		/// back to first level.
		LevelInfo firstLevelInfo = LevelConfig.Instance.GetLevelInfo(1);

		// Resetting the old highest level to 0 along with loading level 1 puts the map state back
		// to a fresh start.
		MapBackgroundControl.mOldHighestPassedLevel = 0;

		GameData.Instance.currentLevelInfo = firstLevelInfo;

		GameMapData.SetIsFromNextButtonClick(false);

		PlayerPrefs.SetInt ("pref_key_user_sync_from_server", 0);

		GameData.Instance.LoadSence(SenceType.Game);
	}

	public void LoadScene()
    {
		// For example, highestPassedLevel 0 with lifeAmount 3 loads level 1, but lifeAmount 0 or
		// highestPassedLevel 2 loads the map.
		if (GameInfoManager.CreateInstance().highestPassedLevel < 1 && GameInfoManager.CreateInstance().lifeAmount > 0)
        {
			LoadGameLevel();
		}
        else

        {
			LoadLevelMap();
		}
	}

}
