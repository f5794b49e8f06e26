/*
 * Mirrors this camera's image left to right while XFlip is set, by flipping its projection before
 * culling and reversing face culling only while this camera renders.
 */
using UnityEngine;

public class InvertCamera : MonoBehaviour {
    public Camera thisCamera;
    public bool XFlip = false;
    private bool flipped = false;
 
    void OnPreCull () {
        if (XFlip) {
            thisCamera.ResetWorldToCameraMatrix ();
            thisCamera.ResetProjectionMatrix ();
            thisCamera.projectionMatrix = thisCamera.projectionMatrix * Matrix4x4.Scale (new Vector3 (-1, 1, 1));
            flipped = true;
        } else if (flipped) {
            thisCamera.ResetProjectionMatrix ();
            flipped = false;
        }
    }
 
    void OnPreRender () {
        if (XFlip) {
            // Mirroring reverses triangle winding, so culling is inverted to keep front faces
            // visible; OnPostRender turns it back so other cameras are unaffected.
            GL.invertCulling = true;
        }
    }
   
    void OnPostRender () {
        if (XFlip) {
            GL.invertCulling = false;
        }
    }
}
