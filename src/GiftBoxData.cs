/*
 * A lazily created, process-wide holder for gift box type and dialog flags, such as
 * mIsLevelRushDialogShow, which GiftBoxControl reads.
 */
using UnityEngine;

public class GiftBoxData{
	public GiftBoxControl.BoxType BoxType;
	public GiftBoxConfig.GiftBoxType GiftType;
	public bool mInGiveTipUI;
	public bool mIsLevelRushDialogShow;

	
	private static GiftBoxData mData;

	public static GiftBoxData Instance{
		get{
			if (mData == null) {
				mData = new GiftBoxData ();
			}
			return mData;
			}
	}
}
