/*
 * Base component for special tip popups. Enabling it marks a tip as shown in GameData and
 * registers it with DialogUIManager; disabling it clears both. Show and Dismiss toggle the
 * object's active state, which triggers those handlers, and Update checks for Escape each frame.
 */
using UnityEngine;
using DG.Tweening;
using ZalvoRo;

namespace ZalvoRo
{
	/// <summary>
	/// 普通的提示框基类
	/// </summary>
	public class SpecialTipUI : MonoBehaviour
	{

		protected bool isShow;
		/**是否显示*/
		public bool IsShow
		{
			get{ return isShow; }
		}

		protected DialogUIManager.SpecialTipType tipType = DialogUIManager.SpecialTipType.DownSide;
		/**该弹出框的显示位置类型*/
		public DialogUIManager.SpecialTipType TipType
		{
			get{ return tipType; }
		}

		public DialogUIManager.DialogType dialogType = DialogUIManager.DialogType.Common;
		/**自己对应的弹出框类型，显示在list中时用到*/

		public VoidDelegate OnBackClick;
		/**监听点击回退键的操作，点击时会执行改方法*/


		protected virtual void OnEnable ()
		{
			//有特殊弹出框打开，让其他特殊弹出框的显示及时得以停留，一般来说，弹出第一个提示时还是会有显示间隔的
			GameData.Instance.isShowTip = true;
			GameData.Instance.isHaveSpecialTip = true;

			//将自己设为当前的正在显示的弹出框
			DialogUIManager.Instance.SetNowSpecialTipUI (this);
		}

		protected virtual void OnDisable ()
		{
			//如果没有其他弹出框则可继续新得弹出框（处理新得弹出框会直接跳过显示动画的问题）
			if (!DialogUIManager.Instance.HasDialogShow) {
				// isShowTip stays set while another dialog is still shown.
				GameData.Instance.isShowTip = false;
			}

			//关闭时，各个参数重新置于关闭前状态
			GameData.Instance.isHaveSpecialTip = false;

			//将当前显示的弹出框置空
			DialogUIManager.Instance.SetNowSpecialTipUI (null);
		}

		private void Update()
		{
			PressBack ();
		}

		/// <summary>
		/// 按下回退键
		/// </summary>
		protected void PressBack()
		{
			// When OnBackClick is set, it runs instead of the default Dismiss. Nothing happens
			// unless DialogUIManager allows the tip to close.
			if(Input.GetKeyDown(KeyCode.Escape) && DialogUIManager.Instance.CanCloseSpecialTipUI())
			{
				if(OnBackClick != null)
				{
					OnBackClick();
				}
				else
				{
					Dismiss();
				}
			}
		}

		/// <summary>
		/// 显示
		/// </summary>
		protected virtual void Show()
		{
			CommonUtil.SetActiveSafe(gameObject, true);
			isShow = true;
		}

		/// <summary>
		/// 消失
		/// </summary>
		protected virtual void Dismiss()
		{
			CommonUtil.SetActiveSafe(gameObject, false);
			isShow = false;

		}
	}
}
