/*
 * Drives a vertically scrolling level map that holds a sliding window of seven background images
 * and recycles its cells as the player scrolls. Start decides whether to animate progress,
 * rebuilds the jewel box level list from PlayerPrefs, and builds the window around the target
 * level. It then hooks scroll changes and fires a registered move-target callback after the frame
 * ends. ScrollUpdate shifts the data window one image when the container leaves its middle band;
 * RelocationItems2 moves the cell objects 640 units to match, and ReloadCells2 redraws the
 * recycled cell. Gift box helpers gather level buttons from the current cells and start or dismiss
 * box animations by level.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalvoRo
{
	public class MapBackgroundControl : UIList<BackgroundCell>
	{
		public delegate void OnMoveTargetHandle();

		/// <summary>
		/// Level ids whose jewel box reward is still ahead; rebuilt by InitJewelBox and partly
		/// persisted as a comma-separated PlayerPrefs string.
		/// </summary>
		public List<int> jewelboxList = new List<int>();

		/// <summary>
		/// The visible data window; index 0 is the topmost, highest-numbered image, and UpdateCell
		/// pairs it with cells by index.
		/// </summary>
		private List<BackgroundItem> sourceBackgroundList;

		public EpisodeCompletedDialog mCompletedDialog;

		public const int IMAGE_HEIGHT = 640;

		public const int IMAGE_WIDTH = 1080;
		
		/// <summary>
		/// Seven images: the centre slot (virtual index 4) with three on each side.
		/// </summary>
		private const int ADD_IMAGE_COUNT = ((int)4 * 2 - 1);

		/// <summary>
		/// Static, so it outlives this component across scene loads; -1 means no level has been
		/// recorded yet.
		/// </summary>
		public static int mOldHighestPassedLevel = -1;

		/// <summary>
		/// True when the highest passed level changed since the map was last shown; blocks
		/// GoToPositionOnClick and shifts the starting window.
		/// </summary>
		public bool mMoveAnim = false;

		public GameObject MapMask;

		private MapLevelConfig mapLevelConfig;

		public List<GameObject> mLevelBtnList = new List<GameObject>();

		private MyScrollRect scrollRect;

		public event OnMoveTargetHandle MoveTargetHandle;

		private void Awake()
		{
		}

		private void Start()
		{
			this.mapLevelConfig = MapLevelConfig.Instance;

			LevelRushManager.isSantaGiftTime = LevelRushManager.IsInChristmas();

			// Three cases: the first visit only records the level, an unchanged level means no
			// animation, and a changed level records it and animates (remembered 10, now 11, gives
			// mMoveAnim true).
			if (MapBackgroundControl.mOldHighestPassedLevel == -1)
			{
				MapBackgroundControl.mOldHighestPassedLevel =
					GameInfoManager.CreateInstance().highestPassedLevel;
				this.mMoveAnim = false;
			}
			else if (MapBackgroundControl.mOldHighestPassedLevel ==
			         GameInfoManager.CreateInstance().highestPassedLevel)
			{
				this.mMoveAnim = false;
			}
			else
			{
				MapBackgroundControl.mOldHighestPassedLevel =
					GameInfoManager.CreateInstance().highestPassedLevel;
				this.mMoveAnim = true;
			}

			this.InitJewelBox();

			// A pending server merge cancels the animation, clears the flag, and builds the map
			// around the highest passed level instead of the current level.
			if (UserManager.Instance.GameLoginNeedMergeServerData)
			{
				this.mMoveAnim = false;
				UserManager.Instance.GameLoginNeedMergeServerData = false;
				this.OnCreateBackgroundList(true);
			}
			else
			{
				this.OnCreateBackgroundList(false);
			}

			// The scroll rect is found only after the first build, so OnCreateBackgroundList skips
			// its re-enable step on this call; the parent must carry a MyScrollRect.
			this.scrollRect = this.transform.parent.GetComponent<MyScrollRect>();
			this.scrollRect.onValueChanged.AddListener(this.ListenerMethod);
			// Started by name so the callback runs only after the frame, once the cells are laid
			// out.
			StartCoroutine("DoMoveTargetHandle");
		}

		public void InitJewelBox()
		{
			// A one-shot flag that is reset to 0 here; when set, every comparison below excludes
			// the highest passed level itself (> instead of >=).
			bool syncFromServer = false;
			if (PlayerPrefs.GetInt("pref_key_user_sync_from_server") == 1)
			{
				syncFromServer = true;
				PlayerPrefs.SetInt("pref_key_user_sync_from_server", 0);
			}


			this.jewelboxList.Clear();
			// A stored list whose last entry is below 280 is deleted and rebuilt; if that entry
			// fails to parse, the default 220 also forces deletion, as with "5,40,220".
			if (!PlayerPrefs.GetString(CommonDefine.JEWELBOX, "-1").Equals("-1"))
			{
				string jewelBoxStr1 = PlayerPrefs.GetString(CommonDefine.JEWELBOX);
				if (!string.IsNullOrEmpty(jewelBoxStr1))
				{
					int maxJewelLevel = 220;
					string[] jewelLevel = jewelBoxStr1.Split(',');
					try
					{
						maxJewelLevel = int.Parse(jewelLevel[jewelLevel.Length - 1]);
					}
					catch (Exception)
					{
					}

					if (maxJewelLevel < 280)
					{
						PlayerPrefs.DeleteKey(CommonDefine.JEWELBOX);
					}
				}
			}


			// Rebuilding from config keeps gold-granting levels not yet passed: with highest
			// passed 30, a normal load keeps 30 and above and a server sync keeps 31 and above.
			if (PlayerPrefs.GetString(CommonDefine.JEWELBOX, "-1").Equals("-1"))
			{
				bool ifObtain = false;
				foreach (LevelInfo wndLevelInfo in LevelConfig.Instance.m_LevelList)
				{
					if (syncFromServer)
					{
						ifObtain = wndLevelInfo.isGrantGold &&
						           !this.jewelboxList.Contains(wndLevelInfo.levelId) && wndLevelInfo.levelId >
						           GameInfoManager.CreateInstance().highestPassedLevel;
					}
					else
					{
						ifObtain = wndLevelInfo.isGrantGold &&
						           !this.jewelboxList.Contains(wndLevelInfo.levelId) && !(wndLevelInfo.levelId <
						                                                                  GameInfoManager
							                                                                  .CreateInstance()
							                                                                  .highestPassedLevel);
					}

					if (ifObtain)
					{
						// Level 5 is added only if "Lv5SendCoins" is not "2", meaning its coins
						// were not already received.
						if (wndLevelInfo.levelId == 5)
						{
							bool isReceivedLevel5Gold =
								ArchiveManager.GetString("Lv5SendCoins").Equals("2");
							if (!isReceivedLevel5Gold)
							{
								this.jewelboxList.Add(wndLevelInfo.levelId);
							}
						}
						else
						{
							this.jewelboxList.Add(wndLevelInfo.levelId);
						}
					}
				}

				// Joined without a trailing comma; an empty list stores an empty string, which
				// later loads as an empty jewelboxList.
				int[] tmpJewelArr = this.jewelboxList.ToArray();
				string tmpJewelStr = string.Empty;
				for (int i = 0; i < tmpJewelArr.Length; i++)
				{
					tmpJewelStr += tmpJewelArr[i].ToString();
					if (i < tmpJewelArr.Length - 1)
					{
						tmpJewelStr += ",";
					}
				}

				PlayerPrefs.SetString(CommonDefine.JEWELBOX, tmpJewelStr);
			}
			else
			{
				// Entries still ahead are kept; those already passed are dropped and trigger a
				// rewrite, while unparsable entries are skipped silently and are not rewritten
				// either.
				string firstOpeStr = PlayerPrefs.GetString(CommonDefine.JEWELBOX);
				if (!string.IsNullOrEmpty(firstOpeStr))
				{
					string[] firstOpeLevel = firstOpeStr.Split(',');
					bool needUpdateStr = false;
					List<int> oldLevelList = new List<int>();
					bool needAdd = false;
					for (int i = 0; i < firstOpeLevel.Length; i++)
					{
						int curlevel = -1;
						try
						{
							curlevel = int.Parse(firstOpeLevel[i]);
							if (syncFromServer)
							{
								needAdd = curlevel >
								          GameInfoManager.CreateInstance().highestPassedLevel;
							}
							else
							{
								needAdd = curlevel >=
								          GameInfoManager.CreateInstance().highestPassedLevel;
							}

							if (needAdd)
							{
								this.jewelboxList.Add(curlevel);
								oldLevelList.Add(curlevel);
							}
							else
							{
								needUpdateStr = true;
							}
						}
						catch (Exception)
						{
						}
					}

					if (needUpdateStr)
					{
						// Rebuilds the string from kept entries and trims the final comma; an
						// empty builder is stored as an empty string.
						StringBuilder strBuilder = new StringBuilder();
						foreach (int level in oldLevelList)
						{
							strBuilder.Append(level.ToString() + ",");
						}

						try
						{
							if (strBuilder.Length > 0)
							{
								strBuilder.Remove(strBuilder.Length - 1, 1);
							}
						}
						catch (Exception)
						{
							Debug.LogError(
								"MapBackgroundControl InitJewelBox stringBuilder.remove exception!");
						}

						PlayerPrefs.SetString(CommonDefine.JEWELBOX, strBuilder.ToString());
					}


					//没有领取关卡5金币且没有通关第五关，加入，或已经领取或者通关了，删除
					bool isReceivedLevel5Gold = ArchiveManager.GetString("Lv5SendCoins")
						.Equals("2");
					// Despite its name, this is true while the highest passed level has not gone
					// beyond 5 (not reached 5 when syncing).
					bool hasHasPassLevel5 = false;
					if (syncFromServer)
					{
						hasHasPassLevel5 = 5 >
						                   GameInfoManager.CreateInstance().highestPassedLevel;
					}
					else
					{
						hasHasPassLevel5 = 5 >= GameInfoManager.CreateInstance().highestPassedLevel;
					}

					// Level 5 is added to or removed from the in-memory list only; the stored
					// string is not changed here.
					if (!isReceivedLevel5Gold)
					{
						if (this.jewelboxList != null && this.jewelboxList.Contains(5))
						{
						}
						else if (hasHasPassLevel5)
						{
							this.jewelboxList.Add(5);
						}
					}
					else if (this.jewelboxList != null && this.jewelboxList.Contains(5))
					{
						this.jewelboxList.Remove(5);
					}
				}
			}
		}
		

		public void OnDragCallBack()
		{
		}

		public void ListenerMethod(Vector2 value)
		{
			this.ScrollUpdate();
		}

		/// <summary>
		/// Zero until OnCreateBackgroundList has built the window.
		/// </summary>
		public override int NumberOfCells()
		{
			int result = 0;
			if (this.sourceBackgroundList != null)
			{
				result = this.sourceBackgroundList.Count;
			}

			return result;
		}

		public override void UpdateCell(int index, BackgroundCell cell)
		{
			cell.updateUI(this.sourceBackgroundList[index]);
		}

		/// <summary>
		/// Redraws every existing cell from the item at the same index, so the cell count must not
		/// exceed the source list count.
		/// </summary>
		public void ForceRefresh()
		{
			for (int i = 0; i < this.cells.Count; i++)
			{
				this.cells[i].updateUIForceRefresh(this.sourceBackgroundList[i], false);
			}
		}

		public void ShowNextLevelDialg(LevelInfo nextLevelInfo)
		{
			StartCoroutine("StartNextLevelDialog", nextLevelInfo);
		}

		/// <summary>
		/// Waits 0.15 s before showing the task tip; the tip's callback loads the game scene.
		/// </summary>
		private IEnumerator StartNextLevelDialog(LevelInfo nextLevelInfo)
		{
			yield return new WaitForSeconds(0.15f);
			SoundControl.Instance.PlayDialogButtonClick();
			CommonTipUI.Instance.ShowLevelTaskTip(nextLevelInfo, "LevelMap", delegate
				{ GameData.Instance.LoadSence(SenceType.Game);}, -2
			);
		}

		/// <summary>
		/// The target is highest passed plus one, capped at 280. When not relocating and a level is
		/// current, the current level is used; in animation mode its image is remembered and the
		/// target moves on to the next level.
		/// </summary>
		private void OnCreateBackgroundList(bool isLocation)
		{
			Debug.Log("OnCreateBackgroundList isLocation =" + isLocation);
			sourceBackgroundList = new List<BackgroundItem>();
            UnityEngine.Object[] tmpObj = mapLevelConfig.mapObjs;
            int oldLevelMapIndex = 0;
			int levelIndex;
			if (GameInfoManager.CreateInstance().highestPassedLevel >= 280)
			{
                levelIndex = 280;
			}
			else
			{
				levelIndex = GameInfoManager.CreateInstance().highestPassedLevel + 1;
			}

			if (!isLocation && GameData.Instance.currentLevelInfo != null)
			{
				levelIndex = GameData.Instance.currentLevelInfo.levelId;
				if (mMoveAnim)
				{
					if (mapLevelConfig.levelmap.ContainsKey(levelIndex))
					{
						oldLevelMapIndex = mapLevelConfig.levelmap[levelIndex];
					}

					if (levelIndex < 280)
					{
						levelIndex++;
					}
				}
			}

			int tmpLevelMapIndex = 1;
			if (mapLevelConfig.levelmap.ContainsKey(levelIndex))
			{
				tmpLevelMapIndex = mapLevelConfig.levelmap[levelIndex];
			}
			// If the next level's image is more than one past the played level's image, the window
			// centres one image lower so the move can be animated.
			if (mMoveAnim && (tmpLevelMapIndex - oldLevelMapIndex) > 1)
			{
				tmpLevelMapIndex--;
			}
			float vector3Y = 0f;
			int startIndex = 0;
			int virtualCellIndex = 4;
			
			// Y is a multiple of 640 that puts the target image in view; 4480 is 7*640 and 3840 is
			// 6*640. Near the start the window starts at image 0.
			if (tmpLevelMapIndex <= virtualCellIndex)
			{
				startIndex = 0;

				if (tmpLevelMapIndex <= 2)
				{
					vector3Y = 4480f;
				}
				else if (tmpLevelMapIndex == 3)
				{
					vector3Y = 3840f;
				}
				else
				{
					vector3Y = (virtualCellIndex + 1) * IMAGE_HEIGHT; //5* 640
				}
			}
			else if (tmpLevelMapIndex > CommonDefine.ORIGINAL_IMAGE_COUNT - virtualCellIndex)
			{
				startIndex = CommonDefine.ORIGINAL_IMAGE_COUNT - 7;
				if (tmpLevelMapIndex >= CommonDefine.ORIGINAL_IMAGE_COUNT - 1)
				{
					vector3Y = 1920f;
				}
				else if(tmpLevelMapIndex >= CommonDefine.ORIGINAL_IMAGE_COUNT - 2)
				{
					vector3Y = virtualCellIndex * IMAGE_HEIGHT;
				}else
				{
					vector3Y = (virtualCellIndex + 1) * IMAGE_HEIGHT;
				}
			}
			else
			{
				vector3Y = (virtualCellIndex + 1) * IMAGE_HEIGHT;  //正好在中间位置
				startIndex = tmpLevelMapIndex - virtualCellIndex;
			}

			int endIndex = startIndex + ((int)(ADD_IMAGE_COUNT));
			Debug.Log("endIndex:" + endIndex + ",startIndex:" + startIndex);
			// Inserting each item at the front reverses the order, so the highest image ends up at
			// index 0 (the top).
			for (int i = startIndex; i < endIndex; i++)
			{
				UnityEngine.Object ob = tmpObj[i];
				sourceBackgroundList.Insert(0, this.getBackgroundItem(ob));
			}

			this.ClearAllCells();
			this.Refresh();
			base.transform.localPosition = new Vector3(-540f, vector3Y);
			// Toggling the scroll rect resets its internal state after the container jumps to its
			// new position.
			if (isLocation && this.scrollRect != null)
			{
				this.scrollRect.enabled = false;
				this.scrollRect.enabled = true;
			}
		}

		private BackgroundItem getBackgroundItem(UnityEngine.Object ob)
		{
			BackgroundItem backgroundItem = new BackgroundItem();
			int imgIndex = 0;
			try
			{
				// Parses the object's name as its image number; a name that fails to parse leaves
				// 0.
				imgIndex = int.Parse(ob.name);
			}
			catch (Exception)
			{
			}

			backgroundItem.imgIndex = imgIndex;
			MapLevelInfo mapLevelInfo = null;
			// Level info is attached only when the config has levels and this image is mapped;
			// otherwise it stays null.
			if (mapLevelConfig.m_MapLevelList.Count > 0 &&
			    mapLevelConfig.backgroundmap.ContainsKey(imgIndex))
			{
				mapLevelInfo = mapLevelConfig.backgroundmap[imgIndex];
			}

			backgroundItem.levelInfo = mapLevelInfo;
			if (CommonDefine.COULD_BACKGROUND_INDEX.Contains(imgIndex))
			{
				backgroundItem.isShowCloud = true;
			}

			// The image numbered ORIGINAL_IMAGE_COUNT is the final one and is flagged as coming
			// soon.
			if (imgIndex == CommonDefine.ORIGINAL_IMAGE_COUNT)
			{
				backgroundItem.isComingSoon = true;
			}

			// The as-cast leaves the sprite null when the object is not a Sprite.
			backgroundItem.backgroundSprite = ob as Sprite;

			backgroundItem.control = this;
			return backgroundItem;
		}

		public void GoToPositionOnClick(bool syncServer = false)
		{
			InitLanguage.SetAllFont();
			SoundControl.Instance.PlayButtonClick();
			// A server sync cancels any animation and re-enables scrolling; otherwise a click is
			// ignored while the move animation is pending.
			if (syncServer)
			{
				this.mMoveAnim = false;
				CommonUtil.SetScrollStatus(true);
			}

			if (this.mMoveAnim)
			{
				return;
			}

			this.OnCreateBackgroundList(true);
		}

		private void RelocationItems(bool addToTop, float y)
		{
			// Halts the drag before the cells are moved at the end of the frame; ReloadCells2
			// later calls resetDrag.
			this.scrollRect.stopDrag(640f);
			StartCoroutine("RelocationItems2", addToTop);
		}

		private IEnumerator RelocationItems2(bool addToTop)
		{
			yield return new WaitForEndOfFrame();
			// Adding to the top moves the bottom cell to the top slot (y -320), shifts the others
			// down 640, and moves that cell to the front of cells to match sourceBackgroundList.
			if (addToTop)
			{
				this.cells[this.cells.Count - 1].transform.localPosition =
					new Vector3(540f, -320f);
				for (int i = 0; i < this.cells.Count - 1; i++)
				{
					Vector3 localPosition = this.cells[i].transform.localPosition;
					localPosition.y -= 640f;
					this.cells[i].transform.localPosition = localPosition;
					this.cells[i].transform.SetSiblingIndex(i + 1);
				}

				BackgroundCell backgroundCell = this.cells[this.cells.Count - 1];
				backgroundCell.transform.SetSiblingIndex(0);
				this.cells.Remove(backgroundCell);
				this.cells.Insert(0, backgroundCell);
				StartCoroutine("ReloadCells2", 0);
			}
			else
			{
				// Adding to the bottom moves the top cell to -4160, that is -320 - 6*640, and
				// shifts the others up 640.
				this.cells[0].transform.localPosition = new Vector3(540f, -4160f);
				for (int j = 1; j < this.cells.Count; j++)
				{
					Vector3 localPosition2 = this.cells[j].transform.localPosition;
					localPosition2.y += 640f;
					this.cells[j].transform.localPosition = localPosition2;
					this.cells[j].transform.SetSiblingIndex(j);
				}

				BackgroundCell backgroundCell2 = this.cells[0];
				this.cells.Remove(backgroundCell2);
				this.cells.Add(backgroundCell2);
				backgroundCell2.transform.SetSiblingIndex(this.cells.Count);
				StartCoroutine("ReloadCells2", this.cells.Count - 1);
			}

			// The container moves by the same 640 in the opposite direction, so the visible
			// content does not jump.
			if (addToTop)
			{
				this.transform.localPosition = new Vector3(-540f, this.transform.localPosition.y + 640f);
			}
			else
			{
				this.transform.localPosition = new Vector3(-540f, this.transform.localPosition.y - 640f);
			}
		}

		/// <summary>
		/// Waits one frame, redraws only the recycled cell with its new item, then releases the
		/// drag that RelocationItems stopped.
		/// </summary>
		private IEnumerator ReloadCells2(int index)
		{
			yield return null;
			this.cells[index].updateUIForceRefresh(this.sourceBackgroundList[index], true);
			this.scrollRect.resetDrag();
		}

		private IEnumerator UpdateCellByCoroutine(int index)
		{
			// Forces a redraw of one cell after 0.06 s.
			yield return new WaitForSeconds(0.06f);
			this.cells[index].updateUIForceRefresh(this.sourceBackgroundList[index], true);
		}

		private void ScrollUpdate()
		{
			Vector3 localPosition = base.transform.localPosition;
			
			// Nothing shifts while isStopChangePos returns true; otherwise the window keeps y
			// between 2560 and 3840 (4*640 and 6*640).
			if (!this.scrollRect.isStopChangePos())
			{
				if (localPosition.y < 2560f)
				{
					// Below the band, the image above the top one is prepended and the bottom one
					// dropped, up to the final image. A top imgIndex of 12 takes mapObjs[12].
					if (this.sourceBackgroundList[0].imgIndex <
					    CommonDefine.ORIGINAL_IMAGE_COUNT)
					{
						UnityEngine.Object[] tmpObj = mapLevelConfig.mapObjs;
						var imgIndex = this.sourceBackgroundList[0].imgIndex;
						UnityEngine.Object ob = tmpObj[imgIndex];
						BackgroundItem backgroundItem = this.getBackgroundItem(ob);
						this.sourceBackgroundList.Insert(0, backgroundItem);
						this.sourceBackgroundList.RemoveAt(this.sourceBackgroundList.Count - 1);
						localPosition.y += 640f;
						this.RelocationItems(true, localPosition.y);
					}
				}
				else if (localPosition.y > 3840f &&
				         this.sourceBackgroundList[this.sourceBackgroundList.Count - 1].imgIndex >
				         1)
				{
					UnityEngine.Object[] tmpObj = mapLevelConfig.mapObjs;
					var i = this.sourceBackgroundList[this.sourceBackgroundList.Count - 1].imgIndex;
					UnityEngine.Object ob2 = tmpObj[i - 2];
					BackgroundItem backgroundItem2 = this.getBackgroundItem(ob2);
					this.sourceBackgroundList.Add(backgroundItem2);
					this.sourceBackgroundList.RemoveAt(0);
					localPosition.y -= 640f;
					this.RelocationItems(false, localPosition.y);
				}
			}
		}

		public void SetMoveTargetHandle(OnMoveTargetHandle handle)
		{
			// Replaces any existing subscribers with a single wrapper; it fires only if set before
			// DoMoveTargetHandle runs.
			this.MoveTargetHandle = new OnMoveTargetHandle(handle.Invoke);
		}

		private IEnumerator DoMoveTargetHandle()
		{
			yield return new WaitForEndOfFrame();
			if (this.MoveTargetHandle != null)
			{
				this.MoveTargetHandle();
			}
		}

		public void UpdateLevelBtn()
		{
			// Gathers level buttons from the cells currently built; every button must carry a
			// LevelStarBtnControl.
			this.mLevelBtnList.Clear();
			if (this.cells != null && this.cells.Count > 0)
			{
				foreach (BackgroundCell cell in this.cells)
				{
					if (cell.mLevelBtnList != null && cell.mLevelBtnList.Count > 0)
					{
						foreach (GameObject levelobj in cell.mLevelBtnList)
						{
							this.mLevelBtnList.Add(levelobj);
						}
					}
				}

				if (this.mLevelBtnList != null && this.mLevelBtnList.Count > 0)
				{
					// A missing archive value gives 0, and a non-numeric value makes int.Parse
					// throw.
					int box1Index = 0;
					string level1 = ArchiveManager.GetString(CommonDefine.GIFTBOX1_LEVEL);
					if (!string.IsNullOrEmpty(level1))
					{
						box1Index = int.Parse(level1);
					}

					int box2Index = 0;
					string level2 = ArchiveManager.GetString(CommonDefine.GIFTBOX2_LEVEL);
					if (!string.IsNullOrEmpty(level2))
					{
						box2Index = int.Parse(level2);
					}
					Debug.Log("-----------------UpdateLevelBtn box1Index =" + box1Index+"  {box2Index=}"+box2Index);
					for (int i = 0; i < this.mLevelBtnList.Count; i++)
					{
						GameObject levelBtn = this.mLevelBtnList[i];
						// Box1 is checked first, so a level matching both boxes gets only the Box1
						// animation.
						if (levelBtn.GetComponent<LevelStarBtnControl>().level == box1Index)
						{
							levelBtn.GetComponent<LevelStarBtnControl>()
								.StartGiftBoxAnim(GiftBoxControl.BoxType.Box1);
						}
						else if (levelBtn.GetComponent<LevelStarBtnControl>().level == box2Index)
						{
							levelBtn.GetComponent<LevelStarBtnControl>()
								.StartGiftBoxAnim(GiftBoxControl.BoxType.Box2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Here boxIndex is compared with a button's level; every matching button dismisses its
		/// gift box.
		/// </summary>
		public void SetGiftBoxGone(int boxIndex)
		{
			this.mLevelBtnList.Clear();
			if (this.cells != null && this.cells.Count > 0)
			{
				foreach (BackgroundCell cell in this.cells)
				{
					if (cell.mLevelBtnList != null && cell.mLevelBtnList.Count > 0)
					{
						foreach (GameObject levelobj in cell.mLevelBtnList)
						{
							this.mLevelBtnList.Add(levelobj);
						}
					}
				}

				if (this.mLevelBtnList != null)
				{
					foreach (GameObject btn4Next in this.mLevelBtnList)
					{
						if (btn4Next.GetComponent<LevelStarBtnControl>().level == boxIndex)
						{
							Debug.Log("MapBackgroundControl SetGiftBoxGone boxIndex=" + boxIndex);
							btn4Next.GetComponent<LevelStarBtnControl>().DisMissGiftBox();
						}
					}
				}
			}
		}

		public void SetCanntScrollStatus(bool canScroll)
		{
			// True enables vertical scrolling, despite the method's name.
			this.scrollRect.vertical = canScroll;
		}
	}
}
