/*
 * Holds the list of prop definitions and looks one up by effect type. Instance returns the
 * component that registered itself in Awake. If there is none, it instantiates the prefab at
 * Resources "Config/PropsConfig" and hands it to DontDesotyObjs. Each PropsInfo reads its current
 * stock from GameInfoManager on every access. Its purchase price and purchase amount can be
 * overridden by values stored through ArchiveManager under keys built from its name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
    /// <summary>
    /// 道具配置
    /// </summary>
    public class PropsConfig : MonoBehaviour
    {
        //道具消耗配置
        public List<PropsInfo> m_PropsList;

        /// <summary>
        /// Awake sets this and OnDestroy clears it, so the getter only loads the prefab when no
        /// live PropsConfig has set it.
        /// </summary>
        private static PropsConfig m_Instance;

        void Awake()
        {
            m_Instance = this;
        }

        void OnDestroy()
        {
            // Clearing the field lets a later Instance call load a fresh copy instead of returning
            // a destroyed component.
            m_Instance = null;
        }

        /// <summary>
        /// 获得游戏配置实例
        /// </summary>
        public static PropsConfig Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    // If the resource is missing, m_Instance stays null and the getter returns
                    // null.
                    GameObject resGameObject = Resources.Load("Config/PropsConfig") as GameObject;

                    if (resGameObject != null)
                    {
                        GameObject newGameObject = GameObject.Instantiate(resGameObject) as GameObject;
                        m_Instance = newGameObject.GetComponent<PropsConfig>();
                        newGameObject.name = "PropsConfig";
                        DontDesotyObjs.GetInstance().AddObj(newGameObject);
                    }
                }
                return m_Instance;
            }

        }

        /// <summary>
        /// 根据类型 ，返回道具信息
        /// </summary>
        /// <param name="effectType"></param>
        /// <returns></returns>
        public PropsInfo GetPropsInfo(PropsEffectType effectType )
        {
            // Linear scan where the first match wins, so a duplicate effect type later in the list
            // is never returned. A type with no entry gives null, which GamePropsUI passes
            // straight to SetPropsInfo.
            foreach (PropsInfo props in m_PropsList)
            {
                if (props.effectType == effectType)
                {
                    return props;
                }
            }
           
            return null;
        }

       
    }

    /// <summary>
    /// 道具信息
    /// </summary>
    [Serializable]
    public class PropsInfo
    {
        public int propsId;//道具id;在库里
        public string name;//名称
        public PropsEffectType effectType;//道具效果类型
        public int unlockLevel;//关卡    
        public bool buyInGame;
        public int price;//价格
        public int buyNum;//买一次多少

        public string remark;//备注

        /// <summary>
        /// This is overwritten on every read of propsNum and only holds the last value fetched.
        /// </summary>
        private int mPropsNum;//道具数量

        /// <summary>
        /// 道具数量
        /// </summary>
        public int propsNum{    
            get{
                // Stock is keyed by the id as a string, for example propsId 3 gives key "3".
                // AddTools in PropsItemUI uses the same key form.
                mPropsNum = GameInfoManager.CreateInstance().GetToolAmount(propsId.ToString());
                return mPropsNum;
            }                  
        }

        /// <summary>
        /// 购买道具的价格，如果手动改变过价格fetch一下，优先使用
        /// </summary>
        public int buyPropsPrice
        {
            get
            {
                // The key comes from the name, for example "Hammer" gives "Hammer_price". A stored
                // value of 0 or below, including the default 0 when nothing is stored, falls back
                // to the configured price.
                int bPrice = ArchiveManager.GetInt(name + "_price", 0);
                if (bPrice > 0)
                {
                    return bPrice;
                }
                return price;
            }
            set
            {
                // Storing 0 or a negative value makes the getter return the configured price
                // again.
                ArchiveManager.SetInt(name + "_price", value);
            }
        }

        /// <summary>
        /// 购买道具的数量
        /// </summary>
        public int buyPropsNum
        {
            get
            {
                // This follows the same rule as buyPropsPrice, using the key name + "_buyNum" and
                // falling back to the configured buyNum.
                int num = ArchiveManager.GetInt(name + "_buyNum", 0);
                if (num > 0)
                {
                    return num;
                }
                return buyNum;
            }
            set
            {
                ArchiveManager.SetInt(name + "_buyNum", value);
            }
        }
    }
}
