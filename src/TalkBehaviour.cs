/*
 * Fills a cat's speech bubble with inspector-set content: random chatter, questions and answers,
 * games, sport, a lucky-number text and gift rarity icons. Each SetChat method first switches the
 * bubble to sprite mode with enableSpriteRender, or to text mode with enableTextMesh, and then
 * sets its content. idRandomSubject and idAsk hold the last subject chosen, and the static GameNum
 * is shared by every bubble.
 */
using UnityEngine;
using System;
/// <summary>
/// One question sprite with the answer sprites that can follow it; the class is Serializable so
/// arrays of it show in the inspector.
/// </summary>
[System.Serializable]
public class AskAndAswerHelper{
	public Sprite spriteAsk;
	public Sprite[] spriteAnswers;
}
public class TalkBehaviour : MonoBehaviour {
	public static int NUM_OF_ASK = 2;
    public static int NUM_OF_SAME_SUBJECT = 2;
    #region references

    public SpriteRenderer chatContentRenderer;
	public LockTalkRotationBehaviour lockTalkRotation;

    [Header("Random")]
    public Sprite[] spritesRandom;

    [Header("Ask and Answer")]
    public AskAndAswerHelper[] askAndAnswer;

    #region Game
    [Header("Game")]
    public Sprite[] spriteGames;
	/// <summary>
	/// GameNum is static, so game sprites cycle across all bubbles, not per cat.
	/// </summary>
	public static int GameNum;
    #endregion

    /// <summary>
    /// sport
    /// </summary>

    [Header("Sport")]
    public Sprite[] spriteSport;

    [Header("Lucky number")]
    public Sprite spriteLucky;
    public TextMesh text;

    [Header("Give Gift")]
    public Sprite[] giftSprites;

	#endregion

	#region variables
	public int idRandomSubject = 0;
	public int idAsk = 0;
	#endregion
    #region methods

    /// <summary>
    /// Sprite mode releases the rotation lock with inverse set, shows the renderer object, turns
    /// the renderer back on after SetChatContent(GameObject) may have turned it off, and hides the
    /// text.
    /// </summary>
    public void enableSpriteRender()
    {
        lockTalkRotation.fixRotate = false;
        lockTalkRotation.inverse = true;

        chatContentRenderer.gameObject.SetActive(true);
        chatContentRenderer.enabled = true;
        text.gameObject.SetActive(false);
	}

    /// <summary>
    /// Text mode locks rotation and shows only the TextMesh; inverse keeps its last value.
    /// </summary>
    public void enableTextMesh()
    {
        lockTalkRotation.fixRotate = true;
        chatContentRenderer.gameObject.SetActive(false);
        text.gameObject.SetActive(true);
	}

	public void SetChatContentRandom()
	{
        enableSpriteRender();
		chatContentRenderer.sprite = spritesRandom [UnityEngine.Random.Range(0, spritesRandom.Length)];
	}
	public void SetChatContent(Sprite sprite)
	{
        enableSpriteRender();
        chatContentRenderer.sprite = sprite;
	}
    /// <summary>
    /// Shows a custom object inside the bubble: the sprite renderer is off and go is parented under
    /// the first child, so the bubble needs at least one child.
    /// </summary>
    public void SetChatContent(GameObject go)
    {
        enableSpriteRender();
        chatContentRenderer.enabled = false;
        go.transform.SetParent(transform.GetChild(0));
    }

    /// <summary>
    /// id must be a valid index into spritesRandom; nothing checks it here.
    /// </summary>
    public void SetChatContentRandom(int id)
	{
        enableSpriteRender();
        idRandomSubject = id;
        SetChatContent(spritesRandom [id]);
	}

	/// <summary>
	/// An id at or past askAndAnswer.Length returns after the bubble is already shown, so the
	/// previous sprite and idAsk stay.
	/// </summary>
	public void SetChatContentAsk(int id)
	{
        enableSpriteRender();

        if (id >= askAndAnswer.Length)
            return;

        this.idAsk = id;
		SetChatContent (askAndAnswer [id].spriteAsk);
	}

	/// <summary>
	/// Picks one of the answers to question id at random and stores the same id in idAsk.
	/// </summary>
	public void SetChatContentAnswer(int id)
	{
        enableSpriteRender();

        if (id >= askAndAnswer.Length)
            return;

        this.idAsk = id;
		SetChatContent (GameUtils.RandomInArray(askAndAnswer[id].spriteAnswers));
    }

    //Game
    public void SetChatContentGame()
	{
        enableSpriteRender();
        lockTalkRotation.inverse = true;
        // Steps through spriteGames in order, not at random: with 3 sprites, a GameNum of 2 wraps
        // to 0.
        GameNum = (GameNum + 1) % (spriteGames.Length);
		chatContentRenderer.sprite = spriteGames [GameNum];
    }

	public void SetChatContentSport()
	{
        enableSpriteRender();

        chatContentRenderer.sprite = spriteSport [UnityEngine.Random.Range(0, spriteSport.Length)];
	}

	public void SetChatContentLuckyQuestion()
	{
        enableSpriteRender();
        chatContentRenderer.sprite = spriteLucky;
	}

	public void SetChatContentLuckyNumber()
    {
        enableTextMesh();
        // Unity's integer Random.Range excludes the upper bound, so the number is 0 to 99.
        text.text = UnityEngine.Random.Range(0, 100)+"";
	}

	/// <summary>
	/// Rarity maps to giftSprites 0, 1 and 2, so at least three sprites are needed. Any other
	/// reward keeps the current sprite, and enableSpriteRender shows it afterwards.
	/// </summary>
	public void SetChatGiveGift(RewardType reward)
	{
		switch (reward)
		{
			case RewardType.COMMON:
				chatContentRenderer.sprite = giftSprites[0];
				break;
			case RewardType.RARE:
				chatContentRenderer.sprite = giftSprites[1];
				break;
			case RewardType.LEGENDARY:
				chatContentRenderer.sprite = giftSprites[2];
				break;
		}

        enableSpriteRender();
    }

    #endregion

}
