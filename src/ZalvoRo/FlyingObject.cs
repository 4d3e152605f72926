/*
 * Flies a sprite image from this object to a target along one of three paths and reports through
 * callbacks. Each launch method sets the sprite, the target and a callback, then sets one flag
 * that Update handles. Collectables follow a curve that bends downward and run their callback on
 * arrival, being destroyed in the same frame. The boss cake is thrown on an upward curve after a
 * hidden delay and calls back on landing. Pieces taken by the boss move on an accelerating
 * straight line, with their callback fired at launch. All three paths share _timeScale, so each
 * instance is meant for one flight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo
{
	// Coupon飞行到的位置的特效
	public class FlyingObject : MonoBehaviour
	{
		/// <summary>
		/// Set by LaunchFlyingObject; invoked with the end position when a collectable flight
		/// finishes.
		/// </summary>
		private CollectionOverEffect _collectionOverEffect;
		private BossThrowCakeOverEffect _bossThrowCakeOverEffect;
		private BossGetBeatenOverEffect _bossGetBeatenOverEffect;
		/// <summary>
		/// Every launch reads this child's Image and Animation components, so it must carry both.
		/// </summary>
		public GameObject flyingObject;									// 飞行的特效

		/// <summary>
		/// _startPosition is captured in Start. The boss-beaten launches overwrite it with the
		/// start position they are given.
		/// </summary>
		private Vector3 _startPosition, _endPosition, _controlPosition; 
		private float flyingOffsetX, flyingOffsetY;						// 控制点偏离值

		/// <summary>
		/// _timeScale is the path parameter used by all modes. _timeScaleDiff is the growing
		/// per-frame step, used only by the beaten mode.
		/// </summary>
		private float _timeScale, _timeScaleDiff;						// scale
		private bool _willBeginFlying, _willBeginThrowing, _willBeginBeating;	// 是否开始飞，拍等等
		private const string ShowFlyingObjectAnim = "ShowFlyingObjectAnim";
		private const string ShowBossThrowCakeObjectAnim = "ShowBossThrowCakeObjectAnim";
		private const string ShowBossGetBeatenObjectAnim = "ShowBossGetBeatenObjectAnim";



		void Start()
		{
			// Captured once, so the collectable and throw curves start from where the object was
			// placed, not from its moving position.
			_startPosition = transform.position;
		}


		#region 普通Coupon的动效

		// 普通coupon飞行到计分牌
		public void LaunchFlyingFruit(Chess fruitChess, Vector3 endPosition, CollectionOverEffect collectionOverEffect, Sprite sprite = null)
		{
			// A sprite passed by the caller overrides the one looked up from the piece's type,
			// effect and colour.
			if(sprite == null)
			{
              flyingObject.GetComponent<Image>().sprite = GameResourceConfig.Instance.GetChessRenderSprite(fruitChess.chessType, fruitChess.chessEffect, fruitChess.chessColor);
			}
			else
			{
				flyingObject.GetComponent<Image>().sprite = sprite;
			}
			LaunchFlyingObject(endPosition, collectionOverEffect);
		}
		#endregion


		#region 核桃飞行类动效


		public void LaunchFlyingCake(Vector3 endPosition, CollectionOverEffect collectionOverEffect)
		{
			flyingObject.GetComponent<Image>().sprite = GameResourceConfig.Instance.GetChessRenderSprite(ChessType.Cake, ChessEffect.Normal, ChessColor.Invalid);
			LaunchFlyingObject(endPosition, collectionOverEffect);
		}


		// 奶油
		public void LaunchFlyingCream(GridObstacleType type, Vector3 endPosition, CollectionOverEffect collectionOverEffect)
		{
			flyingObject.GetComponent<Image>().sprite = GameResourceConfig.Instance.GetSpecialGridSprite(type);
			LaunchFlyingObject(endPosition, collectionOverEffect);
		}


		// 冰块
		public void LaunchFlyingIce(GridType type, Vector3 endPosition, CollectionOverEffect collectionOverEffect)
		{
			flyingObject.GetComponent<Image>().sprite = GameResourceConfig.Instance.GetSpecialGridSprite(type);
			LaunchFlyingObject(endPosition, collectionOverEffect);
		}



		// 栅栏
		public void LaunchFlyingFence(Vector3 endPosition, CollectionOverEffect collectionOverEffect)
		{
			flyingObject.GetComponent<Image>().sprite = GameResourceConfig.Instance.GetSpecialGridSprite(GridObstacleType.Fence);
			LaunchFlyingObject(endPosition, collectionOverEffect);
		}



		// 妖怪飞入计分牌
		public void LaunchFlyingMonster(Vector3 endPosition, CollectionOverEffect collectionOverEffect)
		{
			flyingObject.GetComponent<Image>().sprite = GameResourceConfig.Instance.GetSpecialGridSprite(GridObstacleType.Monster);
			LaunchFlyingObject(endPosition, collectionOverEffect);
		}


		// 姜饼
		public void LaunchFlyingGingerbread(Vector3 endPosition, Sprite sprite, CollectionOverEffect collectionOverEffect)
		{
			flyingObject.GetComponent<Image>().sprite = sprite;
			LaunchFlyingObject(endPosition, collectionOverEffect);
		}


		// 果冻飞入计分牌
		public void LaunchFlyingPectin(Vector3 endPosition, CollectionOverEffect collectionOverEffect)
		{
			flyingObject.GetComponent<Image>().sprite = GameResourceConfig.Instance.GetSpecialGridSprite(GridObstacleType.Pectin);
			LaunchFlyingObject(endPosition, collectionOverEffect);
		}

		// 小金鸭
		public void LaunchFlyingDuck(Vector3 endPosition, CollectionOverEffect collectionOverEffect)
		{
			flyingObject.GetComponent<Image>().sprite = GameResourceConfig.Instance.GetChessRenderSprite(ChessType.Duck, ChessEffect.Normal, ChessColor.Invalid);
			LaunchFlyingObject(endPosition, collectionOverEffect);
		}


		// 足球
		public void LaunchFlyingFootball(Vector3 endPosition, CollectionOverEffect collectionOverEffect)
		{
			flyingObject.GetComponent<Image>().sprite = GameResourceConfig.Instance.GetChessRenderSprite(ChessType.Football, ChessEffect.Normal, ChessColor.Invalid);
			LaunchFlyingObject(endPosition, collectionOverEffect);
		}



		// 萤火虫
		public void LaunchFlyingFireFly(Vector3 endPosition, CollectionOverEffect collectionOverEffect)
		{
			flyingObject.GetComponent<Image>().sprite = GameResourceConfig.Instance.GetSpecialGridSprite(GridObstacleType.FireFly);
			LaunchFlyingObject(endPosition, collectionOverEffect);
		}

		#endregion


		// 普通动效
		private void LaunchFlyingObject(Vector3 endPosition, CollectionOverEffect collectionOverEffect)
		{
			_endPosition = endPosition;
			_collectionOverEffect = collectionOverEffect;
			// The control point is 3 units straight below the start, so the path bends downward.
			// At t = 0.5 it is 0.75·start + 0.25·end, lowered by 1.5 units.
			flyingOffsetY = 3f;
			_controlPosition = new Vector3(transform.position.x, 
				transform.position.y - flyingOffsetY, transform.position.z);
			// Update steps 0.08 per frame, reaching 1.04 after 13 frames, and arrives on the next
			// frame.
			_willBeginFlying = true;
			flyingObject.GetComponent<Animation>().Play(ShowFlyingObjectAnim);   // 大小变化
		}


		#region Boss飞行动效


		// Boss发射盘子
		public void LaunchBossThrowCakeObject(Vector3 endPosition, BossThrowCakeOverEffect bossThrowCakeOverEffect)
		{
			_bossThrowCakeOverEffect = bossThrowCakeOverEffect;
			// The image stays hidden through the 0.35 s wait in the coroutine, then is shown when
			// the throw starts.
			flyingObject.GetComponent<Image>().enabled = false;
			flyingObject.GetComponent<Image>().sprite = GameResourceConfig.Instance.GetChessRenderSprite(ChessType.Cake, ChessEffect.Normal, ChessColor.Invalid);
			_endPosition = endPosition;
			// The control point sits 2 units above the start. Its x is shifted by 0.5, by -0.5, or
			// not at all, depending on how the target's x compares with the start's x.
			if(_endPosition.x > _startPosition.x) {
				flyingOffsetX = 0.5f;
			}
			else if(_endPosition.x < -_startPosition.x) {
				flyingOffsetX = -0.5f;
			}
			else {
				flyingOffsetX = 0f;
			}
			flyingOffsetY = 2f;
			_controlPosition = new Vector3(transform.position.x + flyingOffsetX, 
				transform.position.y + flyingOffsetY, transform.position.z);
			// The sound plays at call time, before the hidden delay.
			SoundControl.Instance.PlayLevelTaskAppear();
			StartCoroutine(LaunchBossThrowCakeObjectWithInterval());
		}


		IEnumerator LaunchBossThrowCakeObjectWithInterval()
		{
			yield return new WaitForSeconds(0.35f);
			flyingObject.GetComponent<Image>().enabled = true;
			// The throwing flag is set only after the delay, so Update does not move the cake
			// while it is hidden.
			_willBeginThrowing = true;
			flyingObject.GetComponent<Animation>().Play(ShowBossThrowCakeObjectAnim);
		}


		// Boss收取棋子
        public void LaunchBossGetBeatenObject(Vector3 startPosition, Chess fruitChess, Vector3 endPosition, 
			BossGetBeatenOverEffect bossGetBeatenOverEffect)
		{
			_bossGetBeatenOverEffect = bossGetBeatenOverEffect;
			flyingObject.GetComponent<Image>().sprite = GameResourceConfig.Instance.GetChessRenderSprite(fruitChess.chessType, fruitChess.chessEffect, fruitChess.chessColor);
			_startPosition = startPosition;
			_endPosition = endPosition;
			// For a piece taken by the boss, the callback fires at launch and receives the start
			// position, not the end. The flight that follows is only visual.
			StartCoroutine(ActivateBossGetBeatenOverEffect(_startPosition, 0f));
			_willBeginBeating = true;
			flyingObject.GetComponent<Animation>().Play(ShowBossGetBeatenObjectAnim);
		}


		// Boss收取障碍物
		public void LaunchBossGetBeatenObject(Vector3 startPosition, GridObstacleType type, Vector3 endPosition, BossGetBeatenOverEffect bossGetBeatenOverEffect, float delay = 0f)
		{
			_bossGetBeatenOverEffect = bossGetBeatenOverEffect;
			flyingObject.GetComponent<Image>().sprite = GameResourceConfig.Instance.GetSpecialGridSprite(type);
			_startPosition = startPosition;
			_endPosition = endPosition;
			// The delay must be shorter than the flight of about 14 frames. Destroying the object
			// stops this coroutine, and the callback would then not run.
			StartCoroutine(ActivateBossGetBeatenOverEffect(_startPosition, delay));
			_willBeginBeating = true;
			flyingObject.GetComponent<Animation>().Play(ShowBossGetBeatenObjectAnim);
		}


		// Boss收取冰块
		public void LaunchBossGetBeatenObject(Vector3 startPosition, GridType type, Vector3 endPosition, BossGetBeatenOverEffect bossGetBeatenOverEffect)
		{
			_bossGetBeatenOverEffect = bossGetBeatenOverEffect;
			flyingObject.GetComponent<Image>().sprite = GameResourceConfig.Instance.GetSpecialGridSprite(type);
			_startPosition = startPosition;
			_endPosition = endPosition;
			StartCoroutine(ActivateBossGetBeatenOverEffect(_startPosition, 0f));
			_willBeginBeating = true;
			flyingObject.GetComponent<Animation>().Play(ShowBossGetBeatenObjectAnim);
		}

		#endregion


		void Update()
		{
			#region 普通动效
			if (_willBeginFlying) 
			{
				// Once the parameter passes 1, Update snaps to the end, invokes the callback with
				// the end position and destroys the object in the same frame.
				if(_timeScale > 1)
				{
					transform.position =  _endPosition;
					_willBeginFlying = false;
					if(_collectionOverEffect != null)
					{
						_collectionOverEffect(_endPosition);
					}
					Destroy(gameObject);
					return;
				}
				CalculateRealTimePositionOnBezierPath(2);
				_timeScale += 0.08f;
			}
			#endregion

			#region Boss投掷动效
			if (_willBeginThrowing) 
			{
				if(_timeScale > 1)
				{
					transform.position = _endPosition;
					_willBeginThrowing = false;
					// The object lives 0.5 s after landing. The callback runs from its own
					// coroutine, started alongside with no delay.
					StartCoroutine(DestroyFlyingObject(0.5f));
					StartCoroutine(ActivateBossThrowCakeOverEffect(_endPosition, 0f));
					return;
				}
				CalculateRealTimePositionOnBezierPath(2);
				_timeScale += 0.1f;
			}
			#endregion

			#region Boss拍解动效
			if (_willBeginBeating) 
			{
				if(_timeScale > 1)
				{
					transform.position = _endPosition;
					_willBeginBeating = false;
					// No callback is needed here, because the beaten callback already fired at
					// launch.
					StartCoroutine(DestroyFlyingObject(0f));
					return;
				}
				CalculateRealTimePositionOnBezierPath(1);
				// The step grows by 0.01 each frame (0.01, 0.02, ...), so after n frames
				// _timeScale is 0.01·n(n+1)/2. It passes 1 at n = 14 (1.05), making the piece
				// accelerate along the line.
				_timeScaleDiff += 0.01f;
				_timeScale += _timeScaleDiff;
			}

			#endregion
		}


		IEnumerator DestroyFlyingObject(float delay)
		{
			yield return new WaitForSeconds(delay);
			Destroy(gameObject);
		}


		IEnumerator ActivateCollectionOverEffect(Vector3 endPosition, float delay)
		{
			yield return new WaitForSeconds(delay);
			if(_collectionOverEffect != null)
			    _collectionOverEffect(endPosition);
			StartCoroutine(DestroyFlyingObject(0f));
		}

		IEnumerator ActivateBossThrowCakeOverEffect(Vector3 chessPosition, float delay)
		{
			yield return new WaitForSeconds(delay);
			if(_bossThrowCakeOverEffect != null)
			    _bossThrowCakeOverEffect(chessPosition);
		}

		IEnumerator ActivateBossGetBeatenOverEffect(Vector3 chessPosition, float delay)
		{
			yield return new WaitForSeconds(delay);
			if(_bossGetBeatenOverEffect != null)
				_bossGetBeatenOverEffect(chessPosition);
		}



		// 根据贝塞尔曲线公式，计算实际运动的坐标
		void CalculateRealTimePositionOnBezierPath(int level)
		{
			// Level 1 interpolates linearly between start and end; for example, t = 0.25 gives
			// 0.75·start + 0.25·end. Level 2 is the quadratic curve through _controlPosition. Any
			// other level leaves the position unchanged.
			switch (level) 
			{
			case 1:
				{
					// 直线
					transform.position = (1- _timeScale) * _startPosition + _timeScale * _endPosition;
					break;
				}
			case 2:
				{
					// 曲线
					transform.position = Mathf.Pow(1 - _timeScale, 2) * _startPosition +
						2 * (1 - _timeScale) * _timeScale * _controlPosition +
						Mathf.Pow(_timeScale ,2) * _endPosition;
					break;
				}
			}

		}
	}
}
