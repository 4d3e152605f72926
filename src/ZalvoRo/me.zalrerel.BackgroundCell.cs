/*
 * Renders one map background cell: it sets the sprite and the cloud and coming-soon overlays from
 * a BackgroundItem, and places level buttons cloned from the mLevelBtn template at each stored
 * position. The immediate path destroys all existing buttons and creates fresh ones in one frame.
 * The coroutine path deactivates existing buttons and reuses them by index, creating extras as
 * needed, one button per frame. Both paths first sort the item's position list by level id in
 * descending order, and each button is named "LevelStarBtn" plus its level id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo
{
	public class BackgroundCell : MonoBehaviour
	{
		private BackgroundItem backgroundItem;
		public Image mBackground;
		public Image mLeftCloud;
		public Image mRightCloud;
		public Image mComingSonn;
		public GameObject mLevelBtn;

        public List<GameObject> mLevelBtnList = new List<GameObject>();

		/// <summary>
		/// Skips the refresh when the very same item object is already shown; the check compares
		/// references, so edits inside that object need updateUIForceRefresh.
		/// </summary>
		public void updateUI(BackgroundItem item)
		{
			if (backgroundItem != null && backgroundItem == item)
			{
				return;
			}
            updateUIForceRefresh(item, false);
        }

        public void updateUIForceRefresh(BackgroundItem item, bool useCoroutine)
        {
            backgroundItem = item;
            mBackground.sprite = item.backgroundSprite;
            mLeftCloud.gameObject.SetActive(item.isShowCloud);
            mRightCloud.gameObject.SetActive(item.isShowCloud);
            mComingSonn.gameObject.SetActive(item.isComingSoon);

            if(useCoroutine)
            {
                UpdateLevelBtns(item);
            }
            else if (item.levelInfo != null)
            {
                // The sort reorders the item's shared list in place, and clones of the item share
                // that list.
                item.levelInfo.levelPositionList.Sort(CompareById);
                if (mLevelBtnList.Count > 0)
                {
                    ReleaseLevelBtn();
                }
                if (item.levelInfo.levelPositionList.Count > 0)
                {
                    for (int i = 0; i < item.levelInfo.levelPositionList.Count; i++)
                    {
                        LevelPositionInfo info = item.levelInfo.levelPositionList[i];
                        GameObject obj = Instantiate(mLevelBtn, transform) as GameObject;

                        InitEachLevelBtn(info, obj, item);

                        mLevelBtnList.Add(obj);
                    }
                }
            }
            else
            {
                if(mLevelBtnList.Count > 0)
                {
                    ReleaseLevelBtn();
                }
            }
        }

        private void UpdateLevelBtns(BackgroundItem item)
        {
            // Stopping any earlier run first keeps two coroutines from filling the same button
            // list. It is started by name with the item so that this stop call matches it.
            StopCoroutine("InitLevelBtns");
            if (item.levelInfo != null)
            {
                item.levelInfo.levelPositionList.Sort(CompareById);
                // Existing buttons are only deactivated, not destroyed, so InitLevelBtns can reuse
                // them. Any buttons beyond the new count stay inactive.
                if (mLevelBtnList.Count > 0)
                {
                    DisactiveBtns();
                }
                if (item.levelInfo.levelPositionList.Count > 0)
                {
                    StartCoroutine("InitLevelBtns", item);
                }
            }
            else
            {
                if (mLevelBtnList.Count > 0)
                {
                    DisactiveBtns();
                }
            }
        }

        IEnumerator InitLevelBtns(BackgroundItem item)
        {
            for (int i = 0; i < item.levelInfo.levelPositionList.Count; i++)
            {
                LevelPositionInfo info = item.levelInfo.levelPositionList[i];
                GameObject obj;
                // A new button is created when index i is past the list's end or the entry is
                // null; otherwise the existing button is repositioned, reactivated and restarted.
                if (mLevelBtnList.Count <= i || mLevelBtnList[i] == null)
                {
                    obj = Instantiate(mLevelBtn, transform) as GameObject;
                    mLevelBtnList.Add(obj);
                    InitEachLevelBtn(info, obj, item);
                }
                else
                {
                    obj = mLevelBtnList[i].gameObject;
                    InitEachLevelBtn(info, obj, item);
                    obj.SetActive(true);
                    obj.GetComponent<LevelStarBtnControl>().StartManual();
                }
                // Waiting for the end of frame after each button spreads the setup across frames.
                yield return new WaitForEndOfFrame();
            }
        }


        /// <summary>
        /// Places the button at the stored local position with no rotation and scale 0.9, and gives
        /// it its level id and controller.
        /// </summary>
        private void InitEachLevelBtn(LevelPositionInfo info, GameObject obj, BackgroundItem item)
        {
            obj.transform.localPosition = new Vector3(info.position.x, info.position.y, info.position.z);
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            obj.GetComponent<LevelStarBtnControl>().level = info.levelId;
            obj.GetComponent<LevelStarBtnControl>().mControl = item.control;
            obj.name = "LevelStarBtn" + info.levelId;
        }

        /// <summary>
        /// Sorts null entries last and all other entries by levelId in descending order; for
        /// example, ids 3, 7, 5 become 7, 5, 3.
        /// </summary>
        private int CompareById(LevelPositionInfo x, LevelPositionInfo y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else if (y == null)
            {
                return -1;
            }
            else
            {
                int retval = y.levelId.CompareTo(x.levelId);
                return retval;
            }
        }

        /// <summary>
        /// Destroys every button and clears the list, so no destroyed references remain in it.
        /// </summary>
        public void ReleaseLevelBtn()
        {
            foreach (GameObject go in mLevelBtnList)
            {
                DestroyObject(go);
            }
            mLevelBtnList.Clear();
        }

        public void DisactiveBtns()
        {
            foreach (GameObject go in mLevelBtnList)
            {
                go.SetActive(false);
            }
        }
    }
}
