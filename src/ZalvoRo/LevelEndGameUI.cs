/*
 * Game-over dialog whose title term is chosen by GameOverType. The end button and the back key
 * both wait 0.5 s, dismiss the dialog, and ask GameController to show the level-failed tip.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace ZalvoRo
{
	public class LevelEndGameUI : BaseTipUI
	{

		public Button m_EndGameButton;

		public Text m_titleText;
		I2.Loc.Localize titleLoc;

		LevelInfo mLevelInfo;
		bool mStarted;

		void Awake()
		{
			titleLoc = m_titleText.GetComponent<I2.Loc.Localize>();
		}

		// Use this for initialization
		void Start ()
		{
			if (!mStarted) {
				m_EndGameButton.onClick.AddListener (OnEndGameButtonClick);
				mStarted = true;
			}

			OnBackClick = close;
			SoundControl.Instance.PlayOutOfMoves ();
		}
		
		void OnEndGameButtonClick ()
		{
			SoundControl.Instance.PlayGiveUp ();

			StartCoroutine(OnEndGameButtonClickWithInterval());
		}

		void close()
		{
			// The back key takes the button's path but without the give-up sound.
			StartCoroutine(OnEndGameButtonClickWithInterval());
		}

		IEnumerator OnEndGameButtonClickWithInterval() {
			yield return new WaitForSeconds(0.5f);
			DialogUIManager.Instance.DismissUI (this);
			GameController.Instance.ShowLevelFailedTip ();
		}
		
		public void Show (GameOverType gameOverType)
		{
			// Show can run before Awake while the object is inactive, so the Localize component is
			// fetched here if needed.
			if(titleLoc == null)
			{
				titleLoc = m_titleText.GetComponent<I2.Loc.Localize>();
			}

			// Any type not listed keeps the previous title term.
			if (gameOverType == GameOverType.NoMoreMatches) {
				titleLoc.Term = "NomatchesEND";
			} else if (gameOverType == GameOverType.OutOfMoves) {
				titleLoc.Term = "Out of moves";
			} else if (gameOverType == GameOverType.OutOftime) {
				titleLoc.Term = "Out of time";
			} else if (gameOverType == GameOverType.EndGame) {
				titleLoc.Term = "Game over";
			}

			DialogUIManager.Instance.ShowDialogUI (this, DialogUIManager.ShowType.Append);
		}
	}
}
