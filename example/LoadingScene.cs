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
            // The managers the game finds in the scene; they keep themselves alive across loads.
            Root<DialogUIManager>("DialogUIManager");
            Root<NetRequestManager>("NetRequestManager");
            Root<UserActiveAnalyse>("UserActiveAnalyse");
            Root<AppsFlyerControl>("AppsFlyerControl");
            Root<InitLanguage>("InitLanguage");
            Root<CommonInfo>("CommonInfo");
            Root<SendDottingEvent>("SendDottingEvent");
            // The start and quit ads, requested here and shown on later scenes: kept with the configs.
            AdmobInteritialAdManager ads = Root<AdmobInteritialAdManager>("AdmobInteritialAdManager");
            ads.StartAd = Child<IntersitialAdAdmob>(ads, "StartAd");
            ads.StartAd.mShowPlace = AdManager.ADShowPlace.AppStart;
            ads.QuitAd = Child<IntersitialAdAdmob>(ads, "QuitAd");
            ads.QuitAd.mShowPlace = AdManager.ADShowPlace.AppQuit;
            DontDesotyObjs.GetInstance().AddObj(ads.gameObject);
            // The store object, as ProductInfoCenter looks it up: billing, product images, shares.
            FruitGoStore store = Root<FruitGoStore>("FruitGoStore");
            Object.Instantiate(Prefab("Config/StoreImage"), store.transform);
            store.gameObject.AddComponent<FBAchievementShareControl>();
            store.gameObject.AddComponent<ProductInfoCenter>();

            LoadingConfig loading = Root<LoadingConfig>("LoadingConfig");
            loading.gameObject.AddComponent<Animation>();
            loading.loadingBg_short = Child<Image>(loading, "LoadingBg").gameObject;
            loading.playButton = Child<Button>(loading, "PlayButton");
            loading.playButton.gameObject.AddComponent<ButtonEffect>();
            FBLogin login = Child<FBLogin>(loading, "FbLogin");
            login.loginType = LoginManager.LoginType.LoadingLogin;
            login.LoginButton = Child<Image>(login, "LoginButton");
            login.LoginButton.gameObject.AddComponent<ButtonEffect>();
            login.LoginButton.gameObject.AddComponent<Button>().onClick.AddListener(login.FBLoginOnclick);
            login.LoginText = Child<Text>(login, "LoginText");
            loading.mFbLogin = login.gameObject;
        }
    }
}
