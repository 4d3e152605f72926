/*
 * Spawns monster piece objects and launches them toward board positions. One path plays the
 * visible maker's clip, waits 0.2 s and spawns a single piece at the maker, always moving. The
 * other two spawn a single or double piece at a given start with no maker clip. A piece whose
 * start equals its target runs the callback at once and is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
	// 妖怪生产器动效
	public class MonsterMaker : MonoBehaviour {
		public GameObject MonsterPiecePrefab;	// 妖怪碎块
		public GameObject Monster2PiecePrefab;  // 双碎块
		public GameObject MonsterMakerContent;  // 妖怪生产器

		// 射出一块碎块
		public void LaunchMonsterPieceWithVisibleMonsterMaker(Vector3 endPosition, 
			MonsterPieceOverEffect MonsterPieceOverEffect)
		{
			StartCoroutine(LaunchMonsterPieceAfterShakingMonsterMaker(endPosition, MonsterPieceOverEffect));
		}


		// 射出一块碎块
		IEnumerator LaunchMonsterPieceAfterShakingMonsterMaker(Vector3 endPosition, 
			MonsterPieceOverEffect MonsterPieceOverEffect)
		{
            // Plays the default clip of the content's Animation before the piece appears.
            MonsterMakerContent.GetComponent<Animation>().Play();

			yield return new WaitForSeconds(0.2f);

			// Spawned at the maker's own position after the 0.2 s delay.
			GameObject MonsterPiece = Instantiate(MonsterPiecePrefab, transform.position ,
				Quaternion.identity);

			MonsterPiece.GetComponent<MonsterPiece>().LaunchMonsterPieceWithEndPosition(endPosition, true,
				MonsterPieceOverEffect);
		}


		// 发射一块，带坐标
		public MonsterPiece LaunchMonsterPieceWithInvisibleMonsterMaker(Vector3 startPosition, 
			Vector3 endPosition, MonsterPieceOverEffect MonsterPieceOverEffect, bool showParticle = false)
		{
			GameObject MonsterPieceGO = Instantiate(MonsterPiecePrefab, 
				startPosition , Quaternion.identity);
			MonsterPiece MonsterPieceObject = MonsterPieceGO.GetComponent<MonsterPiece>();
			// Particle visibility is set only on this path; the other spawns keep the prefab's
			// particle state.
			MonsterPieceObject.SetParticleEffectVisiable(showParticle);
			// Unity's Vector3 == compares with a small tolerance, so nearly equal positions count
			// as equal and the piece finishes immediately.
			if(startPosition == endPosition)
			{
				MonsterPieceObject.LaunchMonsterPieceWithEndPosition(endPosition, false, MonsterPieceOverEffect);
			}
			else
			{
				MonsterPieceObject.LaunchMonsterPieceWithEndPosition(endPosition, true, MonsterPieceOverEffect);
			}

			// Returned so the caller can keep a handle, for example to call ExplodeMonsterPiece.
			// In the no-move case the object has already been queued for destruction.
			return MonsterPieceObject;
		}



		// 发射两块碎块
		public void LaunchMonsterSplitDoublePieceWithInvisibleMonsterMaker(Vector3 startPosition, 
			Vector3 endPosition, MonsterPieceOverEffect MonsterPieceOverEffect)
		{
			GameObject MonsterPiece2GO = Instantiate(Monster2PiecePrefab, 
				startPosition , Quaternion.identity);
			MonsterPiece MonsterPiece2Object = MonsterPiece2GO.GetComponent<MonsterPiece>();
			if(startPosition == endPosition)
			{
				MonsterPiece2Object.LaunchMonsterPieceWithEndPosition(endPosition, false, MonsterPieceOverEffect);
			}
			else
			{
				MonsterPiece2Object.LaunchMonsterPieceWithEndPosition(endPosition, true, MonsterPieceOverEffect);
			}
		}
 	}
}
