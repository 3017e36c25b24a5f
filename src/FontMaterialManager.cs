/*
 * Caches one underlay-colored copy of each font's material per color in a static dictionary shared
 * by all callers, so repeated requests reuse the same Material.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public static class FontMaterialManager
{
    private static Dictionary<string, Material> colorMaterialList = new Dictionary<string, Material>();

    public static bool ExistMaterial(TMP_FontAsset font, Color color)
    {
        // The key is the font name plus RGBA at four decimals, e.g. opaque red gives
        // "1.00000.00000.00001.0000". Colors equal at that precision share a material, as do fonts
        // with the same name.
        string colorCode = color.r.ToString("0.0000") + color.g.ToString("0.0000") + color.b.ToString("0.0000") + color.a.ToString("0.0000");
        string key = font.name + colorCode;
        return colorMaterialList.ContainsKey(key);
    }

    public static Material GetColorMaterial(TMP_FontAsset font, Color color)
    {
        string colorCode = color.r.ToString("0.0000") + color.g.ToString("0.0000") + color.b.ToString("0.0000") + color.a.ToString("0.0000");
        string key = font.name + colorCode;
        Material colorMaterial = null;

        if (ExistMaterial(font, color))
        {
            colorMaterial = colorMaterialList[key];
        }
        else
        {
            // Works on a copy, so setting the underlay color leaves the font's own material
            // unchanged.
            colorMaterial = new Material(font.material);
            colorMaterial.SetColor("_UnderlayColor", color);
            colorMaterialList.Add(key, colorMaterial);
        }

        return colorMaterial;
    }
}
