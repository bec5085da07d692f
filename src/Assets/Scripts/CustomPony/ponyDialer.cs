/*
 * Shows a random localized quote in a speech cloud while the pony's ponyAI is Standing or
 * SittingOnChair, wrapping the text onto up to five lines. Showing and hiding alternate through
 * Invoke timers: a quote stays visible for 6 seconds, then the cloud stays hidden for 10 to 15
 * seconds. A ponyAI on the same object and a localeLoader in the scene are both required.
 */
using System.Collections.Generic;
using UnityEngine;

public class ponyDialer : MonoBehaviour
{
    [SerializeField] public localeLoader locales;

    /// <summary>
    /// Quotes occupy locale entries 11 to 16. The integer Random.Range excludes its upper bound of
    /// 11 + 6 = 17.
    /// </summary>
    const int PONY_QUOTES_START_IDX = 11;
    const int PONY_QUOTES_LENGTH = 6;

    public GameObject quoteCloud;
    bool isHide = false;

    // Start is called before the first frame update
    void Start()
    {
        locales = FindObjectOfType<localeLoader>();
        showQuote();
    }

    public void showQuote()
    {
        if (transform.GetComponent<ponyAI>().currentAIState == ponyAI.AIStateList.Standing || transform.GetComponent<ponyAI>().currentAIState == ponyAI.AIStateList.SittingOnChair)
        {
            quoteCloud.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text = transformQuote(locales.locale[UnityEngine.Random.Range(PONY_QUOTES_START_IDX, PONY_QUOTES_START_IDX + PONY_QUOTES_LENGTH)]);
            quoteCloud.SetActive(true);
        }
        // The hide is scheduled even when no quote was shown, so the timer cycle keeps running
        // while the pony is busy.
        Invoke("hideQuote", 6);
    }

    /// <summary>
    /// Picks a cloud type from the quote's length, cuts anything past 55 characters, then inserts
    /// newlines at 9, 23, 38 and 51 in the growing string. For example, a 30-character quote is
    /// type 2 and splits into lines of 9, 13 and 8 characters.
    /// </summary>
    string transformQuote(string quote)
    {
        int cloudType = 0;
        string newQuote = quote;

        if (quote.Length <= 9)
        {
            cloudType = 0;
        }
        else if (quote.Length > 9 && quote.Length <= 21)
        {
            cloudType = 1;
        }
        else if (quote.Length > 21 && quote.Length <= 36)
        {
            cloudType = 2;
        }
        else if (quote.Length > 36 && quote.Length <= 48)
        {
            cloudType = 3;
        }
        else if (quote.Length > 48 && quote.Length <= 55)
        {
            cloudType = 4;
        }
        else if (quote.Length > 55)
        {
            cloudType = 4;
            // Remove(55) keeps only the first 55 characters, so a long quote is wrapped like a
            // 55-character one.
            quote = quote.Remove(55);
        }

        switch (cloudType)
        {
            case 0:
                newQuote = quote;
                break;
            case 1:
                newQuote = quote;
                newQuote = newQuote.Insert(9, "\n");
                break;
            case 2:
                newQuote = quote;
                newQuote = newQuote.Insert(9, "\n");
                newQuote = newQuote.Insert(23, "\n");
                break;
            case 3:
                newQuote = quote;
                newQuote = newQuote.Insert(9, "\n");
                newQuote = newQuote.Insert(23, "\n");
                newQuote = newQuote.Insert(38, "\n");
                break;
            case 4:
                newQuote = quote;
                newQuote = newQuote.Insert(9, "\n");
                newQuote = newQuote.Insert(23, "\n");
                newQuote = newQuote.Insert(38, "\n");
                newQuote = newQuote.Insert(51, "\n");
                break;
        }
        return newQuote;
    }

    /// <summary>
    /// Every call hides the cloud and schedules showQuote once. When isHide starts false, the
    /// recursive call takes the else branch, and the two trailing toggles leave isHide true. When
    /// isHide starts true, the else branch runs directly and leaves it false.
    /// </summary>
    public void hideQuote()
    {
        if (!isHide)
        {
            isHide = !isHide;
            hideQuote();
        }
        else
        {
            quoteCloud.SetActive(false);
            Invoke("showQuote", UnityEngine.Random.Range(10.0f, 15.0f));
        }
        isHide = !isHide;
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
