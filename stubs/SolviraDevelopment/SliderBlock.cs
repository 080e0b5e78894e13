// Stand-in for the SliderBlock widget of the platform packages (SolviraDevelopment.Parameters.SliderBlock): a
// block around a UI Slider whose value and bounds it sets and reads.
using UnityEngine;
using UnityEngine.UI;

namespace SolviraDevelopment.Parameters
{
    public class SliderBlock : MonoBehaviour
    {
        [SerializeField] protected Slider _slider;

        private void Awake()
        {
            _slider.onValueChanged.AddListener(SetSliderValue);
        }

        /// <summary>The block's own listener on its slider.</summary>
        public virtual void SetSliderValue(float value) { }
        public virtual void SetValue(float value) => _slider.value = value;
        public float GetValue() => _slider.value;
        public virtual void SetMinValue(float value) => _slider.minValue = value;
        public float GetMinValue() => _slider.minValue;
        public virtual void SetMaxValue(float value) => _slider.maxValue = value;
        public float GetMaxValue() => _slider.maxValue;
        public virtual void SetMinPercentageValue(float percentage) => SetMinValue(percentage / 100);
        public virtual void SetMaxPercentageValue(float percentage) => SetMaxValue(percentage / 100);
    }
}
