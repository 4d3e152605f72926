/*
 * Flies a rocket in a straight line along a column or a row of target cells, calling a callback as
 * it reaches each one. A launch method sorts the targets, records the outermost cells, places the
 * rocket at -6 on its axis, picks the sprite and arms one of two flight flags. Update then moves
 * the rocket at rocketVelocity per second and fires the callback for each target. It also plays
 * fly-in and fly-out clips at thresholds near the first and last cells, and destroys the object
 * past +6. The caller's target list is sorted and consumed in place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo
{
    public class Rocket : MonoBehaviour
    {
        //==vertical rocket=============
        float _rocketOriginPosY;
        float _rocketStartPosY;
        float _rocketEndPosY;
        float _rocketDestinyPosY;
        float _rocketPosX;

        bool _willBeginFlyingVertically = false;

        public Sprite rocketVerticalImage;
        //======================

        //==horizontal rocket=============
        float _rocketOriginPosX;
        float _rocketStartPosX;
        float _rocketEndPosX;
        float _rocketDestinyPosX;
        float _rocketPosY;

        bool _willBeginFlyingHorizontally = false;

        public Sprite rocketHorizontalImage;
        //======================

        const string FlyInRocketAnim = "FlyInRocketAnim";
        const string FlyOutRocketAnim = "FlyOutRocketAnim";

        bool _hasPlayedFlyInAnim = false;
        bool _hasPlayedFlyOutAnim = false;


        RocketEffect _rocketEffect = null;

        List<Vector3> _targetColumnPositionList = null;
        List<Vector3> _targetRowPositionList = null;


        /// <summary>
        /// Bounds are seeded beyond any expected coordinate so the first target in the launch loop
        /// replaces them.
        /// </summary>
        float _bottomCellPosY = 10000.0f;
        float _topCellPosY = -10000.0f;
        float _leftCellPosX = 10000.0f;
        float _rightCellPosX = -10000.0f;

        /// <summary>
        /// Offsets in world units: the rocket starts 6 below or left of zero and is destroyed past
        /// 6 above or right. Fly-in is keyed 2 before the first cell and fly-out 1 after the last.
        /// </summary>
        float _rocketScreenDiff = 6.0f;
        float _rocketStartDiff = 2.0f;
        float _rocketEndDiff = 1.0f;

        public float rocketVelocity = 17.0f;

        Vector3 _effectPos;
        /// <summary>
        /// Lead distance: a target's effect fires once the rocket is within this much of it along
        /// the flight axis. Vertical fly-in also begins this much before the start position.
        /// </summary>
        public float chessElimDiff = 17.0f;
        /// <summary>
        /// Toggles per target: it becomes true when the effect fires, and on the next qualifying
        /// frame the target is removed and the flag cleared. Each target therefore takes at least
        /// two frames.
        /// </summary>
        bool _hasReachedEffectPos = false;

        //use for vertically-flying rocket
        public void LaunchRocketVertically(List<Vector3> targetColumnPositionList, RocketEffect rocketEffect,
                                           float _rocketVelocity, float _chessElimDiff)
        {
            // Null or empty input leaves the rocket unarmed, so Update never moves or destroys it.
            if (targetColumnPositionList == null || targetColumnPositionList.Count == 0)
            {
                return;
            }

            rocketVelocity = _rocketVelocity;
            chessElimDiff = _chessElimDiff;

            _targetColumnPositionList = targetColumnPositionList;
            // Sorted by ascending y so index 0 is always the next cell the upward-moving rocket
            // reaches.
            _targetColumnPositionList.Sort((a, b) => a.y < b.y ? -1 : 1);

            _effectPos = _targetColumnPositionList[0];

            _rocketEffect = rocketEffect;
            GetComponentInChildren<Image>().sprite = rocketVerticalImage;

            foreach (Vector3 targetColumnPos in targetColumnPositionList)
            {
                if (targetColumnPos.y > _topCellPosY)
                {
                    _topCellPosY = targetColumnPos.y;
                }

                if (targetColumnPos.y < _bottomCellPosY)
                {
                    _bottomCellPosY = targetColumnPos.y;
                }
            }

            // Example: cells from y -2 to 3 give origin -6, start -4, end 4 and destiny 6. The x
            // position is taken from the lowest cell after sorting.
            _rocketOriginPosY = -_rocketScreenDiff;
            _rocketStartPosY = _bottomCellPosY - _rocketStartDiff;
            _rocketEndPosY = _topCellPosY + _rocketEndDiff;
            _rocketDestinyPosY = _rocketScreenDiff;
            _rocketPosX = targetColumnPositionList[0].x;

            transform.position = new Vector3(_rocketPosX, _rocketOriginPosY, gameObject.transform.position.z);

            _willBeginFlyingVertically = true;

        }

        //use for horizontally-flying rocket
        public void LaunchRocketHorizontally(List<Vector3> targetRowPositionList, RocketEffect rocketEffect,
                                             float _rocketVelocity, float _chessElimDiff)
        {
            if (targetRowPositionList == null || targetRowPositionList.Count == 0)
            {
                return;
            }

            rocketVelocity = _rocketVelocity;
            chessElimDiff = _chessElimDiff;

            _targetRowPositionList = targetRowPositionList;
            _targetRowPositionList.Sort((a, b) => a.x < b.x ? -1 : 1);

            _effectPos = _targetRowPositionList[0];

            _rocketEffect = rocketEffect;
            GetComponentInChildren<Image>().sprite = rocketHorizontalImage;

            foreach (Vector3 targetRowPos in targetRowPositionList)
            {
                if (targetRowPos.x > _rightCellPosX)
                {
                    _rightCellPosX = targetRowPos.x;
                }

                if (targetRowPos.x < _leftCellPosX)
                {
                    _leftCellPosX = targetRowPos.x;
                }
            }

            _rocketOriginPosX = -_rocketScreenDiff;
            _rocketStartPosX = _leftCellPosX - _rocketStartDiff;
            _rocketEndPosX = _rightCellPosX + _rocketEndDiff;
            _rocketDestinyPosX = _rocketScreenDiff;
            // The row's y comes from the leftmost cell after sorting, and flight begins at x -6
            // whatever the row's extent.
            _rocketPosY = targetRowPositionList[0].y;

            transform.position = new Vector3(_rocketOriginPosX, _rocketPosY, gameObject.transform.position.z);


            _willBeginFlyingHorizontally = true;
        }

        void Update()
        {
            if (_willBeginFlyingVertically == true)
            {
                // Translate works in local space, so this moves straight up only while the rocket
                // is unrotated. Scaling by Time.deltaTime makes the speed per second.
                transform.Translate(new Vector3(0.0f, rocketVelocity * Time.deltaTime, 0.0f));

                if (_targetColumnPositionList.Count > 0)
                {
                    _effectPos = _targetColumnPositionList[0];

                    // Example with chessElimDiff 17: a target at y 2 triggers once y passes -15,
                    // which the rocket starting at -6 already exceeds. Targets then fire on
                    // successive frames right after launch, while smaller values make effects
                    // trail the rocket.
                    if (transform.position.y > _effectPos.y - chessElimDiff)
                    {
                        if (_hasReachedEffectPos == false)
                        {
                            _hasReachedEffectPos = true;

                            if (_rocketEffect != null)
                            {
                                _rocketEffect(_effectPos);
                            }
                        }
                        else
                        {
                            // Second qualifying frame: drop the handled target so the next one
                            // becomes index 0.
                            _hasReachedEffectPos = false;

                            _targetColumnPositionList.RemoveAt(0);
                        }
                    }
                }

                if (transform.position.y > _rocketStartPosY - chessElimDiff)
                {
                    // Each clip starts only while no clip is playing and only once per rocket, so
                    // fly-out waits for fly-in to finish.
                    if (GetComponent<Animation>().isPlaying == false && _hasPlayedFlyInAnim == false)
                    {
                        _hasPlayedFlyInAnim = true;
                        GetComponent<Animation>().Play(FlyInRocketAnim);
                    }
                }

                if (transform.position.y > _rocketEndPosY)
                {
                    if (GetComponent<Animation>().isPlaying == false && _hasPlayedFlyOutAnim == false)
                    {
                        _hasPlayedFlyOutAnim = true;
                        GetComponent<Animation>().Play(FlyOutRocketAnim);
                    }
                }


                // Past +6 the rocket is destroyed, ending the flight whatever remains in the
                // target list.
                if (transform.position.y > _rocketDestinyPosY)
                {
                    _willBeginFlyingVertically = false;
                    Destroy(gameObject);
                }
            }

            if (_willBeginFlyingHorizontally == true)
            {
                // Mirrors the vertical branch on x, except that its fly-in threshold is the start
                // position itself, without the chessElimDiff lead.
                transform.Translate(new Vector3(rocketVelocity * Time.deltaTime, 0.0f, 0.0f));

                if (_targetRowPositionList.Count > 0)
                {
                    _effectPos = _targetRowPositionList[0];

                    if (transform.position.x > _effectPos.x - chessElimDiff)
                    {
                        if (_hasReachedEffectPos == false)
                        {
                            _hasReachedEffectPos = true;

                            if (_rocketEffect != null)
                            {
                                _rocketEffect(_effectPos);

                            }
                        }
                        else
                        {
                            _hasReachedEffectPos = false;
                            _targetRowPositionList.RemoveAt(0);
                        }
                    }
                }

                if (transform.position.x > _rocketStartPosX)
                {
                    if (GetComponent<Animation>().isPlaying == false && _hasPlayedFlyInAnim == false)
                    {
                        _hasPlayedFlyInAnim = true;
                        GetComponent<Animation>().Play(FlyInRocketAnim);
                    }
                }

                if (transform.position.x > _rocketEndPosX)
                {
                    if (GetComponent<Animation>().isPlaying == false && _hasPlayedFlyOutAnim == false)
                    {
                        _hasPlayedFlyOutAnim = true;
                        GetComponent<Animation>().Play(FlyOutRocketAnim);
                    }
                }


                if (transform.position.x > _rocketDestinyPosX)
                {
                    _willBeginFlyingHorizontally = false;
                    Destroy(gameObject);
                }
            }
        }
    }
}
