/*
 * Offers a rewarded video after a level fails. A successful view appends one or two random props
 * to GameData.rewardPropsList, shows them with a gift-box animation, then hides the dialog and
 * runs the callback stored by SetUIStatus. The close button and the back key skip the reward and
 * go straight to the same hide path. Ad results arrive through static AdManager events, which are
 * subscribed on each click and removed by whichever result handler runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace ZalvoRo
{
	/// <summary>
	/// 失败后弹出的广告弹窗
	/// </summary>
	public class FailWatchVideoUI : BaseTipUI {
		public Transform dialogContent;
		public Button closeBtn;
		public Button claimBtn;
		public Transform aniContent;
		public Transform giftBox;
		public Transform giftFlyAni;
		public Transform propList;

		public Sprite[] giftList;

		/// <summary>
		/// Cleared right after it is invoked in PlayAniOverAndDestory, so each SetUIStatus call
		/// fires at most once.
		/// </summary>
		private VoidDelegate callBack;	// 动画播放完毕后的回调

		void Start() {
			// The back key takes the close-button path, which hides the dialog and fires the
			// callback without granting any props.
			OnBackClick = OnClickCloseBtn;
			closeBtn.onClick.AddListener(OnClickCloseBtn);
			claimBtn.onClick.AddListener(OnClickWatchVideo);
		}

		/// <summary>
		/// 获取动画播放完的回调
		/// </summary>
		/// <param name="callBack">回调</param>
		public void SetUIStatus(VoidDelegate callBack) {
			// Replaces any earlier callback. It is read and cleared only when the dialog closes.
			this.callBack = callBack;
		}

		public override void Show() {
			base.Show();

			// Sends the "offer shown" stage; the click and reward stages send other actions in the
			// same category.
			GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_FILLED_STARTINGBOOSTER);
		}

		#region UI回调方法
		void OnClickCloseBtn() {
			SoundControl.Instance.PlayButtonClick();
			StartCoroutine(PlayAniOverAndDestory());
		}

		void OnClickWatchVideo() {
			SoundControl.Instance.PlayButtonClick();

			// The handlers are static events, so they outlive this dialog until VideoReward or
			// VideoRewardFailed removes them.
			AdManager.rewardVideoFinishedHandler += VideoReward;
			AdManager.rewardVideoFailedHandler += VideoRewardFailed;

			GameInfoManager.CreateInstance().IsClickFailWatchVideo = true;

			// The delegate given to ShowVideo only sends click analytics; the reward itself comes
			// through VideoReward.
			QMonoSingleton<AdManager>.Instance().ShowVideo(delegate (string tag) {
				GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_CLICK_STARTINGBOOSTER);
			});
		}

		void VideoReward(string tag) {
			Debug.Log ("FailWatchVideoUI: FailWatchVideo VideoRewardSuccess.");

			// The dialog is swapped for the animation layer; PlayAniOverAndDestory turns
			// dialogContent back on so the next Show starts with the dialog visible.
			CommonUtil.SetActiveSafe(dialogContent.gameObject, false);
			CommonUtil.SetActiveSafe(aniContent.gameObject, true);

			// 根据随机数生成道具数据并展示，使用道具放到奖励道具队列中
			GenerateRndomGiftAndUse();

            GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_REWARD_STARTINGBOOSTER);

			// Removing both handlers here means a later video result no longer reaches this
			// dialog.
			AdManager.rewardVideoFinishedHandler -= VideoReward;
			AdManager.rewardVideoFailedHandler -= VideoRewardFailed;
		
			// 播放动画->结束动画退出弹出并继续游戏
			StartCoroutine(PlayGiftBoxFlyInAni());
		}

		/// <summary>
		/// On failure nothing is granted and the dialog stays open, so the player can try again or
		/// close.
		/// </summary>
		void VideoRewardFailed(string tag) {
			Debug.Log ("FailWatchVideoUI: FailWatchVideo VideoRewardFailed.");

			AdManager.rewardVideoFinishedHandler -= VideoReward;
			AdManager.rewardVideoFailedHandler -= VideoRewardFailed;
		}
		#endregion

		#region Private Method
		/// <summary>
		/// 根据随机数生成道具数据并展示，使用道具放到奖励道具队列中
		/// </summary>
		void GenerateRndomGiftAndUse() {

			// RangeNum: 1、+5步  2、+3步  3、4消+TL消  4、5消  5、5消+4消  6、5消+TL消
			// fourElim: true、横消 false:竖消
			int RangeNum = Random.Range(1, 7);
			// The int overload of Random.Range excludes the maximum, so RangeNum is 1 to 6.
			// fourElim is rolled only for outcomes 3 and 5, the two that include a line prop, with
			// 0 or 1 equally likely.
			bool fourElim = false;
			if(RangeNum == 3 || RangeNum == 5)
			{
				int ranNum = Random.Range(0, 2);
				if(ranNum == 1)
					fourElim = true;
			}
			// The list is created lazily and appended to, never replaced here, so rewards pile up
			// until something clears it, as LevelFailedUI does before a replay.
			if (GameData.Instance.rewardPropsList == null) {
				GameData.Instance.rewardPropsList = new List<PropsInfo>();
			}

			// Example: RangeNum 5 with fourElim true adds ElimAnyColor then VElim; RangeNum 4 adds
			// ElimAnyColor alone. The default case cannot be reached with the range above.
			switch(RangeNum)
			{
				case 1:
					GameData.Instance.rewardPropsList.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.AddMoves));
					break;
				case 2:
					GameData.Instance.rewardPropsList.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.Add3Moves));
					break;
				case 3:
					GameData.Instance.rewardPropsList.Add(PropsConfig.Instance.GetPropsInfo(fourElim ? PropsEffectType.VElim : PropsEffectType.HElim));
					GameData.Instance.rewardPropsList.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT));
					break;
				case 4:
					GameData.Instance.rewardPropsList.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor));
					break;
				case 5:
					GameData.Instance.rewardPropsList.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor));
					GameData.Instance.rewardPropsList.Add(PropsConfig.Instance.GetPropsInfo(fourElim ? PropsEffectType.VElim : PropsEffectType.HElim));
					break;
				case 6:
					GameData.Instance.rewardPropsList.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor));
					GameData.Instance.rewardPropsList.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT));
					break;
				default:
					break;
			}

			Debug.Log ("FailWatchVideoUI: RangeNum = " + RangeNum + ", fourElim = " 
				+ fourElim + "\n（RangeNum: 1、+5步  2、+3步  3、4消+TL消  4、5消  5、5消+4消  6、5消+TL消） " +
				"\nfourElim: true、横消 false:竖消");

			// Receives the same RangeNum and fourElim, so the icons shown match the props just
			// granted.
			SetPropImage(RangeNum, fourElim);
		}

		/// <summary>
		/// 设置道具的显示状态
		/// </summary>
		/// <param name="ranNum">随机数值</param>
		/// <param name="fourElim">是否是横消 false:竖消</param>
		void SetPropImage(int ranNum, bool fourElim) {
			// Expects propList to have children named Shine, Prop and Star, each with at least
			// three children.
			List<Transform> shineChildList = propList.Find("Shine").GetChildCollection();
			List<Transform> propsChildList = propList.Find("Prop").GetChildCollection();
			List<Transform> starChildList = propList.Find("Star").GetChildCollection();

			propList.Find("Shine").GetChildCollection();

			// Each slot groups the shine, icon and star at the same index; element 1 of a group is
			// the icon whose sprite is set below.
			List<Transform> prop1 = new List<Transform> { shineChildList [0], propsChildList [0], starChildList [0] };
			List<Transform> prop2 = new List<Transform> { shineChildList [1], propsChildList [1], starChildList [1] };
			List<Transform> prop3 = new List<Transform> { shineChildList [2], propsChildList [2], starChildList [2] };

			// One-prop outcomes (1, 2, 4) use slot 1 alone; two-prop outcomes hide slot 1 and fill
			// slots 2 and 3.
			if (ranNum == 1 || ranNum == 2 || ranNum == 4) {
				ToDisplayProp(prop1, true);
				ToDisplayProp(prop2, false);
				ToDisplayProp(prop3, false);

				if (ranNum == 1) {
					// giftList indices mirror the switch in GenerateRndomGiftAndUse: 0 AddMoves, 1
					// Add3Moves, 2 or 3 the line prop chosen by fourElim, 4 TNT, 5 ElimAnyColor.
					// At least six sprites are therefore required.
					prop1[1].GetComponent<Image>().sprite = giftList [0];
				} else if (ranNum == 2) {
					prop1[1].GetComponent<Image>().sprite = giftList [1];
				} else if (ranNum == 4) {
					prop1[1].GetComponent<Image>().sprite = giftList [5];
				}

			} else {
				ToDisplayProp(prop1, false);
				ToDisplayProp(prop2, true);
				ToDisplayProp(prop3, true);

				if (ranNum == 3) {
					prop2[1].GetComponent<Image>().sprite = fourElim ? giftList [2] : giftList [3];
					prop3[1].GetComponent<Image>().sprite = giftList [4];

				} else if (ranNum == 5) {
					prop2[1].GetComponent<Image>().sprite = giftList [5];
					prop3[1].GetComponent<Image>().sprite = fourElim ? giftList [2] : giftList [3];

				} else if (ranNum == 6) {
					prop2[1].GetComponent<Image>().sprite = giftList [5];
					prop3[1].GetComponent<Image>().sprite = giftList [4];
				}
			}
		}

		void ToDisplayProp(List<Transform> prop, bool isDisplay) {
			foreach (var item in prop) {
				CommonUtil.SetActiveSafe(item.gameObject, isDisplay);
			}
		}

		/// <summary>
		/// Shows the closed box for 1 s, swaps it for the fly animation with a sound, waits another
		/// 1 s, then closes, about 2 s in all.
		/// </summary>
		IEnumerator PlayGiftBoxFlyInAni() {

			CommonUtil.SetActiveSafe(aniContent.gameObject, true);

			yield return new WaitForSeconds(1.0f);

			CommonUtil.SetActiveSafe(giftBox.gameObject, false);
			CommonUtil.SetActiveSafe(giftFlyAni.gameObject, true);
			SoundControl.Instance.PlayJewelOpen();
			yield return new WaitForSeconds(1.0f);

			// Hands off to the same close path the close button uses.
			StartCoroutine(PlayAniOverAndDestory());
		}

		IEnumerator PlayAniOverAndDestory() {
			// Puts the animation objects back in their starting state (box shown, fly effect
			// hidden) so a reopened dialog replays from the start.
			CommonUtil.SetActiveSafe(aniContent.gameObject, false);
			CommonUtil.SetActiveSafe(giftBox.gameObject, true);
			CommonUtil.SetActiveSafe(giftFlyAni.gameObject, false);
			// Needs a child named tipCanvasAnimObject whose Animation has a HideTipCanvasAnim
			// clip. The dialog is dismissed only after CommonDefine.hideTipCanvasAnimWaitSec.
			transform.Find("tipCanvasAnimObject").GetComponent<Animation>().Play("HideTipCanvasAnim");
			yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
			DialogUIManager.Instance.DismissUI(this);

			// 恢复显示隐藏的内容
			CommonUtil.SetActiveSafe(dialogContent.gameObject, true);

			// Clearing the callback after invoking it keeps a later close without a fresh
			// SetUIStatus from firing it again.
			if (callBack != null) {
				callBack.Invoke();
				callBack = null;
			}
		}
		#endregion
	}
}
