/*
 * Fades every Renderer under this object in or out by writing an alpha into material colours.
 * Renderers on GameObjects named "Shadow" get their "_TintColor" alpha set to 108/500 of the main
 * alpha, and all others get "_Color" set to the main alpha. Initilaize applies the stored colours
 * at once, the coroutines step alpha each frame after a delay, and SetAlpha jumps straight to a
 * value. All of them share alphaColor and shadowColor, so a fade resumes from wherever the last
 * call left alpha, and fadeMode lets a newly started fade stop one running the other way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterMaterial : MonoBehaviour
{
    List<Material> materialList;

    enum FadeMode
    {
        None,
        FadeIn,
        FadeOut
    }

    /// <summary>
    /// Starts as None, so no fade loop runs until StartFadeIn or StartFadeOut sets a direction.
    /// </summary>
    FadeMode fadeMode;

    /// <summary>
    /// When true, Start hides the character and fades it in without any outside call.
    /// </summary>
    public bool auroStartFadeIn = true;

    // フェードするカラー
    // 白色で不透明（通常の色）
    Color alphaColor = new Color(1f, 1f, 1f, 1f);

    // 影レイヤーのフェードするカラー
    // 白色で不透明度は統一する
    Color shadowColor = new Color(1f, 1f, 1f, 108f / 500f);

    /// <summary>
    /// Alpha units per second, so a full 0-to-1 fade lasts about 1 / 1.5 ≈ 0.67 s after the delay.
    /// </summary>
    float fadeSpeed = 1.5f;

    float fadeDelay = 0.3f;

    // Use this for initialization
    void Start()
    {
        if (auroStartFadeIn)
        {
            // Zeroing both alphas before Initilaize keeps the character invisible during the fade
            // delay instead of showing at full opacity.
            this.alphaColor = new Color(1f, 1f, 1f, 0f);
            this.shadowColor = new Color(1f, 1f, 1f, 0f);
            Initilaize();
            StartFadeIn();
        }
    }

    /// <summary>
    /// Writes the current colours without changing them, so by default this is opaque white with
    /// shadow alpha 0.216; reading Renderer.materials gives per-renderer instances, leaving shared
    /// material assets untouched.
    /// </summary>
    public void Initilaize()
    {
        Renderer[] renderers = this.GetComponentsInChildren<Renderer>();

        List<Material> normalMaterials = new List<Material>();
        List<Material> shadowMaterials = new List<Material>();

        for (int i = 0; i < renderers.Length; i++)
        {
            var renderer = renderers[i];

            // Only an exact GameObject name match counts; a child of a "Shadow" object with
            // another name is treated as normal.
            if (renderer.gameObject.name == "Shadow")
            {
                shadowMaterials.AddRange(new List<Material>(renderer.materials));
            }
            else
            {
                normalMaterials.AddRange(new List<Material>(renderer.materials));
            }
        }

        for (int i = 0; i < normalMaterials.Count; i++)
        {
            // Materials without the property are skipped, so shaders lacking a colour are left
            // alone.
            if (normalMaterials[i].HasProperty("_Color"))
            {
                normalMaterials[i].SetColor("_Color", alphaColor);
            }
        }

        for (int i = 0; i < shadowMaterials.Count; i++)
        {
            if (shadowMaterials[i].HasProperty("_TintColor"))
            {
                shadowMaterials[i].SetColor("_TintColor", shadowColor);
            }
        }
    }

    /// <summary>
    /// Materials are collected once before the delay, so renderers added later are not faded by
    /// this run.
    /// </summary>
    IEnumerator FadeInMaterial()
    {
        // 子のすべてのRendererを取得
        var renderers = this.GetComponentsInChildren<Renderer>();

        // 取得したRendererからMaterialを抽出
        List<Material> nomalMaterials = new List<Material>();
        List<Material> shadowMaterials = new List<Material>();

        for (int i = 0; i < renderers.Length; i++)
        {
            var renderer = renderers[i];

            if (renderer.gameObject.name == "Shadow")
            {
                shadowMaterials.AddRange(new List<Material>(renderer.materials));
            }
            else
            {
                nomalMaterials.AddRange(new List<Material>(renderer.materials));
            }
        }

        yield return new WaitForSeconds(fadeDelay);

        // フェード
        while (alphaColor.a < 1 && fadeMode == FadeMode.FadeIn)
        {
            // Yielding before the step waits one frame between writes; at 60 fps each step is
            // about 0.0167 × 1.5 ≈ 0.025, roughly 40 frames from 0 to 1.
            yield return null;

            alphaColor.a += Time.deltaTime * fadeSpeed;
            // Clamping makes the last write exactly 1, which also ends the loop.
            if (1 < alphaColor.a) { alphaColor.a = 1; }

            // 影のアルファ値はパラメーターに500分の108をかける
            shadowColor.a = 108f / 500f * alphaColor.a;

            for (int i = 0; i < nomalMaterials.Count; i++)
            {
                if (nomalMaterials[i].HasProperty("_Color"))
                {
                    nomalMaterials[i].SetColor("_Color", alphaColor);
                }
            }

            for (int i = 0; i < shadowMaterials.Count; i++)
            {
                if (shadowMaterials[i].HasProperty("_TintColor"))
                {
                    shadowMaterials[i].SetColor("_TintColor", shadowColor);
                }
            }
        }
    }

    IEnumerator FadeOutMaterial()
    {
        // 子のすべてのRendererを取得
        var renderers = this.GetComponentsInChildren<Renderer>();

        // 取得したRendererからMaterialを抽出
        List<Material> nomalMaterials = new List<Material>();
        List<Material> shadowMaterials = new List<Material>();

        for (int i = 0; i < renderers.Length; i++)
        {
            var renderer = renderers[i];

            if (renderer.gameObject.name == "Shadow")
            {
                shadowMaterials.AddRange(new List<Material>(renderer.materials));
            }
            else
            {
                nomalMaterials.AddRange(new List<Material>(renderer.materials));
            }
        }

        // The fade-out waits the same delay as the fade-in before its first change.
        yield return new WaitForSeconds(fadeDelay);

        // フェード
        while (0 < alphaColor.a && fadeMode == FadeMode.FadeOut)
        {
            yield return null;

            alphaColor.a -= Time.deltaTime * fadeSpeed;
            // Clamping to 0 gives a fully transparent final write and ends the loop.
            if (alphaColor.a < 0) { alphaColor.a = 0; }

            // 影のアルファ値はパラメーターに500分の108をかける
            shadowColor.a = 108f / 500f * alphaColor.a;

            for (int i = 0; i < nomalMaterials.Count; i++)
            {
                if (nomalMaterials[i].HasProperty("_Color"))
                {
                    nomalMaterials[i].SetColor("_Color", alphaColor);
                }
            }

            for (int i = 0; i < shadowMaterials.Count; i++)
            {
                if (shadowMaterials[i].HasProperty("_TintColor"))
                {
                    shadowMaterials[i].SetColor("_TintColor", shadowColor);
                }
            }
        }
    }

    public void StartFadeIn()
    {
        // The mode is set before the coroutine starts so its loop condition holds, and an opposite
        // fade still running exits on its next frame.
        fadeMode = FadeMode.FadeIn;
        StartCoroutine(FadeInMaterial());
    }

    public void StartFadeOut()
    {

        fadeMode = FadeMode.FadeOut;
        StartCoroutine(FadeOutMaterial());
    }

    /// <summary>
    /// Leaves fadeMode alone, so a running fade continues from this value, and alpha is not
    /// clamped; SetAlpha(0.5) gives shadow alpha 0.108.
    /// </summary>
    public void SetAlpha(float alpha)
    {
        // 子のすべてのRendererを取得
        var renderers = this.GetComponentsInChildren<Renderer>();

        // 取得したRendererからMaterialを抽出
        List<Material> normalMaterials = new List<Material>();
        List<Material> shadowMaterials = new List<Material>();

        for (int i = 0; i < renderers.Length; i++)
        {
            var renderer = renderers[i];

            if (renderer.gameObject.name == "Shadow")
            {
                shadowMaterials.AddRange(new List<Material>(renderer.materials));
            }
            else
            {
                normalMaterials.AddRange(new List<Material>(renderer.materials));
            }
        }

        alphaColor.a = alpha;

        // 影のアルファ値はパラメーターに500分の108をかける
        shadowColor.a = 108f / 500f * alphaColor.a;

        for (int i = 0; i < normalMaterials.Count; i++)
        {
            if (normalMaterials[i].HasProperty("_Color"))
            {
                normalMaterials[i].SetColor("_Color", alphaColor);
            }
        }

        for (int i = 0; i < shadowMaterials.Count; i++)
        {
            if (shadowMaterials[i].HasProperty("_TintColor"))
            {
                shadowMaterials[i].SetColor("_TintColor", shadowColor);
            }
        }
    }

    public float GetAlpha()
    {
        // Reflects the last value written by a fade step, SetAlpha or the auto-start zeroing.
        return alphaColor.a;
    }
}
