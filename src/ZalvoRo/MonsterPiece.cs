/*
 * Moves a spawned monster piece to its target with SmoothDamp and runs its callback when it gets
 * there. LaunchMonsterPieceWithEndPosition either sets the moving flag or, when no move is wanted,
 * invokes the callback and destroys the piece at once. Update eases toward the target until x and
 * y are both within 0.001, then snaps and sets _willDestroyMonster. That flag makes the same
 * Update invoke the callback and destroy the piece. ExplodeMonsterPiece sets the flag directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
	// 妖怪碎块动效播放类
	public class MonsterPiece : MonoBehaviour
	{
		private MonsterPieceOverEffect _MonsterPieceOverEffect;
		public SpriteRenderer spriteRender;		// 渲染碎块
		public  GameObject particleEffect;      // 碎块喷发特效
		private Vector3 _endPosition;						// 终点坐标
		private bool _hasCreatedMonsterPiece;		// 已经生成Monster
		private Vector3 _velocity;					// 速度
		private bool _willDestroyMonster;			// 可以销毁Monster


		/// <summary>
		/// 初始化运动参数
		/// </summary>
		/// <param name="endPosition">End position.</param>
		public void LaunchMonsterPieceWithEndPosition(Vector3 endPosition, bool willMove,
			MonsterPieceOverEffect MonsterPieceOverEffect)
		{
			_endPosition = endPosition;
			_MonsterPieceOverEffect = MonsterPieceOverEffect;
			if(willMove)
			{
				_hasCreatedMonsterPiece = true;
			}
			else
			{
				// The callback is invoked without a null check here and in Update, so callers must
				// always pass one.
				_MonsterPieceOverEffect();
				Destroy(gameObject);
			}
		}


		public void SetSprtie(Sprite sprite)
		{
			spriteRender.sprite = sprite;
		}


		// 设置特效显示
		public void SetParticleEffectVisiable(bool visiable)
		{
			particleEffect.SetActive(visiable);
			particleEffect.GetComponent<ParticleSystem>().Play();
		}


		void Update()
		{
			if (_hasCreatedMonsterPiece) 
			{
				// smoothTime is 0.1 s. _velocity must persist across frames, because SmoothDamp
				// reads and updates it through the ref.
				transform.position = Vector3.SmoothDamp(transform.position, _endPosition, ref _velocity, 0.1f); // 缓动
				// Only x and y are tested; z is ignored until the snap sets it.
				if (Mathf.Abs(transform.position.y - _endPosition.y) < 0.001f) 
				{
					if(Mathf.Abs(transform.position.x - _endPosition.x) < 0.001f)
					{
						transform.position = _endPosition; 
						_willDestroyMonster = true;
						_hasCreatedMonsterPiece = false;
					}
				}
			}
			// Checked after the move block, so an arrival is finished in the same frame it
			// happens.
			if(_willDestroyMonster)
			{
				_willDestroyMonster = false;
				_MonsterPieceOverEffect();
				Destroy(gameObject);
			}
		}


		// 销毁动效
		IEnumerator DestroyMonsterPiece()
		{
			yield return new WaitForSeconds(0.3f);
			_MonsterPieceOverEffect();
			Destroy(gameObject);
		}


		// 爆炸
		public void ExplodeMonsterPiece()
		{
			// Works mid-flight: the next Update fires the callback and destroys the piece wherever
			// it is.
			_willDestroyMonster = true;
		}
	}
}
