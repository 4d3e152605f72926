/*
 * Builds one TargetItemUI per level target from a prefab and lays them out in a row. The config
 * prefab and the dictionary are created in Start. A ShowTarget call made before that only stores
 * the targets, which Start then draws. The finished dictionary is handed to CommonUtil and used by
 * UpdateTargetRemainNum to route count updates to the right item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ZalvoRo
{
	public class TargetUI : MonoBehaviour
	{
		#region 变量

		//目标元素预设物体
		public GameObject m_TargetItemFab;
		private Dictionary<string, TargetItemUI> mTargetItemDic;
		private TargetConfig mTargetConfig;
		private Dictionary<string, int> mTargetDic;
		private Transform mTransform;
		public ChessManager mChessManager;
		private bool mStarted = false;
		/// <summary>
		/// Horizontal distance between item centres, before the scale applied when there are more
		/// than four targets.
		/// </summary>
		const float KTargetItemSpacing = 140f;
	
		#endregion

		#region 初始化


		private void Start ()
		{
			if (!mStarted) {
				mStarted = true;
				mTransform = this.transform;
				GameObject config = Resources.Load (CommonDefine.TargetConfigPath) as GameObject;
				mTargetConfig = config.GetComponent<TargetConfig> ();
				mTargetItemDic = new Dictionary<string, TargetItemUI> ();

				ShowTarget ();
			}
		}

		#endregion

		public Dictionary<string, TargetItemUI> GetTargetItemUIDictionary ()
		{
			return mTargetItemDic;
		}

		public void ShowTarget (Dictionary<string, int> targetDic)
		{
			mTargetDic = targetDic;
			if (mStarted) {
				ShowTarget ();
			}
		}

		private void ShowTarget ()
		{
			//清除已经存在的物体
			for (int i = mTransform.childCount - 1; i >= 0; --i) {
				GameObject child = mTransform.GetChild (i).gameObject;
				Destroy (child);
			} 
			mTargetItemDic.Clear ();

			//目标
			if (mTargetDic != null) {
				RectTransform rect = (RectTransform)gameObject.transform;

				float scale = 1;
				float xDelt = 0;
				// With more than four targets the row is scaled to 0.8 and shifted left by 140 / 2
				// × 0.8 = 56. The pivot is then left as set in the scene instead of being centred.
				if (mTargetDic.Count > 4) {
					scale = 0.8f;
					xDelt = -KTargetItemSpacing / 2 * scale;
				} else {
					rect.pivot = new Vector2 (0.5f, 0.5f);
				}

				//第一个物体的坐标
				float x = (mTargetDic.Count - 1) * rect.pivot.x * -KTargetItemSpacing + xDelt;
				int index = 0;
				foreach (KeyValuePair<string, int> pair in mTargetDic) {
					GameObject itemObject = Instantiate (m_TargetItemFab);
					itemObject.transform.SetParent (mTransform, false);
					((RectTransform)itemObject.transform).anchoredPosition = new Vector3 (x, 0, 0);
					itemObject.transform.localEulerAngles = Vector3.zero;
					itemObject.transform.localScale = Vector3.one;

					x += KTargetItemSpacing;

					TargetItemUI itemUI = itemObject.GetComponent<TargetItemUI> ();
					Sprite sprite = mTargetConfig.GetTargetSprite (pair.Key);
					itemUI.SetTarget (sprite, pair.Value);

					mTargetItemDic.Add (pair.Key, itemUI);
					index++;
				}

				gameObject.transform.localScale = Vector3.one * scale;

				CommonUtil.SetTargetItemDic (mTargetItemDic);
			}        
		}

		/// <summary>
		/// Ignores names that have no item. The three swap targets use RefreshRemainView, which
		/// skips repeated counts; all others use UpdateRemainNum.
		/// </summary>
		public void UpdateTargetRemainNum (string targetName, int collectNum, int totalNum)
		{
            if (mTargetItemDic.ContainsKey(targetName) == false)
            {
                return;
            }

            TargetItemUI targetUI = mTargetItemDic[targetName];
            if ((string.Equals(targetName, CommonDefine.Target_LineSwapLine)) || (string.Equals(targetName, CommonDefine.Target_LineSwapTNT)) || (string.Equals(targetName, CommonDefine.Target_UniversalSwapUniversal))) {
                targetUI.RefreshRemainView(collectNum, totalNum);
            } else {
                targetUI.UpdateRemainNum(collectNum, totalNum);
            }
		}
	}
}
