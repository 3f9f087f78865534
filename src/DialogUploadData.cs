using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Switch game" notice (AppManager.ShowSwitchGameNotice): Upload sends the player's data to the
/// cloud under this device's id and, once it is there, opens the new game's page (url); a failed
/// upload says so and the dialog stays. Later or the back key close it.
/// </summary>
public class DialogUploadData : Dialog
{
	public Text txtTitle;
	public Text txtMessage;
	public Text txtStatus;
	public Button btnUpload;
	public Button btnLater;

	private string url;
	private bool isUploading;
	// Written by the upload's callbacks, which may run off the main thread; read in Update.
	private volatile int uploadResult;

	protected override void Awake()
	{
		base.Awake();
		if (btnUpload != null)
			btnUpload.onClick.AddListener(OnTouchUploadButton);
		if (btnLater != null)
			btnLater.onClick.AddListener(OnTouchCloseButton);
	}

	public void Init(string url, string title, string message)
	{
		this.url = url;
		AppManager.SafeSetText(txtTitle, title);
		AppManager.SafeSetText(txtMessage, message);
		AppManager.SafeSetText(txtStatus, string.Empty);
	}

	public void OnTouchUploadButton()
	{
		if (isUploading)
			return;

		Singleton<SoundController>.Instance.playButtonSound();
		isUploading = true;
		uploadResult = 0;
		AppManager app = MonoSingleton<AppManager>.Instance;
		app.SendDataToFBHost(app.GetDeviceID(), () => uploadResult = -1, () => uploadResult = 1);
	}

	void Update()
	{
		if (!isUploading || uploadResult == 0)
			return;

		isUploading = false;
		if (uploadResult < 0)
		{
			AppManager.SafeSetText(txtStatus, Singleton<GameText>.Instance.TEXT_TRANSFER_UP_FAILED);
			return;
		}

		Application.OpenURL(url);
		closeWithAction(() => MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI());
	}

	public override void OnTouchCloseButton()
	{
		if (!isUploading)
			closeWithAction(() => MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI());
	}
}
