/*
 * Keeps each entrance icon in at most one of three lists, each paired with a child transform: a
 * pool for hidden icons, resident icons, and non-resident icons. Awake finds the Resident,
 * NonResident and EntranceBufferPool children, collects the Entrance components under each, and
 * publishes itself as _instance. Entrances then call SetEntranceActiveSafe to move themselves.
 * Showing moves an icon into the list and parent chosen by its mShowType; hiding moves it back to
 * the pool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalvoRo
{
    public class EntranceIconControl : MonoBehaviour
    {

        private const string Key_Promotion = "Key_Promotion";

        private const string Key_Shop = "Key_Shop";
        private const string Key_Spinner = "Key_Spinner";

        private const string Key_WinStreak = "Key_WinStreak";


        public  static EntranceIconControl _instance;

        /// <summary>
        /// 未显示的图标池子
        /// </summary>
        private List<Entrance> entrancePool;
        /// <summary>
        /// 常驻的图标（会自动更新时间）
        /// </summary>
        private List<Entrance> residentEntrance;
        /// <summary>
        /// 非常驻的图标（显示过就会消失）
        /// </summary>
        private List<Entrance> nonResidentEntrance;

        private bool isInitialized = false;


        /// <summary>
        /// 放置未显示图标的东西
        /// </summary>
        private Transform entranceBufferPool;

        private Transform resident;
        private Transform nonResident;

        private void Awake()
        {
            _instance = this;

            resident = transform.Find("Resident");
            nonResident = transform.Find("NonResident");
            entranceBufferPool = transform.Find("EntranceBufferPool");

            // GetComponentsInChildren without arguments skips inactive objects, so only entrances
            // active at this point are collected. Any other entrance is reported as not found when
            // it calls SetEntranceActiveSafe.
            entrancePool = entranceBufferPool.GetComponentsInChildren<Entrance>().ToList();
            residentEntrance = resident.GetComponentsInChildren<Entrance>().ToList();
            nonResidentEntrance = nonResident.GetComponentsInChildren<Entrance>().ToList();

            // Until this is set, SetEntranceActiveSafe only logs, so calls made before Awake are
            // dropped.
            isInitialized = true;
        }

        private void OnDestory()
        {
_instance = null;
        }

        public void SetEntranceActiveSafe(Entrance entrance, bool isActive)
        {
            if (isInitialized)
            {
                var inResident = residentEntrance.Contains(entrance);
                var inNonResident = nonResidentEntrance.Contains(entrance);
                var inPool = entrancePool.Contains(entrance);
                if (inResident || inNonResident || inPool)
                {
                    if (isActive)
                    {
                        // The pool is checked first. Since an entrance sits in only one list, this
                        // picks its current list. Removing and then adding also moves an already
                        // placed icon to the end of its list without duplicating it.
                        var from = inPool ? entrancePool : inResident ? residentEntrance : nonResidentEntrance;
                        from.Remove(entrance);

                        // Both the target list and the parent follow mShowType, so a Resident icon
                        // in the pool ends up under "Resident".
                        var to = entrance.mShowType.Equals(ShowRuleType.Resident) ? residentEntrance : nonResidentEntrance;
                        to.Add(entrance);

                        entrance.transform.SetParent(entrance.mShowType.Equals(ShowRuleType.Resident) ? resident : nonResident);
                    }
                    else
                    {
                        // Hiding an icon that is already in the pool changes nothing.
                        if (inResident || inNonResident)
                        {
                            var from = inResident ? residentEntrance : nonResidentEntrance;
                            from.Remove(entrance);

                            var to = entrancePool;
                            to.Add(entrance);

                            entrance.transform.SetParent(entranceBufferPool);
                        }
                    }
                }
                else
                {

                    Debug.LogError("EntranceManager: I cant find this entrance.");
                }
            }
            else
            {
                //初始化还没有准备好
                Debug.Log("EntranceManager: You need InitEntranceList first.");
            }
        }

        public List<Entrance> GetEntranceList()
        {
            List<Entrance> returnList = new List<Entrance>();
            // Builds a new list in pool, resident, non-resident order without exposing the
            // internal lists. Null lists (before Awake) are skipped, so the result can be empty.
            if (entrancePool != null) returnList = returnList.Concat(entrancePool).ToList();
            if (residentEntrance != null) returnList = returnList.Concat(residentEntrance).ToList();
            if (nonResidentEntrance != null) returnList = returnList.Concat(nonResidentEntrance).ToList();
            return returnList;
        }
    }
}
