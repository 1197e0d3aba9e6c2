/*
 * Shows one world card in the selection menu and handles taps on it. Configure, which
 * TierSelectController calls after instantiating the card, sets the texture, the title and the
 * best medal count. For locked tiers it also shows the feather and coin requirements, with the
 * text pulsing when the player falls short. Tapped acts only for the centred card: it opens level
 * select, asks to buy the full version, explains what is missing, or offers to spend coins.
 * DialogConfirm then acts on the chosen Question.
 */
using UnityEngine;
using System.Collections.Generic;

public class TierSheet : MonoBehaviour 
{
    public List<GameObject> medals;
    public TierSelectController controller;
    public GameObject textureHolder;
    public TextMesh titleMesh;
    public TextMesh titleShadowMesh;
    public Transform lockRoot;
    public GameObject UnlockableSign;
    public TextMesh medalText;
    public TextMesh medalTextShadow;
    public TextMesh coinsNeededText;
    public TextMesh feathersNeededText;
    public Renderer coinModel;
    public Renderer featherModel;
    

    private int tierIndex;
    private DataScript.TierInfo tierInfo;

    /// <summary>
    /// Identifies which prompt Tapped opened; DialogConfirm switches on it.
    /// </summary>
    private enum Question
    {
        Buy,
        GotoBank,
        NeedFeathers,
        BuyFullVersion,
    }

    public void Configure(int tierIndex, Texture texture)
    {
        this.tierIndex = tierIndex;
        textureHolder.renderer.material.SetTexture("_MainTex", texture);

        bool isLocked = Persistence.IsTierLocked(this.tierIndex);
        lockRoot.gameObject.SetActiveRecursively(isLocked);
        tierInfo = DataScript.GetTierInfo(tierIndex);


        // Counts levels by medal count: index 0 holds levels with 1 medal, index 1 with 2, and
        // index 2 with 3, so a level with score.medals 3 increments totalMedals[2].
        List<int> totalMedals = new List<int>() { 0, 0, 0 };
        for (int i = 0; i < 9; ++i) // 9 levels, hardcoded here
        {
            Persistence.ScoreStatus score = Persistence.GetScoreStatus(tierIndex, i);
            // Locked levels are not counted, even if a score is stored for them.
            if( score.medals > 0 && Persistence.IsLevelLocked(tierIndex, i) == false )
            {
                ++totalMedals[score.medals-1];
            }
        }

        // Picks the highest medal count that any level reached; counts of 4, 0 and 2 give
        // medalIndex 2 and display 2.
        int medalIndex = 0;
        if( totalMedals[1] > 0 )
            medalIndex = 1;
        if( totalMedals[2] > 0 )
            medalIndex = 2;

        // False only when no counted level has any medal, because medalIndex leaves 0 only for a
        // non-zero count.
        bool showMedals = totalMedals[medalIndex] > 0;

        medalText.gameObject.SetActiveRecursively(showMedals);
        if (showMedals)
        {
            medalTextShadow.text =
            medalText.text = totalMedals[medalIndex].ToString();
            medalTextShadow.text = totalMedals[medalIndex].ToString();
        }

        for( int i = 0; i < 3; ++i )
        {
            // Activates only the icon matching medalIndex, and none when no medals are shown.
            medals[i].SetActiveRecursively( i == medalIndex && showMedals );
        }

        titleMesh.text = tierInfo.title;
        titleShadowMesh.text = tierInfo.title;

        if( isLocked )
        {
            // IsNewVersion selects which feather threshold applies; Tapped and JumpToBestPage make
            // the same choice.
            int unlockThreshold = Persistence.IsNewVersion ? tierInfo.unlockThresholdNew : tierInfo.unlockThreshold;
            feathersNeededText.text = unlockThreshold.ToString();
            // Tint the text red/gray if we don't have enough to unlock
            bool hasEnoughFeathers = Persistence.GetTotalUnlockedFeathers() >= unlockThreshold;
            feathersNeededText.GetComponent<ColorPulsator>().enabled = !hasEnoughFeathers;

            // Defaults to true so that, when coins are not required, the unlockable sign depends
            // on feathers alone.
            bool hasEnoughCoins = true;
            // Only show this stuff if we are buying with coins
            if (!Persistence.IsNewVersion)
            {
                coinsNeededText.text = tierInfo.coinThreshold.ToString();
                // Tint the text red/gray if we don't have enough to unlock
                hasEnoughCoins = Persistence.GetMoney() >= tierInfo.coinThreshold;
                coinsNeededText.GetComponent<ColorPulsator>().enabled = !hasEnoughCoins;
            }
            else
            {
                // If the player has bought the extra medals, we will hide the coins stuff, and move
                // the feathers so they are centered
                coinModel.enabled = false;
                coinsNeededText.GetComponent<Renderer>().enabled = false;

                // Shifts the feather text and icon by the same offset, into the space the hidden
                // coin display leaves.
                feathersNeededText.GetComponent<Transform>().localPosition += new Vector3( 5.8f, -0.12f, 0.0f);
                featherModel.GetComponent<Transform>().localPosition += new Vector3( 5.8f, -0.12f, 0.0f);
            }

            // Shown only when every requirement that applies is met.
            UnlockableSign.SetActiveRecursively( hasEnoughCoins && hasEnoughFeathers);
        }
    }

    private void Tapped()
    {
        if (controller.CanSelect(tierIndex))
        {
            // In a lite build the lock state is ignored and only tier 0 opens.
            if(AppConfig.IS_LITE)
            {
                // If we are trying to tap on a world that isnt the first world, we
                // ask them to buy the full version
                if( tierIndex != 0 )
                {
                    UITextDialog dialog  = UITextDialog.Create(gameObject, "World Locked", "Buy full version !", Question.BuyFullVersion, "Buy!");
                    dialog.transform.position += new Vector3( 0, 0, 20 );
                }
                // If this is the first level, we just start the world
                else 
                {
                    DirectorScript.Instance.ShowLevelSelect(tierIndex);
                }
                
            }
            else if (lockRoot.gameObject.active)
            {
                // Feathers are checked first; a shortfall shows a notice and returns before coins
                // are considered.
                int unlockThreshold = Persistence.IsNewVersion ? tierInfo.unlockThresholdNew : tierInfo.unlockThreshold;
                if (Persistence.GetTotalUnlockedFeathers() < unlockThreshold)
                {
                    UITextDialog dialog = UITextDialog.Create(gameObject, "World Locked", "Not enough feathers !", Question.NeedFeathers, "Ok");
                    dialog.transform.position += new Vector3(0, 0, 20);
                    return;
                }

                // When coins are in use, the tier unlocks only after DialogConfirm receives
                // Question.Buy; otherwise enough feathers unlock it at once.
                if (!Persistence.IsNewVersion)
                {
                    int money = Persistence.GetMoney();
                    if (money < tierInfo.coinThreshold)
                    {
                        UITextDialog dialog = UITextDialog.Create(gameObject, "World Locked", "Not enough coins\nGet more coins ?", Question.GotoBank, "Get Coins");
                        dialog.transform.position += new Vector3(0, 0, 20);
                    }
                    else
                    {
                        UITextDialog dialog = UITextDialog.Create(gameObject, "Buy world", "Use " + tierInfo.coinThreshold + " coins ?", Question.Buy, "Buy!");
                        dialog.transform.position += new Vector3(0, 0, 20);
                    }
                }
                else
                {
                    Persistence.UnlockTier(tierIndex);
                    DirectorScript.Instance.ShowLevelSelect(tierIndex);
                }
            }
            else
            {
                DirectorScript.Instance.ShowLevelSelect(tierIndex);
            }
        }
    }

    void DialogConfirm(Question q)
    {
        switch (q)
        {
            case Question.Buy:
                // Unlocks the tier and deducts its coin cost, then opens its levels and saves
                // persistence to the server. Question.NeedFeathers has no case, so confirming that
                // notice does nothing.
                Persistence.UnlockTier(tierIndex);
                Persistence.SetMoney( Persistence.GetMoney() - tierInfo.coinThreshold);
                DirectorScript.Instance.ShowLevelSelect(tierIndex);
    
                DirectorScript.Instance.SavePersistenceToServer();
        
                break;
            case Question.GotoBank:
                DirectorScript.Instance.GotoBank();
                break;
            case Question.BuyFullVersion:
                DirectorScript.Instance.BuyFull();
                break;
        }
    }

    void DialogCancel(Question q)
    {
    }

}
