/*
 * Shows the given piece's sprite on the chess child, plays the hammer clip, and destroys the
 * object once the child Animation stops playing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo
{
	// 锤子棋子的动效
	public class HammerChess : MonoBehaviour
	{
		public GameObject chess;				// 棋子
		private const string ShowHammerChessLeftAnim = "ShowHammerChessLeftAnim";  // 锤子动效

		/// <summary>
		/// Keeps Update from destroying the object before LaunchHammerChessAnim has started the
		/// clip.
		/// </summary>
		private bool _hasPlayedAnim;  // 动效是否正在播放



		/// <summary>
		/// 启动动效;
		/// </summary>
		/// <param name="chessObject">Chess object.</param>
		public void LaunchHammerChessAnim(Chess chessObject)
		{
			chess.GetComponent<Image>().sprite = GameResourceConfig.Instance.GetChessRenderSprite(chessObject.chessType, chessObject.chessEffect, chessObject.chessColor);
			GetComponentInChildren<Animation>().Play(ShowHammerChessLeftAnim);
			_hasPlayedAnim = true;
		}


		void Update()
		{
			if (!GetComponentInChildren<Animation>().isPlaying &&  _hasPlayedAnim) 
			{
				Destroy(gameObject);
			}
		}

	}
}
