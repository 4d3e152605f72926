/*
 * Shows one level target as an icon with a remaining-count label that becomes a "fulfilled" mark
 * once the target is met. TargetUI creates one per target and calls SetTarget, then later
 * UpdateRemainNum or RefreshRemainView as items are collected. Each update ends with a short scale
 * bounce. When the game reaches GameComplete, Update marks the item fulfilled after 0.5 s,
 * whatever the counts are.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace ZalvoRo
{
	public class TargetItemUI : MonoBehaviour
	{
		#region 变量

		//目标元素图片
		public Image m_TargetImage;
		//目标数量
		public Text m_TargetRemainNum;
		//完成目标图片
		public GameObject m_Fulfill;

		//总需要的数量
		private int mTargetTotalNum = 0;
		//已经收集的元素个数
		private int mCollectNum;

		/// <summary>
		/// Ensures the GameComplete coroutine starts only once per item.
		/// </summary>
		private bool exceptionChange = false;

		#endregion

		#region 初始化

		/// <summary>
		/// A negative count hides the number and shows only the icon; zero or more is shown as is.
		/// </summary>
		public void SetTarget (Sprite targetSprite, int targetCount)
		{
			mTargetTotalNum = targetCount;
			m_TargetImage.sprite = targetSprite;

			m_Fulfill.SetActive (false);
			if (targetCount >= 0) {
				m_TargetRemainNum.gameObject.SetActive (true);
				m_TargetRemainNum.text = string.Format ("{0}", mTargetTotalNum);
			} else {
				m_TargetRemainNum.gameObject.SetActive (false);
			}
		}

		#endregion

		/// <summary>
		/// Shows total minus collected; e.g. with total 20 and collected 5, the label reads "15". A
		/// count of zero or less shows the full total. A negative total skips the update, including
		/// the bounce.
		/// </summary>
		public void UpdateRemainNum (int collectNum, int totalNum)
		{
			Debug.Log ("UpdateRemainNum totalNum:" + totalNum);
			mTargetTotalNum = totalNum;
			if (mTargetTotalNum >= 0) {
				//完成目标
				if (collectNum >= mTargetTotalNum) {
					m_Fulfill.SetActive (true);
					m_TargetRemainNum.gameObject.SetActive (false);
				} else {
					m_Fulfill.SetActive (false);
					m_TargetRemainNum.gameObject.SetActive (true);
					try {
						if (collectNum <= 0 && totalNum > 0) {
							m_TargetRemainNum.text = totalNum.ToString ();
						} else {
							m_TargetRemainNum.text = string.Format ("{0}", mTargetTotalNum - collectNum);
						}
					} catch (Exception e) {
						Debug.Log (e.ToString ());
						m_TargetRemainNum.text = string.Format ("{0}", mTargetTotalNum - collectNum);
					}
				}
				// Scales to 1.3 over 0.2 s, then snaps back to 1 instead of tweening down.
				transform.DOScale (1.3f, 0.2f).OnComplete (() => {
					transform.localScale = new Vector3 (1, 1, 1);
				});
			}
		}

		/// <summary>
		/// Returns early when collectNum equals the last stored value; it starts at 0, so a first
		/// call with 0 does nothing. Below the total, a collected count of zero or less changes
		/// nothing and skips the bounce.
		/// </summary>
		public void RefreshRemainView(int collectNum, int totalNum) {
			if (mCollectNum == collectNum) {
				return;
			}
			mCollectNum = collectNum;
			mTargetTotalNum = totalNum;
			if (mTargetTotalNum >= 0) {
				//完成目标
				if (collectNum >= mTargetTotalNum) {
					m_Fulfill.SetActive (true);
					m_TargetRemainNum.gameObject.SetActive (false);
				} else {
					if (collectNum <= 0) {
						return;
					}
					m_Fulfill.SetActive (false);
					m_TargetRemainNum.gameObject.SetActive (true);
					try {
						m_TargetRemainNum.text = (totalNum - collectNum).ToString();
					} catch (Exception e) {
						Debug.Log (e.ToString ());
						m_TargetRemainNum.text = string.Format ("{0}", mTargetTotalNum - collectNum);
					}
				}
				transform.DOScale (1.3f, 0.2f).OnComplete (() => {
					transform.localScale = new Vector3 (1, 1, 1);
				});
			}
		}

		/// <summary>
		/// Polls the game state each frame and starts the fulfil coroutine the first time it sees
		/// GameComplete.
		/// </summary>
		private void Update ()
		{
			if (GameController.Instance != null && GameController.Instance.GetGameState () == GameState.GameComplete) {
				if (!exceptionChange) {
					StartCoroutine (ExceptionChange ());
					exceptionChange = true;
				}
			}
		}

		private System.Collections.IEnumerator ExceptionChange ()
		{
			yield return new WaitForSeconds (0.5f);
			m_Fulfill.SetActive (true);
			m_TargetRemainNum.gameObject.SetActive (false);
		}
	}
}
