/*
 * Turns presses and drags on the board into swaps of two adjacent pieces and starts the
 * eliminations that follow. Update keeps the selection in fields that persist across frames. A tap
 * selects a piece and a second adjacent tap swaps. A drag swaps the first piece with its neighbour
 * in the drag direction. Release ends the gesture. Every candidate swap first goes through
 * CheckInTeach, which can veto it during tutorials, and PlayChessClickAnim likewise decides which
 * pieces may be selected. SwapChess then routes the pair to a normal or a special swap by their
 * effects. Both paths use SwapChessPosition to exchange grid cells, count the move and notify
 * tutorial listeners on the first levels.
 */
namespace ZalvoRo {
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine.EventSystems;

	public class SwapMatchController : MonoBehaviour {
		/// <summary>
		/// First selected piece; kept across frames until a swap runs or a selection is rejected or
		/// replaced.
		/// </summary>
		private Chess mChess1;
		/// <summary>
		/// Swap target; found by a second tap or by the drag direction, and cleared after a swap.
		/// </summary>
		private Chess mChess2;
		/// <summary>
		/// Set once a drag has picked a target. It blocks further drag handling until release or a
		/// completed swap, so one drag gives at most one swap attempt.
		/// </summary>
		private bool mIsSwapping;
		/// <summary>
		/// Screen position of the last press; the drag-over-first-piece case measures its 60-pixel
		/// threshold and direction from here.
		/// </summary>
		private Vector3 tempFirstMousePosition;
		/// <summary>
		/// True between press and release; the held-button branch does nothing without it.
		/// </summary>
		private bool mIsHold;

		public delegate void SwapedListener ();

		/// <summary>
		/// Static, so tutorial code can subscribe without a reference; raised from
		/// SwapChessPosition only while levelId is 5 or less.
		/// </summary>
		public static event SwapedListener TeachSwapEventListener;

		void Update () {
			// No input is taken while the board is resolving a previous swap or outside the InGame
			// state.
			if (GameController.Instance.InProcessing == true || GameController.Instance.GetGameState () != GameState.InGame) {
				return;
			}
			if (UsePropsController.Instance.InUsing == true || GameData.Instance.isShowTip == true) {
				return;
			}
			// Presses over UI elements never reach the board.
			if (EventSystem.current.IsPointerOverGameObject ()) {
				return;
			}

			if (Input.GetMouseButtonDown (0)) {
				// Any press resets pending special-piece drops, clears the checker cache and stops
				// the hint animation before selection logic runs.
				ChessColumnDropManager.Instance.ResetMoveDropSpecialChess ();
				if (ChessboardChecker.Instance != null) {
					ChessboardChecker.Instance.ClearCache ();
				}
				if (ChessboardChecker.Instance != null) {
					ChessboardChecker.Instance.StopSuggestionAnimation ();
				}

				mIsHold = true;
				Chess chess = GetTouchChess (Input.mousePosition);
				tempFirstMousePosition = Input.mousePosition;
				// No selection yet: select the touched piece. A press on empty space leaves an
				// existing selection as it is.
				if (mChess1 == null) {
					if (chess != null) {
						mChess1 = chess;
						if (PlayChessClickAnim (mChess1) == false) {
							mChess1 = null;
						}
					}
				} else if (mChess1 == chess) {
					// Tapping the same piece again replays its click animation. If the tutorial
					// now refuses that piece, the selection is dropped.
					if (PlayChessClickAnim (mChess1) == false) {
						mChess1 = null;
					}
				} else if (chess != null) {
					mChess2 = chess;

					// check distance
					if (CheckDistance (mChess1, mChess2)) {
						// A vetoed swap returns with both selections still set.
						if (CheckInTeach (mChess1, mChess2)) {
							return;
						}

						// swap chess
						SwapChess (mChess1, mChess2);
						mChess1 = null;
						mChess2 = null;
					} else {
						// A non-adjacent second tap makes that piece the new selection instead of
						// swapping.
						mChess1 = mChess2;
						if (PlayChessClickAnim (mChess1) == false) {
							mChess1 = null;
						}
						mChess2 = null;
					}
				}
			} else if (Input.GetMouseButton (0)) {
				if (mIsHold == false) {
					return;
				}

				// Drag handling runs only while no target has been picked yet in this gesture.
				if (mIsSwapping == false) {
					if (mChess1 != null) {
						Chess chess = GetTouchChess (Input.mousePosition);
						ChessInvisible chessInvisible = GetTouchChessInvisible (Input.mousePosition);
						Vector3 mousePosition = Input.mousePosition;
						// Three drag cases: the pointer is over another piece, over an invisible
						// cell, or still over the first piece.
						if (chess != null && chess != mChess1) {
							mIsSwapping = true;

							// The target is always a direct neighbour of mChess1, never the
							// touched piece itself. In the same column the step is up or down.
							// Otherwise the larger world-space offset from mChess1's centre picks
							// the axis, with ties going horizontal. Example: pointer 0.8 right and
							// 0.3 up of the centre gives offsetX 0.8 > offsetY 0.3, so the piece
							// at x+1 is chosen even if the touched piece is diagonal.
							if (chess.chessPosition.x == mChess1.chessPosition.x && chess.chessPosition.y > mChess1.chessPosition.y) {
								Vector2 vector = new Vector2 (mChess1.chessPosition.x, mChess1.chessPosition.y + 1.0f);
								mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
							} else if (chess.chessPosition.x == mChess1.chessPosition.x && chess.chessPosition.y < mChess1.chessPosition.y) {
								Vector2 vector = new Vector2 (mChess1.chessPosition.x, mChess1.chessPosition.y - 1.0f);
								mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
							} else {
								float offsetY = Mathf.Abs (Camera.main.ScreenToWorldPoint (mousePosition).y - mChess1.transform.position.y);
								float offsetX = Mathf.Abs (Camera.main.ScreenToWorldPoint (mousePosition).x - mChess1.transform.position.x);
								if (offsetY <= offsetX) {
									if (chess.chessPosition.x < mChess1.chessPosition.x) {
										Vector2 vector = new Vector2 (mChess1.chessPosition.x - 1.0f, mChess1.chessPosition.y);
										mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
									} else {
										Vector2 vector = new Vector2 (mChess1.chessPosition.x + 1.0f, mChess1.chessPosition.y);
										mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
									}
								} else {
									if (chess.chessPosition.y > mChess1.chessPosition.y) {
										Vector2 vector = new Vector2 (mChess1.chessPosition.x, mChess1.chessPosition.y + 1.0f);
										mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
									} else {
										Vector2 vector = new Vector2 (mChess1.chessPosition.x, mChess1.chessPosition.y - 1.0f);
										mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
									}
								}
							}

							// No neighbour there, or one under a grid obstacle: nothing is
							// swapped. mIsSwapping stays true, so the rest of this drag is ignored
							// until release.
							if (mChess2 == null || mChess2.isUnderGridObstacle) {
								return;
							}
							// swap chess
							if (CheckInTeach (mChess1, mChess2)) {
								return;
							}
							SwapChess (mChess1, mChess2);
							// Resetting all three fields lets the next press start a fresh
							// selection.
							mChess1 = null;
							mChess2 = null;
							mIsSwapping = false;
						} else if (chessInvisible != null) {
							mIsSwapping = true;

							if (chessInvisible.chessPosition.x == mChess1.chessPosition.x && chessInvisible.chessPosition.y > mChess1.chessPosition.y) {
								Vector2 vector = new Vector2 (mChess1.chessPosition.x, mChess1.chessPosition.y + 1.0f);
								mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
							} else if (chessInvisible.chessPosition.x == mChess1.chessPosition.x && chessInvisible.chessPosition.y < mChess1.chessPosition.y) {
								Vector2 vector = new Vector2 (mChess1.chessPosition.x, mChess1.chessPosition.y - 1.0f);
								mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
							} else {
								float offsetY = Mathf.Abs (Camera.main.ScreenToWorldPoint (mousePosition).y - mChess1.transform.position.y);
								float offsetX = Mathf.Abs (Camera.main.ScreenToWorldPoint (mousePosition).x - mChess1.transform.position.x);
								if (offsetY <= offsetX) {
									if (chessInvisible.chessPosition.x < mChess1.chessPosition.x) {
										Vector2 vector = new Vector2 (mChess1.chessPosition.x - 1.0f, mChess1.chessPosition.y);
										mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
									} else {
										Vector2 vector = new Vector2 (mChess1.chessPosition.x + 1.0f, mChess1.chessPosition.y);
										mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
									}
								} else {
									if (chessInvisible.chessPosition.y > mChess1.chessPosition.y) {
										Vector2 vector = new Vector2 (mChess1.chessPosition.x, mChess1.chessPosition.y + 1.0f);
										mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
									} else {
										Vector2 vector = new Vector2 (mChess1.chessPosition.x, mChess1.chessPosition.y - 1.0f);
										mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
									}
								}
							}

							if (mChess2 == null || mChess2.isUnderGridObstacle) {
								return;
							}
							// swap chess
							if (CheckInTeach (mChess1, mChess2)) {
								return;
							}
							SwapChess (mChess1, mChess2);
							mChess1 = null;
							mChess2 = null;
							mIsSwapping = false;
						} else if (chess != null && chess == mChess1) {
							// While the pointer stays over the first piece, it must move 60 screen
							// pixels from the press point before a direction is taken; smaller
							// jitter is ignored.
							if (Vector2.Distance (mousePosition, tempFirstMousePosition) < 60.0f) {
								return;
							}

							mIsSwapping = true;
							// Offsets are measured in world space between the press point and the
							// current pointer. The screen-space quadrant gives the signs, and the
							// larger offset picks the axis, with ties going horizontal. Example:
							// press at (100,100), pointer at (150,60), distance about 64, with
							// equal scaling on both axes: the lower-right quadrant with offsetX >
							// offsetY selects x+1.
							float offsetY = Mathf.Abs (Camera.main.ScreenToWorldPoint (mousePosition).y - Camera.main.ScreenToWorldPoint (tempFirstMousePosition).y);
							float offsetX = Mathf.Abs (Camera.main.ScreenToWorldPoint (mousePosition).x - Camera.main.ScreenToWorldPoint (tempFirstMousePosition).x);

							if (mousePosition.x >= tempFirstMousePosition.x && mousePosition.y >= tempFirstMousePosition.y) {
								if (offsetY <= offsetX) {
									Vector2 vector = new Vector2 (mChess1.chessPosition.x + 1.0f, mChess1.chessPosition.y);
									mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
								} else {
									Vector2 vector = new Vector2 (mChess1.chessPosition.x, mChess1.chessPosition.y + 1.0f);
									mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
								}
							} else if (mousePosition.x >= tempFirstMousePosition.x && mousePosition.y < tempFirstMousePosition.y) {
								if (offsetY <= offsetX) {
									Vector2 vector = new Vector2 (mChess1.chessPosition.x + 1.0f, mChess1.chessPosition.y);
									mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
								} else {
									Vector2 vector = new Vector2 (mChess1.chessPosition.x, mChess1.chessPosition.y - 1.0f);
									mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
								}
							} else if (mousePosition.x < tempFirstMousePosition.x && mousePosition.y < tempFirstMousePosition.y) {
								if (offsetY <= offsetX) {
									Vector2 vector = new Vector2 (mChess1.chessPosition.x - 1.0f, mChess1.chessPosition.y);
									mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
								} else {
									Vector2 vector = new Vector2 (mChess1.chessPosition.x, mChess1.chessPosition.y - 1.0f);
									mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
								}
							} else if (mousePosition.x < tempFirstMousePosition.x && mousePosition.y >= tempFirstMousePosition.y) {
								if (offsetY <= offsetX) {
									Vector2 vector = new Vector2 (mChess1.chessPosition.x - 1.0f, mChess1.chessPosition.y);
									mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
								} else {
									Vector2 vector = new Vector2 (mChess1.chessPosition.x, mChess1.chessPosition.y + 1.0f);
									mChess2 = ChessManager.Instance.GetChessByChessPosition (vector);
								}
							}
							if (mChess2 == null || mChess2.isUnderGridObstacle) {
								return;
							}
							// swap chess
							if (CheckInTeach (mChess1, mChess2)) {
								return;
							}
							SwapChess (mChess1, mChess2);
							mChess1 = null;
							mChess2 = null;
							mIsSwapping = false;
						}
					}
				}
			} else if (Input.GetMouseButtonUp(0))
			{
				// Release ends the gesture but leaves mChess1 selected, so a later tap can still
				// complete a two-tap swap.
				mIsHold = false;
				mIsSwapping = false;
			}
		}

		/// <summary>
		/// Distinct rectangles handed to SetClipRect; created on first use, duplicates skipped.
		/// </summary>
		private List<Vector4> mRectList;

		public void SetClipRect (Vector4 rect) {
			if (mRectList == null) {
				mRectList = new List<Vector4> ();
			}
			if (mRectList.Contains (rect) == false) {
				mRectList.Add (rect);
			}
		}

		/// <summary>
		/// Converts the screen point to world space and takes the 2D collider under it. It returns
		/// the Chess component when the object's tag contains "Chess". A tag containing
		/// "ChessInvisible" also matches, and GetComponent then returns null if that object carries
		/// no Chess component.
		/// </summary>
		private Chess GetTouchChess(Vector3 mousePosition) {
			Vector3 worldPosition = Camera.main.ScreenToWorldPoint(mousePosition);
			Vector2 mousePosition2D = new Vector2(worldPosition.x, worldPosition.y);
			if (Physics2D.OverlapPoint (mousePosition2D) != null) {
				GameObject gameObject = Physics2D.OverlapPoint (mousePosition2D).gameObject;
				if (gameObject != null && gameObject.tag != null && gameObject.tag.Contains ("Chess")) {
					Chess chess = gameObject.GetComponent<Chess> ();
					return chess;
				}
			}
			return null;
		}

		/// <summary>
		/// Same hit test as GetTouchChess, but only objects whose tag contains "ChessInvisible" are
		/// returned.
		/// </summary>
		private ChessInvisible GetTouchChessInvisible(Vector3 mousePosition) {
			Vector3 worldPosition = Camera.main.ScreenToWorldPoint(mousePosition);
			Vector2 mousePosition2D = new Vector2(worldPosition.x, worldPosition.y);
			if (Physics2D.OverlapPoint (mousePosition2D) != null) {
				GameObject gameObject = Physics2D.OverlapPoint (mousePosition2D).gameObject;
				if (gameObject != null && gameObject.tag != null && gameObject.tag.Contains ("ChessInvisible")) {
					ChessInvisible chess = gameObject.GetComponent<ChessInvisible> ();
					return chess;
				}
			}
			return null;
		}

		// check chess distance
		private bool CheckDistance(Chess chess1, Chess chess2) {
			if (Vector2.Distance (chess1.chessPosition, chess2.chessPosition) <= 1.0f) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Chooses the swap kind from the effect pair. Normal with Normal, and a non-universal
		/// special with a Normal piece, do a normal swap. A special paired with a special, or a
		/// Normal paired with a Universal, does a special swap, with the arguments reversed. Some
		/// Universal pairings are filtered by chessColor: a Normal piece whose colour is Universal,
		/// or a Universal-effect chess1 paired with a non-Universal chess2 whose colour is
		/// Universal, get no swap at all and no processing flag is set.
		/// </summary>
		public void SwapChess(Chess chess1, Chess chess2) {
			// stop animation
			chess1.StopAnimation ();

			if (chess1.chessEffect == ChessEffect.Normal) {
				if (chess2.chessEffect == ChessEffect.Universal) {
					if (chess1.chessColor != ChessColor.Universal) {
						SwapChessSpecial (chess2, chess1);
					}
				} else {
					SwapChessNormal (chess1, chess2);
				}
			} else if (chess1.chessEffect == ChessEffect.Universal) {
				if (chess2.chessEffect == ChessEffect.Universal || chess2.chessColor != ChessColor.Universal) {
					SwapChessSpecial (chess2, chess1);
				}
			} else {
				if (chess2.chessEffect == ChessEffect.Normal) {
					SwapChessNormal (chess1, chess2);
				} else {
					SwapChessSpecial (chess2, chess1);
				}
			}
		}

		private void SwapChessNormal(Chess chess1, Chess chess2) {
			// Locks input before any work. The flag is cleared here only when the swap is undone;
			// the match path leaves it set.
			GameController.Instance.InProcessing = true;

			ChessNeighborType chess1NeighborType;
			// Each neighbour list is computed as if the piece already stood on the other's cell,
			// using the positions from before SwapChessPosition runs.
			List<Chess> chess1NeighborList = ChessManager.Instance.GetChessNeighborList (chess1, chess2.chessPosition, out chess1NeighborType);

			ChessNeighborType chess2NeighborType;
			List<Chess> chess2NeighborList = ChessManager.Instance.GetChessNeighborList (chess2, chess1.chessPosition, out chess2NeighborType);
			// Neither piece would match: play the bounce-back animation and sound. The grid is
			// unchanged and no move is counted.
			if (chess1NeighborList == null && chess2NeighborList == null) {
				SoundControl.Instance.PlayLevelTaskAppear ();

				chess1.PlayBackAnimation (chess2.gameObject);
				chess2.PlayBackAnimation (chess1.gameObject);

				GameController.Instance.InProcessing = false;
			} else {
				chess1.MoveTo (chess2.transform.localPosition);
				chess2.MoveTo (chess1.transform.localPosition);

				SwapChessPosition (chess1, chess2);

				ScoreManager.Instance.LevelUp ();
				SoundControl.Instance.PlayNormalElimSound (ScoreManager.Instance.GetLevel ());

				// The eliminated-grid cache is cleared before either ProcessChess call, so this
				// swap's eliminations are recorded from an empty cache.
				GridManager.Instance.ClearElimChessGridCache ();
				if (chess1NeighborList != null) {
					ChessManager.Instance.ProcessChess (chess1, chess1NeighborList, chess1NeighborType);
				} else {
					// A piece with no match of its own may still be a Duck or Football that became
					// collectable by moving.
					if (chess1.chessType == ChessType.Duck || chess1.chessType == ChessType.Football) {
						if (ChessboardChecker.Instance != null) {
							ChessboardChecker.Instance.CheckCollectDuckFootball (chess1);
						}
					}
				}

				if (chess2NeighborList != null) {
					ChessManager.Instance.ProcessChess (chess2, chess2NeighborList, chess2NeighborType);
				} else {
					if (chess2.chessType == ChessType.Duck || chess2.chessType == ChessType.Football) {
						if (ChessboardChecker.Instance != null) {
							ChessboardChecker.Instance.CheckCollectDuckFootball (chess2);
						}
					}
				}

				// Started by method name; the short delay lets ProcessChess finish before
				// neighbour grids are eliminated.
				StartCoroutine ("StartExcuteNeighborGridElim");
			}
		}

		/// <summary>
		/// After 0.05 s, eliminates grids next to the removed pieces and then starts the drop with
		/// a 0.7 argument.
		/// </summary>
		IEnumerator StartExcuteNeighborGridElim () {
			yield return new WaitForSeconds (0.05f);
			GridManager.Instance.ExcuteNeighborGridElim ();
			GameController.Instance.DropChess (0.7f);
		}

		/// <summary>
		/// Unlike the normal swap, special pieces are always moved and committed as a move; there
		/// is no bounce-back. The effect pair then picks the combined effect. Combinations of
		/// Universal with row, column or TNT pieces are queued through TaskManager; the other
		/// combinations are processed directly. Pairs not listed are only moved.
		/// </summary>
		private void SwapChessSpecial(Chess chess1, Chess chess2) {
			GameController.Instance.InProcessing = true;

			chess1.MoveTo (chess2.transform.localPosition);
			chess2.MoveTo (chess1.transform.localPosition);

			SwapChessPosition (chess1, chess2);

			GridManager.Instance.ClearElimChessGridCache ();

			// Effects are read after the position swap; they belong to the pieces, so the pairing
			// is unchanged.
			ChessEffect effect1 = chess1.chessEffect;
			ChessEffect effect2 = chess2.chessEffect;
			if (effect1 == ChessEffect.Normal) {
				if (effect2 == ChessEffect.Universal) {
					SoundControl.Instance.PlayMultiStarChose ();
					ChessManager.Instance.ProcessNormalUniversalDestroy (chess2, chess1);
				}
			} else if (effect1 == ChessEffect.RowElim || effect1 == ChessEffect.ColumnElim) {
				if (effect2 == ChessEffect.RowElim || effect2 == ChessEffect.ColumnElim) {
					ChessManager.Instance.ProcessRowColumnDestroy (chess1, chess2);
				} else if (effect2 == ChessEffect.TNT) {
					ChessManager.Instance.ProcessRowColumnTNTDestroy (chess1, chess2);
				} else if (effect2 == ChessEffect.Universal) {
					SoundControl.Instance.PlayMultiStarChose ();
					TaskManager.Instance.AddTask (ChessManager.Instance.ProcessRowColumnUniversalDestroy (chess2, chess1), true, 0.0f);
				}
			} else if (effect1 == ChessEffect.TNT) { 
				if (effect2 == ChessEffect.RowElim || effect2 == ChessEffect.ColumnElim) {
					ChessManager.Instance.ProcessRowColumnTNTDestroy (chess1, chess2);
				} else if (effect2 == ChessEffect.TNT) {
					ChessManager.Instance.ProcessDoubleTNTDestroy (chess1, chess2);
				} else if (effect2 == ChessEffect.Universal) {
					SoundControl.Instance.PlayMultiStarChose ();
					TaskManager.Instance.AddTask (ChessManager.Instance.ProcessTNTUniversalDestroy (chess2, chess1), true, 0.0f);
				}
			} else if (effect1 == ChessEffect.Universal) {
				SoundControl.Instance.PlayMultiStarChose ();

				if (effect2 == ChessEffect.Normal)
				{
					SoundControl.Instance.PlayMultiStarChose ();
					ChessManager.Instance.ProcessNormalUniversalDestroy (chess1, chess2);
				}
				else if (effect2 == ChessEffect.RowElim || effect2 == ChessEffect.ColumnElim) {
					TaskManager.Instance.AddTask (ChessManager.Instance.ProcessRowColumnUniversalDestroy (chess1, chess2), true, 0.0f);
				} else if (effect2 == ChessEffect.TNT) {
					TaskManager.Instance.AddTask (ChessManager.Instance.ProcessTNTUniversalDestroy (chess1, chess2), true, 0.0f);
				} else if (effect2 == ChessEffect.Universal) {
					ChessManager.Instance.ProcessDoubleUniversalDestroy (chess1, chess2);
				}
			}
		}

		private void SwapChessPosition(Chess chess1, Chess chess2) {
			// Grid cells are exchanged while chessPosition still holds the old coordinates;
			// swapping the positions first would write both pieces back to their own cells.
			// Coordinates are truncated to int for indexing.
			Chess tempChess = ChessManager.Instance.gridChess [(int)chess1.chessPosition.x, (int)chess1.chessPosition.y];
			ChessManager.Instance.gridChess [(int)chess1.chessPosition.x, (int)chess1.chessPosition.y] = chess2;
			ChessManager.Instance.gridChess [(int)chess2.chessPosition.x, (int)chess2.chessPosition.y] = tempChess;

			Vector2 temp = chess1.chessPosition;
			chess1.chessPosition = chess2.chessPosition;
			chess2.chessPosition = temp;

			// The move is counted here, so only committed swaps use up moves.
			GameController.Instance.AddMoves ();

			if (TeachSwapEventListener != null) {
				if (GameController.Instance.levelInfo.levelId <= 5) {
					TeachSwapEventListener ();
				}
			}
		}

		/// <summary>
		/// Returns true to veto the swap. After the guided levels (or once the guide or teaching
		/// has ended), it still vetoes every swap on levels 11 and 16 until their saved teaching
		/// flag reads "2". During guide levels, each move count allows only the scripted cell pair.
		/// LV1's second move is blocked outright. Move counts not listed fall through and are
		/// allowed. Without a TeachManager, an active prop tutorial of any of the four listed types
		/// vetoes all swaps.
		/// </summary>
		private bool CheckInTeach (Chess chess1, Chess chess2) {
			if (TeachManager.Instance != null) {
				TeachManager.GuideLv guideLv = TeachManager.Instance.GetCurrentGuideLv ();
				TeachManager.TeachStatus teachStatus = TeachManager.Instance.GetCurrentTeachStatus ();
				int levelId = GameController.Instance.levelInfo.levelId;
				if (levelId > 5 || guideLv == TeachManager.GuideLv.EndGuide || teachStatus == TeachManager.TeachStatus.EndTeach) {
					if (levelId == 16 && ArchiveManager.GetString("lv16TeachPassed").Equals("2") == false) {
						return true;
					}
					if (levelId == 11 && ArchiveManager.GetString("lv11TeachPassed").Equals("2") == false) {
						return true;
					}
					return false;
				}

				switch (guideLv) {
				case TeachManager.GuideLv.LV1:
					if (GameController.Instance.useMoves == 0) {
						return IsChessCanMove (chess1, chess2, 3, 4, 4, 4);
					} else if (GameController.Instance.useMoves == 1) {
						return true;
					}
					break;
				case TeachManager.GuideLv.LV2:
					if (GameController.Instance.useMoves == 0) {
						return IsChessCanMove (chess1, chess2, 3, 6, 3, 7);
					} else if (GameController.Instance.useMoves == 1) {
						return IsChessCanMove (chess1, chess2, 5, 7, 5, 6);
					}
					break;
				case TeachManager.GuideLv.LV3:
					if (GameController.Instance.useMoves == 0) {
						return IsChessCanMove (chess1, chess2, 2, 8, 2, 7);
					} else if (GameController.Instance.useMoves == 1) {
						return IsChessCanMove (chess1, chess2, 2, 4, 2, 5);
					} else if (GameController.Instance.useMoves == 2) {
						return IsChessCanMove (chess1, chess2, 6, 5, 6, 4);
					} else if (GameController.Instance.useMoves == 3) {
						return IsChessCanMove (chess1, chess2, 6, 4, 6, 3);
					}
					break;
				case TeachManager.GuideLv.LV4:
					if (GameController.Instance.useMoves == 0) {
						return IsChessCanMove (chess1, chess2, 3, 8, 3, 7);
					} else if (GameController.Instance.useMoves == 1) {
						return IsChessCanMove (chess1, chess2, 3, 8, 3, 7);
					}
					break;
				case TeachManager.GuideLv.LV5:
					if (GameController.Instance.useMoves == 0) {
						return IsChessCanMove (chess1, chess2, 3, 4, 4, 4);
					}
					break;
				}
			} else if (TeachInSidePropsManager.Instance != null) {
				switch (TeachInSidePropsManager.Instance.mPropEffectType) {
				case PropsEffectType.ElimOne:
				case PropsEffectType.ElimRow:
				case PropsEffectType.ElimColumn:
				case PropsEffectType.SwapChess:
						return true;
				}
			}
				
			return false;
		}

		/// <summary>
		/// Returns false, meaning not vetoed, only when the two pieces are exactly the given cells
		/// in either order. Example: for LV1 move 0, (3,4)+(4,4) or (4,4)+(3,4) gives false and the
		/// swap runs; any other pair gives true and is blocked.
		/// </summary>
		private bool IsChessCanMove(Chess chess1, Chess chess2, int x1, int y1, int x2, int y2) {
			bool canMove1 = chess1.chessPosition.x == x1 && chess1.chessPosition.y == y1 && chess2.chessPosition.x == x2 && chess2.chessPosition.y == y2;
			bool canMove2 = chess1.chessPosition.x == x2 && chess1.chessPosition.y == y2 && chess2.chessPosition.x == x1 && chess2.chessPosition.y == y1;
			if (canMove1 || canMove2) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns whether the piece may stay selected, playing its click animation when it does.
		/// On levels 11 and 16 with unfinished teaching, the selection is kept silently;
		/// CheckInTeach still vetoes the swap. Guide levels accept only the scripted cells for the
		/// current move count. Prop tutorials accept a single fixed cell, except SwapChess, which
		/// accepts two. A -1,-1 pair matches no board cell. Cases not listed animate and keep the
		/// selection.
		/// </summary>
		private bool PlayChessClickAnim (Chess chess) {
			if (TeachManager.Instance != null) {
				TeachManager.GuideLv guideLv = TeachManager.Instance.GetCurrentGuideLv ();
				int levelId = GameController.Instance.levelInfo.levelId;
				if (GameController.Instance != null && levelId > 5) {
					if ((levelId == 11 && ArchiveManager.GetString("lv11TeachPassed").Equals("2") == false && TeachManager.Instance != null) || (levelId == 16 && ArchiveManager.GetString("lv16TeachPassed").Equals ("2") == false && TeachManager.Instance != null)) {
						return true;
					}
					chess.PlayClickAnimation ();
					return true;
				}

				switch (guideLv) {
				case TeachManager.GuideLv.LV1:
					if (GameController.Instance.useMoves == 0) {
						return CanPlayClickAnim (chess, 3, 4, 4, 4);
					} else if (GameController.Instance.useMoves == 1) {
						return false;
					}
					break;
				case TeachManager.GuideLv.LV2:
					if (GameController.Instance.useMoves == 0) {
						return CanPlayClickAnim (chess, 3, 6, 3, 7);
					} else if (GameController.Instance.useMoves == 1) {
						return CanPlayClickAnim (chess, 5, 7, 5, 6);
					}
					break;
				case TeachManager.GuideLv.LV3:
					if (GameController.Instance.useMoves == 0) {
						return CanPlayClickAnim (chess, 2, 8, 2, 7);
					} else if (GameController.Instance.useMoves == 1) {
						return CanPlayClickAnim (chess, 2, 4, 2, 5);
					} else if (GameController.Instance.useMoves == 2) {
						return CanPlayClickAnim (chess, 6, 5, 6, 4);
					} else if (GameController.Instance.useMoves == 3) {
						return CanPlayClickAnim (chess, 6, 4, 6, 3);
					}
					break;
				case TeachManager.GuideLv.LV4:
					if (GameController.Instance.useMoves == 0) {
						return CanPlayClickAnim (chess, 3, 8, 3, 7);
					} else if (GameController.Instance.useMoves == 1) {
						return CanPlayClickAnim (chess, 3, 8, 3, 7);
					}
					break;
				case TeachManager.GuideLv.LV5:
					if (GameController.Instance.useMoves == 0) {
						return CanPlayClickAnim (chess, 3, 4, 4, 4);
					}
					break;
				}
			} else if (TeachInSidePropsManager.Instance != null) {
				switch (TeachInSidePropsManager.Instance.mPropEffectType) {
				case PropsEffectType.ElimOne:
					return CanPlayClickAnim (chess, 4, 6, -1, -1);
				case PropsEffectType.ElimRow:
					return CanPlayClickAnim (chess, 3, 6, -1, -1);
				case PropsEffectType.ElimColumn:
					return CanPlayClickAnim (chess, 4, 7, -1, -1);
				case PropsEffectType.SwapChess:
					return CanPlayClickAnim (chess, 2, 8, 2, 0);
				}
			}
			chess.PlayClickAnimation ();
			return true;
		}

		/// <summary>
		/// Animates and accepts the piece only when it sits on either given cell. For example,
		/// (2,0) passes for the SwapChess prop tutorial, but (2,1) does not.
		/// </summary>
		private bool CanPlayClickAnim (Chess chess, int x1, int y1, int x2, int y2) {
			bool isClick = (chess.chessPosition.x == x1 && chess.chessPosition.y == y1) || (chess.chessPosition.x == x2 && chess.chessPosition.y == y2);
			if (isClick) {
				chess.PlayClickAnimation ();
				return true;
			}
			return false;
		}
	}
}
