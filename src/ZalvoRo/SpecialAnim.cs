/*
 * A MonoBehaviour that spawns animation prefabs for board effects and hands each new instance its
 * parameters and completion callbacks. Most methods follow one pattern: instantiate a prefab at a
 * world position, get its driving component, and call its launch method. Pectin makers, the
 * monster maker, firefly twinkles, bomb timers and the switch are kept across calls, so later
 * calls can find them by position or reference; create calls must come before the matching launch,
 * halo or destroy calls. SpecialAnimChess takes a snapshot of a Chess so match effects read stable
 * values.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace ZalvoRo{
	/// <summary>
	/// Prefab fields are assigned in the Inspector, and each one must carry the component its
	/// creator method asks for with GetComponent, or that call returns null and the launch call
	/// throws.
	/// </summary>
	public class SpecialAnim : MonoBehaviour {

		public GameObject pectinMakerPrefab;
		public GameObject monsterMakerPrefab;
		/// <summary>
		/// The first pectin maker created with isVisible false; it serves every invisible launch,
		/// which passes its own start position.
		/// </summary>
		private GameObject _pectinMakerObject_Invisible;
		/// <summary>
		/// Visible pectin makers, found again by LaunchPectinPiece by comparing their position with
		/// the launch start position.
		/// </summary>
		private List<GameObject> _pectinMakerObjectList_Visible = new List<GameObject>();
		/// <summary>
		/// The first monster maker created; it serves every monster launch.
		/// </summary>
		private GameObject _monsterMakerObject_Invisible;
		public GameObject oneLineMatchHorizontalPrefab;
		public GameObject oneLineMatchVerticalPrefab;
		public GameObject tlMatchPrefab;
		public GameObject crushParticlePrefab;
		public GameObject fireFlyDropPrefab;
		public GameObject fireFlyTwinklePrefab;
		/// <summary>
		/// Live twinkle instances, so DestroyFireFlyTwinkle can find one by position.
		/// </summary>
		private List<GameObject> _fireFlyTwinkleList = new List<GameObject>();
		public GameObject hammerPrefab;
		public GameObject hammerChessPrefab;
		public GameObject switchPrefab;
		/// <summary>
		/// The current switch instance; CreateSwitch replaces it and LaunchSwitch uses it.
		/// </summary>
		private GameObject _switchObject;
		public GameObject flyingObjectPrefab;
		public GameObject fiveMatchPrefab;
		public GameObject fiveMatchRainbowPrefab;
		public GameObject paiElimPrefab;
		public GameObject bombTimerPrefab;
		/// <summary>
		/// Bomb timers created so far, searched by position in CreateBombTimerHalo; destroyed
		/// entries are skipped there by the null check.
		/// </summary>
		private List<GameObject> _bombTimerObjectList = new List<GameObject>();
		public GameObject rocketPrefab;
		public GameObject add5StepPrefab;
		public GameObject exchangeToolPrefab;

		/// <summary>
		/// Passed unchanged to Rocket along with mChessElimDiff on every row or column launch;
		/// Inspector values override these defaults of 6 and 3.
		/// </summary>
		public float mRocketVelocity = 6f;
		public float mChessElimDiff = 3f;

		/// <summary>
		/// A visible maker shows its Canvas and joins the searchable list. An invisible maker keeps
		/// its Canvas hidden and is stored only if none is stored yet, so a second invisible maker
		/// is spawned but never used for launches.
		/// </summary>
		public void CreatePectinMaker (Vector3 initPosition, bool isVisible){
			GameObject _createObj = Instantiate (pectinMakerPrefab, initPosition, Quaternion.identity);
			if (isVisible) {
				_createObj.GetComponentInChildren<Canvas> ().enabled = true;
				_pectinMakerObjectList_Visible.Add (_createObj);
			} else {
				_createObj.GetComponentInChildren<Canvas> ().enabled = false;
				if (_pectinMakerObject_Invisible == null) {
					_pectinMakerObject_Invisible = _createObj;
				}
			}
		}

		/// <summary>
		/// Monster makers are always hidden, and the first one created is the one LaunchMonster
		/// uses.
		/// </summary>
		public void CreateMonsterMaker (Vector3 initPosition){
			GameObject _createObj = Instantiate (monsterMakerPrefab, initPosition, Quaternion.identity);
			_createObj.GetComponentInChildren<Canvas> ().enabled = false;
			if (_monsterMakerObject_Invisible == null) {
				_monsterMakerObject_Invisible = _createObj;
			}
		}

		/// <summary>
		/// A visible launch needs a visible maker standing at launchStartPosition, and Unity's
		/// Vector3 == allows a tiny tolerance. If no maker matches, nothing is launched. If
		/// isVisible is true but the list is empty, control falls to the invisible branch instead.
		/// </summary>
		public void LaunchPectinPiece (Vector3 launchStartPosition, Vector3 launchEndPosition, bool isVisible, PectinPieceOverEffect pectinPieceOverEffect){
			if (isVisible && _pectinMakerObjectList_Visible.Count > 0) {
				foreach (GameObject _pectinMakerObj in _pectinMakerObjectList_Visible){
					if (_pectinMakerObj.transform.position == launchStartPosition) {
						_pectinMakerObj.GetComponent<PectinMaker> ().LaunchPectinPieceWithVisiblePectinMaker (launchEndPosition, pectinPieceOverEffect);
						break;
					}
				}
			} else {
				// With no invisible maker yet created, the launch is dropped without error and the
				// callback is never raised.
				if (_pectinMakerObject_Invisible != null) {
					_pectinMakerObject_Invisible.GetComponent<PectinMaker> ().LaunchPectinPieceWithInvisiblePectinMaker (launchStartPosition, launchEndPosition, pectinPieceOverEffect);
				}
			}
		}

		/// <summary>
		/// Does nothing until CreateMonsterMaker has run; bigMonster selects the split-double
		/// launch, which ignores showParticle.
		/// </summary>
		public void LaunchMonster (Vector3 launchStartPosition, Vector3 launchEndPosition, bool bigMonster, MonsterPieceOverEffect pectinPieceOverEffect, bool showParticle = false){
			if (_monsterMakerObject_Invisible != null) {
				if (bigMonster) {
					_monsterMakerObject_Invisible.GetComponent<MonsterMaker> ().LaunchMonsterSplitDoublePieceWithInvisibleMonsterMaker (launchStartPosition, launchEndPosition, pectinPieceOverEffect);
				} else {
					_monsterMakerObject_Invisible.GetComponent<MonsterMaker> ().LaunchMonsterPieceWithInvisibleMonsterMaker (launchStartPosition, launchEndPosition, pectinPieceOverEffect, showParticle);
				}
			}
		}

		/// <summary>
		/// The horizontal and vertical versions differ only in the prefab; both spawn at the
		/// snapshot's stored position and pass the snapshot through.
		/// </summary>
		public void CreateOneLineMatch_Row (SpecialAnimChess oneLineMatchChess, OneLineMatchEffect oneLineMatchEffect){
			GameObject _createObj = Instantiate (oneLineMatchHorizontalPrefab, oneLineMatchChess.speChessTransformPosition, Quaternion.identity);
			_createObj.GetComponent<OneLineMatch> ().LaunchOneLineMatch (oneLineMatchChess, oneLineMatchEffect);
		}

		public void CreateOneLineMatch_Column (SpecialAnimChess oneLineMatchChess, OneLineMatchEffect oneLineMatchEffect){
			GameObject _createObj = Instantiate (oneLineMatchVerticalPrefab, oneLineMatchChess.speChessTransformPosition, Quaternion.identity);
			_createObj.GetComponent<OneLineMatch> ().LaunchOneLineMatch (oneLineMatchChess, oneLineMatchEffect);
		}

		/// <summary>
		/// isRegular is passed through to TLMatch unchanged.
		/// </summary>
		public void CreateTLMatch (SpecialAnimChess tlMatchChess, bool isRegular, TLMatchEffect tlMatchEffect){
			GameObject _createObj = Instantiate (tlMatchPrefab, tlMatchChess.speChessTransformPosition, Quaternion.identity);
			_createObj.GetComponent<TLMatch> ().LaunchTLMatch (tlMatchChess, isRegular, tlMatchEffect);
		}

		/// <summary>
		/// The crush helpers below share crushParticlePrefab and differ only in which CrushParticle
		/// method they call.
		/// </summary>
		public void CreateCrushParticle_Cream (Vector3 initPosition, GridObstacleType creamType){
			GameObject _createObj = Instantiate (crushParticlePrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<CrushParticle> ().LaunchCreamCrush (creamType);
		}

		public void CreateCrushParticle_Ice (Vector3 initPosition, GridType iceType){
			GameObject _createObj = Instantiate (crushParticlePrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<CrushParticle> ().LaunchIceCrush (iceType);
		}

		public void CreateCrushParticle_Fence (Vector3 initPosition){
			GameObject _createObj = Instantiate (crushParticlePrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<CrushParticle> ().LaunchFenceCrush ();
		}

		public void CreateCrushParticle_Monster (Vector3 initPosition){
			GameObject _createObj = Instantiate (crushParticlePrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<CrushParticle> ().LaunchMonsterCrush ();
		}

		/// <summary>
		/// Plays the same monster crush as CreateCrushParticle_Monster.
		/// </summary>
		public void CreateCrushParticle_MonsterSplitDouble (Vector3 initPosition){
			GameObject _createObj = Instantiate (crushParticlePrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<CrushParticle> ().LaunchMonsterCrush ();
		}

		public void CreateCrushParticle_SecretBox (Vector3 initPosition, ChessColor secretBoxColor){
			GameObject _createObj = Instantiate (crushParticlePrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<CrushParticle> ().LaunchSecretBoxCrush (secretBoxColor);
		}

		/// <summary>
		/// Picks an existing crush look by count: with the default paiCount of 1, or any positive
		/// count, it plays the red secret-box crush; with 0 or less it plays the double-ice crush.
		/// </summary>
		public void CreateCrushParticle_Pai (Vector3 initPosition, int paiCount = 1){
			GameObject _createObj = Instantiate (crushParticlePrefab, initPosition, Quaternion.identity);
			if (paiCount > 0) {
				_createObj.GetComponent<CrushParticle> ().LaunchSecretBoxCrush(ChessColor.Red);
			} else {
				_createObj.GetComponent<CrushParticle> ().LaunchIceCrush(GridType.DoubleIce);
			}
		}

		public void CreateCrushParticle_Pectin (Vector3 initPosition){
			GameObject _createObj = Instantiate (crushParticlePrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<CrushParticle> ().LaunchPectinCrush ();
		}

		public void CreateCrushParticle_TransparentPaper (Vector3 initPosition){
			GameObject _createObj = Instantiate (crushParticlePrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<CrushParticle> ().LaunchTransparentPaperCrush ();
		}

		public void CreateCrushParticle_Cake (Vector3 initPosition){
			GameObject _createObj = Instantiate (crushParticlePrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<CrushParticle> ().LaunchCakeCrush ();
		}

		public void CreateFireFlyDrop (Vector3 initPosition, GridObstacleType fireFlyDropType){
			GameObject _createObj = Instantiate (fireFlyDropPrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<FireFlyDrop> ().LaunchFireFlyDrop (fireFlyDropType);
		}

		public void CreateFireFlyTwinkle (Vector3 fireFlyPosition){
			GameObject _createObj = Instantiate (fireFlyTwinklePrefab, fireFlyPosition, Quaternion.identity);
			_fireFlyTwinkleList.Add (_createObj);
		}

		/// <summary>
		/// Removes the first twinkle found at fireFlyPosition. The break right after Remove is
		/// needed, because moving on with a List's enumerator after the list has changed throws
		/// InvalidOperationException. With no match, the call does nothing.
		/// </summary>
		public void DestroyFireFlyTwinkle (Vector3 fireFlyPosition){
			if (_fireFlyTwinkleList.Count > 0) {
				foreach (GameObject _fireFlyTwinkle in _fireFlyTwinkleList) {
					if (_fireFlyTwinkle.transform.position == fireFlyPosition) {
						Destroy (_fireFlyTwinkle);
						_fireFlyTwinkleList.Remove (_fireFlyTwinkle);
						break;
					}
				}
			}
		}

		/// <summary>
		/// The hammer spawns at its prefab's own transform, and Hammer moves it to endPosition
		/// after delay; effect and finishEffect are passed through as given.
		/// </summary>
		public void CreateHammer (Vector3 endPosition, float delay, HammerEffect effect, HammerEffect finishEffect){
			GameObject _createObj = Instantiate (hammerPrefab);
			_createObj.GetComponent<Hammer> ().LaunchHammer (endPosition, delay, effect, finishEffect);
		}

		public void CreateHammerChess (Chess chessObject){
			// The instance spawns at chessObject.chessPosition, not at the chess's transform
			// position.
			GameObject _createObj = Instantiate (hammerChessPrefab, chessObject.chessPosition, Quaternion.identity);
			_createObj.GetComponent<HammerChess> ().LaunchHammerChessAnim (chessObject);
		}

		/// <summary>
		/// Only one switch is kept: any previous switch is destroyed first, along with the object
		/// its Switch._glow field refers to, and the new instance takes its place.
		/// </summary>
		public void CreateSwitch (){
			if(_switchObject != null){
				Destroy (_switchObject.GetComponent<Switch> ()._glow);
				Destroy (_switchObject);
			}

			GameObject _createObj = Instantiate (switchPrefab);
			_switchObject = _createObj;
		}

		/// <summary>
		/// Must follow CreateSwitch; without a current switch the call is ignored and neither
		/// callback runs.
		/// </summary>
		public void LaunchSwitch (Chess chessObject, SwitchEffect switchEffect, SwitchOverEffect switchOverEffect){
			if (_switchObject != null) {
				_switchObject.GetComponent<Switch> ().LaunchSwitch (chessObject, switchEffect, switchOverEffect);
			}
		}

		/// <summary>
		/// Each collection helper parents the flying object under the given transform, while
		/// initPosition remains a world position, and FlyingObject moves it to collectPosition
		/// before calling collectionOverEffect. The sprite parameter is optional and passed
		/// through, null included.
		/// </summary>
		public void CreateFruitCollection (Vector3 initPosition, Chess fruitChess, Vector3 collectPosition, Transform transform, CollectionOverEffect collectionOverEffect, Sprite sprite = null){
			GameObject _createObj = Instantiate (flyingObjectPrefab, initPosition, Quaternion.identity, transform);
			_createObj.GetComponent<FlyingObject> ().LaunchFlyingFruit (fruitChess, collectPosition, collectionOverEffect, sprite);
		}

		public void CreateCakeCollection (Vector3 initPosition, Vector3 collectPosition, Transform transform, CollectionOverEffect collectionOverEffect){
			GameObject _createObj = Instantiate (flyingObjectPrefab, initPosition, Quaternion.identity, transform);
			_createObj.GetComponent<FlyingObject> ().LaunchFlyingCake (collectPosition, collectionOverEffect);
		}

		public void CreateCreamCollection (Vector3 initPosition, GridObstacleType creamType, Vector3 collectPosition, Transform transform, CollectionOverEffect collectionOverEffect){
			GameObject _createObj = Instantiate (flyingObjectPrefab, initPosition, Quaternion.identity, transform);
			_createObj.GetComponent<FlyingObject> ().LaunchFlyingCream (creamType, collectPosition, collectionOverEffect);
		}

		public void CreateIceCollection (Vector3 initPosition, GridType iceType, Vector3 collectPosition, Transform transform, CollectionOverEffect collectionOverEffect){
			GameObject _createObj = Instantiate (flyingObjectPrefab, initPosition, Quaternion.identity, transform);
			_createObj.GetComponent<FlyingObject> ().LaunchFlyingIce (iceType, collectPosition, collectionOverEffect);
		}

		public void CreateFenceCollection (Vector3 initPosition, Vector3 collectPosition, Transform transform, CollectionOverEffect collectionOverEffect){
			GameObject _createObj = Instantiate (flyingObjectPrefab, initPosition, Quaternion.identity, transform);
			_createObj.GetComponent<FlyingObject> ().LaunchFlyingFence (collectPosition, collectionOverEffect);
		}

		public void CreateMonsterCollection (Vector3 initPosition, Vector3 collectPosition, Transform transform, CollectionOverEffect collectionOverEffect){
			GameObject _createObj = Instantiate (flyingObjectPrefab, initPosition, Quaternion.identity, transform);
			_createObj.GetComponent<FlyingObject> ().LaunchFlyingMonster (collectPosition, collectionOverEffect);
		}

		/// <summary>
		/// The sprite here is required by position and is passed to FlyingObject unchanged.
		/// </summary>
		public void CreateGingerbreadCollection (Vector3 initPosition, Vector3 collectPosition, Sprite sprite, Transform transform, CollectionOverEffect collectionOverEffect){
			GameObject _createObj = Instantiate (flyingObjectPrefab, initPosition, Quaternion.identity, transform);
			_createObj.GetComponent<FlyingObject> ().LaunchFlyingGingerbread (collectPosition, sprite, collectionOverEffect);
		}

		public void CreatePectinCollection (Vector3 initPosition, Vector3 collectPosition, Transform transform, CollectionOverEffect collectionOverEffect){
			GameObject _createObj = Instantiate (flyingObjectPrefab, initPosition, Quaternion.identity, transform);
			_createObj.GetComponent<FlyingObject> ().LaunchFlyingPectin (collectPosition, collectionOverEffect);
		}

		public void CreateDuckCollection (Vector3 initPosition, Vector3 collectPosition, Transform transform, CollectionOverEffect collectionOverEffect){
			GameObject _createObj = Instantiate (flyingObjectPrefab, initPosition, Quaternion.identity, transform);
			_createObj.GetComponent<FlyingObject> ().LaunchFlyingDuck (collectPosition, collectionOverEffect);
		}

		public void CreateFootballCollection (Vector3 initPosition, Vector3 collectPosition, Transform transform, CollectionOverEffect collectionOverEffect){
			GameObject _createObj = Instantiate (flyingObjectPrefab, initPosition, Quaternion.identity, transform);
			_createObj.GetComponent<FlyingObject> ().LaunchFlyingFootball (collectPosition, collectionOverEffect);
		}

		public void CreateFireFlyCollection (Vector3 initPosition, Vector3 collectPosition, Transform transform, CollectionOverEffect collectionOverEffect){
			GameObject _createObj = Instantiate (flyingObjectPrefab, initPosition, Quaternion.identity, transform);
			_createObj.GetComponent<FlyingObject> ().LaunchFlyingFireFly (collectPosition, collectionOverEffect);
		}

		/// <summary>
		/// A null boss returns at once with no object spawned and no callback. Otherwise the boss's
		/// BossUI is put into its throw state and the cake flies from the boss's position to
		/// endPosition.
		/// </summary>
		public void CreateBossThrowCake (Vector3 endPosition, GameObject boss, BossThrowCakeOverEffect bossThrowCakeOverEffect){

			if (boss == null) {
				return;
			}

			boss.GetComponent<BossUI> ().SetBossThrowCake ();
			GameObject _createObj = Instantiate (flyingObjectPrefab, boss.transform.position, Quaternion.identity);
			_createObj.GetComponent<FlyingObject> ().LaunchBossThrowCakeObject (endPosition, bossThrowCakeOverEffect);
		}

		/// <summary>
		/// The three overloads differ only in what the flying object shows (a fruit chess, an
		/// obstacle type, or a grid type). Each one expects a non-null boss with a BossUI, sets it
		/// to its beaten state, and flies the object from startPosition to the boss's current
		/// position.
		/// </summary>
		public void CreateBossGetBeaten (Vector3 startPosition, GameObject boss, Chess fruitChess, BossGetBeatenOverEffect bossGetBeatenOverEffect){
			boss.GetComponent<BossUI> ().SetBossGetBeaten ();
			GameObject _createObj = Instantiate (flyingObjectPrefab, startPosition, Quaternion.identity);
			_createObj.GetComponent<FlyingObject> ().LaunchBossGetBeatenObject (startPosition, fruitChess, boss.transform.position, bossGetBeatenOverEffect);
		}

		/// <summary>
		/// Only this overload accepts a start delay, which defaults to 0 and is handed to
		/// FlyingObject.
		/// </summary>
		public void CreateBossGetBeaten (Vector3 startPosition, GameObject boss, GridObstacleType type, BossGetBeatenOverEffect bossGetBeatenOverEffect, float delay = 0f){
			boss.GetComponent<BossUI> ().SetBossGetBeaten ();
			GameObject _createObj = Instantiate (flyingObjectPrefab, startPosition, Quaternion.identity);
			_createObj.GetComponent<FlyingObject> ().LaunchBossGetBeatenObject (startPosition, type, boss.transform.position, bossGetBeatenOverEffect, delay);
		}

		public void CreateBossGetBeaten (Vector3 startPosition, GameObject boss, GridType type, BossGetBeatenOverEffect bossGetBeatenOverEffect){
			boss.GetComponent<BossUI> ().SetBossGetBeaten ();
			GameObject _createObj = Instantiate (flyingObjectPrefab, startPosition, Quaternion.identity);
			_createObj.GetComponent<FlyingObject> ().LaunchBossGetBeatenObject (startPosition, type, boss.transform.position, bossGetBeatenOverEffect);
		}

		/// <summary>
		/// FiveMatch receives the chess list and three callbacks, one for each stage of the effect
		/// as their types name them.
		/// </summary>
		public void CreateFiveMatch (Vector3 initPosition, List<Chess> chessList, FiveMatchOnEffect fiveMatchOnEffect, FiveMatchAbsorbOverEffect fiveMatchAbsorbOverEffect, FiveMatchSendOverEffect fiveMatchSendOverEffect){
			GameObject _createObj = Instantiate (fiveMatchPrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<FiveMatch> ().LaunchFiveMatch (chessList, fiveMatchOnEffect, fiveMatchAbsorbOverEffect, fiveMatchSendOverEffect);
		}

		public void CreateFiveMatchRainbow (Vector3 initPosition, FiveMatchRainbowOverEffect fiveMatchRainbowOverEffect){
			GameObject _createObj = Instantiate (fiveMatchRainbowPrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<FiveMatchRainbow> ().ActivateFiveMatchRainbowAnim (fiveMatchRainbowOverEffect);
		}

		public void CreatePaiElim (Vector3 initPosition, PaiElimOverEffect paiElimOverEffect){
			GameObject _createObj = Instantiate (paiElimPrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<PaiElimAnim> ().ActivatePaiElimAnim (paiElimOverEffect);
		}

		/// <summary>
		/// Every timer is recorded so a later halo call can find it by its spawn position.
		/// </summary>
		public void CreateBombTimer (Vector3 initPosition, ChessColor chessColor){
			GameObject _createObj = Instantiate (bombTimerPrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<BombTimer> ().LaunchBombTimer (chessColor);
			_bombTimerObjectList.Add (_createObj);
		}

		/// <summary>
		/// Unlike the pectin and twinkle lookups, this one does not stop at the first match, so
		/// every live timer at bombTimerPosition starts a halo and receives the same callback.
		/// </summary>
		public void CreateBombTimerHalo (Vector3 bombTimerPosition, BombTimerHaloOverEffect bombTimerHaloOverEffect){
			if (_bombTimerObjectList.Count > 0) {
				foreach (GameObject _bombTimerObj in _bombTimerObjectList) {
					if (_bombTimerObj != null && _bombTimerObj.transform.position == bombTimerPosition) {
						_bombTimerObj.GetComponent<BombTimer> ().LaunchBombTimerHalo (bombTimerHaloOverEffect);
					}
				}
			}
		}

		/// <summary>
		/// The rocket spawns at its prefab's transform and takes its path from the target
		/// positions, so an empty list gives it no targets to work through.
		/// </summary>
		public void CreateRocket_Row (List<Vector3> targetRowPositionList, RocketEffect rocketEffect){
			GameObject _createObj = Instantiate (rocketPrefab);
			_createObj.GetComponent<Rocket> ().LaunchRocketHorizontally (targetRowPositionList, rocketEffect, mRocketVelocity, mChessElimDiff);
		}

		public void CreateRocket_Column (List<Vector3> targetColumnPositionList, RocketEffect rocketEffect){
			GameObject _createObj = Instantiate (rocketPrefab);
			_createObj.GetComponent<Rocket> ().LaunchRocketVertically (targetColumnPositionList, rocketEffect, mRocketVelocity, mChessElimDiff);
		}

		/// <summary>
		/// isAdd5 is passed through to Add5Step, which animates from initPosition to endPosition.
		/// </summary>
		public void CreateAdd5Step (Vector3 initPosition, Vector3 endPosition, Add5StepOverEffect add5StepOverEffect, bool isAdd5){
			GameObject _createObj = Instantiate (add5StepPrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<Add5Step> ().LaunchAdd5Step (endPosition, add5StepOverEffect, isAdd5);
		}

		/// <summary>
		/// The tool is given the chess being replaced, plus the prop info and both callbacks.
		/// </summary>
		public void CreateExchangeTool (Vector3 initPosition, Chess oldChessObject, PropsInfo propsInfo, ExchangeToolOnEffect exchangeToolOnEffect, ExchangeToolOverEffect exchangeToolOverEffect){
			GameObject _createObj = Instantiate (exchangeToolPrefab, initPosition, Quaternion.identity);
			_createObj.GetComponent<ExchangeTool> ().LaunchExchangeTool (oldChessObject, propsInfo, exchangeToolOnEffect, exchangeToolOverEffect);
		}

	}

	/// <summary>
	/// A value snapshot of a Chess, taken so that effects launched later still read the position,
	/// type, effect and color the piece had at launch time.
	/// </summary>
	public class SpecialAnimChess{
		public Vector3 speChessTransformPosition;
		public Vector2 speChessCellPosition;
		public ChessType speChessType;
		public ChessEffect speChessEffect;
		public ChessColor speChessColor;

		/// <summary>
		/// The Vector3 fields are copied at call time, so moving or destroying the chess afterwards
		/// leaves the snapshot unchanged. The cell position is built as a Vector3 from x and y and
		/// stored as a Vector2, so z is 0 and is dropped on assignment.
		/// </summary>
		public static SpecialAnimChess CreateSpecialAnimChess(Chess chessObject){
			return new SpecialAnimChess () {
				speChessTransformPosition = new Vector3(chessObject.transform.position.x, chessObject.transform.position.y, chessObject.transform.position.z),
				speChessCellPosition = new Vector3(chessObject.chessPosition.x, chessObject.chessPosition.y),
				speChessType = chessObject.chessType,
				speChessEffect = chessObject.chessEffect,
				speChessColor = chessObject.chessColor
			};
		}
	}
}
