/*
 * Keeps the horizontal field of view from a design-time portrait resolution fixed on any screen,
 * then tweens the camera's field of view and position to suit the level type. Start caches the
 * starting position and the horizontal angle, so UpdateCameraFieldOfView must run after Start.
 * When the field of view tween completes, the gem target is updated.
 */
using DG.Tweening;
using UnityEngine;

[ExecuteInEditMode, RequireComponent(typeof(Camera))]
public class VertMinusCameraFOV : MonoBehaviour
{
    public float designTimeVerticalFieldOfView = 60f;
    public int designTimeWidth = 1125; // The horizontal dimension you designed the app to run at
    public int designTimeHeight = 2436; // The vertical dimension you designed the app to run at

    public float ratioMultiplierForBonusLevel = 1.66f;

    float ratioMultiplierForSuperLevel = 3.5f;

    Vector3 cameraPosition;
    float hFOVInRads;

    private float fov;
    private Camera m_Camera;

    void Start()
    {
        m_Camera = GetComponent<Camera>();
        cameraPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);

        float dx = (float)designTimeWidth / designTimeHeight;
        float vFOVInRads = designTimeVerticalFieldOfView * Mathf.Deg2Rad;
        // Example: 1125/2436 ≈ 0.462, and tan(30°) × 0.462 ≈ 0.267, so a 60° vertical view gives a
        // horizontal view of about 29.9°.
        hFOVInRads = 2f * Mathf.Atan(Mathf.Tan(vFOVInRads / 2f) * dx); // Fixed FOV horizontally
    }

    public void UpdateCameraFieldOfView()
    {
        UpdateCameraFieldOfView(LevelType.Simple);
    }

    public void UpdateCameraFieldOfView(LevelType type)
    {
        float ratio = (float)Screen.width / Screen.height;
        // Calculate FOV see https://en.wikipedia.org/wiki/Field_of_view#Cameras
        float vFOVInRads = 2f * Mathf.Atan(Mathf.Tan(hFOVInRads / 2f) / ratio);

        fov = vFOVInRads * Mathf.Rad2Deg;
        // At a ratio of 0.6 or more, 10 degrees are added to the field of view.
        if (ratio >= 0.6f)
        {
            fov += 10;
        }
        // A Simple level counts as a bonus level when the current level's tableId is not 1. A Boss
        // level is never a bonus level.
        bool isBonus = type == LevelType.Bonus || (type == LevelType.Simple ? GamePlayData.CurrenLevelModel.tableId != 1 : false);
        if (isBonus || type == LevelType.Boss)
        {
            float superCamOffset = ratio * ratioMultiplierForSuperLevel;
            // The offset is capped at 2.1: a ratio of 0.75 gives 2.625, which drops to 2.1, and a
            // bonus level then divides it by 1.66 to about 1.27.
            if(superCamOffset > 2.1f)
            {
                superCamOffset = 2.1f;
            }
            if (isBonus)
            {
                superCamOffset = superCamOffset / ratioMultiplierForBonusLevel;
            }

            float camZ = cameraPosition.z - superCamOffset;
            var camPos = new Vector3(cameraPosition.x, cameraPosition.y, camZ);
            transform.DOKill();
            transform.DOMove(camPos, .25f).SetEase(Ease.Linear);
            if (ratio >= 0.55f)
            {
                int rows = GamePlayData.CurrenLevelModel.rows;
                // With 8 rows the multiplier is 12.5, and each extra row adds 1.
                float multiplier = 12.5f + (rows - 8);
                fov += ratio * multiplier;
            }

        }
        else
        {
            transform.DOKill();
            transform.DOMove(cameraPosition, .15f).SetEase(Ease.Linear);
        }
        m_Camera.DOKill();
        m_Camera.DOFieldOfView(fov, .18f).SetEase(Ease.Linear).OnComplete(() => { 
            Singleton<GamePlayController>.Instance.UpdateGemTarget();
        });
    }
}
