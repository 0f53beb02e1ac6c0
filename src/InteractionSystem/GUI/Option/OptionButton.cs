/*
 * Wraps one option entry, finding its label, icon and text background among its children so
 * callers can set text and sprite and toggle visibility.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace InteractionSystem.GUI.Option
{
    public class OptionButton : MonoBehaviour
    {
        public TextMeshProUGUI textMeshPro;
        public Image image;
        public Image textBackground;

        private void Awake()
        {
            textMeshPro = GetComponentInChildren<TextMeshProUGUI>();
            // Only direct children are checked, and the first one with an Image wins, so the
            // object's own Image is never used.
            foreach (Transform child in transform)
            {
                if(child.TryGetComponent(out Image i))
                {
                    image = i;
                    return;
                }
            }
        }

        void Start()
        {
            // The path is relative to this object; if it is missing, Find returns null and this
            // line throws.
            textBackground = transform.Find("Text/Background").GetComponent<Image>();
        }

        public void SetText(string text)
        {
            textMeshPro.text = text;
        }

        public void SetSprite(Sprite sprite)
        {
            image.sprite = sprite;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Deactivating the object hides its label and icon with it.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
