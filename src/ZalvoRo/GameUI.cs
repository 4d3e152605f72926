/*
 * Drives the in-level HUD: score-bar stars and the remaining-moves counter. Start reads the level
 * from GameController and its star thresholds from LevelStarConfig, places the star markers along
 * the bar, and resets them to unlit. UpdateScore and UpdateRemainMoves are then called from
 * outside as play goes on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo
{
	public class GameUI : MonoBehaviour
	{
		const float StarMinX = 60f;
		const float StarMaxX = 760f;
		const float StarY = 12f;
		public TargetUI m_TargetUI;
		public Text m_RemainMoves;
		public GameObject m_RemainMovesAnimate;
		public Image m_Star1;
		public Image m_Star2;
		public Image m_Star3;
		public Slider mSlider;
		public Sprite m_StarGetSprite;
		public Sprite m_StarNotSprite;
		public Image m_RemainTip;
		
		LevelInfo mLevelInfo;
		LevelStarInfo mLevelStarInfo;
		int mRemainMoves;
		
		void Start ()
		{
			m_TargetUI.gameObject.SetActive (false);
			mLevelInfo = GameController.Instance.levelInfo;
			mLevelStarInfo = LevelStarConfig.Instance.GetLevelStarInfo (mLevelInfo.levelId);
			m_RemainMoves.text = string.Format ("{0}", mLevelInfo.gameInfo.moves);
			ShowLevelStar ();
			GameInfoManager.CreateInstance().SetCurrentLevel(mLevelInfo.levelId, false);
		}
		
		void ShowLevelStar ()
		{
			if (mLevelStarInfo != null) {
				// 700 is StarMaxX minus StarMinX. Example: star1 1000 and star3 4000 give x = 60 +
				// 700 × 0.25 = 235. Without star info, stars 1 and 2 keep their scene positions.
				m_Star1.GetComponent<RectTransform>().anchoredPosition = new Vector2(StarMinX + 700f * mLevelStarInfo.star1 / mLevelStarInfo.star3, StarY);
				m_Star2.GetComponent<RectTransform>().anchoredPosition = new Vector3(StarMinX + 700f * mLevelStarInfo.star2 / mLevelStarInfo.star3, StarY);
			}

			m_Star3.GetComponent<RectTransform>().anchoredPosition = new Vector3(StarMaxX, StarY);

			m_Star1.sprite = m_StarNotSprite;
			m_Star2.sprite = m_StarNotSprite;
			m_Star3.sprite = m_StarNotSprite;

			// 重置进度条
			mSlider.value = 0;
		}
		
		public void UpdateScore (int score)
		{
			if (mLevelStarInfo != null) {
				if (score >= mLevelStarInfo.star1) {
					m_Star1.sprite = m_StarGetSprite;
				}
				if (score >= mLevelStarInfo.star2) {
					m_Star2.sprite = m_StarGetSprite;
				}
				if (score >= mLevelStarInfo.star3) {
					m_Star3.sprite = m_StarGetSprite;
				}
				// Bar fill is score divided by the third threshold: 2000 of 4000 gives 0.5. Higher
				// scores are clamped by the Slider to its maximum.
				mSlider.value = (float)score / mLevelStarInfo.star3;
			}
		}

		public void UpdateRemainMoves (int remainMoves)
		{
			mRemainMoves = remainMoves;

			// Negative counts are shown as 0.
			if (mRemainMoves < 0) {
				mRemainMoves = 0;
			}
			// The warning fires only when the count is exactly 5 and the state orders before
			// GameOver, so a jump from 6 to 4 gives no warning.
			if (mRemainMoves == 5 && GameController.Instance.GetGameState () < GameState.GameOver) {
				SoundControl.Instance.PlayRemainMoves ();
				PlayRemain5MovesAnim ();
			}
			
			m_RemainMoves.text = string.Format ("{0}", mRemainMoves);
		}

		// 开始播放类似于闪光的动画
		public void PlayRemain5MovesAnim () {
			m_RemainTip.gameObject.SetActive (true);
		}

		/// <summary>
		/// Only remainMoves is shown; this path neither clamps nor triggers the five-move warning.
		/// </summary>
		public void AddMoves (int remainMoves, int moves)
		{
			mRemainMoves = remainMoves;
			m_RemainMoves.text = string.Format ("{0}", mRemainMoves);
		}
	}
}
