using UnityEngine;

[ExecuteInEditMode]
public class AdjustCameraView : MonoBehaviour
{
    // reference to camera
    private Camera m_Camera;
    // scale factor for reference size
    private float m_ScaleFactor;

    [Range(0, 1)]
    public float m_WidthToHeightRatio = 1;
    public float m_ReferenceFieldOfView = 60;
    public Vector2 m_ReferenceResolution = new Vector2(1536.0f, 2048.0f);


    void Awake()
    {
        m_Camera = GetComponent<Camera>();
        if (m_Camera == null)
        {
            // Falls back to the main camera when this object has no Camera of its own.
            m_Camera = Camera.main;
        }
        UpdateFieldOfView();
    }


    void UpdateFieldOfView()
    {
        // the scale factor will be 1 if the current resolution dimension area is same as the reference resolution
        float horScale = Mathf.Log(Screen.width / m_ReferenceResolution.x, 2);
        float verScale = Mathf.Log(Screen.height / m_ReferenceResolution.y, 2);
        // Lerping the base-2 logs blends the two scales geometrically. At 0 only the width counts,
        // at 1 only the height. For example, 768x1024 against 1536x2048 gives a factor of 0.5 and
        // a field of view of 30.
        float logWeightedAverage = Mathf.Lerp(horScale, verScale, m_WidthToHeightRatio);
        m_ScaleFactor = Mathf.Pow(2, logWeightedAverage);
        m_Camera.fieldOfView = m_ReferenceFieldOfView * m_ScaleFactor;

    }
}
