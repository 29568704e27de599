/*
 * Keeps a UI Text showing the current language's value for localizedKey, and refreshes it on every
 * language change.
 */
using UnityEngine;
using UnityEngine.UI;
namespace SmartLocalization.Editor
{
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        private void Start()
        {
            this.textObject = base.GetComponent<Text>();
            LanguageManager instance = LanguageManager.Instance;
            // The direct call below sets the text at once; later changes arrive through this
            // event.
            instance.OnChangeLanguage += new ChangeLanguageEventHandler(this.OnChangeLanguage);
            this.OnChangeLanguage(instance);
        }

        private void OnDestroy()
        {
            // Unsubscribes only when a manager exists.
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= new ChangeLanguageEventHandler(this.OnChangeLanguage);
            }
        }

        private void OnChangeLanguage(LanguageManager languageManager)
        {
            // Reads the value through LanguageManager.Instance rather than through the argument.
            this.textObject.text = LanguageManager.Instance.GetTextValue(this.localizedKey);
        }

        private Text textObject;

        public string localizedKey = "INSERT_KEY_HERE";
    }
}
