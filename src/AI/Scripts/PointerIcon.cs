/*
 * Drives a UI marker made of an image and a slider. Awake hides both, and Show and Hide switch
 * them on and off together. SetIconPosition places and turns the marker, and SetDetection fills
 * the slider. A shown flag turns repeated Show or Hide calls into no-ops.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AI.Scripts
{
    public class PointerIcon : MonoBehaviour
    {
        [SerializeField] private Image image;
        [SerializeField] private Slider slider;

        private RectTransform rectTransform;
        private bool shown;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            image.enabled = false;
            slider.gameObject.SetActive(false);
            transform.localScale = Vector3.one;
        }

        public void SetIconPosition(Vector2 localPos, float rotationAngle)
        {
            rectTransform.localPosition = localPos;
            // Rotation is set only about Z, in degrees, so the icon turns within the canvas plane.
            rectTransform.localEulerAngles = new Vector3(0f, 0f, rotationAngle);
        }

        public void SetDetection(float progress)
        {
            if (slider != null)
            {
                slider.value = progress;
            }
        }

        public void Show()
        {
            // A repeated Show returns early instead of re-enabling the image and slider.
            if (shown) return;
            shown = true;
            image.enabled = true;
            slider.gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (!shown) return;
            shown = false;
            image.enabled = false;
            slider.gameObject.SetActive(false);
        }
    }
}
