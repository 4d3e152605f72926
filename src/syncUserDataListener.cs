/*
 * Finishes the user id request: it applies the server's id, shop and promotion data and game
 * progress, releases UserManager's requesting flag, and then replays every request that queued
 * while no id existed. On failure, each queued request's own listener gets a -1 error and the
 * queue is emptied. After loading progress it refreshes whichever scene is open, either the game
 * props panel or the level map.
 */
using UnityEngine;

using ZalvoRo;




public class syncUserDataListener : IBaseRequestListener {

	
	public void OnRequestSuccess (object obj)
	{
        DoRespParser(obj as UserIdAndDataResp);
        UserManager.Instance.isUserIdRequesting = false;
        //通知等待Request刷新userId
        if(UserManager.Instance.OnUserIdCompleted != null)
        {
            UserManager.Instance.OnUserIdCompleted();
        }
        //继续处理未完成的Request 任务
        UserManager.WaitRequestItem waitItem;
        // Each queued request was built before the id existed, so its userId is overwritten;
        // RequestNetData sends it directly unless the id is still empty, in which case it goes
        // back to UserManager.
        while ((waitItem = UserManager.Instance.GetNextWaitItem()) != null)
        {
            waitItem.req.userId = UserManager.Instance.UserId;

            // User-info and upload requests also get their gameInfo replaced with the current
            // pending level, prop and coin changes.
            if (waitItem.req.getAction().Equals("getUserInfo.do"))
            {
                SyncUserInfoReq req = waitItem.req as SyncUserInfoReq;
                req.gameInfo.leveInfo = UserManager.Instance.GetLevelInfoChangeData();
                req.gameInfo.propInfo = UserManager.Instance.GetPropInfoChangeData();
                req.gameInfo.goldInfo = UserManager.Instance.ChangedCoins;
            }

            if (waitItem.req.getAction().Equals("updateGameInfo.do"))
            {
                UpLoadUserInfoReq req = waitItem.req as UpLoadUserInfoReq;
                req.gameInfo.leveInfo = UserManager.Instance.GetLevelInfoChangeData();
                req.gameInfo.propInfo = UserManager.Instance.GetPropInfoChangeData();
                req.gameInfo.goldInfo = UserManager.Instance.ChangedCoins;
            }

            NetRequestManager.GetInstance().RequestNetData(waitItem.req, waitItem.type, waitItem.listener);
        }
	}

	public void OnRequestError (object obj, string errorCode, string msg)
	{
        UserManager.Instance.isUserIdRequesting = false;
        //继续处理未完成的Request 任务
        UserManager.WaitRequestItem waitItem;
        while ((waitItem = UserManager.Instance.GetNextWaitItem()) != null)
        {
            waitItem.listener.OnRequestError(waitItem.req, "-1", "UserId获取失败！！");
        }
        // Runs after the loop has drained the queue and clears anything GetNextWaitItem did not
        // return.
        UserManager.Instance.RemoveAllWaitItems();

        Debug.LogWarning("syncUserDataListener OnRequestError errorCode = " + errorCode + " msg = " + msg);
	}

    private void DoRespParser(UserIdAndDataResp resp)
    {
        if (resp != null)
        {
            // An existing local id is kept, and the server's id is used only when none is set.
            if (string.IsNullOrEmpty(UserManager.Instance.UserId))
            {
                UserManager.Instance.UserId = resp.userId;
            }
            UserManager.Instance.UserType = resp.userType;
            // buySign is replaced only by a non-empty value, while the product, promotion and
            // add-5 data are overwritten even with null.
            if (!string.IsNullOrEmpty(resp.buySign))
            {
                UserManager.Instance.BuySign = resp.buySign;
            }
            UserManager.Instance.ProdtctVersion = resp.serverShopVers;
            UserManager.Instance.mOperationManager.ProductList = resp.prodList;
            UserManager.Instance.mOperationManager.promInfo = resp.promInfo;
            if (resp.winSkInfo != null)
            {
                // Win-streak info is stored only when operType parses to 3; other types are logged
                // and dropped.
                if (int.Parse(resp.winSkInfo.operType) == 3)
                {
                    UserManager.Instance.mOperationManager.winSKInfo = resp.winSkInfo;
                }
                else
                {
                    Debug.LogWarning("DoRespParser resp winSkInfo type is" + resp.winSkInfo.operType);
                }
            }
            UserManager.Instance.mOperationManager.mAdd5PromInfo = resp.add5PromInfo;
            Net.GameInfo mGameInfo = resp.gameInfo;
            // Pending changes are discarded before server progress loads, and the sync flag is set
            // only when gameInfo is present.
            UserManager.Instance.ClearChangeData();
            if (mGameInfo != null)
            {
                //标记本地数据保存的数据需要被覆盖或者合并
                PlayerPrefs.SetInt(NetConstants.PREF_KEY_USER_SYNC_FROM_SERVER, 1);
                UserManager.Instance.LoadUserInfo(mGameInfo);
            }

            //通知游戏场景 玩家数据 已经被同步到了游戏进度信息
            if (GameController.Instance != null)
            {
                // A non-null GameController.Instance marks the game scene; the props panel is
                // found by its hierarchy path and refreshed, and only then is the merge flag set.
                GameObject obj = GameObject.Find("UICamera/GameCanvas/Props");
                if (obj != null)
                {
                    GamePropsUI propsUI = obj.GetComponent<GamePropsUI>();
                    propsUI.UpdatePropsNumber();
                    propsUI.RefreshPropStatus();

                    //游戏场景UI刷新，需要增量合并server发来的数据
                    UserManager.Instance.GameLoginNeedMergeServerData = true;
                }
            }
            // 通知关卡地图场景，进度信息已经被同步
            else
            {
                // Otherwise the map content object is looked up by path, and if it is found the
                // jewel box, map position and daily spinner are refreshed.
                GameObject obj = GameObject.Find("Canvas/ScrollView/Content");
                if (null != obj)
                {
                    MapBackgroundControl mapControl = obj.GetComponent<MapBackgroundControl>();
                    mapControl.InitJewelBox();
                    mapControl.GoToPositionOnClick(true);

                    DailySpinnerButton dailySpinner = MapTopPanelControl.Instance.GetDailySpinnerButton().GetComponent<DailySpinnerButton>();
                    dailySpinner.UpdateStatus();
                }
            }
        }
    }
}
