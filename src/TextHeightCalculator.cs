/*
 * Keeps this rect's height equal to the preferred height of the first TextMeshPro text in its
 * children, and checks it every frame.
 */
using UnityEngine;
using TMPro;

public class TextHeightCalculator : MonoBehaviour
{
    private RectTransform transform_;
    private TextMeshProUGUI text_;

    private void Awake()
    {
        transform_ = (RectTransform)transform;
        text_ = GetComponentInChildren<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        SizeCalculation();
    }

    private void SizeCalculation()
    {
        if (transform_.sizeDelta.y != text_.preferredHeight)
            transform_.sizeDelta = new Vector2(0, text_.preferredHeight);
    }
}
