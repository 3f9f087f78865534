/*
 * A single persistent MonoBehaviour signs the player into Google Play Games and moves one
 * byte-array save between the device and the cloud saved-games service. Saving and loading both
 * open the same named save with automatic conflict resolution, and one shared open callback then
 * commits or reads, depending on the IsSaving flag. Callers get results by polling the public
 * flags (IsSuccess, IsFailed, IsCompleteCheck) and dataSave, because no method returns a value.
 * PlayerPrefs keep the last player id and whether a cloud load has already succeeded.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class AndroidSync : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. Any later copy destroys its own GameObject, so this keeps pointing
    /// at the one surviving instance.
    /// </summary>
    public static AndroidSync AndroidService;
    public bool IsConnect;
    public bool IsFailed;
    public bool IsSuccess;
    public bool IsCompleteCheck;
    public bool IsFirstTimeToLogin = false;
    private bool IsSaving = false;
    private string message;

    /// <summary>
    /// Holds the bytes that the next commit writes, or the bytes from the last non-empty load. It
    /// stays null until one of those happens.
    /// </summary>
    public byte[] dataSave { get; protected set; }

    private void Awake()
    {
        if (AndroidService == null)
        {
            DontDestroyOnLoad(gameObject);
            AndroidService = this;
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
           .EnableSavedGames()
           .Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
            // A "Key" value of 0 means first run, so a leftover FirstTimeToLogin flag is cleared
            // once. IsFirstTimeToLogin is then true only if FirstTimeToLogin was stored as
            // nonzero.
            if (PlayerPrefs.GetInt("Key", 0) == 0)
            {
                PlayerPrefs.DeleteKey("FirstTimeToLogin");
                PlayerPrefs.SetInt("Key", 1);
            }
            IsFirstTimeToLogin = PlayerPrefs.GetInt("FirstTimeToLogin", 0) == 0 ? false : true;
        }
        else if (AndroidService != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Sets IsSuccess to true when the signed-in id matches the stored IDPlayer and false when it
    /// differs. IsCompleteCheck is set on every path, but asynchronously when authentication has to
    /// run. A failed authentication reports IsSuccess true.
    /// </summary>
    public void CheckForLogin()
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            if (PlayGamesPlatform.Instance.localUser.id == PlayerPrefs.GetString("IDPlayer"))
            {
                IsSuccess = true;
                IsCompleteCheck = true;
            }
            else
            {
                PlayerPrefs.SetString("IDPlayer", PlayGamesPlatform.Instance.localUser.id);
                IsSuccess = false;
                IsCompleteCheck = true;
            }
        }
        else
        {
            PlayGamesPlatform.Instance.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    if (PlayGamesPlatform.Instance.localUser.id == PlayerPrefs.GetString("IDPlayer"))
                    {
                        IsSuccess = true;
                        IsCompleteCheck = true;
                    }
                    else
                    {
                        IsSuccess = false;
                        IsCompleteCheck = true;
                    }
                }
                else
                {
                    IsSuccess = true;
                    IsCompleteCheck = true;
                }
            });
        }
    }

    public void Login()
    {
        Init();
    }

    /// <summary>
    /// On success, message is assigned after LoadGame runs, so it replaces the "[Cloud] Loading"
    /// text that LoadGame set. Only a failed sign-in sets IsFailed here.
    /// </summary>
    public void Init()
    {
        // Authenticate the user if they not already did
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            //Load Save Game From Cloud
            LoadGame();
            message = "[Cloud] Account have been login";
        }
        else
        {
            PlayGamesPlatform.Instance.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    //Load Save Game From Cloud
                    LoadGame();
                    message = "[Cloud] Connect Account Success";
                }
                else
                {
                    message = "[Cloud] Connect Account Failed";
                    IsFailed = true;
                }
            });
        }
    }

    public void SaveGame(byte[] data)
    {
        SaveGame("SaveOnCloud", data);
    }

    public void LoadGame()
    {
        // OnLoadGame persists FirstTimeToLogin after any successful read. From then on this
        // returns without contacting the cloud.
        if (IsFirstTimeToLogin)
            return;
        LoadGame("SaveOnCloud");
    }

    #region Internal
    private void SaveGame(string fileName, byte[] data)
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            // Stored before the open request, so the commit in OnSavedGameOpened writes these
            // bytes.
            dataSave = data;
            // OnSavedGameOpened uses this to choose between commit and read. The open callback
            // sets it again before the call, so a load started meanwhile does not change it.
            IsSaving = true;
            message = "[Cloud] Saving";
            (Social.Active as PlayGamesPlatform).SavedGame.OpenWithAutomaticConflictResolution(fileName, DataSource.ReadCacheOrNetwork
                , ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => { IsSaving = true; OnSavedGameOpened(status, game); });
        }
        else
        {
            // When the player is not signed in, no request is made and callers see IsFailed.
            IsFailed = true;
            message = "[Cloud] Connect Account Failed";
        }
    }

    private void LoadGame(string fileName)
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            IsSaving = false;
            message = "[Cloud] Loading";
            (Social.Active as PlayGamesPlatform).SavedGame.OpenWithAutomaticConflictResolution(fileName, DataSource.ReadCacheOrNetwork
                , ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => { IsSaving = false; OnSavedGameOpened(status, game); });
        }
        else
        {
            // Unlike a failed save, this path leaves IsFailed unchanged.
            message = "[Cloud] Connect Account Failed";
        }
    }

    private void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            if (IsSaving)
            {
                message = "[Cloud] On Open Save Game";
                // Time.time counts seconds since the app started. For example, 90.5 becomes 1
                // minute 30.5 seconds. Under UseLongestPlaytime, this value decides which copy
                // wins a conflict.
                TimeSpan totalPlaytime = TimeSpan.FromSeconds(Time.time);
                SavedGameMetadataUpdate.Builder updateBuilder = new SavedGameMetadataUpdate.Builder();
                var builder = updateBuilder
                      .WithUpdatedPlayedTime(totalPlaytime)
                      .WithUpdatedDescription("Save Game At " + DateTime.Now);
                SavedGameMetadataUpdate updatedMetadata = builder.Build();
                (Social.Active as PlayGamesPlatform).SavedGame.CommitUpdate(game, updatedMetadata, dataSave, OnSaveGameWritten);
            }
            else
            {
                message = "[Cloud] On Open Load Game";
                PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, OnLoadGame);
            }
        }
        else
        {
            // A failed open sets IsFailed for both saves and loads. The message records which one
            // failed.
            if (IsSaving)
                message = "[Cloud] Open Save Game File Failed";
            else
                message = "[Cloud] Open Load Game File Failed";

            IsFailed = true;
        }
    }

    /// <summary>
    /// Only message changes here. A save result is never reflected in IsSuccess or IsFailed.
    /// </summary>
    private void OnSaveGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            message = "[Cloud] Save Game Success";
        }
        else
        {
            message = "[Cloud] Save Game Failed";
        }
    }

    private void OnLoadGame(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // The bytes are decoded only to test whether they are empty. An empty array means no
            // earlier cloud save, and dataSave is left as it was.
            string jsonString = System.Text.Encoding.UTF8.GetString(data);

            if (jsonString.Length > 0)
            {
                dataSave = data;
                message = "[Cloud] Load Game Success";
            }
            else
            {
                message = "[Cloud] First Time To Load Game";
            }
            // Runs for empty and non-empty reads alike. It marks the first load as done, records
            // the player id used by CheckForLogin, and flushes PlayerPrefs to disk right away.
            IsFirstTimeToLogin = true;
            PlayerPrefs.SetInt("FirstTimeToLogin", 1);
            IsSuccess = true;
            PlayerPrefs.SetString("IDPlayer", PlayGamesPlatform.Instance.localUser.id); // gan gia tri id khi login thanh cong

            PlayerPrefs.SetInt("HAS_USE_CAT_PAW", 1);
            PlayerPrefs.Save();
        }
        else
        {
            // FirstTimeToLogin stays unset on a failed read, so a later LoadGame tries the cloud
            // again.
            IsFailed = true;
            message = "[Cloud] Load Game Failed";
        }
    }
    #endregion
}
