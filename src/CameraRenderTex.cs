/*
 * Gives a child camera its own 256×256 render texture so UI can show what it sees, and exposes the
 * camera, the texture and a Pos child where models to be filmed are placed.
 */
using UnityEngine;

public class CameraRenderTex : MonoBehaviour
{
    private Camera m_Camera;

    private RenderTexture m_Render;

    private GameObject m_Pos;
    

    private void Awake()
    {
        m_Camera = Gutil.FindChirdInParent("Camera",transform).GetComponent<Camera>();
        m_Pos = Gutil.FindChirdInParent("Pos", transform);
        // The texture is created here and owned by this component, and OnDestroy releases it.
        m_Render = new RenderTexture(256, 256, 1, RenderTextureFormat.ARGB32);
        m_Camera.targetTexture = m_Render;
    }

    private void OnDestroy()
    {
        // The camera is detached from the texture before the texture is destroyed.
        m_Camera.targetTexture = null;
        Destroy(m_Render);
        m_Render = null;
    }

    public GameObject GetPos()
    {
        return m_Pos;
    }

    public RenderTexture GetRenderTex()
    {
        return m_Render;
    }

    public GameObject GetCamera()
    {
        return m_Camera.gameObject;
    }
    
}
