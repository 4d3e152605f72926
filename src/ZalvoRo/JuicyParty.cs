/*
 * Points the child Canvas at the main camera on Start. Destroys the object on the first frame its
 * child Animation is not playing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo
{
	// Juicy party 动效，播放完毕后销毁
	public class JuicyParty : MonoBehaviour
	{
		void Start()
		{
			GetComponentInChildren<Canvas>().worldCamera = Camera.main;
		}


		void Update()
		{
			if (!GetComponentInChildren<Animation>().isPlaying) 
			{
				Destroy(gameObject);
			}
		}

	}
}
