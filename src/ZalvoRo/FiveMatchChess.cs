/*
 * Flies the fifth matched piece into the vortex along a quadratic Bezier curve.
 * PushFiveMatchChessIntoVortex starts a coroutine that records the start, the vortex position and
 * a control point from FiveMatch, plays the launch clip on the chess child, and waits one second.
 * After that wait it either destroys the object or sets _willBeginPushing. While that flag is set,
 * Update steps the curve parameter each frame and moves the object. Once the parameter passes 1,
 * Update snaps the object to the vortex and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
	// 棋子飞入星云逻辑
	public class FiveMatchChess : MonoBehaviour
	{
		public GameObject chess, timerObject, bombHaloObject, countObject;						// 射出的棋子、倒计时特效、爆炸背景特效、剩余步数特效


		// 棋子路线计算变量
		private Vector3 _startPosition;			// 棋子的贝塞尔曲线起点
		private Vector3 _endPosition;			// 棋子的贝塞尔曲线终点
		private Vector3 _controlPosition;		// 棋子的贝塞尔曲线控制点
		/// <summary>
		/// Curve parameter from 0 to just past 1. Update adds 0.05 per frame, not per second, so
		/// the flight lasts about 21 frames whatever the frame rate.
		/// </summary>
		private float _timeScale;				// 棋子已经飞行的实际时间


		private const string PushFiveMatchChessAnim = "PushFiveMatchChessAnim";			// 飞入星云的动效


		private bool _willBeginPushing = false;		// 动效是否可以开始



		/// <summary>
		/// 射出第5颗棋子；vortexPosition: 星云坐标，effect: 棋子特效。color：当前的棋子，
		/// willPush: 第5颗棋子飞入星云后星云是否启动；假如不满足棋子皆萃条件，第5颗棋子在动画后直接销毁，
		/// 假若满足条件，则会激活星云并继续飞行
		/// </summary>
		/// <param name="vortexPosition">Vortex position.</param>
		/// <param name="effect">Effect.</param>
		/// <param name="color">Color.</param>
		/// <param name="willPush">If set to <c>true</c> will push.</param>
		public void PushFiveMatchChessIntoVortex(Vector3 vortexPosition, ChessEffect effect, ChessColor color, bool willPush)
		{
			StartCoroutine(PushFiveMatchChessIntoVortexWithInterval(vortexPosition, effect, color, willPush));
		}


		IEnumerator PushFiveMatchChessIntoVortexWithInterval(Vector3 vortexPosition, ChessEffect effect, ChessColor color, bool willPush)
		{
			_startPosition = transform.position;
			_endPosition = vortexPosition;
			_controlPosition = FiveMatch.CalculateBezierPathControlPosition(_startPosition, _endPosition);
			chess.GetComponent<Animation>().Play(PushFiveMatchChessAnim);
			// The flag is set only after this wait, so Update leaves the position alone while the
			// launch clip plays.
			yield return new WaitForSeconds(1f); 			// 射出时延迟1s飞行
			if(willPush)
			{
				// 满足皆萃条件，开始飞行
				_willBeginPushing = true;
				// The sorting order is raised only for the flight, so the piece draws in front of
				// canvases with a lower order.
				GetComponentInChildren<Canvas>().sortingOrder = 4;  // 在飞行的时候需要在最前面
			}
			else
			{
				Destroy(gameObject);	// 否则直接摧毁
			}
		}


		void Update()
		{
			if (_willBeginPushing) 
			{
				// The test is strictly greater than 1, so the last step can overshoot the curve.
				// Snapping to _endPosition makes the final frame land exactly on the vortex.
				if(_timeScale > 1)
				{
					transform.position = _endPosition;
					_willBeginPushing = false;
					Destroy(gameObject);   // 飞行完摧毁
					return;
				}
				CalculateRealTimePositionOnBezierPath();  // 计算实时坐标，飞行的时候需要
				_timeScale += 0.05f;
			}
		}


		// 根据贝塞尔曲线公式，计算实际运动的坐标
		void CalculateRealTimePositionOnBezierPath()
		{
			// Quadratic Bezier: for example, t = 0.5 gives 0.25·start + 0.5·control + 0.25·end.
			transform.position = Mathf.Pow(1 - _timeScale, 2) * _startPosition +
				2 * (1 - _timeScale) * _timeScale * _controlPosition +
				Mathf.Pow(_timeScale ,2) * _endPosition;
		}


		// 计算贝塞尔曲线路径的控制定点
		Vector3 CalculateBezierPathControlPosition(Vector3 startPosition, Vector3 endPosition)
		{
			Vector3 middlePoint = 0.5f * (startPosition + endPosition);
			Vector3 diffVec = startPosition - middlePoint;
			Vector3 upNormalizedVec = new Vector3(diffVec.y, -diffVec.x, diffVec.z);
			return upNormalizedVec + middlePoint;
		}
	}
}
