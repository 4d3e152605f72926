/*
 * Slides a hammer in from x = 6 at the target's height, plays its strike clip, then slides it back
 * out and destroys it. LaunchHammer stores the target, a delay and two callbacks, then places the
 * object. Update runs three flag-driven phases: moving in, waiting for the child Animation to
 * stop, and moving out. The hammer callback fires _delay seconds after arrival. The finish
 * callback fires once the hammer is past x = 6 again, just before destruction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
	public class Hammer : MonoBehaviour
	{
		private bool _willMoveHammerIn, _willMoveHammerOut, _willShowHammerAnim;

		private HammerEffect _hammerEffect, _finishEffect;

		private Vector3 _endPosition;
		private const  string ShowHammerAnim = "ShowHammerAnim";


		private float _delay;

		/// <summary>
		/// Serves both as the entry x and as the threshold for leaving.
		/// </summary>
		private float _hammerPosX = 6f;		// 起始坐标

		/// <summary>
		/// Speed in units per frame. For a target at x = 0, the hammer needs about 15 frames to
		/// arrive (6 / 0.4).
		/// </summary>
		private float _hammerMovingSpeed = 0.4f;		// 锤子运动速度


		private bool _playHammerSound;   // 锤子声音是否响
		private bool _hammerDismiss;   // 锤子是否开始消失




		public void LaunchHammer(Vector3 endPosition, float delay, HammerEffect hammerEffect, HammerEffect finishEffect)
		{
			_delay = delay;
			_endPosition = endPosition;
			_hammerEffect = hammerEffect;
			_finishEffect = finishEffect;
			transform.position = new Vector3(_hammerPosX, _endPosition.y, transform.position.z);
			_willMoveHammerIn = true;
		}


		void Update()
		{
			if (_willMoveHammerIn) 
			{
				// Translate with no space argument moves along the object's own x axis.
				transform.Translate(new Vector3(-_hammerMovingSpeed, 0, 0));
				if(transform.position.x < _endPosition.x)
				{
					// Snapping to the whole _endPosition also sets z to the target's.
					transform.position = _endPosition;
					_willMoveHammerIn = false;
					_willShowHammerAnim = true;
					GetComponentInChildren<Animation>().Play(ShowHammerAnim);
					StartCoroutine(ActivateHammerEffect());
				}
			}

			// A child Animation must exist, because it is looked up every frame. Both conditions
			// are checked, so the out phase starts only after the strike clip started at arrival
			// has finished.
			if (!GetComponentInChildren<Animation>().isPlaying &&  _willShowHammerAnim) 
			{
				_willShowHammerAnim = false;
				_willMoveHammerOut = true;
			}

			if (_willMoveHammerOut) 
			{
				// _playHammerSound makes this coroutine start once. The coroutine lets the hammer
				// begin moving out one frame later, through _hammerDismiss.
				if(!_playHammerSound)
				{
					_playHammerSound = true;
					StartCoroutine(PlayHammerSoundCallback());
				}
				if(_hammerDismiss)
				{
					transform.Translate(new Vector3(_hammerMovingSpeed, 0, 0));
					if(transform.position.x > _hammerPosX)
					{
						_willMoveHammerOut = false;
						_hammerDismiss = false;
						FinishEffect();
					}
				}			
			}
		}


		// 延迟一帧后锤子开始消失
		IEnumerator PlayHammerSoundCallback()
		{
			yield return null;
			_hammerDismiss = true;
		}


		// 播锤子的动效
		IEnumerator ActivateHammerEffect()
		{
			// Counted from arrival, so a larger _delay lets the strike clip run before the effect
			// callback.
			yield return new WaitForSeconds(_delay);
			if(_hammerEffect != null)
				_hammerEffect();
		}


		// 锤子结束回调
		void FinishEffect()
		{
			if(_finishEffect != null)
				_finishEffect();
			Destroy(gameObject);
		}
	}
}
