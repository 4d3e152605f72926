/*
 * Plays short game sound effects through three AudioSources held by one singleton that is created
 * on first access and registered with DontDesotyObjs. Every play method first sets the chosen
 * source's volume from MusicControl.Instance.GetVolumeFromSoundName, keyed by the clip's asset
 * name, and then fires the clip with PlayOneShot. So the first effect played also creates the
 * MusicControl singleton if it does not exist yet. Some methods throttle repeats: they keep the
 * time of their last accepted play in a private DateTime field and drop calls that come too soon.
 * SoundON and SoundOFF mute per source, and PlayNormalElimSound routes a numeric level to one of
 * ten layer clips.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

using DG.Tweening;
using Random = UnityEngine.Random;

namespace ZalvoRo
{
    public class SoundControl : MonoBehaviour
    {
        /// <summary>
        /// Default source for most effects. PlayMovesSound alternates between it and mAudiosource2.
        /// </summary>
        public AudioSource mAudiosource;
        /// <summary>
        /// Second source, used by the icebreak, gingerbread elimination, boss defeat, paper, give
        /// up, out of moves, timer, hammer, spinner, firefly and monster jump sounds, and by every
        /// other PlayMovesSound call.
        /// </summary>
        public AudioSource mAudiosource2;
        /// <summary>
        /// Third source, played through only by PlayHitBoss and PlayMonsterSplit.
        /// </summary>
        public AudioSource mAudiosource3;

        #region All Clips
        /// <summary>
        /// Each clip's asset name doubles as its key in the volume map. Renaming a clip asset
        /// changes which configured volume it gets, falling back to 1 when the new name is not
        /// listed. An unassigned clip makes its play method throw when it reads .name.
        /// </summary>
        public AudioClip explosive_three;

        /// <summary>
        /// Layer clips for PlayNormalElimSound levels 10, 8 and 9. tenth_layer also covers every
        /// level outside 1 to 10.
        /// </summary>
        public AudioClip tenth_layer;
        public AudioClip eighth_layer;
        public AudioClip ninth_layer;

        public AudioClip seventh_layer;
        public AudioClip sixth_layer;
        public AudioClip fifth_layer;
        public AudioClip fourth_layer;
        public AudioClip third_layer;
        public AudioClip second_layer;
        public AudioClip first_layer;

        public AudioClip jewel_open;
        public AudioClip map_win_star;
        public AudioClip button_click;
        public AudioClip dialog_button_click;

        public AudioClip levelfinish_success;
        public AudioClip levelfinish_fail;

        public AudioClip levelinside_reach_star;
        public AudioClip leveloutside_reach_star;

        public AudioClip level_task_appear;
        public AudioClip horizontal_eliminate;
        public AudioClip vertically_eliminate;

        public AudioClip duckling;
        public AudioClip juicy_party;
        public AudioClip level_compelete;
        public AudioClip nice;
        public AudioClip lovely;
        public AudioClip amazing;
        public AudioClip multistar_chose;
        public AudioClip move_next_level;
        public AudioClip icebreak;

        public AudioClip get_coins;

        public AudioClip muffin;

        public AudioClip remain_moves;

        public AudioClip gingerbread_appear;
        public AudioClip gingerbread_move;
        public AudioClip gingerbread_disappear;
        public AudioClip gingerbread_elim;

        public AudioClip hit_boss;
        public AudioClip beat_boss;
        public AudioClip transparent_paper;
        public AudioClip give_up;
        public AudioClip outofmoves;

        public AudioClip timer_explosive;
        public AudioClip timer_elim;

        public AudioClip hammer;

        public AudioClip daliySpinner_rotate;

        public AudioClip fireFlyCollection;

        public AudioClip monsterSplit;
        public AudioClip monsterElim;
        public AudioClip monsterJump;
        #endregion

        /// <summary>
        /// Assigned only inside the Instance getter. A SoundControl placed directly in a scene is
        /// not picked up, and another one is instantiated from the prefab on first access.
        /// </summary>
        private static SoundControl m_Instance;

        public static SoundControl Instance
        {
            get
            {
                // When the prefab cannot be loaded from Resources, the getter returns null,
                // callers then fail with a NullReferenceException, and every later access retries
                // the load.
                if (m_Instance == null)
                {
                    GameObject prefabObj = Resources.Load("Prefabs/SoundObject") as GameObject;
                    if (prefabObj != null)
                    {
                        GameObject obj = (GameObject)Instantiate(prefabObj);
                        m_Instance = obj.GetComponent<SoundControl>();
                        // Registers the new object with DontDesotyObjs, as MusicControl does for
                        // its own object.
                        DontDesotyObjs.GetInstance().AddObj(obj);
                    }
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// A muted AudioSource keeps playing silently, so one-shots still under way become audible
        /// again here if they have not ended.
        /// </summary>
        public void SoundON()
        {
            mAudiosource.mute = false;
            mAudiosource2.mute = false;
            mAudiosource3.mute = false;
        }

        /// <summary>
        /// Only these three effect sources are muted. MusicControl's source is not touched here.
        /// </summary>
        public void SoundOFF()
        {
            mAudiosource.mute = true;
            mAudiosource2.mute = true;
            mAudiosource3.mute = true;
        }

        #region Layers Sound
        public void PlayExplosiveThree()
        {
            // Volume is set on the shared source before PlayOneShot. A later call with a different
            // configured volume therefore also changes the loudness of one-shots still playing on
            // that source, and every play method below follows this pattern.
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(explosive_three.name);
            mAudiosource.PlayOneShot(explosive_three);
        }

        public void PlayTenthLayer()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(tenth_layer.name);
            mAudiosource.PlayOneShot(tenth_layer);
        }

        public void PlayNinthLayer()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(ninth_layer.name);
            mAudiosource.PlayOneShot(ninth_layer);
        }

        public void PlayEighthLayer()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(eighth_layer.name);
            mAudiosource.PlayOneShot(eighth_layer);
        }

        public void PlaySeventhLayer()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(seventh_layer.name);
            mAudiosource.PlayOneShot(seventh_layer);
        }

        public void PlaySixthLayer()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(sixth_layer.name);
            mAudiosource.PlayOneShot(sixth_layer);
        }

        public void PlayFifthLayer()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(fifth_layer.name);
            mAudiosource.PlayOneShot(fifth_layer);
        }

        public void PlayFourthLayer()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(fourth_layer.name);
            mAudiosource.PlayOneShot(fourth_layer);
        }

        public void PlayThirdLayer()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(third_layer.name);
            mAudiosource.PlayOneShot(third_layer);
        }

        public void PlaySecondLayer()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(second_layer.name);
            mAudiosource.PlayOneShot(second_layer);
        }

        /// <summary>
        /// The only layer sound with a throttle: calls within 0.3 seconds of the last accepted play
        /// are dropped.
        /// </summary>
        public void PlayFirstLayer()
        {
            DateTime currentTime = CommonUtil.GetDateTime();
            // Building TimeSpans from raw ticks lets Subtract followed by Duration give the
            // absolute gap. The check therefore works the same whether the stored time is earlier
            // or later than the current one.
            TimeSpan curTS = new TimeSpan(currentTime.Ticks);
            TimeSpan afterTS = new TimeSpan(firstAfterTime.Ticks);
            TimeSpan difference = afterTS.Subtract(curTS).Duration();

            // firstAfterTime starts as a default DateTime with zero ticks, so the first call
            // always plays. Example: after a play at 10.00 s, a call at 10.20 s gives a 0.2 s gap
            // and is skipped without updating the field. A call at 10.35 s then gives 0.35 s and
            // plays.
            if (difference.TotalSeconds > 0.3)
            {
                mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(first_layer.name);
                mAudiosource.PlayOneShot(first_layer);
                firstAfterTime = currentTime;
            }
        }
        #endregion

        public void PlayJewelOpen()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(jewel_open.name);
            mAudiosource.PlayOneShot(jewel_open);
        }

        public void PlayMapWinStar()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(map_win_star.name);
            mAudiosource.PlayOneShot(map_win_star);
        }

        /// <summary>
        /// Flipped on each PlayMovesSound call. It starts false, so the first move sound goes to
        /// mAudiosource2.
        /// </summary>
        private bool isChange = false;
        /// <summary>
        /// Time of the last accepted PlayFirstLayer play. Only PlayFirstLayer reads and writes it.
        /// </summary>
        private DateTime firstAfterTime;

        public void PlayButtonClick()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(button_click.name);
            mAudiosource.PlayOneShot(button_click);
        }

        /// <summary>
        /// Same body as PlayButtonClick; neither method applies a time check.
        /// </summary>
        public void PlayButtonClickNoTimeLimit()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(button_click.name);
            mAudiosource.PlayOneShot(button_click);
        }

        public void PlayDialogButtonClick()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(dialog_button_click.name);
            mAudiosource.PlayOneShot(dialog_button_click);
        }

        public void PlayLevelFinishSuccess()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(levelfinish_success.name);
            mAudiosource.PlayOneShot(levelfinish_success);
        }

        public void PlayLevelFinishFail()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(levelfinish_fail.name);
            mAudiosource.PlayOneShot(levelfinish_fail);
        }

        public void PlayLevelInsideReachStar()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(levelinside_reach_star.name);
            mAudiosource.PlayOneShot(levelinside_reach_star);
        }

        public void PlayLevelOutsideReachStar()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(leveloutside_reach_star.name);
            mAudiosource.PlayOneShot(leveloutside_reach_star);
        }

        /// <summary>
        /// Read and written only by PlayLevelTaskAppear2, not by the unthrottled
        /// PlayLevelTaskAppear just below it.
        /// </summary>
        private DateTime levelTaskAppearAfterTime;
        public void PlayLevelTaskAppear()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(level_task_appear.name);
            mAudiosource.PlayOneShot(level_task_appear);
        }

        /// <summary>
        /// Plays the level_task_appear clip on alternating sources: mAudiosource2, then
        /// mAudiosource, then mAudiosource2 again. Consecutive calls therefore set the volume on
        /// different sources.
        /// </summary>
        public void PlayMovesSound()
        {
            if (isChange) {
                mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(level_task_appear.name);
                mAudiosource.PlayOneShot(level_task_appear);
            } else {
                mAudiosource2.volume = MusicControl.Instance.GetVolumeFromSoundName(level_task_appear.name);
                mAudiosource2.PlayOneShot(level_task_appear);
            }
            isChange = !isChange;
        }

        /// <summary>
        /// Same clip as PlayLevelTaskAppear but with a 1.5 second window. Calls closer than that to
        /// the last accepted play are ignored and do not move the window forward.
        /// </summary>
        public void PlayLevelTaskAppear2()
        {
            DateTime currentTime = CommonUtil.GetDateTime();
            TimeSpan curTS = new TimeSpan(currentTime.Ticks);
            TimeSpan afterTS = new TimeSpan(levelTaskAppearAfterTime.Ticks);
            TimeSpan difference = afterTS.Subtract(curTS).Duration();

            if (difference.TotalSeconds > 1.5)
            {
                mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(level_task_appear.name);
                mAudiosource.PlayOneShot(level_task_appear);
                levelTaskAppearAfterTime = currentTime;
            }
        }

        /// <summary>
        /// Last accepted horizontal-eliminate time. It is separate from colAfterTime, so a row
        /// sound and a column sound can both play within the same 0.3 seconds.
        /// </summary>
        private DateTime rowAfterTime;
        public void PlayHorizontalEliminate()
        {
            DateTime currentTime = CommonUtil.GetDateTime();
            TimeSpan curTS = new TimeSpan(currentTime.Ticks);
            TimeSpan afterTS = new TimeSpan(rowAfterTime.Ticks);
            TimeSpan difference = afterTS.Subtract(curTS).Duration();

            if (difference.TotalSeconds > 0.3)
            {
                mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(horizontal_eliminate.name);
                mAudiosource.PlayOneShot(horizontal_eliminate);
                rowAfterTime = currentTime;
            }
        }

        private DateTime colAfterTime;
        /// <summary>
        /// Works like PlayHorizontalEliminate with its own timestamp and the same 0.3 second
        /// window.
        /// </summary>
        public void PlayVerticallyEliminate()
        {
            DateTime currentTime = CommonUtil.GetDateTime();
            TimeSpan curTS = new TimeSpan(currentTime.Ticks);
            TimeSpan afterTS = new TimeSpan(colAfterTime.Ticks);
            TimeSpan difference = afterTS.Subtract(curTS).Duration();

            if (difference.TotalSeconds > 0.3)
            {
                mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(vertically_eliminate.name);
                mAudiosource.PlayOneShot(vertically_eliminate);
                colAfterTime = currentTime;
            }
        }

        /// <summary>
        /// A coroutine: it does nothing unless started with StartCoroutine on an active
        /// MonoBehaviour, and it plays no sound by itself. After the wait it calls action, which
        /// must not be null. WaitForSeconds counts scaled time, so with Time.timeScale at 0 the
        /// action never runs.
        /// </summary>
        public IEnumerator PlayDelay(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        public void PlayDuckling()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(duckling.name);
            mAudiosource.PlayOneShot(duckling);
        }

        public void PlayJuicyParty()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(juicy_party.name);
            mAudiosource.PlayOneShot(juicy_party);
        }

        public void PlayLevelCompelete()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(level_compelete.name);
            mAudiosource.PlayOneShot(level_compelete);
        }

        public void PlayNice()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(nice.name);
            mAudiosource.PlayOneShot(nice);
        }

        public void PlayLovely()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(lovely.name);
            mAudiosource.PlayOneShot(lovely);
        }

        public void PlayAmazing()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(amazing.name);
            mAudiosource.PlayOneShot(amazing);
        }

        public void PlayMultiStarChose()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(multistar_chose.name);
            mAudiosource.PlayOneShot(multistar_chose);
        }

        public void PlayMoveNextLevel()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(move_next_level.name);
            mAudiosource.PlayOneShot(move_next_level);
        }

        /// <summary>
        /// Uses mAudiosource2, unlike most effects.
        /// </summary>
        public void PlayIcebreak()
        {
            mAudiosource2.volume = MusicControl.Instance.GetVolumeFromSoundName(icebreak.name);
            mAudiosource2.PlayOneShot(icebreak);
        }

        /// <summary>
        /// Maps level 1 to 10 onto the matching layer clip. Only level 1 passes through a time
        /// check.
        /// </summary>
        public void PlayNormalElimSound(int level)
        {
            switch (level)
            {
                // Example: level 3 calls PlayThirdLayer, while level 0, a negative level or level
                // 15 reaches the default and calls PlayTenthLayer.
                case 1:
                    {
                        PlayFirstLayer();
                        break;
                    }
                case 2:
                    {
                        PlaySecondLayer();
                        break;
                    }
                case 3:
                    {
                        PlayThirdLayer();
                        break;
                    }
                case 4:
                    {
                        PlayFourthLayer();
                        break;
                    }
                case 5:
                    {
                        PlayFifthLayer();
                        break;
                    }
                case 6:
                    {
                        PlaySixthLayer();
                        break;
                    }
                case 7:
                    {
                        PlaySeventhLayer();
                        break;
                    }
                case 8:
                    {
                        PlayEighthLayer();
                        break;
                    }
                case 9:
                    {
                        PlayNinthLayer();
                        break;
                    }
                case 10:
                    {
                        PlayTenthLayer();
                        break;
                    }
                default:
                    {
                        PlayTenthLayer();
                        break;
                    }
            }
        }

        /// <summary>
        /// Unthrottled, so rapid calls stack overlapping one-shots on mAudiosource.
        /// </summary>
        public void PlayGetCoins()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(get_coins.name);
            mAudiosource.PlayOneShot(get_coins);
        }

        public void PlayMuffin()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(muffin.name);
            mAudiosource.PlayOneShot(muffin);
        }

        public void PlayRemainMoves()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(remain_moves.name);
            mAudiosource.PlayOneShot(remain_moves);
        }

        public void PlayGingerbreadAppear()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(gingerbread_appear.name);
            mAudiosource.PlayOneShot(gingerbread_appear);
        }

        public void PlayGingerbreadMove()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(gingerbread_move.name);
            mAudiosource.PlayOneShot(gingerbread_move);
        }

        public void PlayGingerbreadDisappear()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(gingerbread_disappear.name);
            mAudiosource.PlayOneShot(gingerbread_disappear);
        }

        /// <summary>
        /// Uses mAudiosource2, while the other gingerbread sounds above use mAudiosource.
        /// </summary>
        public void PlayGingerbreadElim()
        {
            mAudiosource2.volume = MusicControl.Instance.GetVolumeFromSoundName(gingerbread_elim.name);
            mAudiosource2.PlayOneShot(gingerbread_elim);
        }

        /// <summary>
        /// Uses mAudiosource3, which only this method and PlayMonsterSplit play through.
        /// </summary>
        public void PlayHitBoss()
        {
            mAudiosource3.volume = MusicControl.Instance.GetVolumeFromSoundName(hit_boss.name);
            mAudiosource3.PlayOneShot(hit_boss);
        }

        public void PlayBeatBoss()
        {
            mAudiosource2.volume = MusicControl.Instance.GetVolumeFromSoundName(beat_boss.name);
            mAudiosource2.PlayOneShot(beat_boss);
        }

        public void PlayTransparentPaper()
        {
            mAudiosource2.volume = MusicControl.Instance.GetVolumeFromSoundName(transparent_paper.name);
            mAudiosource2.PlayOneShot(transparent_paper);
        }

        public void PlayGiveUp()
        {
            mAudiosource2.volume = MusicControl.Instance.GetVolumeFromSoundName(give_up.name);
            mAudiosource2.PlayOneShot(give_up);
        }

        public void PlayOutOfMoves()
        {
            mAudiosource2.volume = MusicControl.Instance.GetVolumeFromSoundName(outofmoves.name);
            mAudiosource2.PlayOneShot(outofmoves);
        }

        /// <summary>
        /// Last accepted PlayTimerExplosive time. It starts at zero ticks, so the first call always
        /// plays.
        /// </summary>
        private DateTime timerExplosiveAfterTime;
        public void PlayTimerExplosive()
        {
            DateTime currentTime = CommonUtil.GetDateTime();
            TimeSpan curTS = new TimeSpan(currentTime.Ticks);
            TimeSpan afterTS = new TimeSpan(timerExplosiveAfterTime.Ticks);
            TimeSpan difference = afterTS.Subtract(curTS).Duration();

            if (difference.TotalSeconds > 0.3)
            {
                // Unlike the other throttled methods, the timestamp is stored before the volume
                // lookup and the play. The 0.3 second window therefore starts even if those steps
                // throw.
                timerExplosiveAfterTime = currentTime;

                mAudiosource2.volume = MusicControl.Instance.GetVolumeFromSoundName(timer_explosive.name);
                mAudiosource2.PlayOneShot(timer_explosive);
            }
        }

        /// <summary>
        /// No time check, unlike PlayTimerExplosive.
        /// </summary>
        public void PlayTimerElim()
        {
            mAudiosource2.volume = MusicControl.Instance.GetVolumeFromSoundName(timer_elim.name);
            mAudiosource2.PlayOneShot(timer_elim);
        }

        public void PlayHammer()
        {
            mAudiosource2.volume = MusicControl.Instance.GetVolumeFromSoundName(hammer.name);
            mAudiosource2.PlayOneShot(hammer);
        }

        public void PlayDaliySpinnerRotate()
        {
            mAudiosource2.volume = MusicControl.Instance.GetVolumeFromSoundName(daliySpinner_rotate.name);
            mAudiosource2.PlayOneShot(daliySpinner_rotate);
        }

        public void PlayFireFlyCollection()
        {
            mAudiosource2.volume = MusicControl.Instance.GetVolumeFromSoundName(fireFlyCollection.name);
            mAudiosource2.PlayOneShot(fireFlyCollection);
        }

        /// <summary>
        /// Plays on mAudiosource, while the sibling PlayMonsterJump and PlayMonsterSplit use
        /// mAudiosource2 and mAudiosource3.
        /// </summary>
        public void PlayMonsterElim()
        {
            mAudiosource.volume = MusicControl.Instance.GetVolumeFromSoundName(monsterElim.name);
            mAudiosource.PlayOneShot(monsterElim);
        }

        public void PlayMonsterJump()
        {
            mAudiosource2.volume = MusicControl.Instance.GetVolumeFromSoundName(monsterJump.name);
            mAudiosource2.PlayOneShot(monsterJump);
        }

        public void PlayMonsterSplit()
        {
            // Shares mAudiosource3 with PlayHitBoss, so this volume setting also applies to any
            // boss hit still playing there.
            mAudiosource3.volume = MusicControl.Instance.GetVolumeFromSoundName(monsterSplit.name);
            mAudiosource3.PlayOneShot(monsterSplit);
        }
    }
}
