/*
 * Shows a cursor image under the finger. It appears when a touch begins, follows the touch while
 * it moves by converting the screen point into the canvas's local space and then into world space,
 * and hides when the touch ends or is cancelled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThumbTrackerController : MonoBehaviour {
    private bool detectMouseButtonDown = false;
    public Canvas parentCanvas;
    public Image cursorImage;
    private Vector2 movePos;
    private Vector3 mousePos;
   

    void Update()
    {
        foreach (var touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                cursorImage.gameObject.SetActive(true);
            }

            if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
            {
                // With several fingers down, the last touch handled in the frame sets the cursor
                // position.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(this.parentCanvas.transform as RectTransform, touch.position, parentCanvas.worldCamera, out movePos);
                mousePos = this.parentCanvas.transform.TransformPoint(movePos);
                cursorImage.transform.position = mousePos;
            }

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                cursorImage.gameObject.SetActive(false);
            }
        }
    }
}
