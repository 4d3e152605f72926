/*
 * Central lookup of sprites and materials for board pieces, grid obstacles, conveyors and props,
 * filled in on a prefab. Instance loads that prefab from Resources/Config/GameResourceConfig on
 * first access, instantiates it and parents the copy under the DontDesotyObjs holder so it
 * outlives scene loads. Awake and OnDestroy keep the static reference on the live copy, so access
 * after destruction loads a fresh one. Each Get method maps a game enum, id or name to one
 * serialized field and returns null when nothing matches.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace ZalvoRo
{
	public class GameResourceConfig : MonoBehaviour
	{
		/// <summary>
		/// Indexed by ChessColor value minus one, like the other per-color arrays below, so every
		/// such array must keep the same color order.
		/// </summary>
		public Sprite[] m_NormalChessSprites;

		public Sprite[] m_RowElimChessSprites;

		public Sprite[] m_ColumnElimChessSprites;

		public Sprite[] m_TNTElimChessSprites;

		public Sprite m_UniversalChessSprites;

		public Sprite[] m_GingerbreadSprites;

		public Sprite[] m_TimerSprites;

		public Sprite[] m_SecretBoxSprites;

		public Sprite[] m_DiscolorSprites;

		public Sprite m_CakeSprite;

		public Sprite m_DuckSprite;

		public Sprite m_FootBallSprite;

		public Sprite m_IceSprite;

		public Sprite m_DoubleIceSprite;

		public Sprite m_CreamSprite;

		public Sprite m_DoubleCreamSprite;

		public Sprite m_TripleCreamSprite;

		public Sprite m_QuadrupleCreamSprite;

		public Sprite m_PentaCreamSprite;

		public Sprite m_EmptyPaiSprite;

		public Sprite m_PaiSliceSprite;

		public Sprite m_DoublePaiSliceSprite;

		public Sprite m_FenceSprite;

		public Sprite m_PectinSprite;

		public Sprite m_PectinWellSprite;

		public Sprite m_TransparentPaperSprite;

		public Sprite m_MonsterSprite;

		public Sprite m_MonsterSplitDoubleSprite;

		/// <summary>
		/// Indexed by props id minus one; m_PropsGraySprites uses the same ids and is chosen when
		/// the prop is not unlocked.
		/// </summary>
		public Sprite[] m_PropsSprites;

		public Sprite[] m_PropsGraySprites;

		/// <summary>
		/// Slot 0 serves straight directions and slot 1 diagonals; ConveySprites also needs slot 2
		/// for any other direction, while materials fall back to slot 0.
		/// </summary>
		public Sprite[] ConveySprites;
		public Material[] ConveyMaterial;

		public Sprite m_FireFlySprite;

		public Sprite m_DoubleFireFlySprite;

		public Sprite m_TripleFireFlySprite;

		public Sprite m_QuadrupleFireFlySprite;

		/// <summary>
		/// Searched by sprite name in GetNormalUsedSprite; the two constants below are sprite names
		/// for that lookup.
		/// </summary>
		public List<Sprite> m_NormalUsedSpriteList;

		public const string NormalUsedSpriteName_propnumUnLock = "game_props_number_bg";

		public const string NormalUsedSpriteName_propnumLocked = "game_props_number_bg_gray";

		private static GameResourceConfig m_Instance;

		public static GameResourceConfig Instance {
			get {
				if (m_Instance == null) {
					// If the prefab is absent, m_Instance stays null and each later access retries
					// the load.
					GameObject obj = Resources.Load ("Config/GameResourceConfig") as GameObject;
					if (obj != null) {
						// Awake on the new copy also sets m_Instance during Instantiate.
						GameObject GameResourceConfigObject = (GameObject)GameObject.Instantiate (obj);
						m_Instance = GameResourceConfigObject.GetComponent<GameResourceConfig> ();
						GameResourceConfigObject.name = "GameResourceConfig";
						DontDesotyObjs.GetInstance ().AddObj (GameResourceConfigObject);
					}
				}
				return m_Instance;
			}
		}

		void Awake ()
		{
			m_Instance = this;
		}

		void Start ()
		{
		
		}

		void OnDestroy ()
		{
			// Clearing here makes the next Instance access load a new copy instead of returning a
			// destroyed object.
			m_Instance = null;
		}

		/// <summary>
		/// Vector2.Equals compares components exactly, so a direction such as (0.99, 0) matches no
		/// case and gets slot 2; the four axis unit vectors give slot 0 and the VectorUtils
		/// diagonals give slot 1.
		/// </summary>
		public Sprite GetConveySpriteWithDirection (Vector2 direction)
		{
			if (direction.Equals (Vector2.left) || direction.Equals (Vector2.right) || direction.Equals (Vector2.down) || direction.Equals (Vector2.up)) {
				return ConveySprites [0];
			} else if (direction.Equals (VectorUtils.LeftUp) || direction.Equals (VectorUtils.RightDown) || direction.Equals (VectorUtils.LeftDown) || direction.Equals (VectorUtils.RightUp)) {
				return ConveySprites [1];
			} else {
				return ConveySprites [2];
			}
		}
		/// <summary>
		/// Same direction test as the sprite getter, but unmatched directions reuse material 0, so
		/// ConveyMaterial is only read at indexes 0 and 1.
		/// </summary>
		public Material GetConveyMaterialWithDirection (Vector2 direction)
		{
			if (direction.Equals (Vector2.left) || direction.Equals (Vector2.right) || direction.Equals (Vector2.down) || direction.Equals (Vector2.up)) {
				return ConveyMaterial [0];
			} else if (direction.Equals (VectorUtils.LeftUp) || direction.Equals (VectorUtils.RightDown) || direction.Equals (VectorUtils.LeftDown) || direction.Equals (VectorUtils.RightUp)) {
				return ConveyMaterial [1];
			} else {
				return ConveyMaterial [0];
			}
		}

		/// <summary>
		/// Per-color piece types pick from their array at index (int)chessColor - 1, so a color
		/// value of 3 gives element 2. Colors at or below NONE or past the array length give null
		/// rather than an index error. Universal ignores color, and unhandled types or effects
		/// return null.
		/// </summary>
		public Sprite GetChessRenderSprite (ChessType chessType, ChessEffect chessEffect, ChessColor chessColor)
		{
			Sprite sprite = null;
			switch (chessType) {
			case ChessType.Normal:
				if (chessEffect == ChessEffect.Normal) {
					if (chessColor > ChessColor.NONE && (int)chessColor <= m_NormalChessSprites.Length) {
						sprite = m_NormalChessSprites [(int)chessColor - 1];
					}
				} else if (chessEffect == ChessEffect.RowElim) {
					if (chessColor > ChessColor.NONE && (int)chessColor <= m_RowElimChessSprites.Length) {
						sprite = m_RowElimChessSprites [(int)chessColor - 1];
					}
				} else if (chessEffect == ChessEffect.ColumnElim) {
					if (chessColor > ChessColor.NONE && (int)chessColor <= m_ColumnElimChessSprites.Length) {
						sprite = m_ColumnElimChessSprites [(int)chessColor - 1];
					}
				} else if (chessEffect == ChessEffect.TNT) {
					if (chessColor > ChessColor.NONE && (int)chessColor <= m_TNTElimChessSprites.Length) {
						sprite = m_TNTElimChessSprites [(int)chessColor - 1];
					}

				} else if (chessEffect == ChessEffect.Universal) {
					// One sprite serves every color.
					sprite = m_UniversalChessSprites;
				}
				break;
			case ChessType.Gingerbread:
				if (chessColor > ChessColor.NONE && (int)chessColor <= m_GingerbreadSprites.Length) {
					sprite = m_GingerbreadSprites [(int)chessColor - 1];
				}
				break;
			case ChessType.Timer:
				if (chessColor > ChessColor.NONE && (int)chessColor <= m_TimerSprites.Length) {
					sprite = m_TimerSprites [(int)chessColor - 1];
				}
				break;
			case ChessType.SecretBox:
				if (chessColor > ChessColor.NONE && (int)chessColor <= m_SecretBoxSprites.Length) {
					sprite = m_SecretBoxSprites [(int)chessColor - 1];
				}
				break;
			case ChessType.Discolor:
				if (chessColor > ChessColor.NONE && (int)chessColor <= m_DiscolorSprites.Length) {
					sprite = m_DiscolorSprites [(int)chessColor - 1];
				}
				break;
			// Cake, Duck and Football each use one sprite regardless of color and effect.
			case ChessType.Cake:
				sprite = m_CakeSprite;
				break;
			case ChessType.Duck:
				sprite = m_DuckSprite;
				break;
			case ChessType.Football:
				sprite = m_FootBallSprite;
				break;
			default:
				break;
			}
		
			return sprite;
		}

		/// <summary>
		/// Only Ice and DoubleIce have sprites here; other grid types return null.
		/// </summary>
		public Sprite GetSpecialGridSprite (GridType gridType)
		{
			Sprite sprite = null;
			switch (gridType) {
			case GridType.Ice:
				sprite = m_IceSprite;
				break;
			case GridType.DoubleIce:
				sprite = m_DoubleIceSprite;
				break;
			default:
				break;
			}

			return sprite;
		}

		/// <summary>
		/// Overload for obstacles on a grid: each obstacle level, from single to penta cream and
		/// single to quadruple firefly, has its own field, and unlisted types return null.
		/// </summary>
		public Sprite GetSpecialGridSprite (GridObstacleType gridObstacleType)
		{
			Sprite sprite = null;
			switch (gridObstacleType) {
			case GridObstacleType.Cream:
				sprite = m_CreamSprite;
				break;
			case GridObstacleType.DoubleCream:
				sprite = m_DoubleCreamSprite;
				break;
			case GridObstacleType.TripleCream:
				sprite = m_TripleCreamSprite;
				break;
			case GridObstacleType.QuadrupleCream:
				sprite = m_QuadrupleCreamSprite;
				break;
			case GridObstacleType.PentaCream:
				sprite = m_PentaCreamSprite;
				break;
			case GridObstacleType.EmptyPai:
				sprite = m_EmptyPaiSprite;
				break;
			case GridObstacleType.PaiSlice:
				sprite = m_PaiSliceSprite;
				break;
			case GridObstacleType.DoublePaiSlice:
				sprite = m_DoublePaiSliceSprite;
				break;
			case GridObstacleType.Fence:
				sprite = m_FenceSprite;
				break;
			case GridObstacleType.Pectin:
				sprite = m_PectinSprite;
				break;
			case GridObstacleType.PectinWell:
				sprite = m_PectinWellSprite;
				break;
			case GridObstacleType.TransparentPaper:
				sprite = m_TransparentPaperSprite;
				break;
			case GridObstacleType.FireFly:
				sprite = m_FireFlySprite;
				break;
			case GridObstacleType.DoubleFireFly:
				sprite = m_DoubleFireFlySprite;
				break;
			case GridObstacleType.TripleFireFly:
				sprite = m_TripleFireFlySprite;
				break;
			case GridObstacleType.QuadrupleFireFly:
				sprite = m_QuadrupleFireFlySprite;
				break;
			case GridObstacleType.Monster:
				sprite = m_MonsterSprite;
				break;
			case GridObstacleType.MonsterSplitDouble:
				sprite = m_MonsterSplitDoubleSprite;
				break;
			default:
				break;
			}

			return sprite;
		}


		/// <summary>
		/// propsId is 1-based, so id 2 returns element 1. Passing false for isUnLock switches to
		/// the gray array; an id of 0, a negative id or one past the chosen array's length returns
		/// null.
		/// </summary>
		public Sprite GetPropsSprite (int propsId, bool isUnLock = true)
		{
			if (isUnLock) {
				if (propsId > 0 && propsId <= m_PropsSprites.Length) {
					return m_PropsSprites [propsId - 1];
				}
			} else {
				if (propsId > 0 && propsId <= m_PropsGraySprites.Length) {
					return m_PropsGraySprites [propsId - 1];
				}
			}
			return null;
		}

		/// <summary>
		/// Linear scan that returns the first sprite whose name matches exactly; a null list or no
		/// match returns null.
		/// </summary>
		public Sprite GetNormalUsedSprite (string pngName)
		{
			if (m_NormalUsedSpriteList != null) {
				foreach (Sprite sprite in m_NormalUsedSpriteList) {
					if (sprite.name.Equals (pngName)) {
						return sprite;
					}
				}
			}

			return null;
		}

	}
}
