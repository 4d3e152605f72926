/*
 * Draws and updates one board cell. On its first Start it picks a border frame and a checkerboard
 * background from GridManager's border flags, then UpdateCell rebuilds the cell's layers from
 * gridType, gridObstacleType and gridFunctionDic. Hits arrive through ChessDestroy for ice and
 * through NeighborChessDestroy, EffectThrough or ElimChessGridObstacleElim for the obstacle; each
 * of these changes the type fields, calls UpdateCell to redraw, and reports targets, score and
 * sound to shared singletons. The Chess on the cell is looked up in
 * ChessManager.Instance.gridChess by gridPosition cast to int, and is told whether it can move or
 * is covered. Connected Pai cells are gathered by PaiBFS and cleared together once none of them
 * still holds a slice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
    /// <summary>
    /// One component per board cell. gridPosition, gridType, gridObstacleType and gridFunctionDic
    /// must be set before Start, because Start draws the cell from them.
    /// </summary>
    public class Grid : MonoBehaviour
    {
        /// <summary>
        /// Local distance a single border edge is pushed from the cell centre toward the bordered
        /// side; SetGridBackGround picks the sign and axis for up, down, left or right.
        /// </summary>
        private const float KSingleOffset = 0.54f;
        /// <summary>
        /// Diagonal shift of the two-sided corner frame. Both x and y get this value, signed toward
        /// the two bordered sides; e.g. up and left gives (-0.038, 0.038).
        /// </summary>
        private const float KDoubleOffset = 0.038f;
        /// <summary>
        /// Shift of the three-sided frame along a single axis, toward the side opposite its open
        /// edge.
        /// </summary>
        private const float KTripleOffset = 0.038f;

        /// <summary>
        /// Background layer, ice layer drawn below, and obstacle layer drawn above, in that order.
        /// </summary>
        public SpriteRenderer m_BackGroundRender;
        public SpriteRenderer m_BelowEffectRender;
        public SpriteRenderer m_AboveEffectRender;
        /// <summary>
        /// Background sprites used in pairs by border shape: 0/1 for no border, one edge or two
        /// opposite edges; 2/3 for a corner; 4/5 for three sides; 6/7 for all four. The parity of x
        /// + y picks within a pair, so the array needs at least eight entries.
        /// </summary>
        public Sprite[] m_BackGroundSprites;
        /// <summary>
        /// Border frames. SetGridBackGround hides all five, then shows at most one of them, rotated
        /// and offset to match the border flags.
        /// </summary>
        public GameObject m_SingleBorder;
        public GameObject m_DoubleBorder;
        public GameObject m_AsideBorder;
        public GameObject m_TripleBorder;
        public GameObject m_RectBorder;

        /// <summary>
        /// Twinkle effect for any firefly obstacle. UpdateCell only turns it on; it is turned off
        /// when GridObstacleElim clears the last firefly layer.
        /// </summary>
        public GameObject fireFlyTwinkleObject;
        // Grid中的坐标
        public Vector2 gridPosition;
        // 格子type
        public GridType gridType;
        // 格子上的障碍物type
        public GridObstacleType gridObstacleType;
        // 功能区
        public Dictionary<GridFunctionType, GridFuncInfo> gridFunctionDic;
        /// <summary>
        /// Prefabs instantiated lazily the first time UpdateCell finds an Exit or portal entry in
        /// gridFunctionDic.
        /// </summary>
        public GameObject m_ExitFab;
        public GameObject m_PortalFab;

        // 用于fill的路径
        public List<Vector2> fillPath;

        /// <summary>
        /// Animator on the above-effect renderer, fetched in Start before the first UpdateCell. It
        /// is enabled only for monster obstacles; SendAJumpTrigger, SetAngry and SetIdleState leave
        /// it alone while it is disabled.
        /// </summary>
        private Animator m_AboveEffectAnimator;
        /// <summary>
        /// Set by UpdateCell for plain Normal cells and for cells covered by fence, paper or
        /// monster. Cream, pectin, Pai and firefly cells leave it false.
        /// </summary>
        private bool mHasChess;
        /// <summary>
        /// Set once in Start. Until it is true, UpdateCell only resets the chess flags and skips
        /// the visual rebuild.
        /// </summary>
        private bool mStarted = false;
        private bool mChessCanMove;
        /// <summary>
        /// Exit and portal instances parented to this cell, kept so that later rebuilds only
        /// reactivate them.
        /// </summary>
        private GameObject mExitObj;
        private GameObject mPortalObj;

        private bool mHasFence;

        public GameObject m_Mask;

        [HideInInspector]
        public bool monsterBeBeated = false;

        /// <summary>
        /// Static, so every Grid shares it; the first Start to run finds it by the SpecialAnim tag,
        /// and the others reuse it.
        /// </summary>
        static SpecialAnim m_SpecialAnim;

        /// <summary>
        /// While true, a Monster obstacle ignores GridObstacleElim. SetAngry sets it and mirrors it
        /// into the animator's Angry flag.
        /// </summary>
        public bool isAngry = false;
        /// <summary>
        /// Cached group of connected Pai cells from PaiBFS. ElimPai fills it on first use, and the
        /// group-removal callback sets it to null on every member.
        /// </summary>
        public List<Grid> mPaiList;

        void Start()
        {
            // The lookup runs only while the static is empty, so a scene object tagged SpecialAnim
            // must exist when the first grid starts.
            if (m_SpecialAnim == null)
            {
                m_SpecialAnim = GameObject.FindGameObjectWithTag("SpecialAnim")
                     .GetComponent<SpecialAnim>();
            }
            // Fetched before UpdateCell below, which reads and toggles this animator.
            m_AboveEffectAnimator = m_AboveEffectRender.GetComponent<Animator>();
            // mStarted must be set before UpdateCell, because that method skips its rebuild while
            // the flag is false.
            if (!mStarted)
            {
                mStarted = true;
                SetGridBackGround();
                UpdateCell();
            }

        }

        #region 属性
        public bool hasChess
        {
            get
            {
                return mHasChess;
            }
        }

        public bool chessCanMove
        {
            get
            {
                return mChessCanMove;
            }
            // Setting the flag also pushes it to the Chess at this cell, so UpdateCell's reset to
            // false and its later true for Normal cells both reach the piece.
            set
            {
                mChessCanMove = value;
                // Skipped while the chess array does not exist yet; the flag is still stored.
                if (ChessManager.Instance.gridChess != null)
                {
                    // The float coordinates are truncated to int to index the chess array.
                    Chess chess = ChessManager.Instance.gridChess[(int)gridPosition.x, (int)gridPosition.y];
                    if (chess != null)
                    {
                        chess.SetChessCanMove(mChessCanMove);
                    }
                }
            }
        }
        #endregion

        #region Grid背景相关
        /// <summary>
        /// Chooses the frame and background from this cell's four border flags. Sixteen flag
        /// combinations are handled: none, all four, four single edges, four corners, two opposite
        /// pairs and four three-sided shapes. Each shape shows one frame with a fixed rotation and
        /// offset; e.g. up plus right shows the corner frame at 0 degrees, shifted (0.038, 0.038),
        /// with background sprite 2 or 3.
        /// </summary>
        void SetGridBackGround()
        {
            int x = (int)gridPosition.x;
            int y = (int)gridPosition.y;

            GridBorderType border = GridManager.Instance.GetGridBorderType(x, y);
            bool isSingle = false;
            bool isDouble = false;
            bool isAside = false;
            bool isTriple = false;
            bool isRect = false;

            // Every frame is hidden first, so only the frame of the chosen branch stays visible.
            m_SingleBorder.SetActive(false);
            m_DoubleBorder.SetActive(false);
            m_AsideBorder.SetActive(false);
            m_TripleBorder.SetActive(false);
            m_RectBorder.SetActive(false);
            // GridBorderType is tested as bit flags; each side is true when its bit is present.
            bool up = (border & GridBorderType.Up) == GridBorderType.Up;
            bool down = (border & GridBorderType.Down) == GridBorderType.Down;
            bool left = (border & GridBorderType.Left) == GridBorderType.Left;
            bool right = (border & GridBorderType.Right) == GridBorderType.Right;

            if (border == GridBorderType.None)
            {
                // No border only resets the background rotation. The single-edge and all-four
                // branches leave the background rotation as it was.
                m_BackGroundRender.transform.localEulerAngles = new Vector3(0, 0, 0);

            }
            else if (up && down && left && right)
            {
                isRect = true;
                m_RectBorder.SetActive(true);
                m_RectBorder.transform.localEulerAngles = new Vector3(0, 0, 0);
                m_RectBorder.transform.localPosition = new Vector3(0, 0, 0);
            }
            else if (up && !down && !left && !right)
            {
                isSingle = true;
                m_SingleBorder.SetActive(true);
                m_SingleBorder.transform.localEulerAngles = new Vector3(0, 0, 0);
                m_SingleBorder.transform.localPosition = new Vector3(0, KSingleOffset, 0);
            }
            else if (!up && down && !left && !right)
            {
                isSingle = true;
                m_SingleBorder.SetActive(true);
                m_SingleBorder.transform.localEulerAngles = new Vector3(0, 0, 0);
                m_SingleBorder.transform.localPosition = new Vector3(0, -KSingleOffset, 0);
            }
            else if (!up && !down && left && !right)
            {
                isSingle = true;
                m_SingleBorder.SetActive(true);
                // The left and right single edges reuse the horizontal bar, rotated 90 degrees.
                m_SingleBorder.transform.localEulerAngles = new Vector3(0, 0, 90);
                m_SingleBorder.transform.localPosition = new Vector3(-KSingleOffset, 0, 0);
            }
            else if (!up && !down && !left && right)
            {
                isSingle = true;
                m_SingleBorder.SetActive(true);
                m_SingleBorder.transform.localEulerAngles = new Vector3(0, 0, 90);
                m_SingleBorder.transform.localPosition = new Vector3(KSingleOffset, 0, 0);
            }
            else if (up && !down && left && !right)
            {
                isDouble = true;
                m_DoubleBorder.SetActive(true);
                m_DoubleBorder.transform.localEulerAngles = new Vector3(0, 0, 90);
                // For corners and three-sided shapes the background turns with the frame, so the
                // shaped sprite lines up with the bordered sides.
                m_BackGroundRender.transform.localEulerAngles = new Vector3(0, 0, 90);
                m_DoubleBorder.transform.localPosition = new Vector3(-KDoubleOffset, KDoubleOffset, 0);
            }
            else if (up && !down && !left && right)
            {
                isDouble = true;
                m_DoubleBorder.SetActive(true);
                m_DoubleBorder.transform.localEulerAngles = new Vector3(0, 0, 0);
                m_BackGroundRender.transform.localEulerAngles = new Vector3(0, 0, 0);
                m_DoubleBorder.transform.localPosition = new Vector3(KDoubleOffset, KDoubleOffset, 0);
            }
            else if (!up && down && left && !right)
            {
                isDouble = true;
                m_DoubleBorder.SetActive(true);
                m_DoubleBorder.transform.localEulerAngles = new Vector3(0, 0, 180);
                m_BackGroundRender.transform.localEulerAngles = new Vector3(0, 0, 180);
                m_DoubleBorder.transform.localPosition = new Vector3(-KDoubleOffset, -KDoubleOffset, 0);
            }
            else if (!up && down && !left && right)
            {
                isDouble = true;
                m_DoubleBorder.SetActive(true);
                m_DoubleBorder.transform.localEulerAngles = new Vector3(0, 0, -90);
                m_BackGroundRender.transform.localEulerAngles = new Vector3(0, 0, -90);
                m_DoubleBorder.transform.localPosition = new Vector3(KDoubleOffset, -KDoubleOffset, 0);
            }
            else if (up && down && !left && !right)
            {
                isAside = true;
                m_AsideBorder.SetActive(true);
                m_AsideBorder.transform.localEulerAngles = new Vector3(0, 0, 0);
                m_BackGroundRender.transform.localEulerAngles = new Vector3(0, 0, 0);
                m_AsideBorder.transform.localPosition = new Vector3(0, 0, 0);
            }
            else if (!up && !down && left && right)
            {
                isAside = true;
                m_AsideBorder.SetActive(true);
                // The left-right pair rotates only the frame; the background stays at 0 degrees
                // because it uses the plain sprites 0/1.
                m_AsideBorder.transform.localEulerAngles = new Vector3(0, 0, 90);
                m_BackGroundRender.transform.localEulerAngles = new Vector3(0, 0, 0);
                m_AsideBorder.transform.localPosition = new Vector3(0, 0, 0);
            }
            else if (up && down && left && !right)
            {
                isTriple = true;
                m_TripleBorder.SetActive(true);
                m_TripleBorder.transform.localEulerAngles = new Vector3(0, 0, 90);
                m_BackGroundRender.transform.localEulerAngles = new Vector3(0, 0, 90);
                m_TripleBorder.transform.localPosition = new Vector3(-KTripleOffset, 0, 0);
            }
            else if (up && down && !left && right)
            {
                isTriple = true;
                m_TripleBorder.SetActive(true);
                m_TripleBorder.transform.localEulerAngles = new Vector3(0, 0, -90);
                m_BackGroundRender.transform.localEulerAngles = new Vector3(0, 0, -90);
                m_TripleBorder.transform.localPosition = new Vector3(KTripleOffset, 0, 0);
            }
            else if (up && !down && left && right)
            {
                isTriple = true;
                m_TripleBorder.SetActive(true);
                m_TripleBorder.transform.localEulerAngles = new Vector3(0, 0, 0);
                m_BackGroundRender.transform.localEulerAngles = new Vector3(0, 0, 0);
                m_TripleBorder.transform.localPosition = new Vector3(0, KTripleOffset, 0);
            }
            else if (!up && down && left && right)
            {
                isTriple = true;
                m_TripleBorder.SetActive(true);
                m_TripleBorder.transform.localEulerAngles = new Vector3(0, 0, 180);
                m_BackGroundRender.transform.localEulerAngles = new Vector3(0, 0, 180);
                m_TripleBorder.transform.localPosition = new Vector3(0, -KTripleOffset, 0);
            }
            // The parity of x + y alternates the two sprites of a pair in a checkerboard; e.g. (2,
            // 3) sums to 5, which is odd, so the second sprite is used.
            if (isSingle)
            {
                if ((x + y) % 2 == 0)
                {
                    m_BackGroundRender.sprite = m_BackGroundSprites[0];
                }
                else
                {
                    m_BackGroundRender.sprite = m_BackGroundSprites[1];
                }
            }
            else if (isDouble)
            {
                if ((x + y) % 2 == 0)
                {
                    m_BackGroundRender.sprite = m_BackGroundSprites[2];
                }
                else
                {
                    m_BackGroundRender.sprite = m_BackGroundSprites[3];
                }
            }
            else if (isTriple)
            {
                if ((x + y) % 2 == 0)
                {
                    m_BackGroundRender.sprite = m_BackGroundSprites[4];
                }
                else
                {
                    m_BackGroundRender.sprite = m_BackGroundSprites[5];
                }
            }
            else if (isRect)
            {
                if ((x + y) % 2 == 0)
                {
                    m_BackGroundRender.sprite = m_BackGroundSprites[6];
                }
                else
                {
                    m_BackGroundRender.sprite = m_BackGroundSprites[7];
                }
            }
            else if (isAside)
            {
                // Opposite-edge cells share the plain pair 0/1 with single-edge and borderless
                // cells.
                if ((x + y) % 2 == 0)
                {
                    m_BackGroundRender.sprite = m_BackGroundSprites[0];
                }
                else
                {
                    m_BackGroundRender.sprite = m_BackGroundSprites[1];
                }
            }
            else
            {
                if ((x + y) % 2 == 0)
                {
                    m_BackGroundRender.sprite = m_BackGroundSprites[0];
                }
                else
                {
                    m_BackGroundRender.sprite = m_BackGroundSprites[1];
                }
            }
        }
        #endregion
        /// <summary>
        /// Rebuilds the cell from its current type fields. It resets the chess flags, sets the ice
        /// layer, then lets the obstacle switch choose the above sprite, the chess flag and the
        /// animator. After that it shows or hides the cell and both layers in one place and adds
        /// exit or portal objects. Callers change gridType or gridObstacleType first and then call
        /// this.
        /// </summary>
        public void UpdateCell()
        {
            bool activeGrid = true;
            bool HasBelowSprite = false;
            bool HasAboveSprite = false;
            // This reset runs even before Start, and pushes false to the chess through the
            // property setter.
            chessCanMove = false;
            mHasChess = false;
            mHasFence = false;
            if (mStarted)
            {
                switch (gridType)
                {
                    // An Invalid cell hides its whole GameObject, and the obstacle block below is
                    // skipped for it.
                    case GridType.Invalid:
                        {
                            activeGrid = false;
                            CommonUtil.SetActiveSafe(this.gameObject, activeGrid);
                            break;
                        }

                    case GridType.Ice:
                    case GridType.DoubleIce:
                        {
                            // Both ice levels share this path; looking up the sprite by gridType
                            // gives the art for one or two layers.
                            HasBelowSprite = true;
                            m_BelowEffectRender.sprite = GameResourceConfig.Instance.GetSpecialGridSprite(gridType);
                            CommonUtil.SetActiveSafe(m_BelowEffectRender.gameObject, HasBelowSprite);
                            break;
                        }
                }
                // The animator runs only for monsters. It is set before the switch so that
                // SetIdleState, later in this method, sees the right state.
                if (gridObstacleType == GridObstacleType.Monster || gridObstacleType == GridObstacleType.MonsterSplitDouble)
                {
                    m_AboveEffectAnimator.enabled = true;
                }
                else
                {
                    m_AboveEffectAnimator.enabled = false;
                }
                // The rotation is reset on every rebuild, so only Pai cells, which rotate it
                // below, keep a turned sprite.
                m_AboveEffectRender.transform.localRotation = Quaternion.Euler(Vector3.zero);

                if (gridType != GridType.Invalid)
                {
                    switch (gridObstacleType)
                    {
                        // Only an uncovered Normal cell reports a chess that can move; every other
                        // obstacle leaves chessCanMove false.
                        case GridObstacleType.Normal:
                            mHasChess = true;
                            chessCanMove = true;
                            break;
                        case GridObstacleType.Cream:
                        case GridObstacleType.DoubleCream:
                        case GridObstacleType.TripleCream:
                        case GridObstacleType.QuadrupleCream:
                        case GridObstacleType.PentaCream:
                        case GridObstacleType.Pectin:
                            HasAboveSprite = true;
                            m_AboveEffectRender.sprite = GameResourceConfig.Instance.GetSpecialGridSprite(gridObstacleType);
                            break;
                        case GridObstacleType.EmptyPai:
                        case GridObstacleType.PaiSlice:
                        case GridObstacleType.DoublePaiSlice:
                            HasAboveSprite = true;
                            m_AboveEffectRender.sprite = GameResourceConfig.Instance.GetSpecialGridSprite(gridObstacleType);
                            // Pai art is turned toward its Pai neighbours by the signed angle from
                            // the diagonal (1, 1) to GetDirection. E.g. a single Pai neighbour at
                            // y + 1 gives (0, -1), which goes from 45 to -90 degrees, so -135.
                            float value = Vector2.SignedAngle(Vector2.one, GetDirection());
                            m_AboveEffectRender.transform.localRotation = Quaternion.Euler(0, 0, value);
                            break;
                        case GridObstacleType.PectinWell:
                            // The pectin maker effect is spawned at this cell on every rebuild
                            // that sees this type.
                            m_SpecialAnim.CreatePectinMaker(this.transform.position, true);
                            HasAboveSprite = true;
                            m_AboveEffectRender.sprite = GameResourceConfig.Instance.GetSpecialGridSprite(gridObstacleType);
                            break;
                        case GridObstacleType.Fence:
                        case GridObstacleType.TransparentPaper:
                        case GridObstacleType.Monster:
                        case GridObstacleType.MonsterSplitDouble:
                            HasAboveSprite = true;
                            m_AboveEffectRender.sprite = GameResourceConfig.Instance.GetSpecialGridSprite(gridObstacleType);
                            // A covered cell still holds a chess, but chessCanMove stays false, so
                            // the chess cannot be swapped.
                            mHasChess = true;
                            m_AboveEffectAnimator.enabled = GridObstacleType.Monster == gridObstacleType || GridObstacleType.MonsterSplitDouble == gridObstacleType;
                            break;
                        case GridObstacleType.Boss:
                            // A Boss cell is hidden through activeGrid at the shared SetActive
                            // call below.
                            activeGrid = false;
                            break;
                        case GridObstacleType.FireFly:
                            HasAboveSprite = true;
                            // A single firefly has no sprite of its own; the twinkle object is its
                            // only visual, while the above layer stays active.
                            m_AboveEffectRender.sprite = null;
                            if (!fireFlyTwinkleObject.activeSelf)
                            {
                                fireFlyTwinkleObject.SetActive(true);
                            }
                            break;
                        case GridObstacleType.DoubleFireFly:
                        case GridObstacleType.TripleFireFly:
                        case GridObstacleType.QuadrupleFireFly:
                            HasAboveSprite = true;
                            m_AboveEffectRender.sprite = GameResourceConfig.Instance.GetSpecialGridSprite(gridObstacleType);
                            if (!fireFlyTwinkleObject.activeSelf)
                            {
                                fireFlyTwinkleObject.SetActive(true);
                            }
                            break;
                        default:
                            break;
                    }
                    // Layer visibility is applied here after the switch, so each case above only
                    // sets flags and sprites.
                    CommonUtil.SetActiveSafe(gameObject, activeGrid);
                    CommonUtil.SetActiveSafe(m_BelowEffectRender.gameObject, HasBelowSprite);
                    CommonUtil.SetActiveSafe(m_AboveEffectRender.gameObject, HasAboveSprite);
                    // The renderer is enabled to match. ChangeToPectin and ClearObstacle turn it
                    // off again right after calling this method.
                    m_AboveEffectRender.enabled = HasAboveSprite;

                    // Runs after the above layer's active state is set, because SetIdleState
                    // checks that the animator's GameObject is active.
                    SetIdleState();

                    if (gridFunctionDic != null && gridFunctionDic.Count > 0)
                    {
                        foreach (var item in gridFunctionDic)
                        {
                            switch (item.Key)
                            {
                                case GridFunctionType.Exit:
                                    {
                                        // The exit object is created once and only reactivated
                                        // afterwards.
                                        if (mExitObj == null)
                                        {
                                            CreateExit();
                                        }
                                        mExitObj.SetActive(true);
                                        break;
                                    }
                                case GridFunctionType.PortalIn:
                                    {
                                        // One portal object serves both directions. Only the key
                                        // that creates it chooses the top or bottom launch; later
                                        // rebuilds just reactivate it.
                                        if (mPortalObj == null)
                                        {
                                            CreatePortal();
                                            mPortalObj.GetComponent<Teleport>().LaunchTopTeleport();                                      
                                        }
                                        mPortalObj.SetActive(true);
                                        break;
                                    }
                                case GridFunctionType.PortalOut:
                                    {
                                        if (mPortalObj == null)
                                        {
                                            CreatePortal();
                                            mPortalObj.GetComponent<Teleport>().LaunchBottomTeleport();
                                        }
                                        mPortalObj.SetActive(true);
                                        break;
                                    }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据四周的派格子计算朝向
        /// </summary>
        /// <returns>The direction.</returns>
        public Vector2 GetDirection() {
			// Adds, for each neighbour holding any Pai type, the vector from that neighbour to
			// this cell, so the sum points away from the Pai group. E.g. at (3, 3) with Pai at (2,
			// 3) and (3, 2), the sum is (1, 0) + (0, 1) = (1, 1). With no Pai neighbour the result
			// stays zero.
			List<Grid> NearlyGrid = GridManager.Instance.GetNeighborGridList(this);
			Vector2 standVector = Vector2.zero;
			for (int i =0;i < NearlyGrid.Count;i ++)
            {
				if (NearlyGrid[i].gridObstacleType == GridObstacleType.EmptyPai || NearlyGrid[i].gridObstacleType == GridObstacleType.PaiSlice ||
					NearlyGrid[i].gridObstacleType == GridObstacleType.DoublePaiSlice)
                {
					standVector= standVector+(gridPosition - NearlyGrid[i].gridPosition);
				}
			}
			return standVector;
		}

        /// <summary>
        /// 设置怪的初始状态，如果是小怪，状态为不可split
        /// </summary>
        public void SetIdleState()
        {
            // Acts only while the animator is running and its object is active, so non-monster
            // cells are left untouched.
            if (m_AboveEffectAnimator.enabled && m_AboveEffectAnimator.gameObject.activeSelf)
            {
                // CanSplit is true only for a split monster; a plain Monster, including one
                // reduced from MonsterSplitDouble, gets false on the next call.
                m_AboveEffectAnimator.SetBool("CanSplit", gridObstacleType == GridObstacleType.MonsterSplitDouble);
            }
        }

        /// <summary>
        /// Fires Jump for a plain monster and Jump2 for a split monster; no trigger is sent while
        /// the animator is off.
        /// </summary>
        public void SendAJumpTrigger()
        {
            if (m_AboveEffectAnimator.enabled)
            {
                m_AboveEffectAnimator.SetTrigger("Jump" + (gridObstacleType == GridObstacleType.MonsterSplitDouble ? "2" : string.Empty));
            }
        }

        /// <summary>
        /// The flag is stored even while the animator is disabled, so GridObstacleElim still
        /// honours it for a Monster.
        /// </summary>
        public void SetAngry(bool isAngry)
        {
            this.isAngry = isAngry;
            if (m_AboveEffectAnimator.enabled)
            {
                m_AboveEffectAnimator.SetBool("Angry", isAngry);
            }
        }

        /// <summary>
        /// Plays the split-monster crush particle at this cell without changing any state.
        /// </summary>
        public void ShowCould() {
            m_SpecialAnim.CreateCrushParticle_MonsterSplitDouble(this.transform.position);
        }

        /// <summary>
        /// Instantiates the exit prefab and parents it here. It is placed at a fixed local offset
        /// below the centre, with the depth from CommonDefine, and stored in mExitObj, which
        /// UpdateCell uses right after.
        /// </summary>
        GameObject CreateExit()
        {
            mExitObj = GameObject.Instantiate(m_ExitFab) as GameObject;
            mExitObj.transform.parent = transform;
            mExitObj.transform.localPosition = new Vector3(0, -0.586f, CommonDefine.ZPosition_Exit);
            mExitObj.transform.localScale = Vector3.one;
            return mExitObj;
        }

        /// <summary>
        /// Instantiates the portal as a child of this cell, centred, with the depth from
        /// CommonDefine. It is stored in mPortalObj before UpdateCell reads its Teleport component.
        /// </summary>
        GameObject CreatePortal()
        {
            mPortalObj = GameObject.Instantiate(m_PortalFab, transform) as GameObject;
            mPortalObj.transform.localScale = Vector3.one;
            mPortalObj.transform.localEulerAngles = Vector3.one;
            mPortalObj.transform.localPosition = new Vector3(0, 0, CommonDefine.ZPosition_Portal);
            return mPortalObj;
        }

        #region 具体的弹出格子上物体
        /// <summary>
        /// 被向日葵子击中
        /// </summary>
        public void ChangeToPectin()
        {
            // The type is set before UpdateCell so the pectin sprite is chosen; the renderer is
            // disabled afterwards, because UpdateCell re-enables it. The cell must hold a chess,
            // since SwallowChess is called on it directly.
            gridObstacleType = GridObstacleType.Pectin;
            UpdateCell();
            m_AboveEffectRender.enabled = false;
            ChessManager.Instance.gridChess[(int)gridPosition.x, (int)gridPosition.y].SwallowChess();
        }

        /// <summary>
        /// Only records the monster type, hides the above renderer and marks the chess as covered.
        /// UpdateCell is not called, so the sprite, animator and chess flags keep their old state
        /// until the next rebuild.
        /// </summary>
        public void ChangeToMonster(GridObstacleType gridObstacleType)
        {
            this.gridObstacleType = gridObstacleType;
            m_AboveEffectRender.enabled = false;
            ChessManager.Instance.gridChess[(int)gridPosition.x, (int)gridPosition.y].isUnderGridObstacle = true;
        }

        /// <summary>
        /// Resets to Normal and rebuilds so the chess can move again, then hides the above renderer
        /// and uncovers the chess. The cell must hold a chess.
        /// </summary>
        public void ClearObstacle()
        {
            gridObstacleType = GridObstacleType.Normal;
            UpdateCell();
            m_AboveEffectRender.enabled = false;
            ChessManager.Instance.gridChess[(int)gridPosition.x, (int)gridPosition.y].isUnderGridObstacle = false;
        }

        /// <summary>
        /// 执行格子本身需要的
        /// </summary>
        public void ChessDestroy()
        {
            // Peels one ice layer per call: DoubleIce becomes Ice, and Ice becomes Normal. Other
            // types do nothing. Only the final layer counts toward the ice target.
            switch (gridType)
            {
                case GridType.Ice:
                    // The type changes before UpdateCell so that the rebuild hides the below
                    // layer.
                    gridType = GridType.Normal;
                    m_SpecialAnim.CreateCrushParticle_Ice(transform.position, GridType.Ice);
                    // Without a boss, a fly-to-target animation plays and refreshes the target UI
                    // when it arrives. The UpdateTarget call below runs either way.
                    if (GameController.Instance.levelInfo.gameInfo.bossInfo == null)
                    {
                        GameEffect.Instance.PrepareIceCollectionAnimation(transform.position, CommonUtil.GetPostionFromTargetItemDic(CommonDefine.Target_Ice), delegate (Vector3 a)
                        {
                            GameController.Instance.UpdateTargetUi(CommonDefine.Target_Ice);
                        }
                        );
                    }
                    UpdateCell();
                    GameController.Instance.UpdateTarget(CommonDefine.Target_Ice, null, this);
                    ScoreManager.Instance.IceElim();                
                    SoundControl.Instance.PlayIcebreak();
                    break;
                case GridType.DoubleIce:
                    gridType = GridType.Ice;
                    m_SpecialAnim.CreateCrushParticle_Ice(transform.position, GridType.DoubleIce);
                    UpdateCell();
                    ScoreManager.Instance.IceElim();
                    SoundControl.Instance.PlayIcebreak();
                    break;
                default:
                    break;
            }
        }

        // 消除格子四周的棋子,如果没有交换的消除,障碍物能通过
        public void NeighborChessDestroy(bool IsUniversal = false)
        {
            // The chess reacts only when it is not covered by a fence, paper or monster.
            Chess chess = ChessManager.Instance.gridChess[(int)gridPosition.x, (int)gridPosition.y];
            if (chess != null && gridObstacleType != GridObstacleType.Fence
                    && gridObstacleType != GridObstacleType.TransparentPaper && gridObstacleType != GridObstacleType.Monster && gridObstacleType != GridObstacleType.MonsterSplitDouble)
            {
                chess.ChessNeighborDestroy();
            }

            // Obstacle damage is delayed through the coroutine. Fences and split monsters are
            // skipped, so a neighbouring match never damages them.
            if (gridObstacleType != GridObstacleType.Fence && gridObstacleType != GridObstacleType.MonsterSplitDouble)
            {
                StartCoroutine(GridObstacleElimNeighborChessDestory(IsUniversal));
            }
        }

        /// <summary>
        /// Waits for the neighbouring chess animations: 0.01 s for a universal hit and 0.5 s
        /// otherwise. Then it damages the obstacle and asks GameController to drop chess with a 0.7
        /// delay.
        /// </summary>
        private IEnumerator GridObstacleElimNeighborChessDestory(bool IsUniversal = false)
        {
            // 上下左右的棋子完成动画效果花费的时间，需要补充钻石棋子的，然后调整循环match
            if (IsUniversal)
            {
                yield return new WaitForSeconds(0.01f);
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }

            GridObstacleElim();

            GameController.Instance.DropChess(0.7f);
        }

        //格子的效果所投射的格子上
        public void EffectThrough()
        {
            // Same cover rule as NeighborChessDestroy: a fence, paper or monster shields the chess
            // from the effect.
            Chess chess = ChessManager.Instance.gridChess[(int)gridPosition.x, (int)gridPosition.y];
            if (chess != null && gridObstacleType != GridObstacleType.Fence
                && gridObstacleType != GridObstacleType.TransparentPaper && gridObstacleType != GridObstacleType.Monster && gridObstacleType != GridObstacleType.MonsterSplitDouble)
            {
                chess.EffectThroughChess();
            }
            //如果属于交换消除的时候不消除格子障碍物
            if (!GridManager.Instance.ElimListContains(this))
            {
                GridObstacleElim();
            }
        }

        /// <summary>
        /// 动物消除的时候的格子障碍物消除
        /// </summary>
        public void ElimChessGridObstacleElim(PropsEffectType type = PropsEffectType.AddMoves)
        {
            // The delay before damage depends on the prop: 0.2 s for ElimOne, 0.3 s for a row or
            // column, and 0.5 s otherwise, including the default AddMoves.
            float time = 0.5f;
            switch (type)
            {
                case PropsEffectType.ElimOne:
                    time = 0.2f;
                    break;
                case PropsEffectType.ElimRow:
                case PropsEffectType.ElimColumn:
                    time = 0.3f;
                    break;
                default:
                    break;
            }
            // Invoke finds the method by its name string, so renaming GridObstacleElim breaks this
            // call without a compile error. The bool result is discarded.
            Invoke("GridObstacleElim", time);
        }

        //执行GridObstacle消除
        public bool GridObstacleElim()
        {
            // Removes one layer of the current obstacle and returns true when something changed.
            // Multi-layer types step down one level, e.g. PentaCream to QuadrupleCream, and score
            // each step. Only the final layer of cream, pectin, fence and firefly updates its
            // target and, without a boss, plays the collection animation. EmptyPai and an angry
            // Monster return false and change nothing.
            bool result = false;
            switch (gridObstacleType)
            {
                case GridObstacleType.Cream:
                    gridObstacleType = GridObstacleType.Normal;
                    m_SpecialAnim.CreateCrushParticle_Cream(transform.position, GridObstacleType.Cream);
                    SoundControl.Instance.PlayMuffin();
                    UpdateCell();
                    if (GameController.Instance.levelInfo.gameInfo.bossInfo == null)
                    {
                        GameEffect.Instance.PrepareCreamCollectionAnimation(transform.position, CommonUtil.GetPostionFromTargetItemDic(CommonDefine.Target_Cream)
                        , delegate (Vector3 a)
                        {
                            GameController.Instance.UpdateTargetUi(CommonDefine.Target_Cream);
                        }
                        );
                    }
                    GameController.Instance.UpdateTarget(CommonDefine.Target_Cream, null, this);
                    ScoreManager.Instance.CreamElim();
                    result = true;
                    break;
                case GridObstacleType.DoubleCream:
                    // DoubleCream through PentaCream each drop one level, with a particle keyed to
                    // the old level and one CreamElim score, but no target update.
                    gridObstacleType = GridObstacleType.Cream;
                    m_SpecialAnim.CreateCrushParticle_Cream(transform.position, GridObstacleType.DoubleCream);
                    SoundControl.Instance.PlayMuffin();
                    UpdateCell();
                    ScoreManager.Instance.CreamElim();
                    result = true;
                    break;
                case GridObstacleType.TripleCream:
                    gridObstacleType = GridObstacleType.DoubleCream;
                    m_SpecialAnim.CreateCrushParticle_Cream(transform.position, GridObstacleType.TripleCream);
                    SoundControl.Instance.PlayMuffin();
                    UpdateCell();
                    ScoreManager.Instance.CreamElim();
                    result = true;
                    break;
                case GridObstacleType.QuadrupleCream:
                    gridObstacleType = GridObstacleType.TripleCream;
                    m_SpecialAnim.CreateCrushParticle_Cream(transform.position, GridObstacleType.QuadrupleCream);
                    SoundControl.Instance.PlayMuffin();
                    UpdateCell();
                    ScoreManager.Instance.CreamElim();
                    result = true;
                    break;
                case GridObstacleType.PentaCream:
                    gridObstacleType = GridObstacleType.QuadrupleCream;
                    m_SpecialAnim.CreateCrushParticle_Cream(transform.position, GridObstacleType.PentaCream);
                    SoundControl.Instance.PlayMuffin();
                    UpdateCell();
                    ScoreManager.Instance.CreamElim();
                    result = true;
                    break;
                case GridObstacleType.EmptyPai:
                    break;
                case GridObstacleType.PaiSlice:
                    gridObstacleType = GridObstacleType.EmptyPai;
                    m_SpecialAnim.CreateCrushParticle_Pai(transform.position, 1);  // 消除单片紫米饭
                    SoundControl.Instance.PlayMuffin();
                    UpdateCell();
                    ScoreManager.Instance.PaiElim();
                    // Reaching EmptyPai may complete this cell's Pai group; ElimPai checks the
                    // whole group and queues its removal.
                    ElimPai();
                    result = true;
                    break;
                case GridObstacleType.DoublePaiSlice:
                    // DoublePaiSlice drops to PaiSlice without checking the group; only reaching
                    // EmptyPai can finish it.
                    gridObstacleType = GridObstacleType.PaiSlice;
                    m_SpecialAnim.CreateCrushParticle_Pai(transform.position, 1);
                    SoundControl.Instance.PlayMuffin();
                    UpdateCell();
                    ScoreManager.Instance.PaiElim();
                    result = true;
                    break;
                case GridObstacleType.Pectin:
                    gridObstacleType = GridObstacleType.Normal;
                    m_SpecialAnim.CreateCrushParticle_Pectin(transform.position);
                    SoundControl.Instance.PlayMuffin();
                    UpdateCell();

                    if (GameController.Instance.levelInfo.gameInfo.bossInfo == null)
                    {
                        GameEffect.Instance.PreparePectinCollectionAnimation(transform.position, CommonUtil.GetPostionFromTargetItemDic(CommonDefine.Target_Pectin)
                            , delegate (Vector3 a)
                        {
                            GameController.Instance.UpdateTargetUi(CommonDefine.Target_Pectin);
                        }
                            );
                    }
                    GameController.Instance.UpdateTarget(CommonDefine.Target_Pectin, null, this);
                    ScoreManager.Instance.PectinElim();

                    // A cleared pectin is also reported to ChessboardChecker when one exists.
                    if (ChessboardChecker.Instance != null)
                    {
                        ChessboardChecker.Instance.UpdateSpecialGridDic(GridObstacleType.Pectin, gridPosition);
                    }
                    result = true;
                    break;
                case GridObstacleType.TransparentPaper:
                    gridObstacleType = GridObstacleType.Normal;
                    // Paper, fence and monster cells must hold a chess; it is uncovered before the
                    // rebuild.
                    Chess trapentPaperChess = ChessManager.Instance.gridChess[(int)gridPosition.x, (int)gridPosition.y];
                    trapentPaperChess.isUnderGridObstacle = false;
                    m_SpecialAnim.CreateCrushParticle_TransparentPaper(transform.position);
                    SoundControl.Instance.PlayTransparentPaper();
                    UpdateCell();
                    // Paper updates its target with no collection animation.
                    GameController.Instance.UpdateTarget(CommonDefine.Target_TransparentPaper, null, this);
                    result = true;
                    break;
                case GridObstacleType.Fence:
                    gridObstacleType = GridObstacleType.Normal;
                    Chess fenceChess = ChessManager.Instance.gridChess[(int)gridPosition.x, (int)gridPosition.y];
                    fenceChess.isUnderGridObstacle = false;
                    m_SpecialAnim.CreateCrushParticle_Fence(transform.position);
                    SoundControl.Instance.PlayMuffin();
                    UpdateCell();
                    if (GameController.Instance.levelInfo.gameInfo.bossInfo == null)
                    {
                        GameEffect.Instance.PrepareFenceCollectionAnimation(transform.position, CommonUtil.GetPostionFromTargetItemDic(CommonDefine.Target_Fence)
                        , delegate (Vector3 a)
                        {
                            GameController.Instance.UpdateTargetUi(CommonDefine.Target_Fence);
                        }
                        );
                    }
                    GameController.Instance.UpdateTarget(CommonDefine.Target_Fence, null, this);
                    result = true;
                    break;
                case GridObstacleType.Monster:
                    // An angry monster stays in place and clears only after isAngry is set back to
                    // false.
                    if (isAngry == false)
                    {
                        gridObstacleType = GridObstacleType.Normal;
                        Chess monsterChess = ChessManager.Instance.gridChess[(int)gridPosition.x, (int)gridPosition.y];
                        monsterChess.isUnderGridObstacle = false;
                        m_SpecialAnim.CreateCrushParticle_Monster(transform.position);
                        SoundControl.Instance.PlayMonsterElim();
                        UpdateCell();
                        result = true;
                        // The freed chess is checked for matches right after the monster clears.
                        ChessManager.Instance.CheckMatch(monsterChess);
                        ScoreManager.Instance.MonsterElim();
                    }
                    break;
                case GridObstacleType.MonsterSplitDouble:
                    // The first hit turns a split monster into an angry plain Monster that still
                    // covers the chess, so the next hit does nothing while it stays angry. No
                    // UpdateCell runs here, so the sprite is unchanged.
                    gridObstacleType = GridObstacleType.Monster;
                    monsterBeBeated = true;
                    Chess monsterChess1 = ChessManager.Instance.gridChess[(int)gridPosition.x, (int)gridPosition.y];
                    monsterChess1.isUnderGridObstacle = true;
                    SetAngry(true);

                    ScoreManager.Instance.MonsterSpilitDoubleElim();
                    result = true;
                    break;
                case GridObstacleType.FireFly:
                    gridObstacleType = GridObstacleType.Normal;
                    SoundControl.Instance.PlayMuffin();
                    UpdateCell();

                    // The last firefly layer hides the twinkle object that UpdateCell turned on.
                    fireFlyTwinkleObject.SetActive(false);

                    if (GameController.Instance.levelInfo.gameInfo.bossInfo == null)
                    {
                        GameEffect.Instance.PrepareFireFlyCollectionAnimation(transform.position, CommonUtil.GetPostionFromTargetItemDic(CommonDefine.Target_FireFly), delegate (Vector3 a)
                        {
                            GameController.Instance.UpdateTargetUi(CommonDefine.Target_FireFly);
                        }
                        );
                    }
                    GameController.Instance.UpdateTarget(CommonDefine.Target_FireFly, null, this);
                    ScoreManager.Instance.FireFlyElim();
                    result = true;
                    break;
                case GridObstacleType.DoubleFireFly:
                    gridObstacleType = GridObstacleType.FireFly;
                    // Higher firefly layers drop one level with a drop effect and a score, but
                    // only the last layer updates the target.
                    m_SpecialAnim.CreateFireFlyDrop(transform.position, GridObstacleType.DoubleFireFly);
                    SoundControl.Instance.PlayTransparentPaper();
                    UpdateCell();
                    ScoreManager.Instance.FireFlyElim();
                    result = true;
                    break;
                case GridObstacleType.TripleFireFly:
                    gridObstacleType = GridObstacleType.DoubleFireFly;
                    m_SpecialAnim.CreateFireFlyDrop(transform.position, GridObstacleType.TripleFireFly);
                    SoundControl.Instance.PlayTransparentPaper();
                    UpdateCell();
                    ScoreManager.Instance.FireFlyElim();
                    result = true;
                    break;
                case GridObstacleType.QuadrupleFireFly:
                    gridObstacleType = GridObstacleType.TripleFireFly;
                    m_SpecialAnim.CreateFireFlyDrop(transform.position, GridObstacleType.QuadrupleFireFly);
                    SoundControl.Instance.PlayTransparentPaper();
                    UpdateCell();
                    ScoreManager.Instance.FireFlyElim();
                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }

        //板条通过BFS找相邻的板条
        public  List<Grid> PaiBFS(Grid grid)
        {
            // Breadth-first search from the given grid over neighbours holding any Pai type. The
            // start grid is always in the result, even if it holds no Pai. searchedList also
            // serves as the visited set, so each cell is queued once; Contains makes each check
            // linear in the group size.
            List<Grid> searchedList = new List<Grid>();
            Queue<Grid> queue = new Queue<Grid>();
            queue.Enqueue(grid);
            searchedList.Add(grid);

            while(queue.Count > 0)
            {
                Grid pGrid = queue.Dequeue();
                List<Grid> neighborList = GridManager.Instance.GetNeighborGridList(pGrid);
                foreach (Grid item in neighborList)
                {
                    if(item.gridObstacleType == GridObstacleType.PaiSlice ||
                        item.gridObstacleType == GridObstacleType.DoublePaiSlice ||
                            item.gridObstacleType == GridObstacleType.EmptyPai)
                    {
                        if(!searchedList.Contains(item))
                        {
                            searchedList.Add(item);
                            queue.Enqueue(item);
                        }        
                    }
                }
            }

            return searchedList;
        }

        //当pai消除的时候
        public bool ElimPai()
        {
            // The group is computed once per cell and then reused; members drop it when the group
            // is removed.
            if(this.mPaiList == null || this.mPaiList.Count == 0)
            {
                this.mPaiList = PaiBFS(this);
            }

            bool canEndChessMatch = true;
            // The group can be removed only when every member is EmptyPai. One remaining slice
            // keeps it in place, and the method returns false.
            foreach (Grid item in this.mPaiList)
            {
                if(item.gridObstacleType == GridObstacleType.PaiSlice 
                    || item.gridObstacleType == GridObstacleType.DoublePaiSlice)
                {
                    canEndChessMatch = false;
                    break;
                }
            }
            if (canEndChessMatch)
            {
                // Removal is queued as a task. When ProcessPaiDestroy invokes the callback, it
                // resets each member to Normal, plays its particle and score, clears its cached
                // group and rebuilds it.
                TaskManager.Instance.AddTask(ChessManager.Instance.ProcessPaiDestroy(this.transform.position, () => {
                    foreach (Grid item in this.mPaiList)
                    {
                        item.gridObstacleType = GridObstacleType.Normal;
                        m_SpecialAnim.CreateCrushParticle_Pai(item.transform.position, 0);  // 消除单片紫米饭
                        SoundControl.Instance.PlayMuffin();
                        item.mPaiList = null;
                        item.UpdateCell();
                        ScoreManager.Instance.PaiElim();
                    }
                }),true);
            }
            return canEndChessMatch;
        }
        #endregion

        #region 开发模式的LOG
        /// <summary>
        /// Logs this grid's name followed by each fill-path point joined with "--", or "path null"
        /// when no path is set.
        /// </summary>
        public void LogFillPath()
        {
            if (fillPath != null)
            {
                string logString = this.name + " path--";
                for (int i = 0; i < fillPath.Count; i++)
                {
                    logString = string.Format("{0}--{1}", logString, fillPath[i].ToString());
                }
                Debug.Log(logString);
            }
            else
            {
                string logString = this.name + " path null";
                Debug.Log(logString);
            }
        }
        #endregion
    }
}
