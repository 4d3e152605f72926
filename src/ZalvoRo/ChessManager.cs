/*
 * Creates and resolves the pieces of a match board. CreateGridChess fills gridChess from level
 * data: it places the level's special pieces first, then gives every other chess cell a normal
 * piece whose color avoids an instant run, and gives every existing cell an invisible piece.
 * CheckMatch finds same-color runs through GetChessNeighborList, and ProcessChess clears them.
 * Depending on the run's shape, ProcessChess starts a coroutine that turns the fired piece into a
 * row, column, TNT or universal piece. ChessElim is the shared path for removing one piece, and
 * its effect sweeps call it again, passing one executeChessList along a chain so the sweeps skip
 * pieces already handled. Swap combos and end-of-level clearing use the same path, and most paths
 * end in GameController.DropChess.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZalvoRo
{
	/// <summary>
	/// Scene singleton that owns every visible piece on the board. Other components reach it
	/// through Instance, and several methods here also call back through Instance rather than this.
	/// </summary>
	public class ChessManager : MonoBehaviour
	{
		/// <summary>
		/// Prefab cloned for every visible piece: generated, special, copied or regenerated.
		/// </summary>
		[SerializeField]
		GameObject m_ChessFab = null;
		/// <summary>
		/// Prefab cloned for the invisible pieces. CreateGridChess makes one for each existing grid
		/// cell.
		/// </summary>
		[SerializeField]
		GameObject m_ChessInvisibleFab = null;
		/// <summary>
		/// Plays the row, column, 3x3, five-match and rainbow animations. Several eliminations here
		/// run only inside the callbacks passed to it, so their timing depends on this animation.
		/// </summary>
		public SpecialAnim mSpecialAnim;
		// singleton
		static public ChessManager Instance;
		
		/// <summary>
		/// Board contents indexed [column, row], sized MapMaxColumns by MapMaxRows; null means the
		/// cell has no piece. Some loops scan the whole array, while others scan only GridManager's
		/// minCol..maxCol and minRow..maxRow range.
		/// </summary>
		public Chess[,] gridChess;
		
		/// <summary>
		/// Cached transform, used as the parent of every piece created here, so the pieces' local
		/// positions are board coordinates.
		/// </summary>
		Transform mTransform;
		
		/// <summary>
		/// Sets the static Instance, so a later instance of this component would replace the
		/// reference.
		/// </summary>
		void Awake ()
		{
			Instance = this;
			mTransform = transform;
		}
		
		/// <summary>
		/// Must run after GridManager.gridCells and GameController's level info exist. Special
		/// pieces are placed before normal ones, so the normal pieces' color choice can see them,
		/// and the move check runs last on the full board.
		/// </summary>
		public void CreateGridChess ()
		{
			// Builds a new empty array on every call. Pieces made by an earlier call are no longer
			// referenced from here.
			gridChess = new Chess[CommonDefine.MapMaxColumns, CommonDefine.MapMaxRows];
			if (GameController.Instance.levelInfo.gameInfo.specialChessList != null) {
				foreach (ChessInfo chessInfo in GameController.Instance.levelInfo.gameInfo.specialChessList) {
					// The float position is truncated to array indices, so the level data must
					// hold whole numbers inside the array bounds.
					int x = (int)chessInfo.position.x;
					int y = (int)chessInfo.position.y;
					MapItem mapItem = GameController.Instance.levelInfo.gameInfo.mapArray [x, y];
					
					if (mapItem.chessType != ChessType.Invalid) {
						// If the same position appears twice in the list, the first piece is kept
						// and the duplicate is only logged.
						if (gridChess [x, y] == null) {
							Chess chess = InstantiateSpecialChess (x, y, mapItem);
							chess.transform.localPosition = new Vector3 (x, y, CommonDefine.ZPosition_Chess);
						} else {
							Debug.LogWarning ("重复 pos = " + chessInfo.pos);	
						}
					}
					
				}
			}
			
			// Rows are scanned in the outer loop, upward, with columns left to right inside. When
			// RandomChessColor runs for (x, y), the cells to the left and below are already
			// filled, which is why it checks x-1, x-2, y-1 and y-2.
			for (int y = 0; y < CommonDefine.MapMaxRows; y ++) {
				for (int x = 0; x < CommonDefine.MapMaxColumns; x ++) {
					Grid gridCell = GridManager.Instance.gridCells [x, y];
					if (gridCell != null) {
						if (gridCell.hasChess) {
							Chess chess = gridChess[x, y];
							// A cell gets a generated normal piece only if it has none yet and the
							// level lists no special piece there.
							if (chess == null && !LevelManager.ContainInLevelSpecialChess (x, y, GameController.Instance.levelInfo.gameInfo)) {
								// InstantiateChess parks new pieces off-board at (100, 100). Only
								// pieces on cells that cannot move are snapped to their cell now;
								// the rest wait for the layout pass below.
								chess = InstantiateChess (x, y);
								if (gridCell.chessCanMove == false) {
									chess.transform.localPosition = new Vector3 (x, y, CommonDefine.ZPosition_Chess);
								}
							}		
						}
						
						
						// Every existing grid cell gets an invisible piece, including cells
						// without chess. These are placed on their cell at once and are not stored
						// in gridChess.
						ChessInvisible cInvisible = InstantiateChessInvisible (x, y);
						cInvisible.transform.localPosition = new Vector3 (x, y, CommonDefine.ZPosition_Chess);
					}
				}
			}
			
			// If a checker exists and a move is still available (CheckNoMoreMove returns false),
			// every piece is snapped to its cell. With no move, ReLayoutChess rearranges the board
			// instead. If there is no checker at all, neither branch runs, and pieces parked at
			// (100, 100) stay where they are.
			if (ChessboardChecker.Instance != null && ChessboardChecker.Instance.CheckNoMoreMove () == false) {
				for (int y = 0; y < CommonDefine.MapMaxRows; y ++) {
					for (int x = 0; x < CommonDefine.MapMaxColumns; x ++) {
						Chess chess = gridChess[x, y];
						if (chess != null) {
							chess.transform.localPosition = new Vector3 (x, y, CommonDefine.ZPosition_Chess);
						}
					}
				}
			} else if (ChessboardChecker.Instance != null) {
				ChessboardChecker.Instance.ReLayoutChess (delegate (bool result) {
					if (!result) {
					}
				});
			}
		}
		
		//生成拷贝chess
		public Chess CopyChess (Chess chess)
		{
			// Clones a piece's type, value, effect, color and timer visuals into a new object at
			// the same local position. The copy is not written into gridChess, so the caller owns
			// placing it. Its initPosition is taken from the source's current chessPosition, not
			// from the source's initPosition.
			GameObject obj = Instantiate<GameObject> (m_ChessFab);
			Chess _chess = obj.GetComponent<Chess> ();
			obj.transform.parent = mTransform;
			obj.transform.localPosition = chess.transform.localPosition;
			obj.transform.localScale = Vector3.one;
			obj.name = chess.name;
			_chess.chessPosition = chess.chessPosition;
			_chess.initPosition = chess.chessPosition;
			_chess.chessType = chess.chessType;
			_chess.chessValue = chess.chessValue;
			_chess.chessEffect = chess.chessEffect;
			_chess.chessColor = chess.chessColor;
			_chess.bombTimerCanvas.enabled = chess.bombTimerCanvas.enabled;
			_chess.bombTimerImg.sprite = chess.bombTimerImg.sprite;
			_chess.UpdateChess ();
			_chess.canReLayout = false;
			return _chess;
		}
		
		// 生成特殊
		public Chess InstantiateSpecialChess (int x, int y, MapItem mapItem)
		{
			// Places a level-defined piece at its cell and registers it in gridChess. The color
			// comes from the map item, or else from the type. For example, a Timer with an Invalid
			// color gets a random color and the timer sprite for that color. A Normal piece with
			// the Universal effect stays colorless. Types outside the listed ones, such as Cake,
			// also get Invalid. Colorless pieces never form runs, because the neighbor scans
			// return nothing for them.
			GameObject obj = Instantiate<GameObject> (m_ChessFab);
			Chess chess = obj.GetComponent<Chess> ();
			
			obj.transform.parent = mTransform;
			obj.transform.localPosition = new Vector3 (x, y, CommonDefine.ZPosition_Chess);
			obj.transform.localScale = Vector3.one;
			obj.name = string.Format ("Chess_{0}_{1}", x, y);
			
			gridChess [x, y] = chess;
			
			chess.chessPosition = new Vector2 (x, y);
			chess.initPosition = chess.chessPosition;
			chess.chessType = mapItem.chessType;
			chess.chessValue = mapItem.chessValue;
			chess.chessEffect = mapItem.chessEffect;
			
			if (mapItem.chessColor != ChessColor.Invalid) {
				chess.chessColor = mapItem.chessColor;
			} else if (mapItem.chessType == ChessType.Gingerbread || mapItem.chessType == ChessType.Timer || mapItem.chessType == ChessType.SecretBox || mapItem.chessType == ChessType.Discolor) {
				chess.chessColor = RandomChessColor (x, y);
				if (mapItem.chessType == ChessType.Timer) {
					chess.bombTimerCanvas.enabled = true;
					chess.bombTimerImg.sprite = GameResourceConfig.Instance.GetChessRenderSprite(ChessType.Timer, ChessEffect.Normal, chess.chessColor);
				}
			} else if (mapItem.chessType == ChessType.Normal) {
				if (mapItem.chessEffect == ChessEffect.Universal) {
					chess.chessColor = ChessColor.Invalid;
				} else {
					chess.chessColor = RandomChessColor (x, y);
				}
			} else {
				chess.chessColor = ChessColor.Invalid;
			}
			chess.UpdateChess ();
			// Level pieces are marked not relayoutable, while generated pieces (InstantiateChess
			// and RegenerateChess) set canReLayout to true.
			chess.canReLayout = false;
			
			return chess;
		}
		
		//生成某位置的chess
		public Chess InstantiateChess (int x, int y)
		{
			// Creates a plain Normal piece for a cell. It starts off-board at (100, 100), and the
			// caller or the layout pass must move it onto its cell.
			GameObject obj = Instantiate<GameObject> (m_ChessFab);
			
			Chess chess = obj.GetComponent<Chess> ();
			obj.transform.parent = mTransform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3 (100, 100, CommonDefine.ZPosition_Chess);
			obj.name = string.Format ("Chess_{0}_{1}", x, y);
			// The piece is registered before its color is drawn. RandomChessColor reads only
			// neighboring cells, so the cell's own entry does not affect the draw.
			gridChess [x, y] = chess;
			
			chess.chessColor = RandomChessColor (x, y);
			
			chess.chessPosition = new Vector2 (x, y);
			chess.chessEffect = ChessEffect.Normal;
			chess.chessType = ChessType.Normal;
			chess.UpdateChess ();
			chess.canReLayout = true;
			return chess;
		}
		
		// 生成不可见Chess
		public ChessInvisible InstantiateChessInvisible (int x, int y)
		{
			// The invisible piece carries a grid position and an enabled collider. It stays
			// off-board until the caller moves it, and it is not tracked in gridChess.
			GameObject obj = Instantiate<GameObject> (m_ChessInvisibleFab);
			
			ChessInvisible chess = obj.GetComponent<ChessInvisible> ();
			obj.transform.parent = mTransform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3 (100, 100, CommonDefine.ZPosition_Chess);
			obj.name = string.Format ("ChessInvisible_{0}_{1}", x, y);
			chess.chessPosition = new Vector2 (x, y);
			chess.mCollider.enabled = true;
			return chess;
		}
		
		//随机获得一种chessColor
		public ChessColor RandomChessColor (int x, int y)
		{
			// Rejection sampling. A drawn color is accepted only if it would not complete three in
			// a row with the two pieces to the left, nor with the two below, and does not equal
			// the piece to the right or above. For example, at (4,3) with Blue at (3,3) and (2,3),
			// Blue is rejected; with Green at (5,3), Green is also rejected. After 101 rejected
			// draws it returns Red without any check.
			ChessColor chessColor = ChessColor.Invalid;
			
			int i = 0;
			while (true) {
				chessColor = LevelManager.GetRandomChessColor (GameController.Instance.levelInfo.gameInfo);
				// The `x < minCol + 2` test short-circuits before x-2 is read, and so do the null
				// tests before chessColor is read, so the left and down checks are skipped near
				// the edge.
				if (x < GridManager.Instance.minCol + 2 ||
					gridChess [x - 1, y] == null ||
				    gridChess [x - 2, y] == null ||
				    chessColor != gridChess [x - 1, y].chessColor ||
				    chessColor != gridChess [x - 2, y].chessColor) {
					if (y < GridManager.Instance.minRow + 2 ||
						gridChess [x, y - 1] == null ||
						gridChess [x, y - 2] == null ||
						chessColor != gridChess [x, y - 1].chessColor ||
						chessColor != gridChess [x, y - 2].chessColor) {
						// Right and up reject on any single equal neighbor, not a pair. During
						// CreateGridChess these cells hold only special pieces placed in the first
						// pass.
						bool sameRight = x + 1 <= GridManager.Instance.maxCol && gridChess [x + 1, y] != null && chessColor == gridChess [x + 1, y].chessColor;
						bool sameUp = y + 1 <= GridManager.Instance.maxRow && gridChess [x, y + 1] != null && chessColor == gridChess [x, y + 1].chessColor;
						if (!sameRight && !sameUp) {
							return chessColor;
						}
					}
				}
				// The counter grows only on a rejected draw. The first draw is attempt 0, and the
				// fallback triggers once i reaches 101.
				i++;
				// 排除死锁情况
				if (i > 100) {
					return ChessColor.Red;
				}
			}
		}
		
		//重新生成一个chess
		public Chess RegenerateChess (int x, int y)
		{
			// Unlike InstantiateChess, this places the piece directly on its cell and draws its
			// color with no match-avoidance check, so the new piece can complete a run at once.
			GameObject obj = Instantiate<GameObject> (m_ChessFab);
			Chess chess = obj.GetComponent<Chess> ();
			obj.transform.parent = mTransform;
			obj.transform.localPosition = new Vector3 (x, y, CommonDefine.ZPosition_Chess);
			obj.transform.localScale = Vector3.one;
			obj.name = string.Format ("Chess_{0}_{1}", x, y);
			gridChess [x, y] = chess;
			chess.chessColor = LevelManager.GetRandomChessColor (GameController.Instance.levelInfo.gameInfo);
			chess.chessPosition = new Vector2 (x, y);
			chess.chessEffect = ChessEffect.Normal;
			chess.chessType = ChessType.Normal;
			chess.UpdateChess ();
			chess.canReLayout = true;
			return chess;
		}
		
		
		//获取某种类型chess的数量
		public int GetChessCountByType (ChessType chessType)
		{
			// Counts only inside GridManager's active min/max bounds, so pieces outside that range
			// are not counted.
			int count = 0;
			for (int y = GridManager.Instance.minRow; y <= GridManager.Instance.maxRow; y ++) {
				for (int x = GridManager.Instance.minCol; x <= GridManager.Instance.maxCol; x ++) {
					Chess chess = gridChess [x, y];
					if (chess != null && chess.chessType == chessType) {
						count ++;
					}
				}
			}
			return count;
		}
		
		//根据位置获取chess
		public Chess GetChessByChessPosition (Vector2 chessPosition)
		{
			// Positions are truncated to ints. Anything outside the array returns null, but
			// positions inside the array yet outside the active bounds are still returned.
			int x = (int)chessPosition.x;
			int y = (int)chessPosition.y;
			if (x >= 0 && x < CommonDefine.MapMaxColumns && y >= 0 && y < CommonDefine.MapMaxRows) {
				return gridChess [x, y];
			}
			return null;
		}
			
		//通关后消除剩余的特殊chess
		public void GameCompleteElim ()
		{
			// After a win, fires every special-effect piece that is not on a Monster cell. Each
			// fired piece gets a fresh list with score 60, so separate pieces' chains do not share
			// exclusions. If none fired, remaining moves are converted instead through
			// TaskManager.
			int chessCount = 0;
			for (int y = GridManager.Instance.minRow; y <= GridManager.Instance.maxRow; y ++) {
				for (int x = GridManager.Instance.minCol; x <= GridManager.Instance.maxCol; x ++) {
					Chess chess = gridChess [x, y];
					Grid grid = GridManager.Instance.gridCells [x, y];
					if (chess != null 
						&& chess.chessEffect != ChessEffect.Normal 
						&& grid.gridObstacleType != GridObstacleType.Monster 
						&& grid.gridObstacleType != GridObstacleType.MonsterSplitDouble) {
						
						// 横向
						if (chess.chessEffect == ChessEffect.RowElim ||
						    chess.chessEffect == ChessEffect.ColumnElim) {
							List<Chess> executeChessList = new List<Chess> ();
							ChessElim (chess, 60, executeChessList);
							
						} else if (chess.chessEffect == ChessEffect.TNT) {
							// 范围
							List<Chess> executeChessList = new List<Chess> ();
							ChessElim (chess, 60, executeChessList);
						} else {
							List<Chess> executeChessList = new List<Chess> ();
							ChessElim (chess, 60, executeChessList);
						}
						chessCount ++;
					}
				}
			}
			
			if (chessCount > 0) {
				// chessCount is the number of pieces fired here, not the number their sweeps
				// destroy.
				ScoreManager.Instance.GameCompleteElim (chessCount);
				GameController.Instance.DropChess ();
			} else {
				TaskManager.Instance.AddFinishTask (GameController.Instance.RemainMovesElim ());
			}
		}
		
		//剩余步数消除
		public IEnumerator RemainMovesElim (int remainMoves)
		{
			// Waits for the end of the frame so this starts after the current frame's work. Plain
			// Normal pieces are then collected column by column as candidates for conversion.
			yield return new WaitForEndOfFrame ();
			GameController.Instance.SetRemainMovesAnimation (true);
			GameEffect.Instance.PrepareRemainMovesAnimation (GameController.Instance.m_GameUI.m_RemainMovesAnimate.transform.position);
			
			List<Chess> remainChessList = new List<Chess> ();
			for (int x = GridManager.Instance.minCol; x <= GridManager.Instance.maxCol; x ++) {
				for (int y = GridManager.Instance.minRow; y <= GridManager.Instance.maxRow; y ++) {
					Chess chess = gridChess [x, y];
					if (chess != null && chess.chessType == ChessType.Normal && chess.chessEffect == ChessEffect.Normal) {
						remainChessList.Add (chess);
					}							
				}
			}
			// 随机闪电
			List<Chess> randomChessList = new List<Chess> ();
			// Each remaining move converts one random candidate into a line piece, with a 0.2s
			// projectile delay per conversion. When candidates run out, the move is still used and
			// scored. For example, 5 moves with 3 candidates gives 3 conversions and 5
			// UseRemainMoves calls.
			for (int i = 1; i <= remainMoves; i ++) {
				Chess chess = GetRandomChess (remainChessList);
				if (chess != null) {
					GameEffect.Instance.LaunchProjectiles (chess.transform.position);
					SoundControl.Instance.PlayMovesSound ();
					yield return new WaitForSeconds (0.2f);

					// The integer Random.Range(0, 2) returns 0 or 1, so row and column are equally
					// likely.
					chess.chessEffect = (Random.Range (0, 2) % 2 == 0 ? ChessEffect.RowElim : ChessEffect.ColumnElim);
					chess.UpdateChess ();
					randomChessList.Add (chess);	
					
					GameController.Instance.UseRemainMoves ();
					
					ScoreManager.Instance.RemainMovesAddScore ();
				}
				else {
					GameController.Instance.UseRemainMoves ();
					
					ScoreManager.Instance.RemainMovesAddScore ();
				}
			}
			
			GameController.Instance.SetRemainMovesAnimation (false);
			// The global flag is set before the converted pieces are fired. Each piece then gets
			// its own list and one GameCompleteElim(1) score call, and a single drop follows.
			CommonDefine.isChessElimForGameOver = true;
			
			for (int i = 0; i < randomChessList.Count; i ++) {
				List<Chess> executeChessList = new List<Chess> ();
				ChessElim (randomChessList [i], 60, executeChessList);
				ScoreManager.Instance.GameCompleteElim (1);
			}
			GameController.Instance.DropChess ();
		}
		
		/// <summary>
		/// The chosen piece is removed from the pool, so no piece is picked twice. An empty pool
		/// returns null.
		/// </summary>
		Chess GetRandomChess (List<Chess> remainChessList)
		{
			if (remainChessList.Count > 0) {
				Chess chess = remainChessList [Random.Range (0, remainChessList.Count)];
				remainChessList.Remove (chess);
				return chess;
			}
			
			return null;
		}
		
		/// <summary>
		/// 检查消除
		/// </summary>
		/// <param name="chess">待消除的Chess</param>
		public bool CheckMatch (Chess chess)
		{
			// A null piece never matches. Football and Duck pieces are not color-matched; only the
			// checker's collection test decides for them.
			if (chess == null) {
				return false;
			}
			if (chess.chessType == ChessType.Football || chess.chessType == ChessType.Duck) {
				if (ChessboardChecker.Instance != null && ChessboardChecker.Instance.CheckCollectDuckFootball (chess)) {
					return true;
				}
				return false;
			}
			// 取出需要消除的chess列表
			ChessNeighborType neighborType;
			// Two or more neighbors means a run of at least three including the piece itself.
			List<Chess> neighborList = GetChessNeighborList (chess, chess.chessPosition, out neighborType);
			
			//处理
			if (neighborList != null && neighborList.Count >= 2) {
				// The level is raised before the sound reads it, so the elimination sound follows
				// the new level.
				ScoreManager.Instance.LevelUp ();
				SoundControl.Instance.PlayNormalElimSound (ScoreManager.Instance.GetLevel ());
				// The cache is cleared before ProcessChess, so ExcuteNeighborGridElim afterward
				// works on cells recorded during this match, such as obstacle cells that ChessElim
				// adds. isChecked is set only when a match happened.
				GridManager.Instance.ClearElimChessGridCache ();
				ProcessChess (chess, neighborList, neighborType);
				GridManager.Instance.ExcuteNeighborGridElim();
				GameController.Instance.DropChess ();
				chess.isChecked = true;
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Uses the same tests as CheckMatch but changes nothing in this class. Use it to ask
		/// whether a piece would match without triggering the match.
		/// </summary>
		public bool CouldMatch (Chess chess)
		{
			if (chess == null) {
				return false;
			}
			if (chess.chessType == ChessType.Football || chess.chessType == ChessType.Duck) {
				if (ChessboardChecker.Instance != null && ChessboardChecker.Instance.CouldCollectDuckFootball(chess)) {
					return true;
				}
				return false;
			}
			// 取出需要消除的chess列表
			ChessNeighborType neighborType;
			List<Chess> neighborList = GetChessNeighborList (chess, chess.chessPosition, out neighborType);
			
			//处理
			if (neighborList != null && neighborList.Count >= 2) {
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Runs neighbor-grid elimination and a drop after a 0.05s delay.
		/// </summary>
		IEnumerator StartExcuteNeighborGridElim()
		{
			yield return new WaitForSeconds(0.05f);
			GridManager.Instance.ExcuteNeighborGridElim();
			GameController.Instance.DropChess ();
		}
		
		/// <summary>
		/// 获取周边chess
		/// </summary>
		/// <param name="chess">待检查的Chess</param>
		/// <param name="endPosition">位置</param>
		/// <param name="neighborType">相邻类型</param>
		public List<Chess> GetChessNeighborList (Chess chess, Vector2 endPosition, out ChessNeighborType neighborType)
		{
			// Combines the horizontal and vertical neighbor lists. Both at 2 or more gives All (an
			// L or T of five or more, which makes TNT), or SpecialAll if either side has 4.
			// Otherwise a single direction at 2 or more wins. For example, rows 3 and columns 0
			// gives Row. When neither qualifies, it returns null with None. endPosition lets a
			// caller test a position other than the piece's own.
			List<Chess> rowList = Instance.GetRowNeighborChess (chess, endPosition);
			List<Chess> columnList = Instance.GetColumnNeighborChess (chess, endPosition);
			if (rowList.Count >= 2 && columnList.Count >= 2) {
				List<Chess> neighborList = new List<Chess> ();
				neighborList.AddRange (rowList);
				neighborList.AddRange (columnList);
				if (rowList.Count >= 4 || columnList.Count >= 4) {
					// 五子或以上
					neighborType = ChessNeighborType.SpecialAll;
				} else {
					// 三连以上
					neighborType = ChessNeighborType.All;
				}
				return neighborList;
			} else if (rowList.Count >= 2 && columnList.Count < 2) {
				// 横向三连以上
				neighborType = ChessNeighborType.Row;
				return rowList;
			} else if (rowList.Count < 2 && columnList.Count >= 2) {
				// 竖向三连以上
				neighborType = ChessNeighborType.Column;
				return columnList;
			}
			
			neighborType = ChessNeighborType.None;
			return null;
		}
		
		//将消除缓存中计数的Chess全部消除
		public void ProcessChess (Chess chess, List<Chess> neighborList, ChessNeighborType neighborType)
		{
			// Builds the list to clear from the fired piece and its neighbors, leaving out pieces
			// whose cells carry the covering obstacles listed. That list goes to GridManager
			// before any special-piece coroutine starts.
			List<Chess> eliminChessList = new List<Chess> ();
			Grid chessGrid = GridManager.Instance.gridCells [(int)chess.chessPosition.x, (int)chess.chessPosition.y];
			if (chessGrid.gridObstacleType != GridObstacleType.Fence && 
				chessGrid.gridObstacleType != GridObstacleType.TransparentPaper &&
				chessGrid.gridObstacleType != GridObstacleType.Monster &&
				chessGrid.gridObstacleType != GridObstacleType.MonsterSplitDouble) {
				eliminChessList.Add (chess);
			}
			foreach (Chess _chess in neighborList) {
				Grid neighborGrid = GridManager.Instance.gridCells [(int)_chess.chessPosition.x, (int)_chess.chessPosition.y];
				if (neighborGrid.gridObstacleType != GridObstacleType.Fence && 
					neighborGrid.gridObstacleType != GridObstacleType.TransparentPaper &&
					chessGrid.gridObstacleType != GridObstacleType.Monster &&
					chessGrid.gridObstacleType != GridObstacleType.MonsterSplitDouble) {
					eliminChessList.Add (_chess);
				}
			}
			
			GridManager.Instance.ElimChessList (eliminChessList);
			
			// The counts exclude the fired piece, so 3 here means four in a line and more than 3
			// means five or more. A vertical run makes a horizontal-clearing piece and a
			// horizontal run makes a vertical one.
			if (neighborType == ChessNeighborType.Column) {
				if (neighborList.Count == 3) {
					// 创建横消除Chess
					StartCoroutine (CreateRowEliminateChessElim (chess, neighborList));
				} else if (neighborList.Count > 3) {
					// 五子或以上
					StartCoroutine (CreateUniversalChessElim (chess, neighborList));
				} else {
					NormalChessElim (chess, neighborList);
				}
			} else if (neighborType == ChessNeighborType.Row) {
				if (neighborList.Count == 3) {
					// 创建竖消除Chess
					StartCoroutine (CreateColumnEliminateChessElim (chess, neighborList));
				} else if (neighborList.Count > 3) {
					// 五子或以上
					StartCoroutine (CreateUniversalChessElim (chess, neighborList));
				} else {
					NormalChessElim (chess, neighborList);
				}
			} else if (neighborType == ChessNeighborType.All) {
				// 创建TNT Chess
				StartCoroutine (CreateTNTChessElim (chess, neighborList));
			} else if (neighborType == ChessNeighborType.SpecialAll) {
				// 创建万能 Chess
				StartCoroutine (CreateUniversalChessElim (chess, neighborList));
			}
			// Drops immediately, while the special-piece coroutines are still running. Each of
			// those coroutines drops again when it finishes.
			GameController.Instance.DropChess ();
		}
		
		//消除一般chess
		void NormalChessElim (Chess fireChess, List<Chess> chessList)
		{
			// Every piece of the run goes into the shared list first. That way, a line or TNT
			// effect triggered by one of them skips the others, which are being destroyed here
			// with score 20.
			ScoreManager.Instance.Chess3Elim ();
			List<Chess> executeChessList = new List<Chess> ();
			executeChessList.Add (fireChess);
			executeChessList.AddRange (chessList);
			ChessElim (fireChess, 20, executeChessList);
			foreach (Chess chess in chessList) {
				ChessElim (chess, 20, executeChessList);
			}
		}
		
		//创建横消除
		IEnumerator CreateRowEliminateChessElim (Chess fireChess, List<Chess> chessList)
		{
			// Sequence: clear the neighbors; unless the fired piece is a SecretBox, wait 0.35s,
			// hide it, and play the special flash, then wait 0.15s. Next, score the fired piece
			// without destroying it and turn it into a RowElim piece after 0.25s. Finally, after
			// another 0.15s, re-run CheckMatch on it, since the new piece may already sit in a
			// run.
			List<Chess> executeChessList = new List<Chess> ();
			executeChessList.Add (fireChess);
			executeChessList.AddRange (chessList);
			foreach (Chess chess in chessList) {
				ChessElim (chess, 30, executeChessList);
			}
			if (fireChess.chessType != ChessType.SecretBox) {
				yield return new WaitForSeconds (0.35f);
				if (fireChess.chessType == ChessType.Timer) {
					fireChess.bombTimerCanvas.enabled = false;
					fireChess.textCanvas.enabled = false;
				} else {
					fireChess.ConfigRender (false);
				}
				fireChess.SetChessToSpecialElim (ChessEffect.RowElim);
				// 播放闪烁特效
				fireChess.PlaySpecialElimAnim ();
				
				yield return new WaitForSeconds (0.15f);
			}
			//消除掉本身
			Grid chessGrid = GridManager.Instance.gridCells [(int)fireChess.chessPosition.x, (int)fireChess.chessPosition.y];
			chessGrid.ChessDestroy ();
			if (fireChess.chessType != ChessType.SecretBox) {
				// isDestroy false means ChessElim only shows the score, so the object survives and
				// can become the new special piece. A SecretBox is destroyed instead and never
				// converted.
				ChessElim (fireChess, 30, executeChessList, false);
			} else {
				ChessElim (fireChess, 30, executeChessList);
			}
			ScoreManager.Instance.Chess4Elim ();
			if (fireChess.chessType != ChessType.SecretBox) {
				fireChess.PlayAnim2UpdateTarget ();
				fireChess.PlayDestroyEffect ();
				yield return new WaitForSeconds (0.25f);
				//替换chess的类型
				fireChess.ChangeToEffectChess (ChessEffect.RowElim);
				fireChess.ConfigRender (true);
			}
			//检测chess
			yield return new WaitForSeconds (0.15f);
			//Chess能移动要重新检测消除
			Instance.CheckMatch (fireChess);
			GameController.Instance.DropChess ();
		}
		
		//创建竖消除
		IEnumerator CreateColumnEliminateChessElim (Chess fireChess, List<Chess> chessList)
		{
			// Same sequence as the row version, with a 0.15s flash pause. The fired piece ends as
			// a ColumnElim piece, and a vertical sweep is what a horizontal four-run produces.
			List<Chess> executeChessList = new List<Chess> ();
			executeChessList.Add (fireChess);
			executeChessList.AddRange (chessList);
			foreach (Chess chess in chessList) {
				ChessElim (chess, 30, executeChessList);
			}
			if (fireChess.chessType != ChessType.SecretBox) {
				yield return new WaitForSeconds (0.35f);
				if (fireChess.chessType == ChessType.Timer) {
					fireChess.bombTimerCanvas.enabled = false;
					fireChess.textCanvas.enabled = false;
				} else {
					fireChess.ConfigRender (false);
				}
				fireChess.SetChessToSpecialElim (ChessEffect.ColumnElim);
				// 播放闪烁特效
				fireChess.PlaySpecialElimAnim ();
				yield return new WaitForSeconds (0.15f);
			}
			//消除掉本身
			Grid chessGrid = GridManager.Instance.gridCells [(int)fireChess.chessPosition.x, (int)fireChess.chessPosition.y];
			chessGrid.ChessDestroy ();
			if (fireChess.chessType != ChessType.SecretBox) {
				ChessElim (fireChess, 30, executeChessList, false);
			} else {
				ChessElim (fireChess, 30, executeChessList);
			}
			ScoreManager.Instance.Chess4Elim ();
			
			if (fireChess.chessType != ChessType.SecretBox) {
				fireChess.PlayAnim2UpdateTarget ();
				//播放销毁效果
				fireChess.PlayDestroyEffect ();
				yield return new WaitForSeconds (0.25f);
				//替换chess的类型
				fireChess.ChangeToEffectChess (ChessEffect.ColumnElim);
				fireChess.ConfigRender (true);
			}
			//检测chess
			yield return new WaitForSeconds (0.15f);
			//Chess能移动要重新检测消除
			Instance.CheckMatch (fireChess);
			GameController.Instance.DropChess ();
		}
		
		//创建TNT消除
		IEnumerator CreateTNTChessElim (Chess fireChess, List<Chess> chessList)
		{
			
			// Same sequence as the line versions with score 40, ending in a TNT piece. The scoring
			// counts the fired piece as well, so four neighbors score as CreateTNTElim(5).
			List<Chess> executeChessList = new List<Chess> ();
			executeChessList.Add (fireChess);
			executeChessList.AddRange (chessList);
			foreach (Chess chess in chessList) {
				ChessElim (chess, 40, executeChessList);
			}
			if (fireChess.chessType != ChessType.SecretBox) {
				yield return new WaitForSeconds (0.35f);
				if (fireChess.chessType == ChessType.Timer) {
					fireChess.bombTimerCanvas.enabled = false;
					fireChess.textCanvas.enabled = false;
				} else {
					fireChess.ConfigRender (false);
				}
				
				fireChess.SetChessToSpecialElim (ChessEffect.TNT);
				// 播放闪烁特效
				fireChess.PlaySpecialElimAnim ();
				
				yield return new WaitForSeconds (0.15f);
			}
			
			//消除掉本身
			Grid chessGrid = GridManager.Instance.gridCells [(int)fireChess.chessPosition.x, (int)fireChess.chessPosition.y];
			chessGrid.ChessDestroy ();
			if (fireChess.chessType != ChessType.SecretBox) {
				ChessElim (fireChess, 40, executeChessList, false);
			} else {
				ChessElim (fireChess, 40, executeChessList);
			}
			
			ScoreManager.Instance.CreateTNTElim (chessList.Count + 1);
			if (fireChess.chessType != ChessType.SecretBox) {
				fireChess.PlayAnim2UpdateTarget ();
				fireChess.PlayDestroyEffect ();
				yield return new WaitForSeconds (0.25f);
				//替换chess的类型
				fireChess.ChangeToEffectChess (ChessEffect.TNT);
				fireChess.ConfigRender (true);
			}
			
			//检测chess
			yield return new WaitForSeconds (0.15f);
			//Chess能移动要重新检测消除
			Instance.CheckMatch (fireChess);
			GameController.Instance.DropChess ();
		}
		
		//创建万能消除
		IEnumerator CreateUniversalChessElim (Chess fireChess, List<Chess> chessList)
		{
			// Same shape again, with a few differences. The destroy effect plays even for a
			// SecretBox, the piece becomes Universal, and there is no final CheckMatch, so only
			// the drop follows.
			List<Chess> executeChessList = new List<Chess> ();
			executeChessList.Add (fireChess);
			executeChessList.AddRange (chessList);
			foreach (Chess chess in chessList) {
				ChessElim (chess, 40, executeChessList);
			}
			if (fireChess.chessType != ChessType.SecretBox) {
				yield return new WaitForSeconds (0.35f);
				if (fireChess.chessType == ChessType.Timer) {
					fireChess.bombTimerCanvas.enabled = false;
					fireChess.textCanvas.enabled = false;
				} else {
					fireChess.ConfigRender (false);
				}
				
				fireChess.SetChessToSpecialElim (ChessEffect.Universal);
				// 播放闪烁特效
				fireChess.PlaySpecialElimAnim ();
				
				yield return new WaitForSeconds (0.15f);
			}
			
			//消除掉本身
			Grid chessGrid = GridManager.Instance.gridCells [(int)fireChess.chessPosition.x, (int)fireChess.chessPosition.y];
			chessGrid.ChessDestroy ();
			if (fireChess.chessType != ChessType.SecretBox) {
				ChessElim (fireChess, 40, executeChessList, false);
			} else {
				ChessElim (fireChess, 40, executeChessList);
			}
			
			ScoreManager.Instance.CreateUniversalElim (chessList.Count + 1);
			fireChess.PlayDestroyEffect ();
			if (fireChess.chessType != ChessType.SecretBox) {
				fireChess.PlayAnim2UpdateTarget ();
				yield return new WaitForSeconds (0.25f);
				//替换chess的类型
				fireChess.ChangeToEffectChess (ChessEffect.Universal);
				fireChess.ConfigRender (true);
			}
			
			//下落chess
			GameController.Instance.DropChess ();
		}
		
		// 横消除
		IEnumerator RowElimDelayWork (Chess chess, int score, List<Chess> executeChessList, bool isDestroy = true)
		{
			// Sweeps the piece's row with RowElim, then eliminates every swept piece not already
			// in the chain list. Each of those may start its own sweep, which sees them in the
			// shared list. After 0.25s it animates from the piece, waits another 0.25s, scores the
			// count, applies grid effects on every visited cell, and drops.
			List<Chess> destroyChessList = new List<Chess> ();
			Dictionary<string, Grid> effectThroughGridDic = new Dictionary<string, Grid> ();
			
			RowElim ((int)chess.chessPosition.x, (int)chess.chessPosition.y, destroyChessList, effectThroughGridDic);
			
			int destroyChessNum = 0;
			foreach (Chess destroyChess in destroyChessList) {
				if (!executeChessList.Contains (destroyChess)) {
					
					ChessElim (destroyChess, 60, executeChessList);
					destroyChessNum ++;
				}
				
			}
			yield return new WaitForSeconds (0.25f);
			// Unity's overloaded == treats a destroyed object as null. If the piece was destroyed
			// during the wait, the animation, scoring and grid effects are skipped.
			if (chess == null) {
				yield break;
			}
			
			SpecialAnimChess speChess = SpecialAnimChess.CreateSpecialAnimChess (chess);
			mSpecialAnim.CreateOneLineMatch_Row (speChess, null);
			yield return new WaitForSeconds (0.25f);
			ScoreManager.Instance.ColumnRowElim (destroyChessNum);
			GridManager.Instance.EffectThroughGrid (effectThroughGridDic);
			GameController.Instance.DropChess ();
		}
		
		//竖消除
		IEnumerator ColumnElimDelayWork (Chess chess, int score, List<Chess> executeChessList, bool isDestroy = true)
		{
			// Vertical counterpart of RowElimDelayWork, with the same timing and the same
			// chain-list exclusion.
			List<Chess> destroyChessList = new List<Chess> ();
			Dictionary<string, Grid> effectThroughGridDic = new Dictionary<string, Grid> ();
			
			ColumnElim ((int)chess.chessPosition.x, (int)chess.chessPosition.y, destroyChessList, effectThroughGridDic);
			
			int destroyChessNum = 0;
			foreach (Chess destroyChess in destroyChessList) {
				if (!executeChessList.Contains (destroyChess)) {
					ChessElim (destroyChess, 60, executeChessList);
					destroyChessNum ++;
				}
			}
			yield return new WaitForSeconds (0.25f);
			if (chess == null) {
				yield break;
			}
			
			SpecialAnimChess speChess = SpecialAnimChess.CreateSpecialAnimChess (chess);
			mSpecialAnim.CreateOneLineMatch_Column (speChess, null);
			yield return new WaitForSeconds (0.25f);
			ScoreManager.Instance.ColumnRowElim (destroyChessNum);
			GridManager.Instance.EffectThroughGrid (effectThroughGridDic);
			GameController.Instance.DropChess ();
		}
		
		//　「田字」状
		IEnumerator TLMatchElimDelayWork (Chess chess, int score, List<Chess> executeChessList, bool isDestroy = true)
		{
			// Clears the 3x3 block centered on the piece, clipped to the array bounds rather than
			// the active bounds. Only the five eliminable types are hit. Every in-bounds cell is
			// still recorded for grid effects. For example, a center at (0,5) covers columns 0 to
			// 1 and rows 4 to 6, which is 6 cells.
			Dictionary<string, Grid> effectThroughGridDic = new Dictionary<string, Grid> ();

			int destroyChessNum = 0;
			int x = (int)chess.chessPosition.x - 1;
			int y = (int)chess.chessPosition.y - 1;
			for (int i = x; i < x + 3; i ++) {
				for (int j = y; j < y + 3; j ++) {
					if (i >= 0 && i < CommonDefine.MapMaxColumns
						&& j >= 0 && j < CommonDefine.MapMaxRows) {
						Chess _chess = gridChess [i, j];
						if (_chess != null && !executeChessList.Contains (_chess)) {
							if (_chess.chessType == ChessType.Normal ||
						        _chess.chessType == ChessType.Gingerbread ||
						        _chess.chessType == ChessType.Timer ||
						        _chess.chessType == ChessType.SecretBox ||
								_chess.chessType == ChessType.Discolor) {
								ChessElim (_chess, 60, executeChessList);
								destroyChessNum ++;
							}
						}
						string key = string.Format ("Grid_{0}_{1}", i, j);
						// Keys stay unique within one call because each (i, j) pair is visited
						// once.
						effectThroughGridDic.Add (key, GridManager.Instance.gridCells [i, j]);
					}
				}
			}
			
			yield return new WaitForSeconds (0.25f);
			if (chess == null) {
				yield break;
			}
			
			SpecialAnimChess speChess = SpecialAnimChess.CreateSpecialAnimChess (chess);
			mSpecialAnim.CreateTLMatch (speChess, true, null);
			yield return new WaitForSeconds (0.25f);
			ScoreManager.Instance.TNTElim (destroyChessNum);
			GridManager.Instance.EffectThroughGrid (effectThroughGridDic);
			GameController.Instance.DropChess ();
		}
		
		//横消除
		IEnumerator RowElimDelayWork_GameOver (Chess chess, int score, List<Chess> executeChessList, bool isDestroy = true)
		{
			// Variant of the row sweep. It waits only 0.15s, starts the animation before
			// eliminating, and does no drop at the end.
			List<Chess> destroyChessList = new List<Chess> ();
			Dictionary<string, Grid> effectThroughGridDic = new Dictionary<string, Grid> ();
			
			RowElim ((int)chess.chessPosition.x, (int)chess.chessPosition.y, destroyChessList, effectThroughGridDic);
			yield return new WaitForSeconds (0.15f);
			if (chess == null) {
				yield break;
			}
			
			SpecialAnimChess speChess = SpecialAnimChess.CreateSpecialAnimChess (chess);
			mSpecialAnim.CreateOneLineMatch_Row (speChess, null);
			
			int destroyChessNum = 0;
			foreach (Chess destroyChess in destroyChessList) {
				if (!executeChessList.Contains (destroyChess)) {
					ChessElim (destroyChess, 60, executeChessList);
					destroyChessNum ++;
				}
				
			}
			
			ScoreManager.Instance.ColumnRowElim (destroyChessNum);
			GridManager.Instance.EffectThroughGrid (effectThroughGridDic);
		}
		
		//竖消除
		IEnumerator ColumnElimDelayWork_GameOver (Chess chess, int score, List<Chess> executeChessList, bool isDestroy = true)
		{
			List<Chess> destroyChessList = new List<Chess> ();
			Dictionary<string, Grid> effectThroughGridDic = new Dictionary<string, Grid> ();
			
			ColumnElim ((int)chess.chessPosition.x, (int)chess.chessPosition.y, destroyChessList, effectThroughGridDic);
			yield return new WaitForSeconds (0.15f);
			if (chess == null) {
				yield break;
			}
			
			SpecialAnimChess speChess = SpecialAnimChess.CreateSpecialAnimChess (chess);
			mSpecialAnim.CreateOneLineMatch_Column (speChess, null);
			
			int destroyChessNum = 0;
			foreach (Chess destroyChess in destroyChessList) {
				if (!executeChessList.Contains (destroyChess)) {
					ChessElim (destroyChess, 60, executeChessList);
					destroyChessNum ++;
				}
			}
			ScoreManager.Instance.ColumnRowElim (destroyChessNum);
			GridManager.Instance.EffectThroughGrid (effectThroughGridDic);
		}
		
		//　「田字」状
		IEnumerator TLMatchElimDelayWork_GameOver (Chess chess, int score, List<Chess> executeChessList, bool isDestroy = true)
		{
			// Variant of the 3x3 clear that scores and applies grid effects before its 0.15s wait.
			// The animation comes last and is skipped if the piece is gone.
			Dictionary<string, Grid> effectThroughGridDic = new Dictionary<string, Grid> ();
			
			int destroyChessNum = 0;
			
			int x = (int)chess.chessPosition.x - 1;
			int y = (int)chess.chessPosition.y - 1;
			for (int i = x; i < x + 3; i ++) {
				for (int j = y; j < y + 3; j ++) {
					if (i >= 0 && i < CommonDefine.MapMaxColumns
						&& j >= 0 && j < CommonDefine.MapMaxRows) {
						Chess _chess = gridChess [i, j];
						if (_chess != null && !executeChessList.Contains (_chess)) {
							if (_chess.chessType == ChessType.Normal ||
								_chess.chessType == ChessType.Gingerbread ||
								_chess.chessType == ChessType.Timer ||
								_chess.chessType == ChessType.SecretBox ||
								_chess.chessType == ChessType.Discolor) {
								ChessElim (_chess, 60, executeChessList);
								destroyChessNum ++;
							}
						}
						string key = string.Format ("Grid_{0}_{1}", i, j);
						effectThroughGridDic.Add (key, GridManager.Instance.gridCells [i, j]);
					}
				}
			}
			
			ScoreManager.Instance.TNTElim (destroyChessNum);
			GridManager.Instance.EffectThroughGrid (effectThroughGridDic);
			yield return new WaitForSeconds (0.15f);
			if (chess == null) {
				yield break;
			}
			
			SpecialAnimChess speChess = SpecialAnimChess.CreateSpecialAnimChess (chess);
			mSpecialAnim.CreateTLMatch (speChess, true, null);
		}
		
		//消除一个chess
		public void ChessElim (Chess chess, int score, List<Chess> executeChessList, bool isDestroy = true, PropsEffectType type = PropsEffectType.AddMoves, bool IsUniversal = false)
		{
			
			// Removes one piece or damages what covers it. Null input does nothing. If the cell
			// holds a Fence, TransparentPaper or Monster obstacle, only the obstacle is hit: the
			// cell is recorded and the piece stays. Otherwise the piece is destroyed, or only
			// scored when isDestroy is false. It joins the chain list, and its effect starts the
			// matching sweep.
			if (chess != null) {
				Grid chessGrid = GridManager.Instance.gridCells [(int)chess.chessPosition.x, (int)chess.chessPosition.y];
				//判断chess有无障碍物
				if (chessGrid.gridObstacleType == GridObstacleType.Fence ||
				    chessGrid.gridObstacleType == GridObstacleType.TransparentPaper ||
					chessGrid.gridObstacleType == GridObstacleType.Monster || 
					chessGrid.gridObstacleType == GridObstacleType.MonsterSplitDouble) {
					
					GridManager.Instance.GridObstacleElim (chessGrid.gridPosition, type);
					GridManager.Instance.AddElimChesssGrid (chessGrid);
					// The flag ends up true only under MonsterSplitDouble. In this branch the
					// piece is not added to executeChessList, so another sweep in the same chain
					// can hit this cell again.
					chess.isUnderGridObstacle = chessGrid.gridObstacleType == GridObstacleType.MonsterSplitDouble;
					
					if (chess.chessType == ChessType.Timer) {
						chess.GetComponent<Chess> ().ConfigRender (false);
						chess.bombTimerCanvas.enabled = true;
						chess.textCanvas.enabled = true;
					} else {
						chess.GetComponent<Chess> ().ConfigRender (true);
					}
				} else {
					// The effect is read before ElimChess runs, so the dispatch below uses the
					// effect the piece had when it was hit.
					ChessEffect chessEffect = chess.chessEffect;
					if (isDestroy) {
						chess.ElimChess (score, string.Empty, type, IsUniversal);
					} else {
						chess.PlayScoreEffect (score);
					}
					if (!executeChessList.Contains (chess)) {
						executeChessList.Add (chess);
					}
					// 配置特殊元素
					if (chessEffect == ChessEffect.RowElim) {
						// 横条消除
						StartCoroutine (RowElimDelayWork (chess, score, executeChessList, isDestroy));
						// The sound starts 0.3s later, around when the sweep's animation begins
						// after its 0.25s wait.
						StartCoroutine (SoundControl.Instance.PlayDelay (0.3f, SoundControl.Instance.PlayHorizontalEliminate));
					} else if (chessEffect == ChessEffect.ColumnElim) {
						// 竖条消除
						StartCoroutine (ColumnElimDelayWork (chess, score, executeChessList, isDestroy));
						StartCoroutine (SoundControl.Instance.PlayDelay (0.3f, SoundControl.Instance.PlayVerticallyEliminate));
					} else if (chessEffect == ChessEffect.TNT) {
						// TNT消除
						StartCoroutine (TLMatchElimDelayWork (chess, score, executeChessList, isDestroy));
						StartCoroutine (SoundControl.Instance.PlayDelay (0.3f, SoundControl.Instance.PlayExplosiveThree));
					} else if (chessEffect == ChessEffect.Universal) {
						// 万能消除
						// 随机一种颜色
						ChessColor lastChessColor = LevelManager.GetRandomChessColor (GameController.Instance.levelInfo.gameInfo);
						int destroyChessNum = 0;
						List<Chess> ChessListAnim = new List<Chess> ();
						// 遍历
						for (int i = 0; i < CommonDefine.MapMaxColumns; i ++) {
							for (int j = 0; j < CommonDefine.MapMaxRows; j ++) {
								Chess _chess = gridChess [i, j];
								if (_chess != null && _chess.chessColor == lastChessColor) {
									destroyChessNum ++;
									
									Grid grid = GridManager.Instance.gridCells [(int)_chess.chessPosition.x, (int)_chess.chessPosition.y];
									//判断有无障碍物
									if (grid.gridObstacleType == GridObstacleType.Fence || 
									    grid.gridObstacleType == GridObstacleType.TransparentPaper || 
										grid.gridObstacleType == GridObstacleType.MonsterSplitDouble || 
										grid.gridObstacleType == GridObstacleType.Monster) {
										
										_chess.isUnderGridObstacle = true;
										Debug.Log (string.Format ("ChessManager.ChessElim [{0}] chessEffect == ChessEffect.Universal -> {1}", chess.chessPosition, chess.isUnderGridObstacle));
									} else {
										_chess.isUnderGridObstacle = false;
										Debug.Log (string.Format ("ChessManager.ChessElim [{0}] chessEffect == ChessEffect.Universal -> {1}", chess.chessPosition, chess.isUnderGridObstacle));
									}
									ChessListAnim.Add (_chess);
									
								}
							}
						}
						
						
						mSpecialAnim.CreateFiveMatch (chess.transform.position, ChessListAnim, delegate () {
							foreach (Chess _chess in ChessListAnim) {
								_chess.GetComponent<Chess> ().ConfigRender (false);
								if (_chess.chessType == ChessType.Timer) {
									_chess.bombTimerCanvas.enabled = false;
									_chess.textCanvas.enabled = false;
								}

							}
						}
						, 
					
							delegate () {
								foreach (Chess _chess in ChessListAnim) {
									ChessElim (_chess, 60, executeChessList, true, PropsEffectType.AddMoves, true);
								}
								if (ChessListAnim.Count > 0) {
									SoundControl.Instance.PlayFirstLayer ();
								}
								
								ScoreManager.Instance.NormalUniversalSwapElim (destroyChessNum + 2);
								GameController.Instance.DropChess ();
							}, 
							delegate () {
							
							}
						);
					}	
				}
			}
		}
		
		
		/// <summary>
		/// Shows a piece's score popup after a 0.15s delay, without destroying it.
		/// </summary>
		IEnumerator DelayChessPlayScoreEffect (Chess chess, int score)
		{
			yield return new WaitForSeconds (0.15f);
			chess.PlayScoreEffect (score);
		}
		
		//行列交换
		public void ProcessRowColumnDestroy (Chess chess1, Chess chess2)
		{
			
			// Two swapped line pieces are destroyed at once and form the chain list. A
			// cross-shaped sweep centered on chess2's cell follows 0.2s later.
			List<Chess> executeChessList = new List<Chess> ();
			chess1.ElimChess (60, CommonDefine.Target_LineSwapLine);
			executeChessList.Add (chess1);
			chess2.ElimChess (60, CommonDefine.Target_LineSwapLine);
			executeChessList.Add (chess2);
			
			StartCoroutine (DelayProcessRowColumnDestroy (0.2f, chess1, chess2, executeChessList));
		}
		
		IEnumerator DelayProcessRowColumnDestroy (float time, Chess chess1, Chess chess2, List<Chess> executeChessList)
		{
			yield return new WaitForSeconds (time);
			SoundControl.Instance.PlayHorizontalEliminate ();
			// The animation snapshot keeps chess2's cell position, and the sweep reads it after a
			// second wait. The total delay is about 0.4s.
			SpecialAnimChess speChess2 = SpecialAnimChess.CreateSpecialAnimChess (chess2);
			mSpecialAnim.CreateOneLineMatch_Row (speChess2, null);
			mSpecialAnim.CreateOneLineMatch_Column (speChess2, null);
			// 消除一条横线和竖线
			int destoryCol = (int)speChess2.speChessCellPosition.x;
			int destoryRow = (int)speChess2.speChessCellPosition.y;
			Dictionary<string, Grid> effectThroughGridDic = new Dictionary<string, Grid> ();
			List<Chess> destroyChessList = new List<Chess> ();
			yield return new WaitForSeconds (time);
			// RowElim and ColumnElim start one cell away from the center, so the center cell is
			// not swept. Both feed one list, so a piece is listed once. The score adds 2 for the
			// swapped pair.
			RowElim (destoryCol, destoryRow, destroyChessList, effectThroughGridDic);
			ColumnElim (destoryCol, destoryRow, destroyChessList, effectThroughGridDic);
			
			// 批量消除
			int destroyChessNum = 0;
			foreach (Chess chess in destroyChessList) {
				ChessElim (chess, 60, executeChessList);
				destroyChessNum ++;
			}
			
			ScoreManager.Instance.RowColumnSwapElim (destroyChessNum + 2);
			GridManager.Instance.EffectThroughGrid (effectThroughGridDic);
			GameController.Instance.DropChess ();
			GameController.Instance.UpdateTarget (CommonDefine.Target_LineSwapLine);
		}
		
		public void ProcessRowColumnTNTDestroy (Chess chess1, Chess chess2)
		{
			
			// A swapped line piece and TNT are destroyed at once. After 0.2s, three rows and three
			// columns around chess2 are swept.
			List<Chess> executeChessList = new List<Chess> ();
			chess1.ElimChess (60, CommonDefine.Target_LineSwapTNT);
			executeChessList.Add (chess1);
			chess2.ElimChess (60, CommonDefine.Target_LineSwapTNT);
			executeChessList.Add (chess2);
			
			StartCoroutine (DelayProcessRowColumnTNTDestroy (0.2f, chess1, chess2, executeChessList));
		}
		
		IEnumerator DelayProcessRowColumnTNTDestroy (float time, Chess chess1, Chess chess2, List<Chess> executeChessList)
		{
			yield return new WaitForSeconds (time);
			
			SoundControl.Instance.PlayExplosiveThree ();
			
			// 消除三条横线和三条竖线
			int destoryCol = (int)chess2.chessPosition.x;
			int destoryRow = (int)chess2.chessPosition.y;
			
			Dictionary<string, Grid> effectThroughGridDic = new Dictionary<string, Grid> ();
			List<Chess> destroyChessList = new List<Chess> ();
			// 横行
			for (int i = destoryRow - 1; i <= destoryRow + 1; i ++) {
				if (i >= GridManager.Instance.minRow && i <= GridManager.Instance.maxRow) {
					Chess _chess = gridChess [destoryCol, i];
					
					if (_chess != null) {
						SpecialAnimChess speChess = SpecialAnimChess.CreateSpecialAnimChess (_chess);
						mSpecialAnim.CreateOneLineMatch_Row (speChess, null);
					} else if (i != destoryRow) {
						SpecialAnimChess speChess = SpecialAnimChess.CreateSpecialAnimChess (chess1);
						mSpecialAnim.CreateOneLineMatch_Row (speChess, null);
					} else {
						SpecialAnimChess speChess = SpecialAnimChess.CreateSpecialAnimChess (chess2);
						mSpecialAnim.CreateOneLineMatch_Row (speChess, null);
					}
					SoundControl.Instance.PlayHorizontalEliminate ();
					
					RowElim (destoryCol, i, destroyChessList, effectThroughGridDic);
				}
			}
			// 竖行
			for (int i = destoryCol - 1; i <= destoryCol + 1; i ++) {
				if (i >= GridManager.Instance.minCol && i <= GridManager.Instance.maxCol) {
					Chess _chess = gridChess [i, destoryRow];
					if (_chess != null) {
						SpecialAnimChess speChess = SpecialAnimChess.CreateSpecialAnimChess (_chess);
						mSpecialAnim.CreateOneLineMatch_Column (speChess, null);
					} else if (i != destoryCol) {
						SpecialAnimChess speChess = SpecialAnimChess.CreateSpecialAnimChess (chess1);
						mSpecialAnim.CreateOneLineMatch_Column (speChess, null);
					} else {
						SpecialAnimChess speChess = SpecialAnimChess.CreateSpecialAnimChess (chess2);
						mSpecialAnim.CreateOneLineMatch_Column (speChess, null);
					}
					SoundControl.Instance.PlayVerticallyEliminate ();
					ColumnElim (i, destoryRow, destroyChessList, effectThroughGridDic);
				}
			}
			// RowElim and ColumnElim skip pieces already listed, so pieces where sweeps overlap
			// are eliminated only once here.
			int destroyChessNum = 0;
			foreach (Chess chess in destroyChessList) {
				ChessElim (chess, 60, executeChessList);
				destroyChessNum ++;
			}
			
			ScoreManager.Instance.RowColumnTNTSwapElim (destroyChessNum + 2);
			GridManager.Instance.EffectThroughGrid (effectThroughGridDic);
			GameController.Instance.DropChess ();
			GameController.Instance.UpdateTarget (CommonDefine.Target_LineSwapTNT);
		}
		
		//Chess消除
		public void ProcessDoubleTNTDestroy (Chess chess1, Chess chess2)
		{
			
			// Two swapped TNT pieces are destroyed at once. A 5x5 clear around chess2 follows 0.2s
			// later.
			List<Chess> executeChessList = new List<Chess> ();
			chess1.ElimChess (60, CommonDefine.Target_TNTElim);
			executeChessList.Add (chess1);
			chess2.ElimChess (60, CommonDefine.Target_TNTElim);
			executeChessList.Add (chess2);
			
			StartCoroutine (DelayProcessDoubleTNTDestroy (0.2f, chess1, chess2, executeChessList));
		}
		
		IEnumerator DelayProcessDoubleTNTDestroy (float time, Chess chess1, Chess chess2, List<Chess> executeChessList)
		{
			// The snapshot is taken before the wait. The position used for the 5x5 block is read
			// after it.
			SpecialAnimChess speChess2 = SpecialAnimChess.CreateSpecialAnimChess (chess2);
			yield return new WaitForSeconds (time);
			SoundControl.Instance.PlayExplosiveThree ();
			mSpecialAnim.CreateTLMatch (speChess2, false, null);
			Dictionary<string, Grid> effectThroughGridDic = new Dictionary<string, Grid> ();
			List<Chess> destroyChessList = new List<Chess> ();
			//　「田字」状
			int destoryCol = (int)chess2.chessPosition.x;
			int destoryRow = (int)chess2.chessPosition.y;
			// The 5x5 block is clipped to the active bounds. For example, chess2 at (1,1) with
			// both minimums at 0 covers columns 0 to 3 and rows 0 to 3, which is 16 cells. Every
			// in-bounds cell gets grid effects, and the score adds 2 for the swapped pair.
			for (int i = destoryCol - 2; i <= destoryCol + 2; i ++) {
				for (int j = destoryRow - 2; j <= destoryRow + 2; j ++) {
					if (i >= GridManager.Instance.minCol && i <= GridManager.Instance.maxCol
						&& j >= GridManager.Instance.minRow && j <= GridManager.Instance.maxRow) {
						Chess _chess = gridChess [i, j];
						if (_chess != null && !destroyChessList.Contains (_chess)) {
							if (_chess.chessType == ChessType.Normal ||
						       _chess.chessType == ChessType.Gingerbread ||
						       _chess.chessType == ChessType.Timer ||
						       _chess.chessType == ChessType.SecretBox ||
							   _chess.chessType == ChessType.Discolor) {
								ChessElim (_chess, 60, executeChessList);
								destroyChessList.Add (_chess);
							}
						}
						string key = string.Format ("Grid_{0}_{1}", i, j);
						effectThroughGridDic.Add (key, GridManager.Instance.gridCells [i, j]);
					}
				}
			}
			
			ScoreManager.Instance.DoubleTNTSwapElim (destroyChessList.Count + 2);
			GridManager.Instance.EffectThroughGrid (effectThroughGridDic);
			GameController.Instance.DropChess ();
		}
		
		//普通和万能消除
		public void ProcessNormalUniversalDestroy (Chess universalChess, Chess otherChess)
		{
			// The swapped piece's world position is captured now, before the 0.2s wait, and the
			// five-match animation starts from there.
			List<Chess> executeChessList = new List<Chess> ();
			StartCoroutine (DelayProcessNormalUniversalDestroy (0.2f, otherChess.transform.position, universalChess, otherChess, executeChessList));
		}
		
		/// <summary>
		/// Collects every other piece sharing the swapped piece's color across the whole array,
		/// then adds the swapped piece itself. The first animation callback destroys the universal
		/// piece and hides the targets. The second eliminates them with IsUniversal set, plays the
		/// three-layer sound, and scores the count plus 2. That count excludes the swapped piece.
		/// </summary>
		IEnumerator DelayProcessNormalUniversalDestroy (float time, Vector3 chessPos, Chess universalChess, Chess otherChess, List<Chess> executeChessList)
		{
			yield return new WaitForSeconds (time);
			// 万能交换
			ChessColor destoryColor = otherChess.chessColor;
			int destroyChessNum = 0;
			List<Chess> ChessListAnim = new List<Chess> ();
			for (int i = 0; i < CommonDefine.MapMaxColumns; i ++) {
				for (int j = 0; j < CommonDefine.MapMaxRows; j ++) {
					Chess _chess = gridChess [i, j];
					Grid grid = GridManager.Instance.gridCells [i, j];
					if (_chess != null && _chess != universalChess && _chess!=otherChess && _chess.chessColor == destoryColor) {
						destroyChessNum ++;
						if (grid.gridObstacleType == GridObstacleType.Fence || 
						        grid.gridObstacleType == GridObstacleType.TransparentPaper ||
							     grid.gridObstacleType.Equals(GridObstacleType.Monster) ||
							     grid.gridObstacleType.Equals(GridObstacleType.MonsterSplitDouble)) {
							_chess.isUnderGridObstacle = true;
						} else {
							_chess.isUnderGridObstacle = false;
						}
						ChessListAnim.Add (_chess);
					}
				}
			}
			ChessListAnim.Add (otherChess);
			executeChessList.Add (otherChess);
			
			
			mSpecialAnim.CreateFiveMatch (chessPos, ChessListAnim, delegate () {
				universalChess.ElimChess (60);
				executeChessList.Add (universalChess);
				
				foreach (Chess _chess in ChessListAnim) {
					_chess.GetComponent<Chess>().ConfigRender(false);
					if (_chess.chessType == ChessType.Timer) {
						_chess.bombTimerCanvas.enabled = false;
						_chess.textCanvas.enabled = false;
					}
				}
			}
			, 
		
				delegate () {
					foreach (Chess _chess in ChessListAnim) {
						ChessElim (_chess, 60, executeChessList, true, PropsEffectType.AddMoves, true);
					}
					if (ChessListAnim.Count > 0) {
						StartCoroutine (PlayThreeLayer ());
					}
					
					ScoreManager.Instance.NormalUniversalSwapElim (destroyChessNum + 2);
					GameController.Instance.DropChess ();
				}, 
				delegate () {
				
				}
			);
		}
		
		/// <summary>
		/// Plays the three layer sounds 0.3s apart, lasting about 0.6s in total.
		/// </summary>
		IEnumerator PlayThreeLayer ()
		{
			SoundControl.Instance.PlayFirstLayer ();
			yield return new WaitForSeconds (0.3f);
			SoundControl.Instance.PlaySecondLayer ();
			yield return new WaitForSeconds (0.3f);
			SoundControl.Instance.PlayThirdLayer ();
		}
		
		//行列和万能消除
		public IEnumerator ProcessRowColumnUniversalDestroy (Chess universalChess, Chess otherChess)
		{
			
			SoundControl.Instance.PlayHorizontalEliminate ();
			// 遍历
			ChessColor destoryColor = otherChess.chessColor;
			List<Chess> chessList = new List<Chess> ();
			for (int i = 0; i < CommonDefine.MapMaxColumns; i ++) {
				for (int j = 0; j < CommonDefine.MapMaxRows; j ++) {
					Chess _chess = gridChess [i, j];
					Grid grid = GridManager.Instance.gridCells [i, j];
					if (_chess != null && _chess != universalChess && _chess!=otherChess && _chess.chessColor == destoryColor) {
						chessList.Add (_chess);
						if (_chess.chessType == ChessType.Normal ||
							_chess.chessType == ChessType.Discolor) {
							if (_chess.chessEffect == ChessEffect.Normal &&
								grid.gridObstacleType != GridObstacleType.Monster && 
						       	grid.gridObstacleType != GridObstacleType.MonsterSplitDouble) {
								_chess.chessType = ChessType.Normal;
								_chess.chessEffect = (Random.Range (0, 2) % 2 == 0 ? ChessEffect.RowElim : ChessEffect.ColumnElim);
							}
						}
					}
				}
			}
			
			yield return new WaitForSeconds (0.2f);
			
			List<Chess> executeChessList = new List<Chess> ();
			universalChess.ElimChess (60);
			chessList.Add (otherChess);
			executeChessList.Add (universalChess);
			mSpecialAnim.CreateFiveMatch (universalChess.transform.position, chessList, delegate () {
			}
			, 
		
				delegate () {
				}
			, 
		
				delegate () {
					// UpdateChess refreshes the converted pieces' visuals before they fire. Timer
					// pieces are left without the refresh.
					foreach (Chess _chess in chessList) {
						if (_chess.chessType != ChessType.Timer) {
							_chess.UpdateChess ();
						}
					}
					ChessElim (otherChess, 60, executeChessList);
					foreach (Chess _chess in chessList) {
						ChessElim (_chess, 60, executeChessList, true, PropsEffectType.SwapChess, true);
					}
					ScoreManager.Instance.RowColumnUniversalSwapElim (chessList.Count + 2);
					GameController.Instance.DropChess ();
				}
			);
		}
		
		/// <summary>
		/// Must be run as a coroutine. It works like the row/column combo but converts eligible
		/// same-colored pieces into TNT. It refreshes every target, Timer included, and hits
		/// obstacles with AddMoves.
		/// </summary>
		public IEnumerator ProcessTNTUniversalDestroy (Chess universalChess, Chess otherChess)
		{
			
			SoundControl.Instance.PlayExplosiveThree ();
			// 收集
			ChessColor destoryColor = otherChess.chessColor;
			List<Chess> chessList = new List<Chess> ();
			for (int i = 0; i < CommonDefine.MapMaxColumns; i ++) {
				for (int j = 0; j < CommonDefine.MapMaxRows; j ++) {
					Chess _chess = gridChess [i, j];
					Grid grid = GridManager.Instance.gridCells [i, j];
					if (_chess != null && _chess != universalChess && _chess!=otherChess && _chess.chessColor == destoryColor) {
						chessList.Add (_chess);
						if (_chess.chessType == ChessType.Normal ||
							_chess.chessType == ChessType.Discolor) {
							if (_chess.chessEffect == ChessEffect.Normal &&
								grid.gridObstacleType != GridObstacleType.Monster && 
								grid.gridObstacleType != GridObstacleType.MonsterSplitDouble) {
								_chess.chessType = ChessType.Normal;
								_chess.chessEffect = ChessEffect.TNT;
							}
						}
					}
				}
			}
			
			yield return new WaitForSeconds (0.2f);
			
			List<Chess> executeChessList = new List<Chess> ();
			universalChess.ElimChess (60);
			chessList.Add (otherChess);
			executeChessList.Add (universalChess);
			mSpecialAnim.CreateFiveMatch (universalChess.transform.position, chessList, delegate () {
			}
			, 
		
				delegate () {
				}
			, 
		
				delegate () {
					foreach (Chess _chess in chessList) {
						_chess.UpdateChess ();
					}
					ChessElim (otherChess, 60, executeChessList);
					foreach (Chess _chess in chessList) {
						ChessElim (_chess, 60, executeChessList, true, PropsEffectType.AddMoves, true);
					}
					ScoreManager.Instance.TNTUniversalSwapElim (chessList.Count + 2);
					GameController.Instance.DropChess ();
				}
			);
		}
		
		public void ProcessDoubleUniversalDestroy (Chess chess1, Chess chess2)
		{
			// The whole clear happens in the rainbow animation's callback. It destroys both
			// universal pieces, then eliminates every eliminable piece in the array, records every
			// cell for grid effects, scores the count plus 2, and updates the swap target.
			mSpecialAnim.CreateFiveMatchRainbow (chess1.transform.position, delegate () {
				List<Chess> executeChessList = new List<Chess> ();
				chess1.ElimChess (60);
				executeChessList.Add (chess1);
				chess2.ElimChess (60);
				executeChessList.Add (chess2);
				
				Dictionary<string, Grid> effectThroughGridDic = new Dictionary<string, Grid> ();
				int destroyChessNum = 0;
				
				for (int i = 0; i < CommonDefine.MapMaxColumns; i ++) {
					for (int j = 0; j < CommonDefine.MapMaxRows; j ++) {
						Chess _chess = gridChess [i, j];
						if (_chess != null && _chess != chess1 && _chess != chess2) {
							if (_chess.chessType == ChessType.Normal ||
								_chess.chessType == ChessType.Gingerbread ||
								_chess.chessType == ChessType.Timer ||
								_chess.chessType == ChessType.SecretBox ||
								_chess.chessType == ChessType.Discolor) {
								destroyChessNum ++;
								ChessElim (_chess, 60, executeChessList);
							}
						}
						string key = string.Format ("Grid_{0}_{1}", i, j);
						effectThroughGridDic.Add (key, GridManager.Instance.gridCells [i, j]);
					}
				}
				
				ScoreManager.Instance.DoubleUniversalSwapElim (destroyChessNum + 2);
				GridManager.Instance.EffectThroughGrid (effectThroughGridDic);
				GameController.Instance.DropChess ();
				GameController.Instance.UpdateTarget (CommonDefine.Target_UniversalSwapUniversal);
			});
		}
		
		/// <summary>
		/// Must be run as a coroutine. It waits only 1s after starting the animation, and the clear
		/// itself runs in the animation's callback, so the two timings are independent.
		/// finishAction, when given, runs before the clear.
		/// </summary>
		public IEnumerator ProcessPaiDestroy (Vector2 position,System.Action finishAction = null)
		{
			mSpecialAnim.CreatePaiElim (position, delegate () {
				if (finishAction != null) {
					finishAction ();
				}
				Dictionary<string, Grid> effectThroughGridDic = new Dictionary<string, Grid> ();
				int destroyChessNum = 0;
				for (int i = 0; i < CommonDefine.MapMaxColumns; i ++) {
					for (int j = 0; j < CommonDefine.MapMaxRows; j ++) {
						Chess _chess = gridChess [i, j];
						Grid grid = GridManager.Instance.gridCells [i, j];
						// Cells holding EmptyPai, PaiSlice or DoublePaiSlice keep their pieces and
						// get no grid effect. Each other piece is eliminated with a fresh list, so
						// chains from its effect exclude nothing from this clear.
						bool retainGrid = grid.gridObstacleType.Equals (GridObstacleType.EmptyPai) || 
							grid.gridObstacleType.Equals (GridObstacleType.PaiSlice) || 
							grid.gridObstacleType.Equals (GridObstacleType.DoublePaiSlice);
						if (_chess != null && !retainGrid) {
							if (_chess.chessType == ChessType.Normal ||
								_chess.chessType == ChessType.Gingerbread ||
								_chess.chessType == ChessType.Timer ||
								_chess.chessType == ChessType.SecretBox ||
								_chess.chessType == ChessType.Discolor) {
								destroyChessNum ++;
								ChessElim (_chess, 60, new List<Chess> ());
							}
						}
						string key = string.Format ("Grid_{0}_{1}", i, j);
						if (!retainGrid) {
							effectThroughGridDic.Add (key, GridManager.Instance.gridCells [i, j]);
						}
						
					}
				}
				
				ScoreManager.Instance.DoubleUniversalSwapElim (destroyChessNum + 2);
				GridManager.Instance.EffectThroughGrid (effectThroughGridDic);
				GameController.Instance.DropChess ();
				
			});
			yield return new WaitForSeconds (1);
		}
		
		//获取水平方向相邻的chess
		public List<Chess> GetRowNeighborChess (Chess chess, Vector2 pos)
		{
			// A colorless piece gets an empty list. Otherwise the scan walks left, then right,
			// through array bounds until it hits an empty cell, a Monster cell, a different color
			// or the piece's own column. That last stop matters when testing a different
			// endPosition in the same row. Left hits are inserted at the front, so the list runs
			// left to right. For example, R R x R B with red x gives three neighbors.
			List<Chess> neighborList = new List<Chess> ();
			if (chess.chessColor != ChessColor.Invalid) {
				//检查左
				for (int i = (int)pos.x - 1; i >= 0; i --) {
					Grid grid = GridManager.Instance.gridCells [i, (int)pos.y];
					if (i != chess.chessPosition.x
						&& Instance.gridChess [i, (int)pos.y] != null 
						&& grid.gridObstacleType != GridObstacleType.Monster 
						&& grid.gridObstacleType != GridObstacleType.MonsterSplitDouble
						&& Instance.gridChess [i, (int)pos.y].chessColor == chess.chessColor) {
						neighborList.Insert (0, Instance.gridChess [i, (int)pos.y]);
					} else {
						//　终止
						i = -1;
					}
				}
				//检查右
				for (int i = (int)pos.x + 1; i < CommonDefine.MapMaxColumns; i ++) {
					Grid grid = GridManager.Instance.gridCells [i, (int)pos.y];
					if (i != chess.chessPosition.x
						&& Instance.gridChess [i, (int)pos.y] != null
						&& grid.gridObstacleType != GridObstacleType.Monster 
						&& grid.gridObstacleType != GridObstacleType.MonsterSplitDouble
						&& Instance.gridChess [i, (int)pos.y].chessColor == chess.chessColor) {
						neighborList.Add (Instance.gridChess [i, (int)pos.y]);
					} else {
						//　终止
						i = CommonDefine.MapMaxColumns;
					}
				}
			}
			return neighborList;
		}
		
		//获取垂直方向相邻的chess
		public List<Chess> GetColumnNeighborChess (Chess chess, Vector2 pos)
		{
			// Vertical counterpart of the row scan, with the same stop rules. Upper hits are
			// appended and lower hits are inserted at the front, so the list runs in ascending
			// rows with the piece's own cell missing.
			List<Chess> neighborList = new List<Chess> ();
			if (chess.chessColor != ChessColor.Invalid) {
				//检查上
				for (int i = (int)pos.y + 1; i < CommonDefine.MapMaxRows; i ++) {
					Grid grid = GridManager.Instance.gridCells [(int)pos.x, i];
					if (i != chess.chessPosition.y
						&& Instance.gridChess [(int)pos.x, i] != null
						&& grid.gridObstacleType != GridObstacleType.Monster 
						&& grid.gridObstacleType != GridObstacleType.MonsterSplitDouble
						&& Instance.gridChess [(int)pos.x, i].chessColor == chess.chessColor) {
						neighborList.Add (Instance.gridChess [(int)pos.x, i]);
					} else {
						//　终止
						i = CommonDefine.MapMaxRows;
					}
				}
				//检查下
				for (int i = (int)pos.y - 1; i >= 0; i --) {
					Grid grid = GridManager.Instance.gridCells [(int)pos.x, i];
					if (i != chess.chessPosition.y
						&& Instance.gridChess [(int)pos.x, i] != null
						&& grid.gridObstacleType != GridObstacleType.Monster 
						&& grid.gridObstacleType != GridObstacleType.MonsterSplitDouble
						&& Instance.gridChess [(int)pos.x, i].chessColor == chess.chessColor) {
						neighborList.Insert (0, Instance.gridChess [(int)pos.x, i]);
					} else {
						//　终止
						i = -1;
					}
				}
			}
			return neighborList;
		}
		
		
		/// <summary>
		/// Sweeps down from one row below destoryRow to minRow, then up to maxRow. Every visited
		/// cell is recorded for grid effects, including the one where the sweep stops. An uncovered
		/// Cake stops that direction and is not listed; a Cake under a listed obstacle does not
		/// stop it. Other types are skipped. For example, with an uncovered Cake at (2,3) and
		/// destoryRow 5, the downward sweep records rows 4 and 3 and stops. The lists are checked
		/// before adding, so several sweeps can share them.
		/// </summary>
		void ColumnElim (int destoryCol, int destoryRow, List<Chess> destroyChessList, Dictionary<string, Grid> effectThroughGridDic)
		{
			for (int i = destoryRow - 1; i >= GridManager.Instance.minRow; i --) {
				Grid grid = GridManager.Instance.gridCells [destoryCol, i];
				string key = string.Format ("Grid_{0}_{1}", destoryCol, i);
				if (!effectThroughGridDic.ContainsKey (key)) {
					effectThroughGridDic.Add (key, grid);
				}
				Chess _chess = gridChess [destoryCol, i];
				if (_chess != null) {
					if (_chess.chessType == ChessType.Cake &&
						grid.gridObstacleType != GridObstacleType.Fence &&
						grid.gridObstacleType != GridObstacleType.TransparentPaper&&
					    grid.gridObstacleType != GridObstacleType.Monster &&
					    grid.gridObstacleType != GridObstacleType.MonsterSplitDouble) {
						// 蛋糕，需要终止当前遍历
						i = GridManager.Instance.minRow - 1;
					} else if (_chess.chessType == ChessType.Normal ||
						       _chess.chessType == ChessType.Gingerbread ||
						       _chess.chessType == ChessType.Timer ||
						       _chess.chessType == ChessType.SecretBox ||
							   _chess.chessType == ChessType.Discolor) {
						if (!destroyChessList.Contains (_chess)) {
							destroyChessList.Add (_chess);
						}
					}
				}
			}
			
			
			for (int i = destoryRow + 1; i <= GridManager.Instance.maxRow; i ++) {
				Grid grid = GridManager.Instance.gridCells [destoryCol, i];
				string key = string.Format ("Grid_{0}_{1}", destoryCol, i);
				if (!effectThroughGridDic.ContainsKey (key)) {
					effectThroughGridDic.Add (key, grid);
				}
				Chess _chess = gridChess [destoryCol, i];
				if (_chess != null) {
					if (_chess.chessType == ChessType.Cake &&
						grid.gridObstacleType != GridObstacleType.Fence &&
						grid.gridObstacleType != GridObstacleType.TransparentPaper &&
					    grid.gridObstacleType != GridObstacleType.Monster &&
					    grid.gridObstacleType != GridObstacleType.MonsterSplitDouble) {
						//　结束
						i = GridManager.Instance.maxRow + 1;
					} else if (_chess.chessType == ChessType.Normal ||
						       _chess.chessType == ChessType.Gingerbread ||
						       _chess.chessType == ChessType.Timer ||
						       _chess.chessType == ChessType.SecretBox ||
							   _chess.chessType == ChessType.Discolor) {
						if (!destroyChessList.Contains (_chess)) {
							destroyChessList.Add (_chess);
						}
					}
				}
				
			}
			
		}
		
		/// <summary>
		/// Horizontal counterpart of ColumnElim, with the same cake stop, obstacle and dedupe
		/// rules. It sweeps left from destoryCol-1 to minCol, then right to maxCol, and leaves the
		/// starting cell out.
		/// </summary>
		void RowElim (int destoryCol, int destoryRow, List<Chess> destroyChessList, Dictionary<string, Grid> effectThroughGridDic)
		{
			for (int i = destoryCol - 1; i >= GridManager.Instance.minCol; i --) {
				Grid grid = GridManager.Instance.gridCells [i, destoryRow];
				string key = string.Format ("Grid_{0}_{1}", i, destoryRow);
				if (!effectThroughGridDic.ContainsKey (key)) {
					effectThroughGridDic.Add (key, grid);
				}
				Chess _chess = gridChess [i, destoryRow];
				if (_chess != null) {
					if (_chess.chessType == ChessType.Cake &&
						grid.gridObstacleType != GridObstacleType.Fence &&
						grid.gridObstacleType != GridObstacleType.TransparentPaper &&
					    grid.gridObstacleType != GridObstacleType.Monster &&
					    grid.gridObstacleType != GridObstacleType.MonsterSplitDouble) {
						// 蛋糕，需要终止当前遍历
						i = GridManager.Instance.minCol - 1;
					} else if (_chess.chessType == ChessType.Normal ||
						       _chess.chessType == ChessType.Gingerbread ||
						       _chess.chessType == ChessType.Timer ||
						       _chess.chessType == ChessType.SecretBox||
							   _chess.chessType == ChessType.Discolor) {
						if (!destroyChessList.Contains (_chess)) {
							destroyChessList.Add (_chess);
						}
					}
				}
			}
			
			
			for (int i = destoryCol + 1; i <= GridManager.Instance.maxCol; i++) {
				Grid grid = GridManager.Instance.gridCells [i, destoryRow];
				string key = string.Format ("Grid_{0}_{1}", i, destoryRow);
				if (!effectThroughGridDic.ContainsKey (key)) {
					effectThroughGridDic.Add (key, grid);
				}
				Chess _chess = gridChess [i, destoryRow];
				if (_chess != null) {
					if (_chess.chessType == ChessType.Cake &&
						grid.gridObstacleType != GridObstacleType.Fence &&
						grid.gridObstacleType != GridObstacleType.TransparentPaper &&
					    grid.gridObstacleType != GridObstacleType.Monster &&
					    grid.gridObstacleType != GridObstacleType.MonsterSplitDouble) {
						//　终止
						i = GridManager.Instance.maxCol + 1;
					} else if (_chess.chessType == ChessType.Normal ||
						       _chess.chessType == ChessType.Gingerbread ||
						       _chess.chessType == ChessType.Timer ||
						       _chess.chessType == ChessType.SecretBox ||
							   _chess.chessType == ChessType.Discolor){
						if (!destroyChessList.Contains (_chess)) {
							destroyChessList.Add (_chess);
						}
					}
				}
			
			}
			
		}
		
	}
}
