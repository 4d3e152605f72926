/*
 * Plays a reward animation in which ten coin objects fly from startPos to the top bar's coin text,
 * one every 0.15 seconds. Another script sets isCoinsFly; the next Update clears it, credits
 * goldNum coins at once, spawns the coins and starts DoPlayObjAnim. DoPlayObjAnim then re-invokes
 * itself until the list is empty. As each coin lands it spawns a particle object, plays a sound
 * and steps the displayed coin count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ZalvoRo;
using UnityEngine;
using UnityEngine.UI;

public class CoinsFlyControl : MonoBehaviour
{
    public delegate void FlyAnimCompleted();

    public static Vector3 targetPos;

	public bool isCoinsFly;

	public Vector3 startPos;

	public GameObject mOneCoins;

	public GameObject mPSGameObject;

	/// <summary>
	/// Number of coins to credit. When it is a multiple of 5, each landing coin adds goldNum / 5 to
	/// the displayed total.
	/// </summary>
	public int goldNum;

	public int addgoldNum;

	private int showInTopCoinsNumb;

	private Tweener tr;

	private List<GameObject> objs = new List<GameObject>();

	public event CoinsFlyControl.FlyAnimCompleted flyAnimCompleted;

	private void Start()
	{
		isCoinsFly = false;
	}

	private void Update()
	{
		if (isCoinsFly)
		{
			Debug.Log("CoinsFlyControl Update isCoinsFly");
			isCoinsFly = false;
			GameMapData.SetIsCoinsFlying(true);
			// Example: with 200 coins and goldNum 50, the display starts at 200 while the real
			// amount becomes 250. Each landing adds 10, so the fifth coin shows 250. Later coins
			// would pass 250, so the guard below leaves the text alone. When goldNum is not a
			// multiple of 5, addgoldNum is 0 and the text is not stepped.
			if (goldNum != 0)
			{
				if (goldNum % 5 == 0)
				{
					addgoldNum = goldNum / 5;
				}
				else
				{
					addgoldNum = 0;
				}
				showInTopCoinsNumb = GameInfoManager.CreateInstance().coinAmount;
				GameInfoManager.CreateInstance().AddCoinsWithEvent(goldNum);
			}
			for (int i = 0; i < 10; i++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(mOneCoins, base.transform);
				gameObject.transform.position = startPos;
				gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
				objs.Add(gameObject);
			}
			DoPlayObjAnim();
		}
	}

	private IEnumerator AddCoins()
	{
		yield return new WaitForSeconds(0.1f);
		GameInfoManager.CreateInstance().AddCoinsWithEvent(goldNum);

	}

	private void DoPlayObjAnim()
	{
		GameObject gameObject = null;
		if (objs.Count > 0)
		{
			gameObject = objs[0];
			objs.Remove(gameObject);
		}
		if (gameObject != null)
		{
			Tweener tweener = gameObject.transform.DOMove(MapTopPanelControl.mCoinsTextPos, 0.8f, false);
			tweener.SetEase(Ease.InFlash);
			tweener.SetAutoKill(false);
			tweener.OnComplete(delegate
			{
				UnityEngine.Object.Destroy(gameObject);
				GameObject gameObject2 = UnityEngine.Object.Instantiate(mPSGameObject, base.transform);
				gameObject2.transform.position = MapTopPanelControl.mCoinsTextPos;
				if (base.transform.parent.transform.Find("MapTop") != null)
				{
					Transform transform = base.transform.parent.transform.Find("MapTop");
					if (transform != null)
					{
						Text mCoinsText = transform.gameObject.GetComponent<MapTopPanelControl>().mCoinsText;
						if (addgoldNum > 0 && mCoinsText != null)
						{
							showInTopCoinsNumb += addgoldNum;
							if (showInTopCoinsNumb <= GameInfoManager.CreateInstance().coinAmount)
							{
								mCoinsText.text = showInTopCoinsNumb.ToString();
							}
						}
						SoundControl.Instance.PlayGetCoins();
					}
				}
			});
			// Fires when the last coin has been taken from the list, before its tween ends. It
			// expects a handler registered through SetFlyAnimCompleted. The Invoke below still
			// runs once more, finds the list empty, and does nothing.
			if (objs.Count == 0)
			{
				GameMapData.SetIsCoinsFlying(false);
                this.flyAnimCompleted();
			    CancelInvoke();
			}
			tweener.Play();
			Tweener tweener2 = gameObject.transform.DOScale(new Vector3(1f, 1f, 1f), 0.6f);
			tweener2.Play();
			Invoke("DoPlayObjAnim", 0.15f);
		}
	}

    /// <summary>
    /// Replaces any handler set earlier with this single one.
    /// </summary>
    public void SetFlyAnimCompleted(FlyAnimCompleted completed)
    {
        this.flyAnimCompleted = new FlyAnimCompleted(completed);
    }
}
