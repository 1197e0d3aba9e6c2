/*
 * Runs the options screen, which has a Facebook login toggle whose label follows the session state
 * and a hidden unlock-code prompt opened by shaking the device. Update compares each frame's
 * accelerometer reading with the previous one. Two seconds of continuous shaking shows a native
 * text prompt and sets isShowingReviewersUnlock, which stops shake checks until the prompt is
 * cancelled or the entered code has been checked by a server request. The prompt and Facebook
 * callbacks are static events, so each handler unsubscribes itself before acting.
 */
using UnityEngine;
using System.Collections;

public class OptionsController : MonoBehaviour
{
    public GameObject facebookOption;

    // Reviewers unlock stuff
    private Vector3 lastAcceleration;
    private bool isShaking;
    private float shakeTimeStarted;
    /// <summary>
    /// Time of the latest frame judged as shaking; a gap longer than requiredNoShakeTime after it
    /// ends the shake.
    /// </summary>
    private float shakeTimeUpdated;
    private float requiredShakeTime;
    private float requiredNoShakeTime;
    /// <summary>
    /// While true, Update skips all shake detection, so a second prompt cannot open.
    /// </summary>
    private bool isShowingReviewersUnlock;
    private int reviewersUnlockCoins;

    void Start()
    {
        RefreshFacebookText();

        isShaking = false;
        requiredShakeTime = 2.0f;
        requiredNoShakeTime = 0.5f;
        isShowingReviewersUnlock = false;
        reviewersUnlockCoins = 100000;
    }

    void Update()
    {
        if (!isShowingReviewersUnlock)
        {
            // The 0.3 threshold applies per axis to the change in acceleration since the previous
            // frame.
            if (IsShaking(0.3f))
            {
                if (!isShaking)
                {
                    Debug.Log("Shaking started!");
                    // Only the first shaking frame sets the start time; later shaking frames only
                    // refresh shakeTimeUpdated.
                    shakeTimeStarted = Time.time;
                }

                shakeTimeUpdated = Time.time;
                isShaking = true;
                Debug.Log(Time.time - shakeTimeStarted);

                // Example: shaking that starts at time 5.0 with no pause longer than 0.5 opens the
                // prompt on the first frame after 7.0.
                if (Time.time - shakeTimeStarted > requiredShakeTime)
                {
                    Debug.Log("asdas");
                    string title = "Reviewers Unlock";
                    string message = "Please enter the reviewers unlock code";
                    string defaultText = string.Empty;

                    // Handlers are attached before the prompt is shown, and whichever one runs
                    // removes both.
                    SubscribeReviewersUnlockPromptCallbacks();
                    EtceteraAndroid.showAlertPrompt(title, message, string.Empty, defaultText, "Ok", "Cancel");

                    isShowingReviewersUnlock = true;
                    isShaking = false;
                }
            }
            else if (isShaking && Time.time - shakeTimeUpdated > requiredNoShakeTime)
            {
                // A pause counts only after more than half a second with no shaking frame; shorter
                // pauses keep the original start time.
                Debug.Log("Shaking stopped!");
                isShaking = false;
            }

            // Stored each frame while no prompt is open, so IsShaking compares against the
            // previous frame's reading.
            lastAcceleration = Input.acceleration;
        }
    }

    /// <summary>
    /// Requires at least two of the three axes to change by more than the threshold, so a jolt
    /// along one axis alone does not count; deltas of 0.4, 0.35 and 0.1 with threshold 0.3 return
    /// true.
    /// </summary>
    private bool IsShaking(float threshold)
    {
        float deltaX = Mathf.Abs(lastAcceleration.x - Input.acceleration.x);
        float deltaY = Mathf.Abs(lastAcceleration.y - Input.acceleration.y);
        float deltaZ = Mathf.Abs(lastAcceleration.z - Input.acceleration.z);

        return (deltaX > threshold && deltaY > threshold) ||
               (deltaX > threshold && deltaZ > threshold) ||
               (deltaY > threshold && deltaZ > threshold);
    }

    private void SubscribeReviewersUnlockPromptCallbacks()
    {
        EtceteraAndroidManager.promptFinishedWithTextEvent += ReviewersUnlockPromptTextEntered;
        EtceteraAndroidManager.promptCancelledEvent += ReviewersUnlockPromtCancelled;
    }

    private void UnsubscribeReviewersUnlockPromptCallbacks()
    {
        EtceteraAndroidManager.promptFinishedWithTextEvent -= ReviewersUnlockPromptTextEntered;
        EtceteraAndroidManager.promptCancelledEvent -= ReviewersUnlockPromtCancelled;
    }

    /// <summary>
    /// Posts the device identifier and the entered code as a form and waits for the response. A
    /// body of exactly "valid" adds reviewersUnlockCoins to the stored money. "deprecated" and any
    /// other body show failure alerts, and a request error shows a try-again alert.
    /// </summary>
    private IEnumerator CheckReviewersUnlockCode(string unlockCode)
    {
        WWWForm form = new WWWForm();
        form.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
        form.AddField("unlock_code", unlockCode);
        string checkUnlockUrl = "http://api.game.example/game/check_reviewers_unlock_code";
        WWW www = new WWW(checkUnlockUrl, form);

        yield return www;

        if (www.error == null)
        {
            if (www.text == "valid")
            {
                Persistence.SetMoney(Persistence.GetMoney() + reviewersUnlockCoins);
                EtceteraAndroid.showAlert("Unlock Successful", "There you go; 100K coins - spend them wisely :)", "OK");
            }
            else if (www.text == "deprecated")
            {
                EtceteraAndroid.showAlert("Unlock Deprecated", "The unlock code was deprecated.", "OK");
            }
            else
            {
                EtceteraAndroid.showAlert("Unlock Failed", "The unlock code was invalid.", "OK");
            }
        }
        else
        {
            EtceteraAndroid.showAlert("Unlock Failed", "It was not possible to check the unlock code at this time. Please try again later.", "OK");
        }

        // Reached on every outcome, so shake detection resumes only once the check has finished.
        isShowingReviewersUnlock = false;
    }

    private void ReviewersUnlockPromptTextEntered( string unlockCode )
    {
        UnsubscribeReviewersUnlockPromptCallbacks();
        // Shake detection stays off until the coroutine ends.
        StartCoroutine(CheckReviewersUnlockCode(unlockCode));
    } 

    private void ReviewersUnlockPromtCancelled()
    {
        UnsubscribeReviewersUnlockPromptCallbacks();
        // Cancelling re-enables shake detection at once, since no check runs.
        isShowingReviewersUnlock = false;
    } 

    /// <summary>
    /// Sets the option label from the current session state; it runs at start, after logout and
    /// after each login result.
    /// </summary>
    private void RefreshFacebookText()
    {
        TextMesh textMesh = facebookOption.GetComponent<TextMesh>();
        
        bool isFacebookLoggedIn = FacebookAndroid.isSessionValid();

        if (isFacebookLoggedIn)
        {
            textMesh.text = "Logout of Facebook";
        }
        else
        {
            textMesh.text = "Login to Facebook";
        }
    }

    void FacebookToggle()
    {
        bool isFacebookLoggedIn = FacebookAndroid.isSessionValid();

        if (isFacebookLoggedIn)
        {
            Debug.Log("Facebook logout");
            // Logout refreshes the label at once, while login refreshes it only from the result
            // callbacks.
            FacebookAndroid.logout();
            RefreshFacebookText();
        }
        else
        {
            Debug.Log("Facebook login");
            FacebookLoginSubscribe();
            FacebookAndroid.showLoginDialog();
        }
    }

    private void FacebookLoginSubscribe()
    {
        // Removing first keeps repeated taps from attaching the handlers twice, which would make
        // them run more than once per result.
        FacebookLoginUnsubscribe();
        FacebookAndroidManager.authDidSucceedEvent += FacebookLoggedIn;
        FacebookAndroidManager.authDidFailEvent += FacebookLoginFailed;
    }

    private void FacebookLoginUnsubscribe()
    {
        FacebookAndroidManager.authDidSucceedEvent -= FacebookLoggedIn;
        FacebookAndroidManager.authDidFailEvent -= FacebookLoginFailed;
    }

    void OnDestroy()
    {
        // A screen left while a login is pending no longer hears of it.
        FacebookLoginUnsubscribe();
    }

    private void FacebookLoggedIn()
    {
        FacebookLoginUnsubscribe();
        RefreshFacebookText();
    }

    private void FacebookLoginFailed(string error)
    {
        FacebookLoginUnsubscribe();
        RefreshFacebookText();
        // The error text from the failure event is placed inside the alert message.
        EtceteraAndroid.showAlert("Facebook Login Failed", string.Format("It was not possible to log in to Facebook at this time ({0}). Please try again later.", error), "OK");
    }
}
