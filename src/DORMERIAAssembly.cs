/// <summary>
/// Builds the win-streak level-start display: a banner sprite that stretches with the streak count,
/// one to four prop icons, and a delayed fade-out of those icons. WSLevelStartTaskBgImage stitches
/// left, center and right textures side by side into one sprite, and sends banner clicks to
/// WinStreakLevelActivities. WSLevelStartTaskPropsList instantiates WSLevelStartTaskPropItem copies
/// and places them at fixed x offsets; each item then picks its own sprite and label visibility.
/// DoHideAnim must come after AddPropsItem, because it fades only the items that call stored.
/// </summary>
public class WSLevelStartTaskBgImage : UnityEngine.MonoBehaviour
{
	public UnityEngine.Sprite[] mPropsList;

	public UnityEngine.UI.Image mImage;

	public void SetImages(int mcount)
	{
		mImage.sprite = GetPropsBgSprite(mcount);
		// SetNativeSize resizes the Image to the stitched sprite's pixel size, so the banner
		// widens as more pieces are added.
		mImage.SetNativeSize();
		mImage.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(mpropClicked));
	}

	/// <summary>
	/// Sets how many center pieces sit between the left and right caps: count 1 gives 2, 2 gives 4,
	/// 3 gives 7 and 4 gives 8, so 4, 6, 9 or 10 pieces in all. Any other count leaves the array
	/// empty, so CompoundImage returns null and this method does too.
	/// </summary>
	private UnityEngine.Sprite GetPropsBgSprite(int count)
	{
		UnityEngine.Texture2D[] array = new UnityEngine.Texture2D[0];
		switch (count)
		{
		case 1:
			array = new UnityEngine.Texture2D[4]
			{
				GetTexture2dFromResource(1),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(3)
			};
			break;
		case 2:
			array = new UnityEngine.Texture2D[6]
			{
				GetTexture2dFromResource(1),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(3)
			};
			break;
		case 3:
			array = new UnityEngine.Texture2D[9]
			{
				GetTexture2dFromResource(1),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(3)
			};
			break;
		case 4:
			array = new UnityEngine.Texture2D[10]
			{
				GetTexture2dFromResource(1),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(2),
				GetTexture2dFromResource(3)
			};
			break;
		}
		UnityEngine.Texture2D texture = CompoundImage(array);
		if (texture != null)
		{
			// The rect covers the whole stitched texture, and the pivot is its center.
			return UnityEngine.Sprite.Create(texture, new UnityEngine.Rect(0f, 0f, texture.width, texture.height), new UnityEngine.Vector2(0.5f, 0.5f));
		}
		return null;
	}

	/// <summary>
	/// Index 1 loads the left cap, 3 loads the right cap, and 2 or any other value loads the center
	/// piece. Resources.Load returns null when no asset exists at the path.
	/// </summary>
	private UnityEngine.Texture2D GetTexture2dFromResource(int indext)
	{
		string text = "Textures/WinStreak/WS_bg_Left";
		string text2 = "Textures/WinStreak/WS_bg_Center";
		string text3 = "Textures/WinStreak/WS_bg_Right";
		string text4 = text2;
		switch (indext)
		{
		case 1:
			text4 = text;
			break;
		case 2:
			text4 = text2;
			break;
		case 3:
			text4 = text3;
			break;
		}
		UnityEngine.Texture2D result = UnityEngine.Resources.Load<UnityEngine.Texture2D>(text4);
		return result;
	}

	/// <summary>
	/// Lays the textures out left to right in one row. The result is as wide as all their widths
	/// added together and as tall as the first texture, so every piece is expected to share that
	/// height. Piece j starts at the sum of the widths before it: with widths 30, 40, 40 and 30,
	/// the pieces land at x 0, 30, 70 and 110 in a 140-pixel-wide texture.
	/// </summary>
	private UnityEngine.Texture2D CompoundImage(UnityEngine.Texture2D[] imageList)
	{
		if (imageList != null && imageList.Length > 0)
		{
			int num = 0;
			int height = imageList[0].height;
			for (int i = 0; i < imageList.Length; i++)
			{
				num += imageList[i].width;
			}
			UnityEngine.Texture2D texture2D = new UnityEngine.Texture2D(num, height);
			int num2 = 0;
			int x = 0;
			for (int j = 0; j < imageList.Length; j++)
			{
				// GetPixels32 needs each source texture to be CPU-readable; every piece is written
				// starting at row y = 0.
				UnityEngine.Color32[] pixels = imageList[j].GetPixels32();
				if (j > 0)
				{
					x += imageList[j - 1].width;
					texture2D.SetPixels32(x, num2, imageList[j].width, imageList[j].height, pixels);
				}
				else
				{
					texture2D.SetPixels32(x, num2, imageList[j].width, imageList[j].height, pixels);
				}
			}
			// Apply uploads the written pixels to the GPU; until it runs, the sprite would not
			// show them.
			texture2D.Apply();
			return texture2D;
		}
		UnityEngine.Debug.Log("Texture2D is null, give me right Texture2D list");
		return null;
	}

	private void mpropClicked()
	{
		QSingleton<WinStreakLevelActivities>.Instance().ShowActMainWhenQuitOrStop(-2);
	}
}
public class WSLevelStartTaskPropItem : UnityEngine.MonoBehaviour
{
	public UnityEngine.UI.Image propImage;

	public UnityEngine.UI.Text propCount;

	public UnityEngine.Sprite[] mPropsList;

	public UnityEngine.UI.Image propBgImage;

	/// <summary>
	/// Resets both images to full opacity first, which undoes an earlier DOObjAlphaAnim fade if the
	/// item is shown again. Slots 1 to 3 take sprites 0 to 2. Slot 4 takes sprite 4 when count is 7
	/// or more and sprite 3 otherwise, so mPropsList needs five entries once slot 4 is used. Any
	/// other slot number keeps the current sprite.
	/// </summary>
	public void SetItemShow(int count, int index)
	{
		UnityEngine.Color color = propImage.color;
		color.a = 1f;
		propImage.color = color;
		UnityEngine.Color color2 = propBgImage.color;
		color2.a = 1f;
		propBgImage.color = color2;
		switch (index)
		{
		case 1:
			propImage.sprite = mPropsList[0];
			break;
		case 2:
			propImage.sprite = mPropsList[1];
			break;
		case 3:
			propImage.sprite = mPropsList[2];
			break;
		case 4:
			if (count >= 7)
			{
				propImage.sprite = mPropsList[4];
			}
			else
			{
				propImage.sprite = mPropsList[3];
			}
			break;
		}
		// For count 5 the count label shows only on slot 2; for count 6 or more it shows on slots
		// 2 and 3; below 5 it is hidden. For example, count 6 produces four items, and the label
		// appears on the second and third.
		if (count == 5)
		{
			if (index == 2)
			{
				ZalvoRo.CommonUtil.SetActiveSafe(propCount.gameObject, true);
			}
			else
			{
				ZalvoRo.CommonUtil.SetActiveSafe(propCount.gameObject, false);
			}
		}
		else if (count == 6)
		{
			if (index == 3 || index == 2)
			{
				ZalvoRo.CommonUtil.SetActiveSafe(propCount.gameObject, true);
			}
			else
			{
				ZalvoRo.CommonUtil.SetActiveSafe(propCount.gameObject, false);
			}
		}
		else if (count >= 7)
		{
			if (index == 3 || index == 2)
			{
				ZalvoRo.CommonUtil.SetActiveSafe(propCount.gameObject, true);
			}
			else
			{
				ZalvoRo.CommonUtil.SetActiveSafe(propCount.gameObject, false);
			}
		}
		else
		{
			ZalvoRo.CommonUtil.SetActiveSafe(propCount.gameObject, false);
		}
	}

	public UnityEngine.UI.Image GetPropImage()
	{
		return propImage;
	}

	public UnityEngine.UI.Image GetPropBgImage()
	{
		return propBgImage;
	}

	/// <summary>
	/// Returns null while the label is hidden, which tells DOObjAlphaAnim to skip it.
	/// </summary>
	public UnityEngine.UI.Text GetPropNumberText()
	{
		if (propCount.IsActive())
		{
			return propCount;
		}
		return null;
	}
}
public class WSLevelStartTaskPropsList : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject mPropItemFab;

	private UnityEngine.GameObject obj1;

	private UnityEngine.GameObject obj2;

	private UnityEngine.GameObject obj3;

	private UnityEngine.GameObject obj4;

	/// <summary>
	/// Every count of 4 or more uses the four-slot layout, but each item still receives the full
	/// count for its sprite and label choice. Counts of 0 or less match no case and leave the
	/// stored items unchanged. Slots that a layout does not create are set to null, so a later
	/// DoHide skips them.
	/// </summary>
	public void AddPropsItem(int count)
	{
		switch (count >= 4 ? 4 : count)
		{
		case 1:
			obj1 = GetNewPropItem();
			obj2 = obj3 = obj4 = null;
			InitDateForObj(obj1, count, 1, new UnityEngine.Vector3(0f, 0f, 0f));
			break;
		case 2:
			obj1 = GetNewPropItem();
			obj2 = GetNewPropItem();
			obj3 = obj4 = null;
			InitDateForObj(obj1, count, 1, new UnityEngine.Vector3(-85f, 0f, 0f));
			InitDateForObj(obj2, count, 2, new UnityEngine.Vector3(85f, 0f, 0f));
			break;
		case 3:
			obj1 = GetNewPropItem();
			obj2 = GetNewPropItem();
			obj3 = GetNewPropItem();
			obj4 = null;
			// With three items, obj1 takes slot 2 in the middle, so the slots still read 1, 2, 3
			// from left to right as in the other layouts.
			InitDateForObj(obj1, count, 2, new UnityEngine.Vector3(0f, 0f, 0f));
			InitDateForObj(obj2, count, 1, new UnityEngine.Vector3(-152f, 0f, 0f));
			InitDateForObj(obj3, count, 3, new UnityEngine.Vector3(152f, 0f, 0f));
			break;
		case 4:
			obj1 = GetNewPropItem();
			obj2 = GetNewPropItem();
			obj3 = GetNewPropItem();
			obj4 = GetNewPropItem();
			InitDateForObj(obj1, count, 1, new UnityEngine.Vector3(-171f, 0f, 0f));
			InitDateForObj(obj2, count, 2, new UnityEngine.Vector3(-57f, 0f, 0f));
			InitDateForObj(obj3, count, 3, new UnityEngine.Vector3(57f, 0f, 0f));
			InitDateForObj(obj4, count, 4, new UnityEngine.Vector3(171f, 0f, 0f));
			break;
		}
	}

	public void DoHideAnim()
	{
		UnityEngine.Debug.Log("----------------DoHideAnim");
		StartCoroutine(DoHide());
	}

	/// <summary>
	/// Waits one second, then starts all the fades together. Each DOTween call returns at once, so
	/// the coroutine ends right after starting them.
	/// </summary>
	private System.Collections.IEnumerator DoHide()
	{
		yield return new UnityEngine.WaitForSeconds(1f);
		DOObjAlphaAnim(obj1);
		DOObjAlphaAnim(obj2);
		DOObjAlphaAnim(obj3);
		DOObjAlphaAnim(obj4);
	}

	private void DOObjAlphaAnim(UnityEngine.GameObject obj)
	{
		// Unity's overloaded null test also skips slots whose object has been destroyed.
		if (!(obj != null))
		{
			return;
		}
		UnityEngine.UI.Image image = obj.GetComponent<WSLevelStartTaskPropItem>().GetPropImage();
		// Tweens only the alpha, from its current value to 0 over 0.8 seconds, reading and writing
		// the color through the lambdas.
		DG.Tweening.DOTween.ToAlpha(() => image.color, delegate(UnityEngine.Color x)
		{
			image.color = x;
		}, 0f, 0.8f);
		UnityEngine.UI.Image imageBg = obj.GetComponent<WSLevelStartTaskPropItem>().GetPropBgImage();
		DG.Tweening.DOTween.ToAlpha(() => imageBg.color, delegate(UnityEngine.Color x)
		{
			imageBg.color = x;
		}, 0f, 0.8f);
		// The count label is hidden at once rather than faded.
		UnityEngine.UI.Text propNumberText = obj.GetComponent<WSLevelStartTaskPropItem>().GetPropNumberText();
		if (propNumberText != null)
		{
			ZalvoRo.CommonUtil.SetActiveSafe(propNumberText.gameObject, false);
		}
		UnityEngine.Debug.Log("----------------DoHideAnim----------");
	}

	private UnityEngine.GameObject GetNewPropItem()
	{
		UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(mPropItemFab);
		gameObject.transform.SetParent(base.transform);
		// SetParent keeps the world transform by default, so the local position, rotation and
		// scale are reset here to put the copy at the parent's origin at unit size.
		gameObject.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
		gameObject.transform.localRotation = UnityEngine.Quaternion.identity;
		gameObject.transform.localScale = UnityEngine.Vector3.one;
		return gameObject;
	}

	private void InitDateForObj(UnityEngine.GameObject obj, int count, int index, UnityEngine.Vector3 mPosition)
	{
		WSLevelStartTaskPropItem component = obj.GetComponent<WSLevelStartTaskPropItem>();
		// The name follows the slot, not the field: in the three-item layout obj1 is named item2.
		obj.name = "item" + index;
		obj.transform.localPosition = mPosition;
		component.SetItemShow(count, index);
	}
}
public class WSLevelUpdate : ActUpdateLevelStation
{
	public override void UpdateDate()
	{
		QSingleton<WinStreakLevelActivities>.Instance().UpdataActProgress();
	}
}
public class WSMainBubble : UnityEngine.MonoBehaviour
{
	private UnityEngine.GameObject mWSMainBubble;

	public void OnSwingEnd()
	{
		AddParticeObj();
	}

	public void OnSwingEndAfterTime()
	{
		RemoveParticeOBj();
	}

	/// <summary>
	/// Loads and instantiates the bubble prefab only on the first call, then caches it; later calls
	/// just reactivate the cached object. If the prefab is missing, mWSMainBubble stays null and
	/// the next call tries the load again.
	/// </summary>
	public void AddParticeObj()
	{
		if (mWSMainBubble == null)
		{
			UnityEngine.GameObject gameObject = (UnityEngine.Resources.Load("Prefabs/UI/BuddlePartice") as UnityEngine.GameObject);
			if (gameObject != null)
			{
				mWSMainBubble = UnityEngine.Object.Instantiate(gameObject);
				mWSMainBubble.transform.SetParent(base.transform);
				mWSMainBubble.transform.localPosition = new UnityEngine.Vector3(180f, 90f, 0f);
				mWSMainBubble.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
				mWSMainBubble.GetComponent<BubbleParticleController>().SetBubble(1);
			}
		}
		ZalvoRo.CommonUtil.SetActiveSafe(mWSMainBubble, true);
	}

	public void RemoveParticeOBj()
	{
		// Hides the effect instead of destroying it, so AddParticeObj can reuse the same object.
		if (mWSMainBubble != null)
		{
			ZalvoRo.CommonUtil.SetActiveSafe(mWSMainBubble, false);
		}
	}
}
public class WSMainUIAnimEnd : UnityEngine.MonoBehaviour
{
	public void DialogAnimatorEnd()
	{
	}
}
