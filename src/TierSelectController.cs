/*
 * Drives the world-selection menu. It builds one TierSheet for each database tier that has level
 * data and lays them out sheetSize apart inside scrollingRoot. Touch drags scroll between them,
 * and Update eases toward the snapped tier. On start it jumps to the tier holding the lowest first
 * unplayed level, or else to the first locked tier the player can afford. SnapIndex keeps the
 * title text in step with the current tier. It also holds handlers for a shop overlay, a
 * lite-version purchase dialog and a money grant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TierSelectController : MonoBehaviour 
{
    public TierMenuDatabase tierDatabase;
    public TierSheet tierPicturePrefab;
    public GameObject powerConfiguration;
    public int selectedPowerSlot = -1;
    public Transform scrollingRoot;
    public TextMesh tierNameText;
    public float snapSpeed = 1.0f;
    public float sheetSize = 480.0f;
    public float swipeThreshold = 2.0f;

    private int snapIndex = 0;
    private bool dragging = false;
    private float dragVelocity = 0.0f;
    private Vector2 lastPos = Vector2.zero;
    /// <summary>
    /// Holds only the sheets actually created, so its count can be below tierDatabase.tiers.Count;
    /// it bounds the page chosen when a finger is released.
    /// </summary>
    private List<TierSheet> tierSheets = new List<TierSheet>();

    private enum State
    {
        Browse,
        ShowUnlock,
    }
    /// <summary>
    /// ShowUnlock pauses scrolling in Update until delay runs out.
    /// </summary>
    private State state = State.Browse;

    // This is used to exit out of the tierselect menu
    // to the complete store when building for lite
    public static bool CompleteLite = false;
    private float delay;
    private GameObject shopView;
    private float scroolRootY;

    void Awake()
    {
        // Hides the prefab itself so that only the copies activated in Start are seen.
        tierPicturePrefab.gameObject.SetActiveRecursively(false);
    }

    void Start() 
    {
        int i = 0;
        foreach (TierMenuDatabase.TierMenuInfo tierMenuInfo in tierDatabase.tiers)
        {
            // Only the first DataScript.Tiers.Count database entries get sheets, because i counts
            // every entry, including skipped ones.
            if (i < DataScript.Tiers.Count)
            { 
                TierSheet newPic = (TierSheet)Instantiate(tierPicturePrefab);
                newPic.gameObject.SetActiveRecursively(true);

                newPic.controller = this;
                newPic.transform.parent = scrollingRoot;

                // Sheet i sits at x = -i * sheetSize inside the root, so moving the root to +i *
                // sheetSize centres it; tier 2 with sheetSize 480 sits at -960.
                newPic.transform.localPosition = new Vector3(i * -sheetSize, 0, 0);
                // Tilts each sheet by a random angle between -5 and 5 degrees.
                newPic.transform.localRotation = Quaternion.AngleAxis(UnityEngine.Random.value * 10.0f - 5.0f, Vector3.forward);
        
                newPic.Configure(i, tierMenuInfo.texture);
                tierSheets.Add(newPic);
            }
            else
            {
                Debug.Log("Skipping tier, since no levels in DataScript: " + tierMenuInfo.title);
            }
            i++;
        }

        // SnapIndex is still 0 here, so the first tier's title shows until JumpToBestPage sets the
        // page.
        tierNameText.text = tierDatabase.tiers[SnapIndex].title;
        
        JumpToBestPage();

        // If the tier complete was in the lite version, and we are really trying
        // to get them to buy
        if (TierSelectController.CompleteLite == true)
        {
            TierSelectController.CompleteLite = false;
            UITextDialog dialog  = UITextDialog.Create(gameObject, "Lite Version", "Buy full version !", null, "Buy!");
            dialog.transform.position += new Vector3( 0, 0, 20 );
        }
    }

    void DialogConfirm()
    {
        DirectorScript.Instance.BuyFull();
    }
    void DialogCancel()
    {
    }

    /// <summary>
    /// Picks the starting tier. The first pass finds the smallest first-unplayed level index from 1
    /// to 7 across tiers, and ties keep the earlier tier; first unplayed levels of 0, 3 and 3
    /// choose tier 1. If none is found, it picks the first tier that is still locked but whose coin
    /// and feather conditions are met, or else tier 0.
    /// </summary>
    void JumpToBestPage()
    {
        int index = 0;
        // 8 acts as the not-found value, so first unplayed levels of 8 or more are never chosen.
        int sheetToShow = 8;
        for(int i = 0; i < DataScript.Tiers.Count; ++i)
        {
            int unplayed = Persistence.GetFirstUnplayedLevel(i);
            if( unplayed > 0 && unplayed < sheetToShow )
            {
                sheetToShow = unplayed;
                index = i;
            }
        }

        // If we didn't find our sheet from the first level, than we check
        // for the earliest sheet we can open and show that.
        if( sheetToShow == 8 )
        {
            index = 0;
            int count = 0;
            foreach (DataScript.TierInfo tierInfo in DataScript.Tiers)
            {
                // The coin condition is ignored when IsNewVersion is set, and the feather
                // threshold switches to unlockThresholdNew.
                if (Persistence.IsTierLocked(count) && 
                    (Persistence.IsNewVersion || Persistence.GetMoney() >= tierInfo.coinThreshold) &&
                    Persistence.GetTotalUnlockedFeathers() >= (Persistence.IsNewVersion ? tierInfo.unlockThresholdNew : tierInfo.unlockThreshold))
                {
                    index = count;
                    break;
                }
                count++;
            }
        }

        SnapIndex = index;
        // Sets the position directly rather than easing, so the menu opens already on that tier.
        scrollingRoot.localPosition = new Vector3(SnapIndex * sheetSize, scrollingRoot.localPosition.y, 0);
    }

    public bool CanSelect(int index)
    {
        // Only the sheet currently snapped to the centre reacts to taps.
        return SnapIndex == index;
    }

    /// <summary>
    /// Toggles the shop overlay: a second call destroys the overlay the first call made. While the
    /// overlay exists, OnFingerBeginGlobally starts no drags.
    /// </summary>
    private void ShowShop()
    {
        if( shopView != null )
        {
            DestroyObject(shopView);
            shopView = null;
        }
        else
        {
            shopView =  DirectorScript.Instance.InstantiateShopOverlay();
            shopView.transform.localPosition = new Vector3(0, 0, 10);
        }
    }

    /// <summary>
    /// Scales the UI camera's orthographic size against a 3:2 layout: a 16:9 screen, about 1.78,
    /// gives 16 * 1.5 / 1.78, about 13.5. A zero screen height leaves the camera untouched.
    /// </summary>
    void AdjustForPlatformAspect()
    {
        float targetAspect = 3.0f / 2.0f;
        float currentAspect = 0.0f;

        if (Screen.height > 0)
        {
            currentAspect = (float)Screen.width / Screen.height;
        }

        if(currentAspect != 0)
        {
            Camera camera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
            camera.orthographicSize = 16 * (targetAspect / currentAspect);
        }
    }

    private int SnapIndex 
    {
        get
        {
            return snapIndex;
        }
        set
        {
            // Clamps to the database's tier range and updates the title; OnFingerEndGlobally
            // narrows the result further to the sheets actually built.
            snapIndex = Mathf.Clamp(value, 0, tierDatabase.tiers.Count - 1);
            tierNameText.text = tierDatabase.tiers[snapIndex].title;
        }
    }
    void Update() 
    {
        if( state == State.ShowUnlock )
        {
            // In ShowUnlock every frame returns early, freezing the scroll, until delay counts
            // down to zero or below.
            if( delay > 0.0f )
            {
                delay -= Time.deltaTime;
                return;
            }
            else
            {
                state = State.Browse;
            }
        }
        if (!dragging)
        {
            // Closes a fraction of the gap to SnapIndex * sheetSize each frame, easing the centred
            // sheet into place.
            float offsetDiff = (SnapIndex * sheetSize - scrollingRoot.localPosition.x) * snapSpeed * Time.deltaTime;
            scrollingRoot.localPosition += new Vector3(offsetDiff, 0, 0);

        }
        else
        {
            dragVelocity *= 0.5f;
        }
    }

    void GoLeft()
    {
        dragging = false;
    }

    void GoRight()
    {
        dragging = false;
    }

    // This is called in the settings menu when we want to give more money for testing
    void GiveMoney()
    {
        int money = Persistence.GetMoney();
        Persistence.SetMoney(money + 1000);
        // Force a fade to the current scene, which will cause us to refresh the visual state of things
        DirectorScript.Instance.FadeToScene(Application.loadedLevelName,0.2f, 0.2f, Color.white, true, true);
    }

    void Crash1()
    {
        Debug.Log("Force native crash");
    }

    void Crash2()
    {
        Debug.Log("Raise unhandled exception");
    }

    void Crash3()
    {
        Debug.Log("Force managed crash");
    }

    void OnFingerBeginGlobally(TouchInfo info)
    {
        // No drag starts while the shop overlay is open.
        if( shopView != null )
            return;
        
        lastPos = info.position;
        dragging = true;
    }

    void OnFingerMoveGlobally(TouchInfo info)
    {
        if (!dragging) return;

        float xDiff = info.position.x - lastPos.x;
        // Same scaling as in the page swiper: a 100-pixel move on a 480-pixel-wide screen gives 10
        // units.
        dragVelocity = xDiff * (48.0f / Screen.width);

        scrollingRoot.localPosition -= new Vector3(dragVelocity, 0, 0);

        lastPos = info.position;
    }

    void OnFingerEndGlobally(TouchInfo info)
    {
        dragging = false;
        // A negative velocity means the finger moved left, which advances to the next tier.
        if (dragVelocity < -swipeThreshold)
        {
            SnapIndex++;
            dragVelocity = 0.0f;
        }
        else if (dragVelocity > swipeThreshold)
        {
            SnapIndex--;
            dragVelocity = 0.0f;
        }
        else
        {
            int newIndex = Mathf.RoundToInt(scrollingRoot.localPosition.x / sheetSize);
            SnapIndex = newIndex;
        }
        // Limits the result to the sheets actually built, which can be fewer than the database
        // tiers.
        SnapIndex = Mathf.Min(tierSheets.Count - 1, SnapIndex);
        SnapIndex = Mathf.Max(0, SnapIndex);
    }
    /// <summary>
    /// This is the selected power up from the power config menu
    /// </summary>
    public void SelectingPowerup(int powerupIndex)
    {
        shopView.SetActiveRecursively(false);
    }
}
