/*
 * Builds the e-card grid and handles picking a card, adding a caption and leaving. Start clones
 * the Card template once per sprite. DoSelectCard highlights a card and opens the eCardsShare
 * panel, and _isSharing stays set until the panel's close callback clears it. DoShare swaps the
 * input field for a fixed caption. Escape closes an open panel, or otherwise returns to the garden
 * scene for the player's garden type.
 */
using UnityEngine;
using UnityEngine.UI;

public class eCardsManager : Singleton<eCardsManager>
{
    [Header("Effect")]
    public Behaviour Blur;

    [Header("UI")]
    public GridLayoutGroup UIGridLayout;
	public Image UISelect;
	public Sprite[] eCardsImage;
	public Color[] color;
	public string[] DefaultText;

	[Header("Board")]
	public eCardsShare cardShare;

	[Header("UI share")]
	public InputField UIInputField;
	public Text UIShowText;

	private bool _isSharing;

	// Common variables
	public eCardsTem Card;

	protected eCardsTem defaultCard;
	void Start()
	{
		// eCardsImage, color and DefaultText are parallel arrays, so color and DefaultText need at
		// least as many entries as eCardsImage.
		for (int i = 0; i < eCardsImage.Length; i++)
		{
			GameObject temObj = Instantiate(Card.gameObject);
			temObj.transform.SetParent(UIGridLayout.transform);
			temObj.transform.localScale = Vector3.one;
			temObj.transform.localPosition = Vector3.zero;
			temObj.GetComponent<eCardsTem>().ChangeImage(eCardsImage[i], color[i]);
			temObj.GetComponent<eCardsTem>().IsHaveMission = false;
			temObj.GetComponent<eCardsTem>().DefaultText = DefaultText[i];
			temObj.gameObject.SetActive(true);
		}
	}

	protected bool IsbackMenu;
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if (IsbackMenu) return;
            if(cardShare.gameObject.activeSelf)
				cardShare.DoClose();
			else
				BackToMenu();
        }
    }
    public void DoSelectCard(eCardsTem card)
	{
        Debug.Log("isSharing " + _isSharing);
        // Ignores taps while a card is open. The flag is cleared only by the callback given to
        // cardShare.Init, which runs after the panel finishes closing.
        if (!_isSharing)
		{
            Singleton<SoundController>.Instance.playButtonSound();
			Blur.enabled = true;
			UISelect.gameObject.SetActive(true);
			// Parenting the highlight to the card lets it sit over that card.
			UISelect.transform.SetParent(card.transform);
			UISelect.transform.localPosition = Vector3.zero;
			UISelect.transform.localScale = Vector3.one;

			UIInputField.gameObject.SetActive(true);
			UIShowText.gameObject.SetActive(false);

			UIShowText.color = card.CardColor;
			UIInputField.placeholder.color = card.CardColor;
			UIInputField.textComponent.color = card.CardColor;

            defaultCard = card;
			_isSharing = true;

			cardShare.Init(card, () =>
			{
				Blur.enabled = false;
				_isSharing = false;
			});
		}
	}

	/// <summary>
	/// An empty caption falls back to the selected card's default text, so DoSelectCard must have
	/// run first to set defaultCard.
	/// </summary>
	public void DoShare(string TextCaption)
	{
		// Input text
		Singleton<SoundController>.Instance.playButtonSound();

		UIInputField.gameObject.SetActive(false);
		UIShowText.gameObject.SetActive(true);
		if (!string.IsNullOrEmpty(TextCaption))
			UIShowText.text = TextCaption;
		else
			UIShowText.text = defaultCard.DefaultText;
    }

    /// <summary>
    /// IsbackMenu is set before loading, so repeat presses load nothing. Garden types other than 0
    /// and 1 load no scene but still block later back presses.
    /// </summary>
    public void BackToMenu()
    {
        if (IsbackMenu) return;
        IsbackMenu = true;

        switch (PlayerData.Current.GardenTypeId)
        {
            case 0:
                Singleton<NewLoadingScreenBehaviour>.Instance.LoadScene("State_Simulation", 50);
                break;

            case 1:
                Singleton<NewLoadingScreenBehaviour>.Instance.LoadScene("State_Simulation_Sky", 50);
                break;
        }
    }
}
