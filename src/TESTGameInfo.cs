/*
 * A debug panel that lists the saved game state as text. When the panel is enabled it builds one
 * string from the GameInfoManager singleton and puts it in mtext: the highest passed level, the
 * coin total, seven prop counts and the best score and stars for each of levels 1 to 280. The
 * close button hides the panel.
 */
using UnityEngine;
using ZalvoRo;
using System.Text;
using UnityEngine.UI;

public class TESTGameInfo : MonoBehaviour {
    public Text mtext;
    public Button closeBtn;

    StringBuilder StringBuilderM = new StringBuilder();
    // Use this for initialization
    void Start () {
        // The listener is added once in Start, so showing and hiding the panel again does not add
        // more close handlers.
        closeBtn.onClick.AddListener(onclosed);
    }
	void OnEnable () {

        StringBuilderM.Append(GetHeighestLevelInfo()).Append(GetCoinsInfo()).Append(GetPropsInfo()).Append(GetLevelInfoList());

       mtext.text = StringBuilderM.ToString();

        
    }

    string GetHeighestLevelInfo()
    {
        return "最高关卡"+GameInfoManager.CreateInstance().highestPassedLevel+"\n";
    }
    string GetCoinsInfo()
    {
        return "金币信息"+GameInfoManager.CreateInstance().coinAmount+"\n";
    }

    string GetPropsInfo()
    {
        return GetPropItem(PropsEffectType.AddMoves) +

                GetPropItem(PropsEffectType.ElimAnyColor)+

                GetPropItem(PropsEffectType.ElimColumn) +

                GetPropItem(PropsEffectType.ElimRow) +

                GetPropItem(PropsEffectType.ElimOne) +

                GetPropItem(PropsEffectType.SwapChess) +
                GetPropItem(PropsEffectType.TNT);
            
    }

    string GetPropItem(PropsEffectType type)
    {
        PropsInfo info = PropsConfig.Instance.GetPropsInfo(type);
       
        // The prop id is turned into a string because GetToolAmount builds its archive key from
        // that string.
        return "道具名字："+info.name+ "道具Id："+info.propsId +"道具数量：" +GameInfoManager.CreateInstance().GetToolAmount(info.propsId.ToString())+"\n";
    }

    string GetLevelInfoList()
    {
        int i, starsAmount, highestscore;
        StringBuilder levelList = new StringBuilder();
        // The level range is fixed. Levels that were never played show 0 score and 0 stars,
        // because the getters read an empty archive value as 0.
        for (i = 1; i <= 280; i++)
        {
            highestscore = GameInfoManager.CreateInstance().GetLevelHighestScore(i);
            starsAmount = GameInfoManager.CreateInstance().GetLevelStars(i);
            levelList.AppendLine("关卡" + i  + ":  最高得分:" + highestscore + "   最高得星:" + starsAmount);
        }
        return levelList.ToString();
    }

    void onclosed()
    {
        gameObject.SetActive(false);
    }
}
