/*
 * Mirrors GameManager's weapon heat onto a UI slider. If a fill image is assigned, it is coloured
 * from a gradient at the slider's value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxriFen.ShootyBird.Assets.Scripts
{
    [RequireComponent(typeof(Slider))]
    public class HeatBarController : MonoBehaviour
    {
        private Slider _slider;

        [SerializeField]
        private Image _sliderBar;

        [SerializeField]
        private Gradient _colour;

        // Use this for initialization
        void Start()
        {
            _slider = GetComponent<Slider>();
        }

        // Update is called once per frame
        void LateUpdate()
        {
            // Runs in LateUpdate so it shows heat after this frame's shots and cooling. The slider
            // clamps the value to its own range before the colour is picked.
            _slider.value = GameManager.Instance.Heat;

            if (_sliderBar != null)
            {
                _sliderBar.color = _colour.Evaluate(_slider.value);
            }
        }
    }
}
