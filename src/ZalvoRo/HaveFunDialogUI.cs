/*
 * One dialog component is reused for all three rating steps. AddDialogAttribute stores the step
 * type and three callbacks, and Show sets the localized texts for that type and plays the show
 * animation. Button clicks play a sound and forward to the stored callback, leaving closing to the
 * callbacks through Close, CloseWithDelay or CloseAndShowNextDialog. CloseAndShowNextDialog hides,
 * waits, dismisses, rebinds and shows the same instance again, which is how the flow moves between
 * steps. The Yes and Close callbacks are static events shared by all instances, while No is per
 * instance. MenuControl.isMenuMaskShow is set true while showing and false on closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;

namespace ZalvoRo
{
	public class HaveFunDialogUI : BaseTipUI
    {
		public delegate void RateDialogYes();
		public delegate void RateDialogNo();
		public delegate void RateDialogClose();
		public static event RateDialogYes rateDialogYes;
		public event RateDialogNo rateDialogNo;
		public static event RateDialogClose rateDialogClose;

		public Button m_OKSureButton;
		public Button m_CloseButton;
		public Button m_NoThanksButton;

		public Text m_DialogTitle;
		public Text m_DialogCotentText;
		public Text m_Dialog_YesBtnText;
		public Text m_Dialog_NoNtnText;

		public Sprite[] redBtnSpriteList;

		public Image NpcImage;
		
		private bool mStarted;

		private RateManager.RateDialgType mDialogType;

		public GameObject tipCanvasAnimObject;
		
		void Awake()
		{
			m_OKSureButton.onClick.AddListener(OnOkSureButtonClick);
			m_CloseButton.onClick.AddListener(OnCloseButtonClick);
			m_NoThanksButton.onClick.AddListener (OnNoThanksButtonClick);
		}
		
		void Start()
		{
			if(!mStarted){
				mStarted = true;
			}

			// The back action runs the same path as the close button.
			OnBackClick = OnCloseButtonClick;
            MenuControl.isMenuMaskShow = true;
		}

		void OnOkSureButtonClick()
		{
			SoundControl.Instance.PlayButtonClick();
			if (rateDialogYes != null)
            {
				rateDialogYes();
			}
		}

		IEnumerator DelayOnOkSureButtonClick()
		{
			// A delayed variant of the Yes click that plays the hide animation and waits before
			// firing the callback.
			tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
			yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
			if (rateDialogYes != null)
            {
				rateDialogYes();
			}
		}

		void OnCloseButtonClick()
		{
			SoundControl.Instance.PlayButtonClick();
			rateDialogClose();
            MenuControl.isMenuMaskShow = false;
		}

		IEnumerator DelayOnCloseButtonClick()
		{
			tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
			yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
			rateDialogClose();
            MenuControl.isMenuMaskShow = false;
        }

		void OnNoThanksButtonClick()
		{
			SoundControl.Instance.PlayButtonClick();
			rateDialogNo();
		}

		IEnumerator DelayOnNoThanksButtonClick()
		{
			tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
			yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
			rateDialogNo();
		}

		/// <summary>
		/// Assignment replaces the earlier callbacks rather than adding to them. Because two of the
		/// events are static, a later call from any instance overrides the Yes and Close handlers
		/// for all.
		/// </summary>
		public void AddDialogAttribute(RateManager.RateDialgType type, RateDialogYes yes, RateDialogNo no, RateDialogClose close)
        {
			rateDialogYes = yes;
			rateDialogNo = no;
			rateDialogClose = close;
			mDialogType = type;
		}
		
		public override void Show()
		{
			base.Show();
			
			// The texts are set before the animation starts, so the dialog appears with the
			// current step's wording.
			UpdateDialogUI();
			StartCoroutine(DelayShow());

            MenuControl.isMenuMaskShow = true;
        }

		IEnumerator DelayShow()
		{
			tipCanvasAnimObject.GetComponent<Animation>().Play("ShowTipCanvasAnim");

			yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
		}

		public void Close()
		{
			// This only plays the hide animation and clears the mask. Dismissing is left to the
			// caller after the wait.
			tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");

			MenuControl.isMenuMaskShow = false;
		}

		public void CloseWithDelay()
		{
			StartCoroutine(DelayClose());

            MenuControl.isMenuMaskShow = false;
        }

		/// <summary>
		/// After the animation wait the dialog dismisses itself, so callers of CloseWithDelay need
		/// no coroutine of their own.
		/// </summary>
		IEnumerator DelayClose()
		{
			tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
			yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);

            MenuControl.isMenuMaskShow = false;
            DialogUIManager.Instance.DismissUI(this);
		}


		public void CloseAndShowNextDialog(RateManager.RateDialgType type, RateDialogYes yes, RateDialogNo no, RateDialogClose close)
        {
			StartCoroutine(DelayCloseAndShowNextDialog(type, yes, no, close));
		}

		IEnumerator DelayCloseAndShowNextDialog(RateManager.RateDialgType type, RateDialogYes yes, RateDialogNo no, RateDialogClose close)
		{
			tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
			yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);

			// Dismissing before rebinding means the new type and callbacks are in place by the
			// time ShowDialogUI is called again.
			DialogUIManager.Instance.DismissUI(this);
			AddDialogAttribute(type, yes, no, close);
			ParentGroup = ID;
			DialogUIManager.Instance.ShowDialogUI(this, DialogUIManager.ShowType.Append);
		}

		/// <summary>
		/// Plays the hide animation only, without dismissing or touching the menu mask.
		/// </summary>
		public void CloseAndConfigRate()
        {
			tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
		}

		void UpdateDialogUI()
        {
			string title = string.Empty;
			string content = string.Empty;
			string yesBtn = string.Empty;
			string noBtn = string.Empty;

			// These strings are localization terms, not final display text. An unknown type leaves
			// all four terms empty.
			switch (mDialogType)
            {
				case RateManager.RateDialgType.HAVEFUN_DIALOG:
					title = "Having Fun";
					content = "Are you having fun with Fruit Go";
					yesBtn = "Yeah";
					noBtn = "Not really";
					// The first two steps use sprite index 2 and the feedback step index 3, so
					// redBtnSpriteList needs at least four entries.
					NpcImage.sprite = redBtnSpriteList[2];
					break;
				case RateManager.RateDialgType.RATEUS_DIALOG:
					title = "Rate Us";
					content = "How about giving us 5 stars to keep us going";
					yesBtn = "Sure";
					noBtn = "No thank";
					NpcImage.sprite = redBtnSpriteList[2];
					break;
				case RateManager.RateDialgType.FEEDBACK_DIALOG:
					title = "Rate Us";
					content = "How about some feedback";
					yesBtn = "Sure";
					noBtn = "No thank";
					NpcImage.sprite = redBtnSpriteList[3];
					break;
				default:
					break;
			}

			UpdateText(title, content, yesBtn, noBtn);
		}

		void UpdateText(string title, string content, string yesbtn, string nobtn)
		{
			// Each text object must carry a Localize component, which then resolves the term into
			// the shown text.
			m_DialogTitle.GetComponent<Localize>().Term = title;
			m_DialogCotentText.GetComponent<Localize>().Term = content;
			m_Dialog_YesBtnText.GetComponent<Localize>().Term = yesbtn;
			m_Dialog_NoNtnText.GetComponent<Localize>().Term = nobtn;
		}

    }

}
