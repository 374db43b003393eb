// Stand-in for ColorPickerUtil's ColorPicker (the colour panel): Red, Green, Blue and Alpha sliders (0..1) that the user moves
// (the start: `set ColorPicker/Red 0.8`); currentColor puts them at a colour, newColor is the colour they make.
// Sliders the prefab does not give are made as its children when it wakes.
using UnityEngine;
using UnityEngine.UI;

namespace ColorPickerUtil
{
    public class ColorPicker : MonoBehaviour
    {
        public Slider redSlider, greenSlider, blueSlider, alphaSlider;

        void Awake()
        {
            if (redSlider == null) redSlider = NewSlider("Red");
            if (greenSlider == null) greenSlider = NewSlider("Green");
            if (blueSlider == null) blueSlider = NewSlider("Blue");
            if (alphaSlider == null) alphaSlider = NewSlider("Alpha");
        }

        Slider NewSlider(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(transform, false);
            return go.AddComponent<Slider>();
        }

        public Color currentColor
        {
            set
            {
                redSlider.value = value.r;
                greenSlider.value = value.g;
                blueSlider.value = value.b;
                alphaSlider.value = value.a;
            }
        }

        public Color newColor => new Color(redSlider.value, greenSlider.value, blueSlider.value, alphaSlider.value);
    }
}
