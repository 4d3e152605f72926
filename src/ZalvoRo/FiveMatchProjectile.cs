/*
 * Moves the vortex's projection from where it spawned to a board position, then fades it out. The
 * public method starts a coroutine that records start, end and a FiveMatch control point, plays
 * the receive clip and, after one second, sets _willBeginReceiving. Update then steps the curve
 * parameter 0.05 per frame. When the parameter passes 1, Update snaps to the target, clears the
 * flag and starts a coroutine that plays the dismiss clip and destroys the object half a second
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
	// 第五颗棋子飞入星云时激活的星云投射到棋盘的坐标的动效
	public class FiveMatchProjectile : MonoBehaviour
	{
		// 飞行坐标：开始，结束，控制
		private Vector3 _startPosition;	
		private Vector3 _endPosition;	
		private Vector3 _controlPosition;

		// 飞行时间Scale
		private float timeScale = 0f;

		private const string  ReceiveFiveMatchProjectileAnim = "ReceiveFiveMatchProjectileAnim";   //飞入动效
		private const string DismissFiveMatchProjectileAnim = "DismissFiveMatchProjectileAnim";   //消失动效

		private bool _willBeginReceiving = false;   //飞行是否开始



		/// <summary>
		/// 第五颗棋子飞入漩涡后，漩涡投射到棋盘的坐标
		/// </summary>
		/// <param name="chessPosition">Chess position.</param>
		public void ReceiveFiveMatchProjectileFromVortex(Vector3 chessPosition)
		{
			StartCoroutine(ReceiveFiveMatchProjectileFromVortexWithInterval(chessPosition));
		}


		// 射出动效
		IEnumerator ReceiveFiveMatchProjectileFromVortexWithInterval(Vector3 chessPosition)
		{
			// 初始化运动参数
			_startPosition = transform.position;
			_endPosition = chessPosition;
			_controlPosition = FiveMatch.CalculateBezierPathControlPosition(_startPosition, _endPosition);
			// 播动画
			GetComponent<Animation>().Play(ReceiveFiveMatchProjectileAnim);
			// 延迟开始运动
			yield return new WaitForSeconds(1f);
			_willBeginReceiving = true;
		}


		void Update()
		{
			if (_willBeginReceiving) 
			{
				if(timeScale > 1)   //运动结束
				{
					transform.position = _endPosition;
					// The flag is cleared before the dismiss coroutine starts, so later frames
					// cannot start it a second time.
					_willBeginReceiving = false;
					StartCoroutine(DestroyFiveMatchProjectile());   //运动结束后开始消失
					return;
				}
				// 运动中实时计算运动轨迹实时坐标
				CalculateRealTimePositionOnBezierPath();
				// timeScale is stepped per frame rather than by elapsed time, so the move takes
				// about 21 frames, and its length in seconds depends on the frame rate.
				timeScale += 0.05f;
			}
		}


		// 投射消失的动效
		IEnumerator DestroyFiveMatchProjectile()
		{
			GetComponent<Animation>().Play(DismissFiveMatchProjectileAnim);
			// The dismiss clip gets 0.5 s before the object is removed.
			yield return new WaitForSeconds(0.5f);
			Destroy(gameObject);
		}


		// 计算真实坐标
		void CalculateRealTimePositionOnBezierPath()
		{
			transform.position = Mathf.Pow(1 - timeScale, 2) * _startPosition +
				2 * (1 - timeScale) * timeScale * _controlPosition +
				Mathf.Pow(timeScale ,2) * _endPosition;
		}




		// 计算控制点坐标
		Vector3 CalculateBezierPathControlPosition(Vector3 startPosition, Vector3 endPosition)
		{
			Vector3 middlePoint = 0.5f * (startPosition + endPosition);
			Vector3 diffVec = startPosition - middlePoint;
			Vector3 upNormalizedVec = new Vector3(diffVec.y, -diffVec.x, diffVec.z);
			return upNormalizedVec + middlePoint;
		}
	}
}
