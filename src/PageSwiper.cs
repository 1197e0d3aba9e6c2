/*
 * Scrolls a row of pages horizontally with touch drags and snaps to whole pages. Finger events
 * move scrollingRoot directly and record a velocity for each move. On release, a fast swipe steps
 * one page; otherwise the nearest page by position is chosen. Update then eases the root toward
 * Page * sheetSize. Setting Page clamps it and toggles the left and right indicators.
 */
using UnityEngine;

public class PageSwiper : MonoBehaviour 
{
    public Transform scrollingRoot;
    public int numPages;
    public float snapSpeed = 1.0f;
    public float sheetSize = 480.0f;
    public float swipeThreshold = 2.0f;
    public GameObject leftIndicator;
    public GameObject rightIndicator;

    private float dragVelocity = 0.0f;
    private Vector2 lastPos = Vector2.zero;
    private bool dragging = false;
    private int snapIndex = 0;

    void OnFingerBeginGlobally(TouchInfo info)
    {
        lastPos = info.position;
        dragging = true;
    }

    void OnFingerMoveGlobally(TouchInfo info)
    {
        if (!dragging) return;

        float xDiff = info.position.x - lastPos.x;
        // Scales pixel movement by screen width: a 100-pixel move on a 480-pixel-wide screen gives
        // 10 units.
        dragVelocity = xDiff * (48.0f / Screen.width);
        scrollingRoot.localPosition -= new Vector3(dragVelocity, 0, 0);
        lastPos = info.position;
    }

    void OnFingerEndGlobally(TouchInfo info)
    {
        dragging = false;
        // Moving the finger left gives a negative velocity and steps to the next page; with
        // swipeThreshold 2, a velocity of -3 advances one page.
        if (dragVelocity < -swipeThreshold)
        {
            Page++;
            dragVelocity = 0.0f;
        }
        else if (dragVelocity > swipeThreshold)
        {
            Page--;
            dragVelocity = 0.0f;
        }
        else
        {
            // Rounds the position to the nearest page: x = 700 with sheetSize 480 gives 1.46,
            // which rounds to page 1.
            int newIndex = Mathf.RoundToInt(scrollingRoot.localPosition.x / sheetSize);
            Page = newIndex;
        }
        Page = Mathf.Min(numPages - 1, Page);
        Page = Mathf.Max(0, Page);
    }
    
    void Update()
    {
        float offsetDiff = (Page * sheetSize - scrollingRoot.localPosition.x);

        if (!dragging)
        {
            // Moves a fraction of the remaining gap each frame, so motion slows near the target;
            // with snapSpeed 1 at 60 frames per second, about 1/60 of the gap closes per frame.
            float shouldAdjust = offsetDiff *  snapSpeed * Time.deltaTime;
            scrollingRoot.localPosition += new Vector3(shouldAdjust, 0, 0);
        }
        else
        {
            // While a finger is down the velocity halves each frame, so holding still before
            // release drops it below the swipe threshold.
            dragVelocity *= 0.5f;
        }
    }

    public int Page
    {
        get
        {
            return snapIndex;
        }
        set
        {
            snapIndex = Mathf.Clamp(value, 0, numPages - 1);
            bool any = true;
            if(leftIndicator != null)
                leftIndicator.SetActiveRecursively(any && snapIndex > 0);
            if (rightIndicator != null)
                rightIndicator.SetActiveRecursively(any && snapIndex < numPages - 1);
        }
    }

    public void GoToPageImmediately(int newPage)
    {
        Page = newPage;
        // Places the root exactly at the page offset, so Update has no gap left to ease.
        scrollingRoot.localPosition = new Vector3(Page * sheetSize, scrollingRoot.localPosition.y, scrollingRoot.localPosition.z);
    }
}
