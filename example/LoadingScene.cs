// Scene "Loading", the first of the build: the loading screen and the managers that live on.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZalvoRo;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildLoading()
        {
            Root<Camera>("Main Camera").tag = "MainCamera";
            Root<EventSystem>("EventSystem");
            Root<DialogUIManager>("DialogUIManager");
            Root<NetRequestManager>("NetRequestManager");

            LoadingConfig loading = Root<LoadingConfig>("LoadingConfig");
            loading.gameObject.AddComponent<Animation>();
            loading.loadingBg_short = Child<Image>(loading, "LoadingBg").gameObject;
            loading.playButton = Child<Button>(loading, "PlayButton");
            loading.playButton.gameObject.AddComponent<ButtonEffect>();
            FBLogin login = Child<FBLogin>(loading, "FbLogin");
            Wire(login);
            login.LoginButton.gameObject.AddComponent<ButtonEffect>();
            loading.mFbLogin = login.gameObject;
            Wire(loading);
        }
    }
}
