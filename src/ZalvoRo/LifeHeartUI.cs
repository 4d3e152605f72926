/*
 * Flies a heart image from the object tagged LifeHeart to endTransform along a quadratic Bezier
 * curve. The curve's control point lies _offset to the right of the end point.
 * LaunchFlyingLifeHeart plays the show animation and, after 0.5 s, lets Update advance the curve
 * parameter by 0.06 per frame until it passes 1. The heart then snaps to the end point.
 * LaunchStayingLifeHeart just shows the heart at the end point.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo {
	public class LifeHeartUI : MonoBehaviour {
		public Transform endTransform;

		private Vector3 _startPosition;
		private Vector3 _endPosition;
		private Vector3 _controlPosition;
		private float _offset = 1.5f;

		private float _timeScale;
		private bool _willBeginFlying = false;

		const string ShowLifeHeartAnim = "ShowLifeHeartAnim";
		const string EnlargeLifeHeartAnim = "EnlargeLifeHeartAnim";

		/// <summary>
		/// Both positions are cached here, so later moves of either object are not followed. If no
		/// tagged object exists, the start stays at the zero vector.
		/// </summary>
		void Start () {
			GameObject lifeHeart = GameObject.FindGameObjectWithTag("LifeHeart");
			if (lifeHeart != null) {
				_startPosition = GameObject.FindGameObjectWithTag ("LifeHeart").transform.position;
			}
			_endPosition = endTransform.position;
		}
			
		public void LaunchFlyingLifeHeart() {
			transform.position = _startPosition;
			_controlPosition = new Vector3 (_endPosition.x + _offset, _endPosition.y,_endPosition.z);
			GetComponent<Animation> ().Play(ShowLifeHeartAnim);
			StartCoroutine(ShowFlyingLifeHeart());
		}

		IEnumerator ShowFlyingLifeHeart() {
			yield return new WaitForSeconds (0.5f);
			_willBeginFlying = true;
		}

		public void LaunchStayingLifeHeart() {
			transform.position = _endPosition;
			GetComponent<Animation> ().Play(ShowLifeHeartAnim);
		}

		void Update () {
			if (_willBeginFlying) {
				// Progress is counted per frame, not per second. Seventeen steps reach 1.02, so
				// the flight lasts about 17 frames before the snap.
				if (_timeScale > 1) {
					transform.position = _endPosition;
					_willBeginFlying = false;
					_timeScale = 0;
				} else {
					CalculateRealTimePositionOnBezierPath();
					_timeScale += 0.06f;
				}
			}
		}

		public void ResetFlyingLifeHeart() {
			// Sets alpha to zero, which hides the image.
			GetComponent<Image>().color = new Color(255, 255, 255, 0);
		}

		void CalculateRealTimePositionOnBezierPath() {
			// Quadratic Bezier: (1-t)²·start + 2(1-t)t·control + t²·end. At t = 0.5 the weights
			// are 0.25, 0.5 and 0.25.
			float x = Mathf.Pow(1-_timeScale,2)*_startPosition.x + 2*(1-_timeScale)*_timeScale*_controlPosition.x + Mathf.Pow(_timeScale,2)*_endPosition.x;
			float y = Mathf.Pow(1-_timeScale,2)*_startPosition.y + 2*(1-_timeScale)*_timeScale*_controlPosition.y + Mathf.Pow(_timeScale,2)*_endPosition.y;
			float z = Mathf.Pow(1-_timeScale,2)*_startPosition.z + 2*(1-_timeScale)*_timeScale*_controlPosition.z + Mathf.Pow(_timeScale,2)*_endPosition.z;
			transform.position = new Vector3(x, y, z);
		}
	}
}
