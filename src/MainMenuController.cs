/*
 * Sets up the main menu when it starts: it hides the news dialog and news sign, applies the saved
 * skin to the character, and shows buttons according to OpenFeintFacade and AppConfig. The
 * parameterless handlers open the news dialog or in-app web views.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    public UINewsDialog newsDialog;
    public BallCharacter character;
    public GameObject gameCenterButton;
    public GameObject openFeintButton;
    public GameObject resetSign;
    public GameObject newsSign;

    void Start()
    {
        newsDialog.gameObject.SetActiveRecursively(false);
        string equippedSkin = Persistence.EquippedSkin();
        // An empty or missing saved skin leaves the character's current skin in place.
        if (!string.IsNullOrEmpty(equippedSkin))
        {
            character.SetSkin(equippedSkin);
        }

        gameCenterButton.SetActiveRecursively(false);
        openFeintButton.SetActiveRecursively(OpenFeintFacade.isInitialized());

        resetSign.SetActiveRecursively(AppConfig.ALLOW_RESET);

        newsSign.SetActiveRecursively(false);
    }

    void ShowNews()
    {
        // News is loaded and the badge cleared before the dialog is shown.
        DirectorScript.Instance.LoadNews();
        DirectorScript.Instance.ClearNewsBadge();
        newsDialog.Show();
    }

    void Facebook()
    {
        Debug.Log("Show facebook");
        EtceteraAndroid.showWebView("Facebook", "http://m-facebook.game.example");
    }
    void Twitter()
    {
        Debug.Log("Show twitter");
        EtceteraAndroid.showWebView("Twitter", "http://m-twitter.game.example");
    }
    void Feedback()
    {
        Debug.Log("Leave feedback");
    }
}
