/*
 * UI fill bar that eases its image toward the last value set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class Bar : MonoBehaviour
    {
        [SerializeField] Image fillImage;
        [SerializeField] float transitionSpeed = 5f;

        float targetValueNormalized;

        void Update()
        {
            // Closes a share of the remaining gap each frame: at speed 5 and 60 fps, that is about
            // 8% per frame.
            fillImage.fillAmount = Mathf.Lerp(fillImage.fillAmount, targetValueNormalized, Time.deltaTime * transitionSpeed);
        }

        public void SetValue(float value, float maxValue)
        {
            targetValueNormalized = value / maxValue;
        }

        public void SkipTransition()
        {
            fillImage.fillAmount = targetValueNormalized;
        }
    }
}
