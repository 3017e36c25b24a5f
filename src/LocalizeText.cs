using UnityEngine;
using TMPro;

/// <summary>
/// Keeps a text in its language's font with its underlay colour; TextMesh Pro can drop the
/// coloured material when the text's parent is switched on again.
/// </summary>
public class LocalizeText : MonoBehaviour
{
    [SerializeField]
    private Color underlayColor_ = Color.black;

    public void ReserOutlineMaterial()
    {
        TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();
        text.font = Singleton<FontManager>.instance.GetTMPFontOfLanguage(Singleton<GameManager>.instance.Language);
        text.fontSharedMaterial = FontMaterialManager.GetColorMaterial(text.font, underlayColor_);
    }
}
