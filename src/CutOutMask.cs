/*
 * Draws an Image through a fresh copy of its usual rendering material, with the stencil comparison
 * set to NotEqual.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutOutMask : Image
{
    #region Properties

    public override Material materialForRendering
    {
        get
        {
            Material result = new Material(base.materialForRendering);
            result.SetInt("_StencilComp", (int) UnityEngine.Rendering.CompareFunction.NotEqual);
            return result;
        }
    }

    #endregion
}
