/*
 * Tracks the win-streak activity. It keeps two kinds of state: the player's streak record, stored
 * as JSON in a local ES2 file, and the server's activity timing, stored through WSDateUtils in two
 * slots. Ws_first holds the timing in use and Ws_second holds newer timing that is waiting its
 * turn. Server data arrives through RequestNewWsAct, then OnRequestSuccess, ParseWinSkInfo and
 * UpdateServerDate, which decides which slot the data goes to. Both slots are read lazily:
 * mServerWinSkInfo caches Ws_first and mWSLevelItem caches the record, and every write or delete
 * clears the matching cache so the next read reloads. After each level, UpdataActProgress either
 * raises the win count or deletes the record, and GetCurrentLevelPropsList turns that count into
 * reward props.
 */
using System;
using System.Collections.Generic;
using ZalvoRo;
using LitJson;
using UnityEngine;

/**
 * 连胜冲刺，封装集合类，主要是提供其他模块使用的统一接口
 */
public class WinStreakLevelActivities : QSingleton<WinStreakLevelActivities>, ILevelActivities<WinStreakLevelItem>, IBaseRequestListener
{
    /// <summary>
    /// ES2 key for the JSON streak record; Exists, Load, Save and Delete all use this name.
    /// </summary>
    private const string WSDataLocalFileName = "ws_data";
    /// <summary>
    /// Cached streak record; null means not read yet or invalidated, and LevelActData then reloads
    /// it from the file.
    /// </summary>
    private WinStreakLevelItem mWSLevelItem;
    /// <summary>
    /// Two-entry pool (column and row clear) built on first use by GetRandomLine.
    /// </summary>
    private List<PropsInfo> mLineList;
    /// <summary>
    /// Cached Ws_first timing; UpdateServerDate resets it to null at its end so later reads see the
    /// files it changed.
    /// </summary>
    private WinSkInfo mServerWinSkInfo;
    /// <summary>
    /// Record as it was just before a failed level, for other code to read through
    /// GetFailedOldItem; it is cleared whenever the streak advances.
    /// </summary>
    private WinStreakLevelItem mFailedCacheWSLevelItem;

    /// <summary>
    /// Registers UpdateServerDate to run when the user id changes, then syncs once at once, so the
    /// local timing files are settled before the first query.
    /// </summary>
    private WinStreakLevelActivities()
    {
        UserManager.Instance.AddUserIdReqListener(UpdateServerDate);
        Debug.Log("---WinStreakLevelActivities call cor method, update server data and write to local file");
        UpdateServerDate();
    }
    
    public override void OnSingletonInit()
    {
        Debug.Log("---WinStreakLevelActivities on OnSingletonInit");
    }

    /// <summary>
    /// True only when Ws_first timing exists, the player has passed the level just before the start
    /// level, and either the server window or the rejoin window holds. Example: start level 30
    /// needs highestPassedLevel of at least 29.
    /// </summary>
    public virtual bool IsInAct()
    {
        WinSkInfo info = GetServerDate();
        if (info != null)
        {
            if(GameInfoManager.CreateInstance().highestPassedLevel < GetWSStartLevel()-1) return false;
            
            if (GetIsWSInPeriod())
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// When no file exists this returns null, and because null is not cached the file check runs
    /// again on every call.
    /// </summary>
    public virtual WinStreakLevelItem LevelActData()
    {
        if (mWSLevelItem == null)
        {
            mWSLevelItem = ReadLocalWSData();
        }
        return mWSLevelItem;
    }

    /// <summary>
    /// Returns null, not an empty list, for a win count of 0, and an empty list when there is no
    /// record. Count 3 gives ElimAnyColor, TNT and one random line prop. Line props are drawn on
    /// each call, so two calls can return different lists.
    /// </summary>
    public List<PropsInfo> GetCurrentLevelPropsList()
    {
        WinStreakLevelItem item = LevelActData();
        List<PropsInfo> result = new List<PropsInfo>();
        if (item != null)
        {
            switch (item.GetWinedCount())
            {
                case (int) WinStreakLevelItem.WinLevel.WinLevel0:
                    return null;
                case (int) WinStreakLevelItem.WinLevel.WinLevel1: //扫把
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor));
                    break;
                case (int) WinStreakLevelItem.WinLevel.WinLevel2: // 扫把 ， TNT
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor));
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT));
                    break;
                case (int) WinStreakLevelItem.WinLevel.WinLevel3: // 扫把， TNT， 横行/竖行 (横行或竖行，随机获得)
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor));
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT));
                    result.Add(GetRandomLine());
                    break;
                // Level 4 is level 3's set plus Add3Moves.
                case (int) WinStreakLevelItem.WinLevel.WinLevel4:
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor));
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT));
                    result.Add(GetRandomLine());
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.Add3Moves));
                    break;
                // Level 5 adds a second TNT to level 4's set.
                case (int) WinStreakLevelItem.WinLevel.WinLevel5:
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor));
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT));
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT));
                    result.Add(GetRandomLine());
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.Add3Moves));
                    break;
                // Level 6 adds a second random line prop to level 5's set.
                case (int) WinStreakLevelItem.WinLevel.WinLevel6:
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor));
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT));
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT));
                    result.Add(GetRandomLine());
                    result.Add(GetRandomLine());
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.Add3Moves));
                    break;
                // Count 7, WinLevelNone (8), any higher count and any negative count all land
                // here. They get level 6's set with AddMoves in place of Add3Moves.
                case (int) WinStreakLevelItem.WinLevel.WinLevel7:
                default:
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimAnyColor));
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT));
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT));
                    result.Add(GetRandomLine());
                    result.Add(GetRandomLine());
                    result.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.AddMoves));
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// The int overload of Random.Range excludes its maximum, so the index is 0 or 1 with equal
    /// odds.
    /// </summary>
    private PropsInfo GetRandomLine()
    {
        if (mLineList == null)
        {
            mLineList = new List<PropsInfo>();
            mLineList.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimColumn));
            mLineList.Add(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimRow));
        }
        return mLineList[UnityEngine.Random.Range(0, mLineList.Count)];
    }

    /// <summary>
    /// Runs after a level ends. If the current level is still highestPassedLevel+1, the streak is
    /// treated as broken. Otherwise the record is rebuilt with its count raised by one. Example:
    /// highestPassedLevel 41 and current level 41 gives a new record for level 41; current level 42
    /// deletes the record.
    /// </summary>
    public virtual void UpdataActProgress()
    {
        if (GameController.Instance != null)
        {
            int currentLevelId = GameController.Instance.levelInfo.levelId;
            if(GameInfoManager.CreateInstance().highestPassedLevel+1 == currentLevelId)
            {
                // The old record must be cached before the delete, because the delete removes the
                // file and clears mWSLevelItem.
                SetFailedOldItem(LevelActData());
                DeleteWSLevelData();
                Debug.LogWarning("UpdataActProgress update do Delete, and cache old local ws data, currentLevelId=" + currentLevelId);
            }
            else{
                WinStreakLevelItem old = LevelActData();
                WinSkInfo info = GetServerDate();
                string opid = info == null ? "0": info.optiId;
                // A first record takes the optiId from Ws_first, or "0" when there is none; later
                // records keep the optiId of the record they replace.
                WinStreakLevelItem item = new WinStreakLevelItem(currentLevelId, (old == null ? 1 : old.GetWinedCount() + 1), old == null ? opid : old.mCurrentOptiId);
                // The rejoin time and the dialog flag are carried forward so an open rejoin window
                // survives the rewrite.
                item.mIsRejoinedTime = old == null ? string.Empty : old.mIsRejoinedTime;
                item.mIsShowRejoinDialog = old == null ? false : old.mIsShowRejoinDialog;
                Debug.LogWarning("UpdataActProgress update new item, and write do local date file currentLevelId=" + currentLevelId +"  count="+( old == null ? 1 : old.GetWinedCount() + 1));
                UpdateLocalDate(item);
                SetFailedOldItem(null);
            }
        }
    }

    public void ResetWSLevelDate()
    {
        DeleteWSLevelData();
    }

    public void ShowActMainEntranceUI()
    {
        ShowMainUI(-2);
    }

    /// <summary>
    /// Returns false only when a valid optiId (not -1) equals the archived value; the archive
    /// default of -10 never matches.
    /// </summary>
    public bool IsCurrentWSCanShowUI()
    {
        int HaveShowCurrentWSOptiId = ArchiveManager.GetInt("Key_WS_ShowMainUIOnce",-10);
        int currentWSOptiId = GetWSOptiId();

        if (currentWSOptiId != -1 && HaveShowCurrentWSOptiId == currentWSOptiId)
        {
            return false;
        }
        return true;
    }

    public void ShowMainUI(int parentId = -2)
    {
        CommonTipUI.Instance.ShowWinStreakMainUI(parentId);
    }

    /// <summary>
    /// Opens the main UI only while IsInAct holds; otherwise it only logs.
    /// </summary>
    public void ShowActMainWhenQuitOrStop(int parentId = -2)
    {
        if(IsInAct())
            ShowMainUI(parentId);
        else{
            Debug.Log("停⽌继续玩游戏时，弹出Win Streak主界⾯, 不能弹，因为当前时间不在Winstreak活动期间");
        }
    }

    /// <summary>
    /// The callback gets the player's choice either way. On rejoin, a missing record is created at
    /// count 0 for the next level with the Ws_first optiId, then stamped with the rejoin time,
    /// saved, and the entrance icon refreshed.
    /// </summary>
    public void ShowActRejoinUI(BoolDelegate colseDelegate)
    {
        CommonTipUI.Instance.ShowWinStreakRejoinUI(delegate(bool rejoined)
        {
            if (rejoined)
            {
                WinStreakLevelItem item = LevelActData();
                if (item == null)
                {
                    WinSkInfo info = WSDateUtils.GetServerDate(WSDateUtils.WSServerFileType.Ws_first);
                    item = new WinStreakLevelItem(GameInfoManager.CreateInstance().highestPassedLevel + 1, (int) WinStreakLevelItem.WinLevel.WinLevel0, info.optiId);
                }
                // The stamped time starts the rejoin window used by GetIsWSInPeriod and
                // GetStartEndTime.
                item.SetRejoinedTime();
                UpdateLocalDate(item);
                TryLevelMapEntranceShow();
            }
            if (colseDelegate!=null)
            {
                colseDelegate(rejoined);
            }
        });
    }

    /// <summary>
    /// The cache is cleared even when no file exists.
    /// </summary>
    void DeleteWSLevelData()
    {
        if (ES2.Exists(WSDataLocalFileName))
        {
            Debug.Log("-------DeleteWSLevelData --DeleteFromLocal ----------------");
            ES2.Delete(WSDataLocalFileName);
        }
        mWSLevelItem = null;
    }

    /// <summary>
    /// LitJson fills the public fields of the item, using its parameterless constructor.
    /// </summary>
    WinStreakLevelItem ReadLocalWSData()
    {
        WinStreakLevelItem item = null;
        if (ES2.Exists(WSDataLocalFileName))
        {
            string datas = ES2.Load<string>(WSDataLocalFileName);
            Debug.Log("datas="+datas);
            item = JsonMapper.ToObject<WinStreakLevelItem>(datas);
        }
        return item;
    }

    /// <summary>
    /// Saves only records whose level id is above 1, deleting the old file first. When the save is
    /// skipped, the old file stays. Both paths clear the cache, so the next LevelActData call reads
    /// whatever file is left.
    /// </summary>
    public void UpdateLocalDate(WinStreakLevelItem item)
    {
        Debug.Log("Write ="+JsonMapper.ToJson(item));
        if (item != null && item.GetLevelId() > 1)
        {
            DeleteWSLevelData();
            ES2.Save<string>(JsonMapper.ToJson(item), WSDataLocalFileName);
        }
        else
        {
            Debug.Log("Make sure WinStreakLevelItem not Empty!!!");
        }
        mWSLevelItem = null;
    }
    /**  <summary>
     *  获取服务器的活动的日期数据
     *  <para>
     *  获取流程：
     *  1，尝试取缓存的WinSkInfo对象，如果不为空就返回缓存对象；
     *  2，尝试取本地文件的Ws_first的WinSkInfo对象，也可能为空
     */
    private WinSkInfo GetServerDate()
    {
        // A null result is not kept, so while Ws_first is missing each call reads the file again.
        if (mServerWinSkInfo == null)
        {
            mServerWinSkInfo = WSDateUtils.GetServerDate(WSDateUtils.WSServerFileType.Ws_first);
        }
        
        return mServerWinSkInfo;
    }
    /**  <summary>
     *  更新活动的时间数据
     *  <para>
     *  服务器下发了带OptiID的数据时：
     *  1，本地没有数据或者本地的OptiID是空的，保存到Ws_first，删除Ws_second和本地的WS关卡数据；
     *  2，OptiID不相同时，如果在补签期或者活动期内，只保存到Ws_second；否则保存到Ws_first，删除Ws_second和本地的WS关卡数据；
     *  3，OptiID相同时不需要更新。
     *  服务器没有下发数据时：不在补签期或者活动期内，把Ws_second的数据更新到Ws_first，并删除Ws_second。
     */
    public void UpdateServerDate()
    {
        if (UserManager.Instance.mOperationManager.winSKInfo != null
            && !string.IsNullOrEmpty(UserManager.Instance.mOperationManager.winSKInfo.optiId))
        {
            WinSkInfo oldInfo = GetServerDate();
            if (oldInfo != null)
            {
                if (!string.IsNullOrEmpty(oldInfo.optiId))
                {
                    if (!string.IsNullOrEmpty(UserManager.Instance.mOperationManager.winSKInfo.optiId) &&
                        !oldInfo.optiId.Equals(UserManager.Instance.mOperationManager.winSKInfo.optiId))
                    {
                        // Putting the new timing in Ws_second keeps the current dates in Ws_first,
                        // so a running activity or rejoin window is not cut short. Note that
                        // IsInAct here still reads the old cached timing.
                        if (WSDateUtils.IsInCanRejoinPeriod() || IsInAct())
                        {
                            WSDateUtils.SaveServerWsDate(WSDateUtils.WSServerFileType.Ws_second,
                                UserManager.Instance.mOperationManager.winSKInfo);
                            Debug.Log("需要更新，因为 时间是在 可以进行补签操作期间 || 补签活动期间  保存信息到second optiId=" + oldInfo.optiId);
                        }
                        else
                        {
                            // Outside both windows the new timing takes over at once. The pending
                            // slot and the streak record are then dropped because they belong to
                            // the old activity.
                            WSDateUtils.SaveServerWsDate(WSDateUtils.WSServerFileType.Ws_first,
                                UserManager.Instance.mOperationManager.winSKInfo);
                            WSDateUtils.DeleteWSServerLocalFile(WSDateUtils.WSServerFileType.Ws_second);
                            DeleteWSLevelData();
                            Debug.Log("需要更新，因为 时间 不 是在 可以进行补签操作期间 || 补签活动期间  保存更新信息到first，删除Ws_second  optiId=" + oldInfo.optiId);
                        }
                    }
                    else
                    {
                        Debug.Log("不需要更新，因为服务器本次和本地记录的是一样的，不需要更新 optiId=" + oldInfo.optiId);
                    }
                }
                else
                {
                    WSDateUtils.SaveServerWsDate(WSDateUtils.WSServerFileType.Ws_first,
                        UserManager.Instance.mOperationManager.winSKInfo);
                    WSDateUtils.DeleteWSServerLocalFile(WSDateUtils.WSServerFileType.Ws_second);
                    DeleteWSLevelData();
                    Debug.Log("需要更新，因为本地记录的OptiId是空的，需要更新 optiId=" + oldInfo.optiId);
                }
            }
            else
            {
                WSDateUtils.SaveServerWsDate(WSDateUtils.WSServerFileType.Ws_first,
                    UserManager.Instance.mOperationManager.winSKInfo);
                WSDateUtils.DeleteWSServerLocalFile(WSDateUtils.WSServerFileType.Ws_second);
                DeleteWSLevelData();
                Debug.Log("需要更新，因为本地记录的oldInfo是空的，需要更新 oldInfo");
            }
        }
        else
        {
            // Ws_second is promoted only in this branch, on a call that brings no usable server
            // data while neither window holds.
            if(WSDateUtils.IsInCanRejoinPeriod() || IsInAct())
            {
                Debug.Log("不需要更新，因为服务器本次没下发winskinfo对象,或者OptiID是空的！而且正在补签期或者活动运行期，不能更新");
            }else{
                WinSkInfo sWSInfo = WSDateUtils.GetServerDate(WSDateUtils.WSServerFileType.Ws_second);
                Debug.Log("不需要更新，因为服务器本次没下发winskinfo对象,或者OptiID是空的！但是 可以取得之前的second的数据，如果second不为空，可以进行替换操作，主要是协议4失败的情况下" + (sWSInfo!=null? "，已经把second更新到first" : "，second是空的，不更新到first"));
                if (sWSInfo != null)
                {
                    WSDateUtils.SaveServerWsDate(WSDateUtils.WSServerFileType.Ws_first, sWSInfo);
                    WSDateUtils.DeleteWSServerLocalFile(WSDateUtils.WSServerFileType.Ws_second);
                }
            }
        }

        // Forces the next GetServerDate to reload Ws_first after any of the writes above.
        mServerWinSkInfo = null;
    }
    
    /// <summary>
    /// Falls back to 30 when there is no timing or openLevel is empty; int.Parse throws on text
    /// that is not a number.
    /// </summary>
    public int GetWSStartLevel()
    {
        WinSkInfo info = GetServerDate();
        int level = 30;
        if(info!=null && !string.IsNullOrEmpty(info.openLevel))
            level = int.Parse(info.openLevel);
        return level;
    }
    /// <summary>
    /// Returns -1 when no optiId is known; IsCurrentWSCanShowUI and CanRejoinWSAct treat -1 as "no
    /// activity".
    /// </summary>
    public int GetWSOptiId()
    {
        WinSkInfo info = GetServerDate();
        int optiId = -1;
        if(info!=null && !string.IsNullOrEmpty(info.optiId))
            optiId = int.Parse(info.optiId);
        return optiId;
    }

    public string GetWsOpacId()
    {
        return "1";
    }

    /// <summary>
    /// Returns the server window when it is current and both ends parse. Otherwise it tries the
    /// rejoin window, which starts at the recorded rejoin time and lasts as many whole days as the
    /// server window.
    /// </summary>
    public long[] GetStartEndTime()
    {
        long[] time = new long[2];

        WinSkInfo info = GetServerDate();
        if (WSDateUtils.IsInPeriod(info) && long.TryParse(info.startTime,out time[0]) && long.TryParse(info.endTime, out time[1]))
        {
            return time;
        }
        WinSkInfo rejoinInfo = new WinSkInfo();
        WinStreakLevelItem item = LevelActData();
        if (info !=null && item != null && !string.IsNullOrEmpty(item.mIsRejoinedTime))
        {
            rejoinInfo.startTime = item.mIsRejoinedTime;
            rejoinInfo.endTime = GetEndRejoinTime(item.mIsRejoinedTime, GetServerWSDays(info));
            if(WSDateUtils.IsInPeriod(rejoinInfo) && long.TryParse(rejoinInfo.startTime,out time[0]) && long.TryParse(rejoinInfo.endTime, out time[1]))
            {
                return time;
            }
        }
        
        return time;
    }
    
    /// <summary>
    /// Same window choice as GetStartEndTime, returning only whether either window holds now.
    /// </summary>
    public bool GetIsWSInPeriod()
    {
        WinSkInfo info = GetServerDate();
        if (WSDateUtils.IsInPeriod(info))
        {
            return true;
        }
        else
        {
            WinSkInfo rejoinInfo = new WinSkInfo();
            WinStreakLevelItem item = LevelActData();
            if (info !=null && item != null && !string.IsNullOrEmpty(item.mIsRejoinedTime))
            {
                rejoinInfo.startTime = item.mIsRejoinedTime;
                rejoinInfo.endTime = GetEndRejoinTime(item.mIsRejoinedTime, GetServerWSDays(info));
                return WSDateUtils.IsInPeriod(rejoinInfo);
            }
        }
        return false;
    }

    /// <summary>
    /// The stamps are milliseconds, so the span is divided down to whole days and rounded down.
    /// Example: 259,200,000 ms gives 3. Missing timing or text that will not parse gives 3.
    /// </summary>
    private int GetServerWSDays(WinSkInfo info)
    {
        if (info == null)
        {
            return 3;
        }
        long startTime = 0;
        long endTime = 0;
        if(!long.TryParse(info.startTime, out startTime) || !long.TryParse(info.endTime, out endTime))
            return 3;
        int days = Convert.ToInt32((endTime - startTime) / 1000 / 3600 / 24);
        return days;
    }
    
    /// <summary>
    /// Adds whole days in milliseconds. Example: start 1000 with period 3 gives 259,201,000. A
    /// start that will not parse yields "0".
    /// </summary>
    private string GetEndRejoinTime(string startTime, int period)
    {
        long start = 0;
        long end = 0;
        if(long.TryParse(startTime, out start))
        {
            end = start + (period) * 24L * 3600 * 1000;
        }
        return end.ToString();
    }
    
    /// <summary>
    /// Offers rejoin only after the server window has ended. The player must also have reached the
    /// start level, and the rejoin dialog must not have been used.
    /// </summary>
    public bool CanRejoinWSAct()
    {
        if(GameInfoManager.CreateInstance().highestPassedLevel < GetWSStartLevel()-1) return false;
        
        WinSkInfo info = GetServerDate();
        WinStreakLevelItem item = LevelActData();
        if (info == null)
            return false;
        if (WSDateUtils.IsInPeriod(info))
        {
            return false;
        }
        if (item != null && item.mIsShowRejoinDialog)//用过一次就不能在弹了
        {
            return false;
        }
        WinSkInfo rejoinInfo = new WinSkInfo();
        int HaveShowCurrentWSOptiId = ArchiveManager.GetInt("Key_WS_ShowMainUIOnce", -10);
        int currentWSOptiId = GetWSOptiId();
        // There are two qualifying cases. Either there is no record and the main UI was already
        // shown for this optiId, or a record exists with no rejoin time.
        if ((info != null && item == null && currentWSOptiId != -1 && HaveShowCurrentWSOptiId == currentWSOptiId) //btn->main ,main->关闭
            || (info !=null && item != null && string.IsNullOrEmpty(item.mIsRejoinedTime)))//btn->没挖完，layout结束会从挖地图界面->main ，main->商店不继续
        {
            // The rejoin offer lasts 2 days from the server end time. Example: end E gives the
            // window E to E+172,800,000.
            rejoinInfo.startTime = info.endTime;
            rejoinInfo.endTime = GetEndRejoinTime(info.endTime, 2);
            return WSDateUtils.IsInPeriod(rejoinInfo);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Passes this object as the listener, so the reply arrives at OnRequestSuccess or
    /// OnRequestError.
    /// </summary>
    public void RequestNewWsAct()
    {
        UserManager.Instance.mOperationManager.GetOperationInfo(this);
    }

    public void OnRequestSuccess(object obj)
    {
        ParseWinSkInfo(obj as OperationInfoResp);
        TryLevelMapEntranceShow();
    }

    /// <summary>
    /// Even on failure this re-runs UpdateServerDate with the info already held, so the branch that
    /// promotes Ws_second still gets its chance.
    /// </summary>
    public void OnRequestError(object obj,string errorCode, string msg)
    {
        Debug.LogWarning("RequestNewWsAct OnRequestError ---errorCode=" + errorCode + " ---msg=" + msg);
        UpdateServerDate();
        TryLevelMapEntranceShow();
    }
    /// <summary>
    /// Only operType 3 is accepted as win-streak info; Int32.Parse throws on text that is not a
    /// number. The fields are copied into a new WinSkInfo and stored on the operation manager
    /// before the sync.
    /// </summary>
    private void ParseWinSkInfo(OperationInfoResp resp)
    {
        if(resp.operActiList!=null)
        {
            if (Int32.Parse(resp.operActiList.operType) == 3)
            {
                WinSkInfo info = new WinSkInfo();
                info.operType = resp.operActiList.operType;
                info.opacId = resp.operActiList.opacId;
                info.openLevel = resp.operActiList.openLevel;
                info.startTime = resp.operActiList.startTime;
                info.endTime = resp.operActiList.endTime;
                info.optiId = resp.operActiList.optiId;
                UserManager.Instance.mOperationManager.winSKInfo = info;

                UpdateServerDate();
            }
            else
            {
                Debug.LogWarning("RequestNewWsAct DoRespParser resp winSkInfo type is"+resp.operActiList.operType);
            }
        }
    }
    /// <summary>
    /// Logs the held timing fields and the current time in several formats; it reads winSKInfo
    /// without a null check.
    /// </summary>
    void LogForTime()
    {
        String startTime = UserManager.Instance.mOperationManager.winSKInfo.startTime;
        String endTime = UserManager.Instance.mOperationManager.winSKInfo.endTime;
        Debug.Log("LogForTime  startTime="+startTime+"    --- endTime=" + endTime + " --- currentTime="+CommonUtil.GetDateTime().ToString() +" --cur="+CommonUtil.GetDateTime().Ticks);
        DateTime startDT = WSDateUtils.ConvertStringToDateTime(startTime);
        DateTime endDT = WSDateUtils.ConvertStringToDateTime(endTime);
        Debug.Log("LogForTime  startDT="+startDT.ToString()+"    --- "+startDT.ToLongDateString());
        Debug.Log("LogForTime  endDT="+endDT.ToString()+"    --- "+endDT.ToLongDateString());
        Debug.Log("LogForTime current to Long1="+WSDateUtils.ConvertDateTimeToMillseconds(CommonUtil.GetDateTime()));
        Debug.Log("LogForTime current to Long2="+endTime);
        Debug.Log("LogForTime optiId="+UserManager.Instance.mOperationManager.winSKInfo.optiId);
        Debug.Log("LogForTime operType ="+UserManager.Instance.mOperationManager.winSKInfo.operType+"  opacId="+UserManager.Instance.mOperationManager.winSKInfo.opacId+"  levelId="+UserManager.Instance.mOperationManager.winSKInfo.openLevel);
    }

    public WinStreakLevelItem GetFailedOldItem()
    {
        return mFailedCacheWSLevelItem;
    }
    public void SetFailedOldItem(WinStreakLevelItem cache)
    {
        mFailedCacheWSLevelItem = cache;
    }

    /// <summary>
    /// Shows and refreshes the first entrance whose category key matches WinStreakEntrance.KEY,
    /// then stops searching.
    /// </summary>
    void TryLevelMapEntranceShow()
    {
        if (EntranceIconControl._instance != null)
        {
            List<Entrance> entranceList = EntranceIconControl._instance.GetEntranceList();
            if (entranceList != null)
            {
                foreach (Entrance entrance in entranceList)
                {
                    string key = entrance.GetCategory_Key();
                    if (!string.IsNullOrEmpty(key) && key.Equals(WinStreakEntrance.KEY))
                    {
                        CommonUtil.SetActiveSafe(entrance.gameObject,true);
                        WinStreakEntrance wsEntrance = entrance as WinStreakEntrance;
                        wsEntrance.TryShow();
                        break;
                    }
                }
            }
        }
    }
}

/// <summary>
/// Persisted streak record; its fields are public so LitJson can write and read them.
/// </summary>
public class WinStreakLevelItem
{
    /**
     * 连续胜利到提示玩家的关卡（已经完成过的关卡）
     * 大部分删除的判断是通过关卡的推进来决定的
     */
    public int mWinStreakShowLevelId;
    /**
	 * 连续胜利过的局数
	 */
    public int mWindCount;

    /// <summary>
    /// Rejoin time as a millisecond string; null or empty means the player has not rejoined.
    /// </summary>
    public string mIsRejoinedTime;
    /// <summary>
    /// optiId of the activity in force when the record was first created.
    /// </summary>
    public string mCurrentOptiId;

    /// <summary>
    /// When true, CanRejoinWSAct refuses any further rejoin offer.
    /// </summary>
    public bool mIsShowRejoinDialog;
    /// <summary>
    /// Values 0 to 7 match the win counts that GetCurrentLevelPropsList switches on; WinLevelNone
    /// (8) falls to its default branch.
    /// </summary>
    public enum WinLevel
    {
        WinLevel0,
        WinLevel1,
        WinLevel2,
        WinLevel3,
        WinLevel4,
        WinLevel5,
        WinLevel6,
        WinLevel7,
        WinLevelNone
    }

    /// <summary>
    /// Required by JsonMapper.ToObject when it reads the record.
    /// </summary>
    public WinStreakLevelItem()
    {
    }

    public WinStreakLevelItem(int LevelId, int count , string OptiId)
    {
        mWinStreakShowLevelId = LevelId;
        mWindCount = count;
        mCurrentOptiId = OptiId;
    }

    public int GetLevelId()
    {
        return mWinStreakShowLevelId;
    }
    
    public void SetLevelId(int levelId)
    {
        mWinStreakShowLevelId = levelId;
    }

    

    public void SetWinedCount(int count)
    {
        mWindCount = count;
    }

    public int GetWinedCount()
    {
        return mWindCount;
    }

    /// <summary>
    /// Stores the current time in milliseconds as decimal text.
    /// </summary>
    public void SetRejoinedTime()
    {
        mIsRejoinedTime = WSDateUtils.ConvertDateTimeToMillseconds(CommonUtil.GetDateTime()).ToString();
    }

    public string GetRejoinedTime()
    {
        return mIsRejoinedTime;
    }
}
