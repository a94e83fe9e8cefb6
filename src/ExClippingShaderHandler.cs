/*
 * Attaches separate alpha textures to materials that use the ex2D clipping shader, shortly after
 * this object wakes. Awake picks up an optional TextureQualityLoader on the same GameObject and
 * starts the SetTextures coroutine. That coroutine scans all scene renderers and works out an
 * alpha texture path for each matching material's main texture. It loads that texture from
 * Resources and assigns it to _AlphaTex. The path comes from GetAlphaTexturePath when the loader
 * exists, and from a fixed atlas folder convention otherwise.
 */
using System.Collections;
using System.Linq;
using ParkingGame;
using UnityEngine;

// ReSharper disable CheckNamespace

public class ExClippingShaderHandler : MonoBehaviour
{
    /// <summary>
    /// Null when no TextureQualityLoader sits on this GameObject, which sends SetTextures down the
    /// fixed path convention; GetAlphaTexturePath dereferences it, so it must only be called when
    /// this is set.
    /// </summary>
    private TextureQualityLoader textureQualityLoader;

    private void Awake()
    {
        textureQualityLoader = GetComponent<TextureQualityLoader>();
        StartCoroutine("SetTextures");
    }

    private IEnumerator SetTextures()
    {
        // The scan runs only after Util.WaitForFrames(2) finishes, so renderers spawned during
        // those frames are found too.
        yield return StartCoroutine(Util.WaitForFrames(2));
        // find all renderer that are using the clipping shader and load the alpha textures for them
        var allRenderers = (Renderer[]) FindObjectsOfType(typeof (Renderer));
        var clippingShader = Shader.Find("ex2D/Alpha Blended (Clipping)");
        var alphaTexPath = string.Empty;
        foreach (var r in allRenderers)
        {
            // The shader test compares by reference against the Shader.Find result. sharedMaterial
            // is edited in place, so every renderer sharing that material gets the alpha texture.
            if (r.sharedMaterial != null && r.sharedMaterial.shader == clippingShader)
            {
                var mainTex = r.sharedMaterial.mainTexture;
                if (mainTex != null)
                {
                    if (textureQualityLoader != null)
                    {
                        alphaTexPath = GetAlphaTexturePath(mainTex.name);
                    }
                    else
                    {
                        // Fixed convention, e.g. a main texture named Cars gives
                        // 2D/Atlases/Cars/Cars_alpha.
                        alphaTexPath =
                            "2D/Atlases/" + r.sharedMaterial.mainTexture.name + "/" + 
                                    r.sharedMaterial.mainTexture.name + "_alpha";
                    }
                    var alphaTex = Resources.Load(alphaTexPath, typeof (Texture2D)) as Texture2D;
                    // Both a loaded texture and an _AlphaTex property are required; otherwise the
                    // material is left as it was.
                    if (alphaTex != null && r.sharedMaterial.HasProperty("_AlphaTex"))
                    {
                        // _HasAlphaChannel is set to 0 together with the alpha texture, and only
                        // when the material declares that property.
                        if (r.sharedMaterial.HasProperty("_HasAlphaChannel"))
                            r.sharedMaterial.SetFloat("_HasAlphaChannel", 0);
                        r.sharedMaterial.SetTexture("_AlphaTex", alphaTex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Low-res entries are searched before hi-res ones, each by suffix match on the no-alpha path,
    /// and the first entry in list order wins. A name present in both sets therefore returns the
    /// low-res alpha path.
    /// </summary>
    public string GetAlphaTexturePath(string noAlphaTextureName)
    {
        // search for matching pathLowResAndroid_no_alpha
        var matData =
            textureQualityLoader.materialData.FirstOrDefault(
                (TextureQualityLoader.MaterialData m) => m.pathLowResAndroid_no_alpha.EndsWith(noAlphaTextureName));

        if (matData != null)
        {
            return matData.pathLowResAndroid_alpha;
        }

        // if not found, search for matching pathHiResAndroid_no_alpha
        matData =
            textureQualityLoader.materialData.FirstOrDefault(
                (TextureQualityLoader.MaterialData m) => m.pathHiResAndroid_no_alpha.EndsWith(noAlphaTextureName));

        if (matData != null)
        {
            return matData.pathHiResAndroid_alpha;
        }

        // if they were not found, return empty string;
        return string.Empty;
    }
}
