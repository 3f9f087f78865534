/*
 * Shows a cat's speech as wrapped text and starts a disappear animation after five seconds. Both
 * setChatText overloads first call setUpText, which restarts the timer and sets wrapping for the
 * loaded language. Update then counts up and sets the child animator's isDissapear flag once
 * maxTime has passed.
 */
using UnityEngine;

public class TalkTextBehaviour : MonoBehaviour
{
    #region references
    public TextMeshBehaviour textBehav;
    #endregion

    #region properties
    const float maxTime = 5;
    private float timer;
    #endregion

    public void setChatText(MeowSkin skin)
    {
        setUpText();
        // The skin's enum value indexes MEOW_SPEECH, so there must be a speech list for every
        // skin.
        textBehav.setText(GameUtils.RandomInArray(Singleton<GameText>.Instance.MEOW_SPEECH[(int) skin].ToArray()));
    }

    public void setChatText(string content)
    {
        setUpText();
        textBehav.setText(content);
    }

    public void hideChatText()
    {

    }

    public void setUpText()
    {
        timer = 0;
        string languageCode = SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
        // Traditional and Simplified Chinese and Japanese are forced to wrap every 5 characters.
        // Arabic gets 20 characters, right to left, and every other language 11.
        if (languageCode == "zh-CHT" || languageCode =="zh-CHS" || languageCode == "ja")
        {
            textBehav.MAX_CHAR_PER_LINE = 5;
            textBehav.forceWrap = true;
            textBehav.isRTL = false;
        }
        else   if (languageCode=="ar")
        {
            textBehav.MAX_CHAR_PER_LINE = 20;
            textBehav.forceWrap = false;
            textBehav.isRTL = true;
        }
        else
        {
            textBehav.MAX_CHAR_PER_LINE = 11;
            textBehav.forceWrap = false;
            textBehav.isRTL = false;
        }
    }

    void Update()
    {
        timer += Time.deltaTime;
        // The timer resets after it fires, so without a new setChatText the flag is set again
        // every 5 seconds.
        if (timer >= maxTime)
        {
            timer = 0;
            GetComponentInChildren<Animator>().SetBool("isDissapear", true);
        }
    }
};
