/*
 * Fills one prop cell in the store with the prop's image and a count label. The owner calls
 * SetPropsItem after Awake has cached the child Image and Text, and the label format depends on
 * propId.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo
{
    public class PropsItem : MonoBehaviour
    {
        private Basepro prop;
        private Image propImage;
        private Text propText;

        void Awake()
        {
            // GetComponentInChildren also checks this object first, so the first Image or Text in
            // the hierarchy is used.
            propImage = GetComponentInChildren<Image>();
            propText = GetComponentInChildren<Text>();
        }
        public void SetPropsItem(Basepro _prop)
        {
            this.prop = _prop;
            InitProp();
        }
        void InitProp()
        {
            // Cancel Update postion.
            var temp = GetComponent<RectTransform>().localPosition;
            // z is forced to 0 so the cell sits flat in its layout parent.
            GetComponent<RectTransform>().localPosition = new Vector3(temp.x, temp.y, 0f);
            propImage.sprite = StoreImage._instance.GetPropsImage(int.Parse(prop.propId));

            // 特殊处理当为金币时
            if (int.Parse(prop.propId) == 1)
            {
                propText.text = prop.count.ToString();
            }
            else if (int.Parse(prop.propId) == 9)
            {
                propText.text = prop.count.ToString() + "h";
            }
            else 
            {
                propText.text = "x " + prop.count.ToString();
            }
        }
    }
}
