/*
 * Draws an IMGUI level picker made of a label, a focused text field and a confirm button. Space,
 * Enter or the button parse the typed number and load that level through GameData; Escape loads
 * the LevelMap scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/*
 * 这个类别用于进入特定关卡测试 
*/

namespace ZalvoRo
{
    public class LevelController : MonoBehaviour
    {
        #region 成员
        private string mLevelText; 
        #endregion

        #region 函数

        // 使用这个函数进行初始化
        void Start()
        {
            mLevelText = string.Empty;
        }

      
        void OnGUI()
        {
            //文本
            GUIStyle textStyle = new GUIStyle(GUI.skin.label);
            textStyle.fontSize = 36;
            textStyle.alignment = TextAnchor.MiddleCenter;
            
            #region "选择关卡"
            GUI.Label(new Rect(20, 100, 150, 60), "选择关卡", textStyle); 
            #endregion

            #region 输入框
            GUIStyle inputStyle = new GUIStyle(GUI.skin.textField);
            inputStyle.fontSize = 36;
            inputStyle.alignment = TextAnchor.MiddleCenter;

            GUI.SetNextControlName("user");
            mLevelText = GUI.TextField(new Rect(200, 100, 200, 60), mLevelText, inputStyle); 
            #endregion

            GUIStyle btnStyle = new GUIStyle(GUI.skin.button);
            btnStyle.fontSize = 36;

            // Focus is forced on every OnGUI pass, so typing always goes into the field.
            GUI.FocusControl("user");

            //按空格键、回车键进入
            if (Event.current.keyCode.Equals(KeyCode.Space) || Event.current.keyCode.Equals(KeyCode.KeypadEnter) || Event.current.keyCode.Equals(KeyCode.Return))
            {
                // int.Parse throws FormatException for empty or non-numeric text.
                LoadLevel(int.Parse(mLevelText));
            }
            //按esc键返回关卡地图
            if (Event.current.keyCode.Equals(KeyCode.Escape))
            {
                SceneManager.LoadScene("LevelMap");
            }


            //按"确定"进入
            if (GUI.Button(new Rect(450, 100, 100, 60), "确定", btnStyle))
            {
                LoadLevel(int.Parse(mLevelText));
            }

        }

        void LoadLevel(int level)
        {
            // Configured data is looked up first; the fallback below fills only levelId and
            // chapterId and leaves the other fields as the constructor sets them.
            LevelInfo info = LevelConfig.Instance.GetLevelInfo(level);
            if (info == null)
            {
                info = new LevelInfo();
                info.levelId = level;
                // The chapter for an unconfigured level cycles from 1 to 5; e.g. level 12 gives 12
                // % 5 + 1 = 3.
                info.chapterId = level % 5 + 1;
            }

            GameData.Instance.currentLevelInfo = info;
            GameData.Instance.LoadSence(SenceType.Game);
        }
        #endregion
    }
}
