/*
 * Types out random lines one letter every 0.1 s, forever. Each round picks a line, shows it in a
 * random colour, cycles through every colour twice when the line is short, waits 5 to 9 seconds,
 * and then starts a new round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextRandom: MonoBehaviour
{
    public List<string> Text;
    public Text meshText;
    public Color[] ColorChange;

    string textCreate = string.Empty;
    int maxLength = 15;
    // Use this for initialization
    void Start ()
    {
        StartCoroutine(RandomText(GetRandomText()));
    }

    private string GetRandomText()
    {
        // Draws from Text.Count + 14 slots. Values below Text.Count pick from the list, and the
        // rest map to localized fun facts 1 to 14. For example, with 3 entries a draw of 5 gives
        // CATS_FUN_FACT_3.
        int random = UnityEngine.Random.Range(0, Text.Count+14);
        if(random < Text.Count)
        {
            return Text[random];
        }
        else
        {
            return Singleton<GameText>.Instance.FixText(SmartLocalization.LanguageManager.Instance.GetTextValue("CATS_FUN_FACT_" + (random-Text.Count + 1)));
        }
    }


    private IEnumerator RandomText(string text)
    {
        meshText.text = string.Empty;
        textCreate = string.Empty;
        bool IsLoopColor = false;
        // Lines under 18 characters get the colour cycle. Longer lines get trailing spaces, which
        // keep them on screen while the spaces type out.
        if (text.Length < 18)
        {
            IsLoopColor = true;
        }
        else
        {
            text = string.Format("{0}{1}", text, "                              ");
        } 

        var wait = new WaitForSeconds(.1f);
        meshText.color =  ColorChange[UnityEngine.Random.Range(0, ColorChange.Length)];
        for (int i = 0; i < text.Length; i++)
        {
            meshText.text = string.Format("{0}{1}", meshText.text, text[i]);
            yield return wait;
        }

        if(IsLoopColor)
        {
            for (int j = 0; j < 2; j++)
            {
                for (int i = 0; i < ColorChange.Length; i++)
                {
                    meshText.color = ColorChange[i];
                    yield return wait;
                }
            }
        }
        

        yield return new WaitForSeconds(UnityEngine.Random.Range(5, 10));
        // Each round starts a new coroutine instead of looping, and OnDisable ends the chain.
        // Start does not run again when the component is re-enabled.
        StartCoroutine(RandomText(GetRandomText()));
    }


    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
