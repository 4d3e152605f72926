/*
 * Exposes the map-win-star sound on a component so scene objects can trigger it.
 */
using UnityEngine;

public class LevelStarSound : MonoBehaviour {

	public void PlayMapWinStar()
	{
		ZalvoRo.SoundControl.Instance.PlayMapWinStar();
	}

}
