// Stands in for I2 Localization's Localize component (I2.Loc): holds a term (serialized in mTerm so
// prefabs can set it) and fills the Text on its GameObject with the term's translation when
// enabled, and while enabled when the term is set or the language changes. A term with no
// translation leaves the text as it is.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;
        public string mTermSecondary = string.Empty;

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        public string SecondaryTerm
        {
            get { return mTermSecondary; }
            set { SetTerm(null, value); }
        }

        public void SetTerm(string primary)
        {
            SetTerm(primary, null);
        }

        // A null or empty part keeps the term it had.
        public void SetTerm(string primary, string secondary)
        {
            if (!string.IsNullOrEmpty(primary))
            {
                mTerm = primary;
            }
            if (!string.IsNullOrEmpty(secondary))
            {
                mTermSecondary = secondary;
            }
            OnLocalize();
        }

        // A disabled or inactive component leaves its text alone until it is enabled again.
        public void OnLocalize()
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                Fill();
            }
        }

        private string filledTerm;
        private string filledLanguage;

        private void Fill()
        {
            filledTerm = mTerm;
            filledLanguage = LocalizationManager.CurrentLanguage;
            Text text = GetComponent<Text>();
            string translation = LocalizationManager.GetTranslation(mTerm);
            if (text != null && translation != null)
            {
                text.text = translation;
            }
        }

        private void OnEnable()
        {
            if (!LocalizationManager.Active.Contains(this))
            {
                LocalizationManager.Active.Add(this);
            }
            // Enabled again, it fills the text only if the term or language changed since: text a
            // script set while the object was hidden (a formatted term) stays.
            if (filledTerm != mTerm || filledLanguage != LocalizationManager.CurrentLanguage)
            {
                Fill();
            }
        }

        private void OnDisable()
        {
            LocalizationManager.Active.Remove(this);
        }
    }
}
