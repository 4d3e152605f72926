/*
 * Holds the display data for one map background cell. UpdateItem and Clone copy the same six
 * fields one by one. The sprite, levelInfo and control are copied as references, so a clone shares
 * its MapLevelInfo and position list with the source, and BackgroundCell sorts that list in place.
 */
using System;
using UnityEngine;

namespace ZalvoRo
{
	public class BackgroundItem : ICloneable
	{
		public Sprite backgroundSprite;

		public bool isShowCloud;
		public bool isComingSoon;

		public int imgIndex;
		public MapLevelInfo levelInfo;
		public MapBackgroundControl control;

		public void UpdateItem(BackgroundItem item)
		{
			backgroundSprite = item.backgroundSprite;
			isShowCloud = item.isShowCloud;
			imgIndex = item.imgIndex;
			levelInfo = item.levelInfo;
			isComingSoon = item.isComingSoon;
			control = item.control;
		}
        
        public object Clone()
        {
			BackgroundItem item = new BackgroundItem();
			item.backgroundSprite = backgroundSprite;
			item.isShowCloud = isShowCloud;
			item.isComingSoon = isComingSoon;
			item.imgIndex = imgIndex;
			item.levelInfo = levelInfo;
			item.control = control;
			return item;
    	}
	}
}
