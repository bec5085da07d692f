/*
 * Handles a rating prompt window. OnEnable looks up the UI and timer controllers; rate stores a
 * completion flag in PlayerPrefs, freezes timer event 0 and opens the store page, while later
 * unfreezes and restarts that event.
 */
using UnityEngine;

public class uiRateusWindow : MonoBehaviour
{
    private string appURL;
    private uiController UIC;
    private timerController TMC;
    void OnEnable()
    {
        UIC = FindObjectOfType<uiController>();
        TMC = FindObjectOfType<timerController>();
        appURL = "market://details?id=com.SelroVio.PonyPetHospital";
    }

    public void rateClick()
    {
        if( UIC == null )
            UIC = FindObjectOfType<uiController>( );
        if( UIC != null )
        {
            PlayerPrefs.SetInt("rateEventCompleted", 1);
            TMC.eventFreeze(0, true);
            this.gameObject.SetActive(false);
            Application.OpenURL(appURL);
        }
    }

    public void laterClick()
    {
        if ( UIC == null )
            UIC = FindObjectOfType<uiController>();
        if ( UIC != null )
        {
            // TMC is checked here, so dismissing still closes the window when no timer controller
            // exists.
            if (TMC != null)
            {
                TMC.eventFreeze(0, false);
                TMC.eventStart(0);
            }       
            this.gameObject.SetActive(false);
        }
    }

    public void showRewardedAds()
    {
        gameController gc = FindObjectOfType<gameController>();
        // Nothing happens when either the game controller or its ad component is missing.
        if( gc != null && gc.adC != null )
        {
            Debug.Log( "Called" );
            gc.adC.showVideo(true, true);
        }
    }
    
}
