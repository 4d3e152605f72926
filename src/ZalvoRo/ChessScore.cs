/*
 * Shows a floating "+score" label that rises 0.15 units over half a second through a DOTween move
 * and then destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ZalvoRo
{
	public class ChessScore : MonoBehaviour 
	{
	    //------------------------------------------------------------
		private Transform mTransform;
		private Text mText;
        //------------------------------------------------------------
		void Awake () 
		{
			mTransform = transform;
			// Awake caches the transform and the first child Text, so SetScore must run after
			// Awake.
			mText = GetComponentInChildren<Text>();
		}

		void Start () 
		{
		
		}

		public void SetScore (int score)
		{
			mText.text = string.Format("+{0}", score);
			Vector3 tempVec = mTransform.localPosition + new Vector3(0, 0.15f, 0);
			// The move's completion callback removes the whole GameObject, so each instance shows
			// one score.
			mTransform.DOLocalMove(tempVec, 0.5f).OnComplete(()=>
			                                                 {
				DestroyObject(gameObject);
			});
		}
	}
}
