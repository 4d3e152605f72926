/*
 * Drives one piece on the match board as a Unity component. It picks its sprite from
 * GameResourceConfig by type, effect and color, tracks the obstacle covering its GridManager cell,
 * and carries the piece through elimination. Elimination runs as coroutines queued on TaskManager:
 * ElimChess, CakeElim or DisableElimChessDestroy free the ChessManager.gridChess slot, then
 * ProcessDestroy plays the score and destroy effects, sends the goal-collection animation through
 * PlayAnim2UpdateTarget, returns the cell to GridManager and destroys the object. Secret boxes
 * instead roll one outcome allowed by chessValue in SecretBoxElim. UpdateChess does nothing until
 * Start has found the SpecialAnim object and set mStarted.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ZalvoRo
{
	public class Chess : MonoBehaviour
	{
		/// <summary>
		/// Main sprite of the piece. UpdateChess sets it and OldChessSprite from the same lookup,
		/// and Timer pieces copy it into bombTimerImg and hide it.
		/// </summary>
		[SerializeField]
		private SpriteRenderer m_Render;
		/// <summary>
		/// Secondary renderer that UpdateChess always switches off when it restyles the piece.
		/// </summary>
		[SerializeField]
		private SpriteRenderer m_EffectRender;
		/// <summary>
		/// Countdown label. UpdateChess enables it only for Timer pieces, and the timer methods
		/// rewrite it on every change.
		/// </summary>
		[SerializeField]
		private Text m_ChessText;
		/// <summary>
		/// Prefab instantiated by PlayDestroyEffect and destroyed one second later.
		/// </summary>
		[SerializeField]
		private GameObject m_DestroyEffectFab;

		/// <summary>
		/// Together with chessEffect and chessType, this picks the sprite and the goal name. A
		/// Universal piece always gets ChessColor.Invalid.
		/// </summary>
		public ChessColor chessColor;
		public ChessEffect chessEffect;
		public ChessType chessType;
		/// <summary>
		/// Board cell as (column, row), truncated to int to index GridManager.gridCells and
		/// ChessManager.gridChess. It must be inside the grid before UpdateChess, ElimChess,
		/// CakeElim or RemoveFromList run.
		/// </summary>
		public Vector2 chessPosition;
		public Vector2 initPosition;

		public Vector2 dropStartPosition;
		public float dropDelayTime = 0f;
		/// <summary>
		/// Nullable payload. For a Timer it is the starting countdown copied into mRemainTime, and
		/// for a SecretBox it is the digit mask read by SecretBoxElim.
		/// </summary>
		public long? chessValue;
		public bool isChecked = false;
		
		/// <summary>
		/// Set by UpdateChess. It is true only for plain Normal pieces and for types outside the
		/// fixed Cake, Gingerbread, Football, Duck and Timer list.
		/// </summary>
		public bool canReLayout = false;
		/// <summary>
		/// Waypoints consumed by PlayDropAnimation. A null or empty list skips the drop animation,
		/// so no match check follows it.
		/// </summary>
		public List<Vector2> dropPath;
		/// <summary>
		/// When set, the next UpdateRemainTime call skips the countdown step once and then clears
		/// the flag, so a freshly dropped Timer does not lose a tick on its first turn.
		/// </summary>
		public bool newDrop;
		

		private Transform mTransform;
		private BoxCollider2D mCollider;
		private ChessAnimate mChessAnimate;

		/// <summary>
		/// Gate for UpdateChess. It is false until Start runs, so any restyle requested earlier is
		/// ignored, and Start then applies it once.
		/// </summary>
		private bool mStarted = false;
		private bool mAnimated = false;
		/// <summary>
		/// Timer countdown. It is nullable, so if chessValue was null the decrements and additions
		/// keep it null and every comparison with it is false.
		/// </summary>
		private long? mRemainTime;
		/// <summary>
		/// Score shown by the elimination effect. ElimChess scales it by level, CakeElim fixes it
		/// at 60, and ProcessDestroy substitutes 10000 for a Duck or Football that arrives with 0.
		/// </summary>
		private int mScore = 0;
		/// <summary>
		/// Goal name passed to ElimChess. For line and TNT pieces, PlayAnim2UpdateTarget credits
		/// this name first when it exists among the level's goals.
		/// </summary>
		private string mTargetName;
		/// <summary>
		/// Effect spawner found by tag in Start and used for the secret box and cake crush
		/// particles.
		/// </summary>
		private SpecialAnim m_SpecialAnim;

		/// <summary>
		/// True while the cell holds a Fence, TransparentPaper, Monster or MonsterSplitDouble
		/// obstacle. ElimChess and CakeElim hit that obstacle instead of the piece.
		/// </summary>
		public bool isUnderGridObstacle;
		public bool isSpecialChess = false;
		public GameObject bombTimer;
		//主
		public Canvas bombTimerCanvas;
		public Image bombTimerImg;

		public GameObject alertHalo;//红色警告halo
		public Canvas textCanvas;
		
		//延时4s后开启特效爆炸动画
		public GameObject SpecialElim;
		//动画期间，特殊块 转换成的状态
		public SpriteRenderer OldChessSprite;
		public Canvas OldChessTimerCanvas;
		public Image OldChessTimer;
		public Canvas OldChessTextCanvas;
		public Text OldChessCount;
		public SpriteRenderer NewChessSprite;
		/// <summary>
		/// Set in OnDestroy so the SecretBoxElim coroutine, after its wait, can skip spawning
		/// particles for a piece that is already gone.
		/// </summary>
		private bool isDestroy = false;
		public GameObject renderObject;
		/// <summary>
		/// Tracks whether PlaySuggestionAnimation ran, so StopSuggestionAnimation only calls into
		/// ChessAnimate when there is a hint to stop.
		/// </summary>
		private bool isPlaySuggestionAnimation = false;

		public Vector3 chessPosition_NoMatch;//使尚未消除计算的棋子有消除的动画出来
		public bool willBeginReMatch;//是否开始冲洗计算

		/// <summary>
		/// Copies only type, effect, color and board position. Values such as chessValue, timer
		/// state and drop data are left unchanged.
		/// </summary>
		public void Copy(Chess c)
		{
			chessColor = c.chessColor;
			chessEffect = c.chessEffect;
			chessType = c.chessType;
			chessPosition = c.chessPosition;
		}

		public SpriteRenderer GetRender()
		{
			return m_Render;
		}

		/// <summary>
		/// Caches the transform, collider and animator before Start and every other method that
		/// uses them. Later code treats mTransform comparing null as the sign that the object has
		/// been destroyed, which Unity's overloaded equality reports.
		/// </summary>
		void Awake()
		{
			mTransform = transform;
			mCollider = GetComponent<BoxCollider2D>();
			mChessAnimate = GetComponent<ChessAnimate>();
		}

		// Use this for initialization
		void Start ()
		{
			// Without a SpecialAnim-tagged object the piece removes itself before any styling, so
			// it never appears on the board.
			if(GameObject.FindGameObjectWithTag("SpecialAnim")==null){
				Destroy(this.gameObject);
				return;
			}
			m_SpecialAnim = GameObject.FindGameObjectWithTag("SpecialAnim").GetComponent<SpecialAnim>();
			if (mStarted == false) {
				mStarted = true;
				UpdateChess ();
				// Timer pieces keep their regular sprite hidden, so only other types copy the
				// sprite into OldChessSprite here.
				if (chessType != ChessType.Timer) {
					OldChessSprite.sprite = m_Render.sprite;
				}
			}
		}
		
		void OnDestroy()
		{
			// Stopping coroutines here ends pending SecretBoxElim, ProcessDestroy or drop routines
			// started on this component, and the flag covers routines resumed from elsewhere.
			isDestroy = true;
			this.StopAllCoroutines();
		}

		public void ConfigRender(bool willActivate)
		{
			if (m_Render == null)
				return;
			if (willActivate) {
				m_Render.enabled = true;
			} else {
				m_Render.enabled = false;
			}
		}
		/// <summary>
		/// Deactivates the whole renderObject hierarchy, unlike ConfigRender, which only toggles
		/// the main SpriteRenderer's enabled flag.
		/// </summary>
		public void DisableRender(){
			renderObject.SetActive(false);
		}
		/// <summary>
		/// 根据存储的信息，刷新当前Chess的样式
		/// </summary>
		public void UpdateChess()
		{
			// Before Start this does nothing, so callers can set type, effect and color early and
			// Start applies them with a single call.
			if (mStarted) {
				if (m_Render == null)
					return;

				m_Render.gameObject.SetActive (true);
				m_EffectRender.gameObject.SetActive (false);
				m_ChessText.enabled = false;

				m_Render.sprite = GameResourceConfig.Instance.GetChessRenderSprite (chessType, chessEffect, chessColor);
				OldChessSprite.sprite = GameResourceConfig.Instance.GetChessRenderSprite(chessType, chessEffect, chessColor);

				// The collider follows the cell's chessCanMove flag, so every restyle also resyncs
				// whether the collider is on.
				SetChessCanMove(GridManager.Instance.gridCells[(int)chessPosition.x, (int)chessPosition.y].chessCanMove);

				// A Timer draws its sprite on the bomb timer canvas instead of the main renderer,
				// which is disabled.
				if (chessType == ChessType.Timer) {
					ConfigRender(false);
					bombTimerCanvas.enabled = true;
					bombTimerImg.sprite = m_Render.sprite;
				} else {
					ConfigRender(true);
				}

    			Grid grid = GridManager.Instance.gridCells[(int)chessPosition.x, (int)chessPosition.y];
    			if (grid.gridObstacleType == GridObstacleType.Fence ||
                    grid.gridObstacleType == GridObstacleType.TransparentPaper ||
                    grid.gridObstacleType == GridObstacleType.Monster ||
					grid.gridObstacleType == GridObstacleType.MonsterSplitDouble
                   ) {
					isUnderGridObstacle = true;
				} else {
					isUnderGridObstacle = false;
				}

				// The label shows the nullable value as text, so a null chessValue gives an empty
				// label.
				if (chessType == ChessType.Timer) {
					m_ChessText.enabled = true;
					mRemainTime = chessValue;
					m_ChessText.text = string.Format ("{0}", mRemainTime);
				} else if (chessType == ChessType.Gingerbread) {
					mChessAnimate.PlayGingerbreadIdleAnimation ();
				}
				//根据棋子状态，动态控制
				if (chessType == ChessType.Normal) {
					if (chessEffect == ChessEffect.Normal) {
						canReLayout = true;
					} else {
						canReLayout = false;
					}
				} else if (chessType == ChessType.Cake ||
					chessType == ChessType.Gingerbread ||
					chessType == ChessType.Football ||
					chessType == ChessType.Duck ||
					chessType == ChessType.Timer) {
					canReLayout = false;
				} else {
					canReLayout = true;
				}
			}
		}
		//axis变化也会引起此值的变化。
		public void SetChessCanMove(bool canMove){
			// Only the BoxCollider2D is switched. RemoveFromList later disables the Collider2D
			// found by GetComponent.
			mCollider.enabled = canMove;
		}

		#region Timer
  		/// <summary>
  		/// Called once per countdown step. Example: 6 becomes 5 and lights alertHalo, and 1 becomes
  		/// 0, which launches the bomb halo, plays the explosion and calls GameController.OutOfTime.
  		/// Values below 0 repeat that ending on every further call.
  		/// </summary>
  		public void UpdateRemainTime()
		{
			if(!newDrop){
				mRemainTime = mRemainTime - 1;
				m_ChessText.text = string.Format("{0}", mRemainTime);
				if(mRemainTime <= 5){
					alertHalo.SetActive(true);
				}
				if(mRemainTime <= 0){
					bombTimer.GetComponent<BombTimer>().LaunchBombTimerHalo(() => {});
					SoundControl.Instance.PlayTimerExplosive();
					GameController.Instance.OutOfTime();
				}
			}
			newDrop = false;
		}

		public void AddRemainTime(int addTime)
		{
			// Adding time hides the alert only once the total is above 5. Example: 3 + 2 = 5 keeps
			// the halo, while 3 + 3 = 6 hides it.
			mRemainTime += addTime;
			m_ChessText.text = string.Format("{0}", mRemainTime);
			if(mRemainTime > 5){
				alertHalo.SetActive(false);
			}
		}

		public long? RetrieveRemainTime()
		{
			return mRemainTime;
		}
		#endregion

		/// <summary>
		/// 棋盘上的普通棋子，变为特殊棋子
		/// </summary>
		/// <param name="effect">Effect.</param>
		public void ChangeToEffectChess(ChessEffect effect)
		{
			// A secret box does not take the effect. It opens through SecretBoxElim with the
			// default AddMoves delay of 0.07 s.
			if (chessType == ChessType.SecretBox) {
				TaskManager.Instance.AddTask (SecretBoxElim (), true,0f);
				return;
			}
			if (chessType == ChessType.Gingerbread && ChessboardChecker.Instance != null) {
				ChessboardChecker.Instance.UpdateElimSpecialChessDic(this);
			}
			// Universal pieces are colorless, so the color is cleared. Other effects keep the
			// current color.
			if (effect == ChessEffect.Universal) {
				chessColor = ChessColor.Invalid;
				chessEffect = effect;
			} else {
				chessEffect = effect;
			}
			
			// Whatever the old type, the piece becomes Normal before restyling, and
			// GridChessDestroy is then called with false.
			chessType = ChessType.Normal;
			UpdateChess ();
			GridManager.Instance.GridChessDestroy (this,false);
		}

		/// <summary>
		/// Elimination entry point. A covering obstacle absorbs the hit and the piece stays.
		/// Football and Duck are ignored here. A SecretBox opens with the given prop type, and
		/// every other type is credited to its goal, freed from the board and destroyed later by
		/// ProcessDestroy.
		/// </summary>
		public void ElimChess(int score,string targetName = "",PropsEffectType type = PropsEffectType.AddMoves ,bool IsUniversal = false)
		{
			Grid grid = GridManager.Instance.gridCells[(int)chessPosition.x, (int)chessPosition.y];
			if (grid.gridObstacleType == GridObstacleType.Fence ||
			    grid.gridObstacleType == GridObstacleType.TransparentPaper ||
                grid.gridObstacleType == GridObstacleType.Monster ||
                grid.gridObstacleType == GridObstacleType.MonsterSplitDouble) {
				// After the obstacle takes damage, the flag stays true only when the cell still
				// shows a Monster.
				grid.GridObstacleElim ();
				isUnderGridObstacle = grid.gridObstacleType == GridObstacleType.Monster;
				return;
			}

			// Example: score 60 at level 3 stores 180. At level 0 or 1 the score is kept as given.
			if(ScoreManager.Instance.GetLevel()>1){
				mScore=score * ScoreManager.Instance.GetLevel();
			}else{
				mScore=score;
			}

			// Football and Duck are removed only through DisableElimChessDestroy, so normal
			// elimination leaves them in place.
			if (chessType != ChessType.Football && chessType != ChessType.Duck) {
				if (chessType == ChessType.SecretBox) {
					TaskManager.Instance.AddTask (SecretBoxElim (type), true,0f);
				} else {
					if (chessType == ChessType.Normal) {
						if (chessEffect == ChessEffect.ColumnElim || chessEffect == ChessEffect.RowElim) {
							GameController.Instance.UpdateTarget(CommonDefine.Target_LineElim, this);
						} else if (chessEffect == ChessEffect.TNT) {
							GameController.Instance.UpdateTarget(CommonDefine.Target_TNTElim, this);
						}  else if (chessEffect == ChessEffect.Universal) {
							GameController.Instance.UpdateTarget(CommonDefine.Target_Universal, this);
						}
					} else if (chessType == ChessType.Gingerbread) {
						if (ChessboardChecker.Instance != null) {
							ChessboardChecker.Instance.UpdateElimSpecialChessDic(this);
						} 
						SoundControl.Instance.PlayGingerbreadElim();
					}  else if(chessType == ChessType.Discolor){
						SoundControl.Instance.PlayNormalElimSound(1);
					} else if(chessType == ChessType.Timer){
						SoundControl.Instance.PlayTimerElim();
					}

					// The board slot is cleared and the collider disabled right away, while the
					// visual removal waits on the queued ProcessDestroy.
					RemoveFromList ();
					mTargetName = targetName;
					TaskManager.Instance.AddTask (ProcessDestroy (IsUniversal), true,0f);
				}
			}
		}

		
		//调用
		public string GetGameTargetName()
		{
			// Maps a Normal or Discolor piece to its color goal, and Cake or Gingerbread to their
			// own goals. Any other type, or a color outside the six listed, returns an empty
			// string.
			string name = String.Empty;
			if (chessType == ChessType.Normal || chessType == ChessType.Discolor) {
				if (chessColor == ChessColor.Red) {
					name = CommonDefine.Target_Red;
				} else if (chessColor == ChessColor.Blue) {
					name = CommonDefine.Target_Blue;
				} else if (chessColor == ChessColor.Green) {
					name = CommonDefine.Target_Green;
				} else if (chessColor == ChessColor.Orange) {
					name = CommonDefine.Target_Orange;
				} else if (chessColor == ChessColor.Yellow) {
					name = CommonDefine.Target_Yellow;
				} else if (chessColor == ChessColor.Purple) {
					name = CommonDefine.Target_Purple;
				}
			} else if (chessType == ChessType.Cake) {
				name = CommonDefine.Target_Cake;
			} else if (chessType == ChessType.Gingerbread) {
				name = CommonDefine.Target_Gingerbread;
			}
			return name;
		}
		///调用， 防止跳跃消除
		public void CakeElim()
		{
			Grid grid = GridManager.Instance.gridCells[(int)chessPosition.x, (int)chessPosition.y];
           // If an obstacle covers the cell, the obstacle takes the hit, the grid is registered
           // for elimination and the cell is handed back to GridManager while the cake object
           // stays. Otherwise the cake is removed with a fixed score of 60. The muffin sound plays
           // in both cases.
           if (grid.gridObstacleType == GridObstacleType.Fence ||
               grid.gridObstacleType == GridObstacleType.TransparentPaper || 
               grid.gridObstacleType == GridObstacleType.Monster||
			   grid.gridObstacleType == GridObstacleType.MonsterSplitDouble) {
				grid.GridObstacleElim ();
				GridManager.Instance.AddElimChesssGrid(grid);
				// Here the flag stays true only for MonsterSplitDouble, unlike ElimChess, which
				// checks for Monster.
				isUnderGridObstacle = grid.gridObstacleType == GridObstacleType.MonsterSplitDouble;
				GridManager.Instance.GridChessDestroy (this, false);
			} else {
				RemoveFromList ();
				mScore = 60;
				TaskManager.Instance.AddTask (ProcessDestroy (), true,0f);
			}
			SoundControl.Instance.PlayMuffin ();
		}

		//调用
		public void SwallowChess()
		{
			// Removes the piece immediately, with no effect or scoring, once it is freed from the
			// board. A missing transform means it is already destroyed, so the call does nothing.
			if (mTransform != null) {
				RemoveFromList ();
				StopAllCoroutines ();
				Destroy (gameObject);
			}
		}
		
		/// <summary>
		/// Removal path for Duck and Football. The destroy is queued first, then the piece is
		/// registered with ChessColumnDropManager and counted by ScoreManager. Other types are only
		/// destroyed.
		/// </summary>
		public void DisableElimChessDestroy(){
			RemoveFromList();
			TaskManager.Instance.AddTask (ProcessDestroy (), true,0f);
			if (chessType == ChessType.Duck) {
				ChessColumnDropManager.Instance.AddNeedDropSpecialChess(this);
				ScoreManager.Instance.DuckElim();
				SoundControl.Instance.PlayDuckling();
			} else if(chessType == ChessType.Football){
				ChessColumnDropManager.Instance.AddNeedDropSpecialChess(this);
				ScoreManager.Instance.FootballElim();
				SoundControl.Instance.PlayDuckling();
			}
		}
	
		public IEnumerator SecretBoxElim(PropsEffectType type = PropsEffectType.AddMoves)
		{
			// Wait before opening, by prop: ElimOne 0.3 s, ElimRow 0.5 s, ElimColumn 0.4 s and
			// AddMoves 0.07 s. Any other type keeps 0.3 s.
			float time = 0.3f;
			//apectype在前，是为了暂时产生加亮的特效，，在一定程度上是浪费，去除的话，失去了反馈提示。
			switch (type) {
				case PropsEffectType.ElimOne:
					time = 0.3f;
					break;
				
				case PropsEffectType.ElimRow:
					time = 0.5f;
					break;
				case PropsEffectType.ElimColumn:
					time = 0.4f;
					break;
				case PropsEffectType.AddMoves:
					time = 0.07f;
					break;
			}
			//等待，箱子状态时间
			yield return new WaitForSeconds (time);

			if (!isDestroy) {
				m_SpecialAnim.CreateCrushParticle_SecretBox(this.transform.position, chessColor);
			}
			
			List<int> secretBoxChangeList = new List<int>();
			// The nullable value is formatted as at least 11 zero-padded digits, and every
			// position holding a 1 becomes an allowed outcome index. Example: 101 gives
			// "00000000101", so indices 8 and 10 are allowed. A null value formats to an empty
			// string.
			string secretBoxChangeStr = string.Format("{0:D11}",chessValue);
			//计算，各项，箱子变化状态。
			for(int i = 0; i < secretBoxChangeStr.Length; i++){
				string secretBoxChangeItem = secretBoxChangeStr.Substring(i,1);
				Debug.Log("secretBoxChangeItem .  =" + secretBoxChangeItem);
				if(secretBoxChangeItem.EndsWith("1")){
					secretBoxChangeList.Add(i);
				}
			}
			// With no 1 digit at all, every index from 0 to 10 is allowed.
			if(secretBoxChangeList.Count == 0){
				for(int i = 0; i < 11; i++){
					secretBoxChangeList.Add(i);
				}
			}
			// Random.Range with int bounds excludes the upper one, so each allowed index has an
			// equal chance.
			int it = UnityEngine.Random.Range(0,secretBoxChangeList.Count);
			int secretBoxChangeIndex = secretBoxChangeList[it];
			switch ((SecretBoxChangeType)secretBoxChangeIndex) {
				case SecretBoxChangeType.NormalChess: //11 个位向左
				{
					chessType = ChessType.Normal;
					chessEffect = ChessEffect.Normal;
					chessColor = LevelManager.GetRandomChessColor(GameController.Instance.levelInfo.gameInfo);
					UpdateChess();
					// Only this branch waits 0.25 s before checking for a match, giving the new
					// piece time on screen first.
					yield return new WaitForSeconds (0.25f);
					ChessManager.Instance.CheckMatch (this);
					break;
				}

				case SecretBoxChangeType.RowColumnElim: //10 十位向左
				{
					chessType = ChessType.Normal;
					// Random.Range(0,2) yields 0 or 1, so column and row lines are equally likely.
					chessEffect = UnityEngine.Random.Range(0,2) % 2 == 0 ? ChessEffect.ColumnElim : ChessEffect.RowElim;
					chessColor = LevelManager.GetRandomChessColor(GameController.Instance.levelInfo.gameInfo);
					UpdateChess();
					ChessManager.Instance.CheckMatch (this);
					break;
				}
				
				case SecretBoxChangeType.TNTElim: //9 百位向左
				{
					chessType = ChessType.Normal;
					chessEffect = ChessEffect.TNT;
					chessColor = LevelManager.GetRandomChessColor(GameController.Instance.levelInfo.gameInfo);
					UpdateChess();
					ChessManager.Instance.CheckMatch (this);			
					break;
				}
				
				// Universal and Cake outcomes restyle the piece but do not call CheckMatch.
				case SecretBoxChangeType.Universal:
				{
					chessType = ChessType.Normal;
					chessEffect = ChessEffect.Universal;
					chessColor = ChessColor.Invalid;
					UpdateChess();
					break;
				}

				case SecretBoxChangeType.Cake:
				{
					chessType = ChessType.Cake;
					chessEffect = ChessEffect.Normal;
					chessColor = ChessColor.Invalid;
					UpdateChess();
					break;
				}
				
				case SecretBoxChangeType.Fence:
				{
					chessType = ChessType.Normal;
					chessEffect = ChessEffect.Normal;
					chessColor = LevelManager.GetRandomChessColor(GameController.Instance.levelInfo.gameInfo);
					UpdateChess();
					// The piece stays as a random-color Normal under a new Fence obstacle, and the
					// grid is recorded as converted from a secret box.
					Grid grid_Fence = GridManager.Instance.gridCells[(int)chessPosition.x, (int)chessPosition.y];
					grid_Fence.gridObstacleType = GridObstacleType.Fence;
					grid_Fence.UpdateCell();
					ChessManager.Instance.CheckMatch (this);

					GridManager.Instance.AddSecretboxConvertGrid(grid_Fence);
					break;
				}

				case SecretBoxChangeType.TripleCream:
				{
					 // The cell takes the obstacle and the piece object is removed through
					 // SwallowChess, so the box leaves no piece behind. The Pectin and FireFly
					 // cases below follow the same pattern.
					 Grid grid_TripleCream = GridManager.Instance.gridCells[(int)chessPosition.x, (int)chessPosition.y];
					 grid_TripleCream.gridObstacleType = GridObstacleType.TripleCream;
					grid_TripleCream.UpdateCell();
					SwallowChess();
					GridManager.Instance.AddSecretboxConvertGrid(grid_TripleCream);
					break;
				}

				case SecretBoxChangeType.Pectin:
				{
					 Grid grid_TripleCream = GridManager.Instance.gridCells[(int)chessPosition.x, (int)chessPosition.y];
					 grid_TripleCream.gridObstacleType = GridObstacleType.Pectin;
					grid_TripleCream.UpdateCell();
					SwallowChess();
					// Pectin is also registered with ChessboardChecker when that checker exists.
					if (ChessboardChecker.Instance != null) {
						ChessboardChecker.Instance.UpdateSpecialGridDic(GridObstacleType.Pectin,grid_TripleCream.gridPosition);
					}
					GridManager.Instance.AddSecretboxConvertGrid(grid_TripleCream);
					break;
				}

				case SecretBoxChangeType.QuadrupleCream:
				{
					Grid grid_QuadrupleCream = GridManager.Instance.gridCells[(int)chessPosition.x, (int)chessPosition.y];
				 	grid_QuadrupleCream.gridObstacleType = GridObstacleType.QuadrupleCream;
					grid_QuadrupleCream.UpdateCell();
					SwallowChess();
					GridManager.Instance.AddSecretboxConvertGrid(grid_QuadrupleCream);
					break;
				}
				
				case SecretBoxChangeType.PentaCream:
				{
					Grid grid_PentaCream = GridManager.Instance.gridCells[(int)chessPosition.x, (int)chessPosition.y];
				 	grid_PentaCream.gridObstacleType = GridObstacleType.PentaCream;
					grid_PentaCream.UpdateCell();
					SwallowChess();
					GridManager.Instance.AddSecretboxConvertGrid(grid_PentaCream);
					break;
				}
				case SecretBoxChangeType.FireFly:
				{
					Grid grid_TriFru = GridManager.Instance.gridCells[(int)chessPosition.x, (int)chessPosition.y];
				 	grid_TriFru.gridObstacleType = GridObstacleType.QuadrupleFireFly;
					grid_TriFru.UpdateCell();
					SwallowChess();
					GridManager.Instance.AddSecretboxConvertGrid(grid_TriFru);
					break;
				}
			}
		}

		private void RemoveFromList()
		{
			// Clears this piece's board slot and disables its collider. Code that reads gridChess
			// after this sees the cell as empty even while the destroy animation still plays.
			ChessManager.Instance.gridChess[(int)chessPosition.x, (int)chessPosition.y] = null;
			GetComponent<Collider2D> ().enabled = false;
		}
		
		//运行
		public void UpdateGameTarget()
		{
			// Same mapping as GetGameTargetName, but the name is sent to
			// GameController.UpdateTarget, including the empty string for unmapped pieces.
			string name = String.Empty;
			if (chessType == ChessType.Normal || chessType == ChessType.Discolor) {
				if (chessColor == ChessColor.Red) {
					name = CommonDefine.Target_Red;
				} else if (chessColor == ChessColor.Blue) {
					name = CommonDefine.Target_Blue;
				} else if (chessColor == ChessColor.Green) {
					name = CommonDefine.Target_Green;
				} else if (chessColor == ChessColor.Orange) {
					name = CommonDefine.Target_Orange;
				} else if (chessColor == ChessColor.Yellow) {
					name = CommonDefine.Target_Yellow;
				} else if (chessColor == ChessColor.Purple) {
					name = CommonDefine.Target_Purple;
				}
			} else if (chessType == ChessType.Cake) {
				name = CommonDefine.Target_Cake;
			} else if (chessType == ChessType.Gingerbread) {
				name = CommonDefine.Target_Gingerbread;
			}
			GameController.Instance.UpdateTarget(name, this);
		}

		/// <summary>
		/// 简单判断伙伴匹配背景，会因为含有相关匹配背景而返回
		/// </summary>
		/// <returns><c>true</c>, if belong to target was ised, <c>false</c> otherwise.</returns>
		private bool IsChessBelongToTarget(string chessTarget){
			// Linear search for an exact, case-sensitive key among the level's goal items.
			bool pd = false;
			foreach (string text in CommonUtil.GetTargetItemDic().Keys) {
				if (string.Equals (text, chessTarget)) {
					pd = true;
					break;
				}
			}
			return pd;
		}

		//从Task中，从Task中调用使用
		private IEnumerator ProcessDestroy(bool IsUniversal = false)
		{
			// Timeline: 0.2 s, then the elimination animation and score popup; 0.2 s more, then
			// the destroy effect and goal crediting; 0.1 s more, then the object is hidden and the
			// cell handed back; one frame later the object is destroyed. Each step is skipped if
			// the object is destroyed first.
			yield return new WaitForSeconds (0.2f);
			
			if (mTransform != null) {
				if (ChessboardChecker.Instance != null) {
					// The checker and drop timers are refreshed before the animations start.
					ChessboardChecker.Instance.RefreshTime();
				}
				GameController.Instance.RefreshDropTime();
				//只是为了算分
				if (mScore == 0) {
					if (chessType == ChessType.Duck || chessType == ChessType.Football) {
						mScore = 10000;
					}
				}
				mChessAnimate.PlayElimAnimation ();
				mChessAnimate.PlayChessScoreEffect(mScore);
				yield return new WaitForSeconds (0.2f);
				PlayDestroyEffect ();
				PlayAnim2UpdateTarget (); 

				yield return new WaitForSeconds (0.1f);

				if(mTransform != null){
					gameObject.SetActive(false);
					// Only these four types return their cell through
					// GridManager.GridChessDestroy. IsUniversal is passed on to that call.
					if (chessType == ChessType.Normal || chessType == ChessType.Discolor || chessType == ChessType.Gingerbread || chessType == ChessType.Timer) {
						GridManager.Instance.GridChessDestroy (this,IsUniversal);
					}
				}

				yield return null;

				if (mTransform != null) {
					StopAllCoroutines ();
					Destroy (gameObject);
				}
			}
		}

		/// <summary>
		/// Credits the piece to a level goal. While the game is neither in GameCompleteElim nor
		/// GameFinish and the level has no boss, it flies a collection animation to the goal's UI
		/// slot and updates that UI on arrival, or at once if the transform is gone. The counter
		/// updates through UpdateGameTarget or UpdateTarget run either way.
		/// </summary>
		public void PlayAnim2UpdateTarget()
		{
			if (chessType == ChessType.Normal) {
				if (GameController.Instance.GetGameState () != GameState.GameCompleteElim &&
				    GameController.Instance.GetGameState () != GameState.GameFinish &&
                    GameController.Instance.levelInfo.gameInfo.bossInfo == null) {
					if (chessEffect == ChessEffect.Normal) {
						string targetName = GetGameTargetName();
						if (mTransform != null) {
							//了下面层次方法的调用，（最核心的）   PrepareFruitCollectionAnimation
							GameEffect.Instance.PrepareFruitCollectionAnimation(this,CommonUtil.GetPostionFromTargetItemDic(targetName),(Vector3 endPosition)=>
								{
									GameController.Instance.UpdateTargetUi(targetName);
								});
						} else {
							GameController.Instance.UpdateTargetUi(targetName);
						} 
					}  else if (chessEffect == ChessEffect.RowElim) {
						if(!String.IsNullOrEmpty(mTargetName) && IsChessBelongToTarget(mTargetName)){
							GameEffect.Instance.PrepareFruitCollectionAnimation(this,CommonUtil.GetPostionFromTargetItemDic(mTargetName),(Vector3 endPosition)=>
							{
								GameController.Instance.UpdateTargetUi(mTargetName);
								mTargetName = null;
							});
						}else if(IsChessBelongToTarget(CommonDefine.Target_LineElim)){
							GameEffect.Instance.PrepareFruitCollectionAnimation(this,CommonUtil.GetPostionFromTargetItemDic(CommonDefine.Target_LineElim),(Vector3 endPosition)=>
							{
								GameController.Instance.UpdateTargetUi(CommonDefine.Target_LineElim);
							});
						}else {
							string targetName = GetGameTargetName();
							if (mTransform != null) {
								chessEffect = ChessEffect.Normal;
								GameEffect.Instance.PrepareFruitCollectionAnimation(this,CommonUtil.GetPostionFromTargetItemDic(targetName),(Vector3 endPosition)=>
								{
									GameController.Instance.UpdateTargetUi(targetName);
								});
							} else {
								GameController.Instance.UpdateTargetUi(targetName);
							}
						}
					} else if (chessEffect == ChessEffect.ColumnElim) {
						if(!String.IsNullOrEmpty(mTargetName) && IsChessBelongToTarget(mTargetName)){
							GameEffect.Instance.PrepareFruitCollectionAnimation(this,CommonUtil.GetPostionFromTargetItemDic(mTargetName),(Vector3 endPosition)=>
							{
								GameController.Instance.UpdateTargetUi(mTargetName);
							});
						} else if(IsChessBelongToTarget(CommonDefine.Target_LineElim)){
							GameEffect.Instance.PrepareFruitCollectionAnimation(this,CommonUtil.GetPostionFromTargetItemDic(CommonDefine.Target_LineElim),(Vector3 endPosition)=>
							{
								GameController.Instance.UpdateTargetUi(CommonDefine.Target_LineElim);
							});
						}else {
							string targetName = GetGameTargetName();
							if (mTransform != null) {
								chessEffect = ChessEffect.Normal;
								GameEffect.Instance.PrepareFruitCollectionAnimation(this,CommonUtil.GetPostionFromTargetItemDic(targetName),(Vector3 endPosition)=>
								{
									GameController.Instance.UpdateTargetUi(targetName);
								});
							} else {
								GameController.Instance.UpdateTargetUi(targetName);
							}
						}
					} else if (chessEffect == ChessEffect.TNT) {
						if(!String.IsNullOrEmpty(mTargetName) && IsChessBelongToTarget(mTargetName)){
							GameEffect.Instance.PrepareFruitCollectionAnimation(this,CommonUtil.GetPostionFromTargetItemDic(mTargetName),(Vector3 endPosition)=>
							{
								GameController.Instance.UpdateTargetUi(mTargetName);
							});
						} else if(IsChessBelongToTarget(CommonDefine.Target_TNTElim)){
							GameEffect.Instance.PrepareFruitCollectionAnimation(this,CommonUtil.GetPostionFromTargetItemDic(CommonDefine.Target_TNTElim),(Vector3 endPosition)=>
							{
								GameController.Instance.UpdateTargetUi(CommonDefine.Target_TNTElim);
							});
						}else {
							string targetName = GetGameTargetName();
							if (mTransform != null) {
								chessEffect = ChessEffect.Normal;
								GameEffect.Instance.PrepareFruitCollectionAnimation(this,CommonUtil.GetPostionFromTargetItemDic(targetName),(Vector3 endPosition)=>
								{
									GameController.Instance.UpdateTargetUi(targetName);
								});
							} else {
								GameController.Instance.UpdateTargetUi(targetName);
							}
						}
					} else if (chessEffect == ChessEffect.Universal) {
						// Every goal key is scanned and the last of the two Universal goal names
						// found wins. With neither present, nothing flies.
						bool pd = false;
						string targetName = string.Empty;
						foreach (string text in CommonUtil.GetTargetItemDic().Keys) {
							if (string.Equals (text, CommonDefine.Target_Universal)) {
								pd = true;
								targetName = CommonDefine.Target_Universal;
							}
							if (string.Equals (text, CommonDefine.Target_UniversalSwapUniversal)) {
								pd = true;
								targetName = CommonDefine.Target_UniversalSwapUniversal;
							}
						}
						if(pd && !string.IsNullOrEmpty(targetName)){
							if (mTransform != null) {
								GameEffect.Instance.PrepareFruitCollectionAnimation(this,CommonUtil.GetPostionFromTargetItemDic(targetName),(Vector3 endPosition)=>
								{
									GameController.Instance.UpdateTargetUi(targetName);
								});
							} else {
								GameController.Instance.UpdateTargetUi(targetName);
							}
						}
					}
				}
				UpdateGameTarget();
			} else if (chessType == ChessType.Gingerbread) {
				if (GameController.Instance.GetGameState () != GameState.GameCompleteElim && 
				    GameController.Instance.GetGameState () != GameState.GameFinish &&
                    GameController.Instance.levelInfo.gameInfo.bossInfo == null) {
					string targetName = GetGameTargetName();
					//姜饼运行的是这个
					TargetItemUI targetItem = CommonUtil.GetUiFromTargetItemDic(targetName);
					// If the goal has no UI image or the piece is gone, the UI updates directly
					// without the gingerbread animation.
					if(targetItem != null && targetItem.m_TargetImage != null && mTransform !=null){
						//直接走到下面了魔性的背景颜色叠加
						GameEffect.Instance.PrepareGingerbreadCollectionAnimation(this, targetItem, (Vector3 endPosition)=>{
							GameController.Instance.UpdateTargetUi(targetName);
						});
					}else{
						GameController.Instance.UpdateTargetUi(targetName);
					}
				}
				UpdateGameTarget();
			}  else if (chessType == ChessType.Discolor) {
				if (GameController.Instance.GetGameState () != GameState.GameCompleteElim && 
				    GameController.Instance.GetGameState () != GameState.GameFinish &&
                    GameController.Instance.levelInfo.gameInfo.bossInfo == null) {
					string targetName = GetGameTargetName();
					if (mTransform != null) {
						GameEffect.Instance.PrepareFruitCollectionAnimation(this,CommonUtil.GetPostionFromTargetItemDic(targetName),(Vector3 endPosition)=>
						{
							GameController.Instance.UpdateTargetUi(targetName);
						});
					} else {
						GameController.Instance.UpdateTargetUi(targetName);
					}
				}
				UpdateGameTarget();
			} else if (chessType == ChessType.Cake) {
				if (GameController.Instance.GetGameState () != GameState.GameCompleteElim && 
				    GameController.Instance.GetGameState () != GameState.GameFinish &&
                    GameController.Instance.levelInfo.gameInfo.bossInfo == null) {
					string targetName = GetGameTargetName();
					if (mTransform != null) {
						// The cake plays its crush particles at its own position before the
						// collection flight.
						m_SpecialAnim.CreateCrushParticle_Cake(transform.position);
						GameEffect.Instance.PrepareCakeCollectionAnimation(transform.position,CommonUtil.GetPostionFromTargetItemDic(targetName),(Vector3 endPosition)=>
						{
							GameController.Instance.UpdateTargetUi(targetName);
						});
					} else {
						GameController.Instance.UpdateTargetUi(targetName);
					}
				}
				UpdateGameTarget();
			} else if (chessType == ChessType.Duck) {
				if (GameController.Instance.GetGameState () != GameState.GameCompleteElim &&
				    GameController.Instance.GetGameState () != GameState.GameFinish &&
                    GameController.Instance.levelInfo.gameInfo.bossInfo == null) {
					if (mTransform != null) {
						GameEffect.Instance.PrepareDuckCollectionAnimation(transform.position,CommonUtil.GetPostionFromTargetItemDic(CommonDefine.Target_Duck),(Vector3 endPosition)=>
						{
							GameController.Instance.UpdateTargetUi(CommonDefine.Target_Duck);
						});
					} else {
						GameController.Instance.UpdateTargetUi(CommonDefine.Target_Duck);
					}
				}
				// Duck and Football report straight to UpdateTarget with their fixed goal names
				// rather than through UpdateGameTarget.
				GameController.Instance.UpdateTarget(CommonDefine.Target_Duck, this);
			} else if (chessType == ChessType.Football) {
				if (GameController.Instance.GetGameState () != GameState.GameCompleteElim &&
				    GameController.Instance.GetGameState () != GameState.GameFinish &&
                    GameController.Instance.levelInfo.gameInfo.bossInfo == null) {
					if (mTransform != null) {
						GameEffect.Instance.PrepareFootballCollectionAnimation(transform.position,CommonUtil.GetPostionFromTargetItemDic(CommonDefine.Target_Football),(Vector3 endPosition)=>
						{
							GameController.Instance.UpdateTargetUi(CommonDefine.Target_Football);
						});
					} else {
						GameController.Instance.UpdateTargetUi(CommonDefine.Target_Football);
					}
				}
				GameController.Instance.UpdateTarget(CommonDefine.Target_Football, this);
			}
		}

		///调用的
		public void PlayScoreEffect(int score)
		{
			// Overwrites the stored score, so a later ProcessDestroy shows this value unless it is
			// 0 on a Duck or Football.
			mScore = score;
			mChessAnimate.PlayChessScoreEffect (mScore);
		}

		/// 调用
		public void PlayDestroyEffect()
		{
			//播放删除动画
			GameObject effect = (GameObject)Instantiate (m_DestroyEffectFab);
			// The effect is placed in the piece's parent at the same local spot, with z set to
			// -0.5 and matching scale. Without a parent it keeps the prefab's default placement.
			if (mTransform != null && mTransform.parent != null) {
				effect.transform.parent = mTransform.parent;
				effect.transform.localPosition = new Vector3 (mTransform.localPosition.x, mTransform.localPosition.y, -0.5f);
				effect.transform.localScale = mTransform.localScale;
			}
			Destroy (effect, 1f);
		}

		public void ChessNeighborDestroy()
		{
			// Only cakes react to a neighbouring elimination. They are eliminated and counted by
			// ScoreManager, and other types ignore the call.
			if (chessType == ChessType.Cake) {
				CakeElim ();
				ScoreManager.Instance.CakeElim ();
			} else {
				return;
			}
		}

		public void EffectThroughChess()
		{
			// Same cake-only handling as ChessNeighborDestroy, for effects passing through the
			// cell.
			if (chessType == ChessType.Cake) {
				CakeElim ();
				ScoreManager.Instance.CakeElim ();
			}
		}

		public void StopAnimation()
		{
			mChessAnimate.StopAnimation ();
		}

		public void MoveTo(Vector3 newPos)
		{
			mChessAnimate.MoveTo (newPos);
		}


		public void PlayBackAnimation(GameObject obj)
		{
			//原来棋子，跟与其交换的棋子并不在同一位置。
			Vector2 currentPosition = obj.GetComponent<Chess> ().chessPosition;
			mChessAnimate.PlayBackAnimation (currentPosition,chessPosition);
		}

		public void PlayClickAnimation()
		{
			mChessAnimate.PlayClickAnimation ();
		}

		public void PlaySuggestionAnimation()
		{
			mChessAnimate.PlaySuggestionAnimation();
			isPlaySuggestionAnimation = true;
		}

		public void StopSuggestionAnimation()
		{
			if (isPlaySuggestionAnimation) {
				mChessAnimate.StopSuggestionAnimation();
				isPlaySuggestionAnimation = false;
			}
		}

		public void PlayGingerbreadJumpAnimation(Vector3 newPos)
		{
			mChessAnimate.PlayGingerbreadJumpAnimation (newPos);
		}

		public IEnumerator PlayDropAnimation()
		{
			// Waiting one frame lets dropPath be filled before it is read. When the drop finishes
			// and the piece still exists, a match check is queued through AnimateFinished.
			yield return null;
			if (dropPath != null) {
				if (dropPath.Count > 0 ) {
					if(mTransform != null){
						yield return mChessAnimate.PlayDropAnimation (this, dropPath, delegate {
							if (mTransform != null) {
								TaskManager.Instance.AddTask(AnimateFinished(), true,0f);
							}
						});
					} 
				} 
			}
		}

		IEnumerator AnimateFinished()
		{
			if (mTransform != null) {
				ChessManager.Instance.CheckMatch (this);
				yield return null;
			}
		}

		public void LogDropPath()
		{
			if(dropPath !=null){
				// Builds one log line of the piece name, local position and each waypoint,
				// separated by "--".
				string dropLog = name +"position = " + mTransform.localPosition + " dropPath--";
				for(int i=0;i< dropPath.Count;i++){
					dropLog = String.Format("{0}--{1}", dropLog, dropPath[i]);
				}
				Debug.Log(dropLog);
			}
		}

		public void PlaySpecialElimAnim(){
			mChessAnimate.PlaySpecialElimAnim();
		}

		public void SetChessToSpecialElim(ChessEffect effect)
		{
			// For a Timer, the old-piece overlay shows the timer sprite and the remaining count in
			// place of the plain sprite.
			if(chessType == ChessType.Timer){
				OldChessSprite.enabled = false;
				OldChessTimerCanvas.enabled = true;
				OldChessTimer.sprite = m_Render.sprite;
				OldChessTextCanvas.enabled = true;
				OldChessCount.text = mRemainTime.ToString();
			}

			if (NewChessSprite != null) {
				// NewChessSprite previews the Normal piece with the requested effect in the
				// current color.
				NewChessSprite.sprite = GameResourceConfig.Instance.GetChessRenderSprite(ChessType.Normal, effect, chessColor);
			}
		}

		private Vector3 velocity_NoMatch = Vector3.zero;
		/// <summary>
		/// While willBeginReMatch is set, the piece glides to chessPosition_NoMatch with a 0.1 s
		/// smooth time and snaps there once within 0.01 units, which also clears the flag.
		/// </summary>
		void Update(){
			if(willBeginReMatch){
				transform.localPosition = Vector3.SmoothDamp(transform.localPosition, chessPosition_NoMatch, ref velocity_NoMatch, 0.1f);
				if(Vector3.Distance(transform.localPosition,chessPosition_NoMatch) < 0.01f){
					transform.localPosition = chessPosition_NoMatch;
					willBeginReMatch = false;
				}
			}
		}
	}
}
