/*
 * Connects four prop buttons (effect types ElimOne, ElimColumn, ElimRow and SwapChess) to their
 * PropsConfig entries and to one shared selection callback. Start hands each button its PropsInfo
 * and the callback, and stores the button's screen position. Selecting a prop ends any other
 * selected prop, then either starts using it through UsePropsController when its count is above
 * zero, or opens a buy tip. Deselecting clears the tracked item and ends the use.
 * RefreshPropStatus and UpdatePropsNumber redraw all four buttons.
 */
using UnityEngine;

namespace ZalvoRo
{
    public class GamePropsUI : MonoBehaviour {

        public PropsItemUI m_PropsHammer;//锤子道具
        public PropsItemUI m_PropsColumnElim;//列消除道具
        public PropsItemUI m_PropsRowElim;//行消除道具
        public PropsItemUI m_PropsSwap;//交换位置

        private PropsItemUI mSelectedPropsItemUI;

        void Start () {
            // Each button's screen position comes from this camera and is kept on the item;
            // GoToTeach later passes it to the teaching overlay.
            GameObject UICameraObj = GameObject.Find("UICamera");
            Camera UICamera = UICameraObj.GetComponent<Camera>();
           
            m_PropsHammer.SetPropsInfo(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimOne), OnSelectedPropsItem);
            m_PropsHammer.SetPropsPosition(
                UICamera.WorldToScreenPoint(m_PropsHammer.gameObject.transform.position));

            m_PropsColumnElim.SetPropsInfo(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimColumn), OnSelectedPropsItem);
            m_PropsColumnElim.SetPropsPosition(UICamera.WorldToScreenPoint(m_PropsColumnElim.gameObject.transform.position));

            m_PropsRowElim.SetPropsInfo(PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimRow), OnSelectedPropsItem);
            m_PropsRowElim.SetPropsPosition(UICamera.WorldToScreenPoint(m_PropsRowElim.gameObject.transform.position));

            m_PropsSwap.SetPropsInfo(PropsConfig.Instance.GetPropsInfo(PropsEffectType.SwapChess), OnSelectedPropsItem);
            m_PropsSwap.SetPropsPosition(UICamera.WorldToScreenPoint(m_PropsSwap.gameObject.transform.position));
        }

        /// <summary>
        /// 解锁相关道具
        /// </summary>
        public void RefreshPropStatus()
        {
            m_PropsHammer.UpdateContent();
            m_PropsColumnElim.UpdateContent();
            m_PropsRowElim.UpdateContent();
            m_PropsSwap.UpdateContent();
        }

        /// <summary>
        /// PropsItemUI calls this for all four buttons, so mSelectedPropsItemUI is the single point
        /// that tracks which prop is active.
        /// </summary>
        private void OnSelectedPropsItem(PropsItemUI propsItem, bool selected)
        {
            // Selection is ignored while the game is processing, unless a tutorial is running
            // (TeachManager exists and isInTeach is set).
            if (GameController.Instance.InProcessing && (TeachManager.Instance==null || !TeachManager.Instance.isInTeach))
                return;
            
            if (selected)
            {
                // Switching to a different prop first finishes the old one in both its UI and
                // UsePropsController, so at most one prop is in use at a time.
                if (mSelectedPropsItemUI != null && mSelectedPropsItemUI != propsItem)
                {
                    mSelectedPropsItemUI.UseFinished();
                    UsePropsController.Instance.UseFinished();
                }
                mSelectedPropsItemUI = propsItem;
                PropsInfo FinalItem= propsItem.GetPropsInfo();
                // propsNum is read live from GameInfoManager, so this reflects the current stock.
                if (FinalItem.propsNum > 0)
                {
                    // When UsePropsController reports the use is done, the item clears its
                    // selection frame and redraws its count.
                    UsePropsController.Instance.UseProps(propsItem.GetPropsInfo(), () =>
                    {
                        propsItem.UseFinished();
                    });
                }
                else
                {
                     //游戏内道具可以买，
                        if(propsItem.CanOpenAgain()==false)
                        {
                            return;
                        }
                        // A successful purchase lets the item spend coins, add stock and reselect
                        // itself.
                        CommonTipUI.Instance.ShowBuyPropsTip(FinalItem, delegate( bool isSuccess) {
                            if (isSuccess)
                            {
                                propsItem.AutoRefreshAndBuyProp();
                            }
                        }, -2);
                }
            }
            else
            {
                mSelectedPropsItemUI = null;
                UsePropsController.Instance.UseFinished();
            }
        }

        /// <summary>
        /// Passing true shows the count badge on every unselected item and hides it on a selected
        /// one.
        /// </summary>
        public void UpdatePropsNumber() {
            Debug.LogWarning("------UpdatePropsNumber");
            m_PropsHammer.RefreshPropsNum(true);
            m_PropsColumnElim.RefreshPropsNum(true);
            m_PropsRowElim.RefreshPropsNum(true);
            m_PropsSwap.RefreshPropsNum(true);
        }
    }

}
