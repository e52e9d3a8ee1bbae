/*
 * Singleton that switches a Standard-shader material among opaque, cutout, fade and transparent
 * rendering. For each mode it sets the source and destination blend factors, depth writing, the
 * three alpha keywords and the render queue, which together decide how the material is drawn and
 * sorted.
 */
using UnityEngine;

public class MaterialController : Singleton<MaterialController>
{
    public enum BlendMode
    {
        Opaque,
        Cutout,
        Fade,
        Transparent
    }
    
    protected override void Awake()
    {
        base.Awake();
    }
    
    public void ChangeRenderMode(Material standardShaderMaterial, BlendMode blendMode) 
    {
        
                switch (blendMode) 
                {
                    // Opaque: no blending, depth written, and renderQueue -1 makes the material
                    // use the shader's own queue.
                    case BlendMode.Opaque:
                        standardShaderMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                        standardShaderMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                        standardShaderMaterial.SetInt("_ZWrite", 1);
                        standardShaderMaterial.DisableKeyword("_ALPHATEST_ON");
                        standardShaderMaterial.DisableKeyword("_ALPHABLEND_ON");
                        standardShaderMaterial.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                        standardShaderMaterial.renderQueue = -1;
                        break;
                    // Cutout: still opaque blending with depth writes, but alpha testing is on and
                    // the queue is 2450, Unity's alpha-test queue.
                    case BlendMode.Cutout:
                        standardShaderMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                        standardShaderMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                        standardShaderMaterial.SetInt("_ZWrite", 1);
                        standardShaderMaterial.EnableKeyword("_ALPHATEST_ON");
                        standardShaderMaterial.DisableKeyword("_ALPHABLEND_ON");
                        standardShaderMaterial.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                        standardShaderMaterial.renderQueue = 2450;
                        break;
                    // Fade: standard alpha blending, so colour and highlights fade together; no
                    // depth writes and the transparent queue 3000, so it draws after opaque
                    // geometry.
                    case BlendMode.Fade:
                        standardShaderMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                        standardShaderMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                        standardShaderMaterial.SetInt("_ZWrite", 0);
                        standardShaderMaterial.DisableKeyword("_ALPHATEST_ON");
                        standardShaderMaterial.EnableKeyword("_ALPHABLEND_ON");
                        standardShaderMaterial.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                        standardShaderMaterial.renderQueue = 3000;
                        break;
                    // Transparent: premultiplied alpha, with One as the source factor, so
                    // highlights stay visible as alpha falls; also no depth writes and queue 3000.
                    case BlendMode.Transparent:
                        standardShaderMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                        standardShaderMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                        standardShaderMaterial.SetInt("_ZWrite", 0);
                        standardShaderMaterial.DisableKeyword("_ALPHATEST_ON");
                        standardShaderMaterial.DisableKeyword("_ALPHABLEND_ON");
                        standardShaderMaterial.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                        standardShaderMaterial.renderQueue = 3000;
                        break;
                }
        
    }

}
