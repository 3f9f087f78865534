/*
 * Moves player save data between devices through Firebase Storage. On the old device, Init uploads
 * the JSON of PlayerData.Current straight away, under a folder named by a 12-character code from a
 * salted MD5, and shows that code. On the new device, the entered code is checked and used to
 * download the file. That file is written to PlayerPrefs as "TransferData" and deleted remotely,
 * then persistent objects are destroyed and scene 0 is reloaded. The button, new, old,
 * upload-failed and download-failed panels are toggled together, and _state records which one
 * shows so the full-feature close can return to the button panel.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase.Storage;
using Newtonsoft.Json;

public class DialogTransferDataBehaviour : Dialog {
    /// <summary>
    /// Download limit for GetBytesAsync: 10 × 1024 × 1024 = 10,485,760 bytes.
    /// </summary>
    private const long MaxAllowedSize = 10 * 1024 * 1024;

    public Transform PanelButton;
    public Transform PanelNew;
    public Transform PanelOld;
    public Transform PanelDownFailed;
    public Transform PanelUpFailed;
    public Text Title;
    public Text OutputManual;
    public Text InputManual;
    public Text DownFailed;
    public Text UpFailed;
    public Text CurrentGame;
    public Text NewGame;
    public Button BtnOldDevice;
    public Button BtnNewDevice;
    public Button BtnRestoreData;
    public Button BtnRetryUp;
    public Button BtnRetryDown;
    public Text CodeOutput;
    public InputField CodeInput1;
    public InputField CodeInput2;
    /// <summary>
    /// Read only by OnTouchCloseButton_FullFeature; it stays at BUTTON, the enum's first member,
    /// until a panel switch sets it.
    /// </summary>
    private State _state;
    private FirebaseStorage _storage;

    protected override void Awake() {
        base.Awake();
        Title.text = Singleton<GameText>.Instance.TEXT_TRANSFER_DATA_TITLE;
        OutputManual.text = Singleton<GameText>.Instance.TEXT_TRANSFER_CODE_OUTPUT;
        InputManual.text = Singleton<GameText>.Instance.TEXT_TRANSFER_CODE_INPUT;
        DownFailed.text = Singleton<GameText>.Instance.TEXT_TRANSFER_DOWN_FAILED;
        UpFailed.text = Singleton<GameText>.Instance.TEXT_TRANSFER_UP_FAILED;
        NewGame.text = Singleton<GameText>.Instance.TEXT_TRANSFER_NEW_GAME;
        CurrentGame.text = Singleton<GameText>.Instance.TEXT_TRANSFER_CURRENT_GAME;
        BtnRestoreData.GetComponentInChildren<Text>().text = Singleton<GameText>.Instance.TEXT_TRANSFER_RESTORE;
        BtnRetryDown.GetComponentInChildren<Text>().text = Singleton<GameText>.Instance.TEXT_RETRY;
        BtnRetryUp.GetComponentInChildren<Text>().text = Singleton<GameText>.Instance.TEXT_RETRY;
    }

    protected override void Init() {
        base.Init();
        PanelButton.gameObject.SetActive(false);
        PanelNew.gameObject.SetActive(false);
        PanelOld.gameObject.SetActive(true);
        PanelDownFailed.gameObject.SetActive(false);
        PanelUpFailed.gameObject.SetActive(false);
        OutputManual.gameObject.SetActive(false);
        // Must be assigned before OnTouchOldDevice runs, because the upload uses it.
        _storage = FirebaseStorage.DefaultInstance;
        OnTouchOldDevice();
    }

    public void OnTouchOldDevice() {
        // When offline, goes straight to the upload-failed panel without touching storage.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            UploadFailed();
        }
        else {
            // Both device buttons stay disabled during the upload until
            // OnTouchCloseButton_FullFeature re-enables them.
            BtnOldDevice.interactable = false;
            BtnNewDevice.interactable = false;
            SendDataToHost(GetMD5Hash());
        }
    }

    public void OnTouchNewDevice() {
        PanelButton.gameObject.SetActive(false);
        PanelNew.gameObject.SetActive(true);
        CodeInput1.text = string.Empty;
        BtnRestoreData.interactable = true;
        _state = State.NEW;
    }

    public void OnTouchApply() {
        // An empty code or no network goes straight to the download-failed panel.
        if (!string.IsNullOrEmpty(CodeInput1.text) && Application.internetReachability != NetworkReachability.NotReachable) {
            BtnRestoreData.interactable = false;
            GetDataFromHost(CodeInput1.text);
        }
        else {
            DownloadFailed();
        }
    }

    public override void OnTouchCloseButton() {
        Singleton<SoundController>.Instance.playButtonSound();
        hideWithAction(() => {
            destroy();
            if (mEndAction != null) {
                mEndAction();
            }
            else {
                MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
            }
        });
    }

    public void OnTouchCloseButton_FullFeature() {
        // In BUTTON state this closes the dialog; from any other state it resets to the button
        // panel and re-enables the device buttons.
        switch (_state) {
            case State.BUTTON:
                Singleton<SoundController>.Instance.playButtonSound();
                hideWithAction(() => {
                    destroy();
                    if (mEndAction != null) {
                        mEndAction();
                    }
                    else {
                        MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
                    }
                });
                break;
            case State.OLD:
            case State.NEW:
            case State.UPFAILED:
            case State.DOWNFAILED:
                BtnOldDevice.interactable = true;
                BtnNewDevice.interactable = true;
                PanelButton.gameObject.SetActive(true);
                PanelOld.gameObject.SetActive(false);
                PanelNew.gameObject.SetActive(false);
                PanelDownFailed.gameObject.SetActive(false);
                PanelUpFailed.gameObject.SetActive(false);
                _state = State.BUTTON;
                break;
        }
    }

    public override void OnTouchBackKey() {
        OnTouchCloseButton();
    }

    private void SendDataToHost(string hash) {
        // Each upload goes to its own folder named by the code; the file name data.dat must match
        // the one GetDataFromHost reads.
        StorageReference defaultRef = _storage.GetReferenceFromUrl("gs://your-project-id.appspot.com/" + hash);
        StorageReference newRef = defaultRef.Child("data.dat");
        // Player data is serialized to JSON and sent as UTF-8 bytes; the download decodes it the
        // same way.
        byte[] saveBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(PlayerData.Current));
        // A fault, a cancel or any exception all count as failure.
        newRef.PutBytesAsync(saveBytes).ContinueWith(task => {
            if (task.IsFaulted || task.IsCanceled || task.Exception != null) {
                UploadFailed();
            }
            else {
                UploadSuccess(hash);
            }
        });
    }

    private void UploadFailed() {
        PanelUpFailed.gameObject.SetActive(true);
        PanelButton.gameObject.SetActive(false);
        PanelNew.gameObject.SetActive(false);
        PanelOld.gameObject.SetActive(false);
        PanelDownFailed.gameObject.SetActive(false);
        BtnRetryUp.interactable = true;
        _state = State.UPFAILED;
    }

    private void UploadSuccess(string hash) {
        PanelOld.gameObject.SetActive(true);
        PanelUpFailed.gameObject.SetActive(false);
        PanelButton.gameObject.SetActive(false);
        PanelNew.gameObject.SetActive(false);
        PanelDownFailed.gameObject.SetActive(false);
        _state = State.OLD;
        // Shows the code that must be typed on the new device.
        CodeOutput.text = hash;
        OutputManual.gameObject.SetActive(true);
    }

    public void RetryUp() {
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            // GetMD5Hash uses fresh random salt on each call, so a retry uploads under a new code
            // and shows that one.
            SendDataToHost(GetMD5Hash());
            BtnRetryUp.interactable = false;
        }
    }

    private void GetDataFromHost(string userID) {
        // Malformed codes are rejected before any storage request.
        if (!IsTransferCode(userID)) {
            DownloadFailed();
            return;
        }

        StorageReference defaultRef = _storage.GetReferenceFromUrl("gs://your-project-id.appspot.com/" + userID);
        StorageReference dataRef = defaultRef.Child("data.dat");
        dataRef.GetBytesAsync(MaxAllowedSize).ContinueWith(task => {
            if (task.IsFaulted || task.IsCanceled) {
                DownloadFailed();
            }
            else {
                byte[] fileContents = task.Result;
                // Decoded as UTF-8 to mirror the encoding used in SendDataToHost.
                string playerData = Encoding.UTF8.GetString(fileContents);
                // The downloaded JSON is stored in PlayerPrefs rather than loaded into PlayerData
                // here.
                PlayerPrefs.SetString("TransferData", playerData);
                PlayerPrefs.Save();
                // The remote copy is removed after a successful read; the delete task's result
                // isn't checked.
                dataRef.DeleteAsync();
                DownloadSuccess();
            }
        });
    }

    private void DownloadFailed() {
        PanelUpFailed.gameObject.SetActive(false);
        PanelButton.gameObject.SetActive(false);
        PanelNew.gameObject.SetActive(false);
        PanelOld.gameObject.SetActive(false);
        PanelDownFailed.gameObject.SetActive(true);
        // Clears the retry field so RetryDown needs a freshly typed code.
        CodeInput2.text = string.Empty;
        BtnRetryDown.interactable = true;
        _state = State.DOWNFAILED;
    }

    private void DownloadSuccess() {
        StartCoroutine(ReloadPlayerData());
    }

    public void RetryDown() {
        // Retry reads CodeInput2, not CodeInput1, and does nothing without network or text.
        if (Application.internetReachability != NetworkReachability.NotReachable && !string.IsNullOrEmpty(CodeInput2.text)) {
            GetDataFromHost(CodeInput2.text);
            BtnRetryDown.interactable = false;
        }
    }

    private IEnumerator ReloadPlayerData() {
        // Destroys every object tagged "DontDestroyOnload", waits one second, then loads build
        // index 0 so the game starts over.
        GameObject[] allGameObject = GameObject.FindGameObjectsWithTag("DontDestroyOnload");
        foreach (GameObject item in allGameObject) {
            Destroy(item);
        }

        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(0);
    }

    private static bool IsTransferCode(string code) {
        // A code must be exactly 12 lowercase hex digits, matching GetMD5Hash output:
        // "0a1b2c3d4e5f" passes, while an uppercase letter or 11 characters fails.
        if (code == null || code.Length != 12) {
            return false;
        }

        foreach (char c in code) {
            if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f'))) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Puts 16 random salt bytes before the UTF-8 JSON and hashes the result with MD5, giving 16
    /// bytes, or 32 lowercase hex characters via "x2", of which the first 12 are kept. Because of
    /// the salt, identical save data yields a different code on each call.
    /// </summary>
    private string GetMD5Hash() {
        string savefileContent = JsonConvert.SerializeObject(PlayerData.Current);
        string code;
        byte[] salt = new byte[16];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) {
            rng.GetBytes(salt);
        }

        byte[] content = Encoding.UTF8.GetBytes(savefileContent);
        byte[] input = new byte[salt.Length + content.Length];
        Buffer.BlockCopy(salt, 0, input, 0, salt.Length);
        Buffer.BlockCopy(content, 0, input, salt.Length, content.Length);
        using (MD5 md5 = MD5.Create()) {
            byte[] hash = md5.ComputeHash(input);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++) {
                sb.Append(hash[i].ToString("x2"));
            }

            code = sb.ToString().Substring(0, 12);
        }

        return code;
    }

    /// <summary>
    /// One value per panel view, used to decide what the full-feature close button does.
    /// </summary>
    private enum State {
        BUTTON,
        OLD,
        NEW,
        UPFAILED,
        DOWNFAILED
    }
}
