/*
 * Moves the reward heart toward endTransform while _willBeginFlying is set, then destroys it 0.2 s
 * after arrival. The launch method places endTransform at the target, puts the control point
 * flyingOffset units below the current position and sets the flag. Update then steps the curve
 * parameter, moving more slowly in the first half.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
	// 通关奖励体力动效
	public class FlyingLifeHeart : MonoBehaviour
	{
		public Transform startTransform, endTransform;   //起始坐标包围盒

		private Vector3 _controlPosition;	 //控制坐标
		private float _timeScale;   //运动scale
		private bool _willBeginFlying; //运动是否开始
		private float flyingOffset = 2f;



		/// <summary>
		/// 体力终点
		/// </summary>
		/// <param name="endPosition">End position.</param>
		private void LaunchFlyingObject(Vector3 endPosition)
		{
			// The end point is kept as endTransform's position, which Update and the curve read
			// every frame.
			endTransform.position = endPosition;

			_controlPosition = new Vector3(transform.position.x, 
				transform.position.y - flyingOffset, transform.position.z); //计算控制点

			_willBeginFlying = true;  //运动开始
		}


		void Update()
		{
			if (_willBeginFlying) 
			{
				if(_timeScale > 1)	// 运动结束
				{
					transform.position =  endTransform.position;
					_willBeginFlying = false;
					StartCoroutine(DestroyFlyingObject());   //运动结束后动效结束
					return;
				}
				CalculateRealTimePositionOnBezierPath();  // 计算实时坐标
				// Worked steps: 0.03 per frame until the parameter exceeds 0.5 (0.48 + 0.03 = 0.51
				// after 17 frames). After that it adds 0.05 per frame and passes 1 at about 1.01
				// ten frames later, so the first half takes longer than the second.
				if(_timeScale <= 0.5f)   //运动缓动
				{
					_timeScale += 0.03f;
				}
				else
				{
					_timeScale += 0.05f;
				}
			}
		}


		// 结束逻辑
		IEnumerator DestroyFlyingObject()
		{
			yield return new WaitForSeconds(0.2f);
			Destroy(gameObject);
		}


		void CalculateRealTimePositionOnBezierPath()
		{
			transform.position = Mathf.Pow(1 - _timeScale, 2) * transform.position + 2 * (1 - _timeScale) * _timeScale * _controlPosition +
				Mathf.Pow(_timeScale ,2) * endTransform.position;
		}
	}
}
