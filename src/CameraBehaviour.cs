using System;
using UnityEngine;

/// <summary>
/// The photo camera of the garden. TakePhoto captures the screen, lets the camera region count the
/// cats in view for photo missions (TriggerMissionCamera) and opens the album with the picture.
/// Sharing a photo uses a battery (UseBattery); used batteries come back one every
/// SECONDS_PER_BATTERY, up to MAX_BATTERY (PlayerData.battery, timerefreshbattery).
/// </summary>
public class CameraBehaviour : MonoBehaviour
{
	public const int MAX_BATTERY = 3;
	public const int SECONDS_PER_BATTERY = 3600;

	/// <summary>
	/// The camera's help overlay while it is shown (the back key and a ground tap close it).
	/// </summary>
	[NonSerialized] public GameObject TutorialCamera;

	private GameObject cameraRegion;
	private AlbumBehaviour album;

	public void TakePhoto()
	{
		Singleton<SoundController>.Instance.playButtonSound();
		SimulationInstanceBehaviour.Instance.hideUI(true, false);
		ShowCameraRegion();
		PlayerData.Current.numOfTimesToTakePhoto++;
		MonoSingleton<AppManager>.Instance.TakeScreenshotWithRenderTexture(ShowAlbum, 1f);
	}

	private void ShowCameraRegion()
	{
		if (cameraRegion == null)
		{
			cameraRegion = AppManager.SafeInstantiate(GameConsts.DEFAULT_PREFAB_CAMERA_REGION);
			if (cameraRegion == null)
			{
				return;
			}
		}
		Vector3 position = Camera.main.transform.position;
		position.z = 0f;
		cameraRegion.transform.position = position;
		cameraRegion.SetActive(true);
	}

	private void ShowAlbum(Texture2D picture)
	{
		if (album == null)
		{
			album = AppManager.ShowDialog<AlbumBehaviour>(GameConsts.DEFAULT_PREFAB_DIALOG_ALBUM);
			album.SetPicture();
		}
		album.Show(picture, picture.width, picture.height);
		if (SimulationInstanceBehaviour.Instance.IsInFirstTimesTutorial)
		{
			SimulationInstanceBehaviour.Instance.FinishFirstTimeTutorialPart();
		}
	}

	public static bool HaveBatteryToRefresh()
	{
		return PlayerData.Current.battery < MAX_BATTERY;
	}

	/// <summary>
	/// Gives back the batteries whose time has come; false when none came back.
	/// </summary>
	public static bool checkTimeRefreshBattery()
	{
		int now = GameUtils.getCurrentTimeSecond();
		PlayerData data = PlayerData.Current;
		if (now < data.timerefreshbattery)
		{
			return false;
		}

		int back = 1 + (now - data.timerefreshbattery) / SECONDS_PER_BATTERY;
		data.battery = Mathf.Min(MAX_BATTERY, data.battery + back);
		data.timerefreshbattery = data.battery < MAX_BATTERY ? now + SECONDS_PER_BATTERY : 0;
		return true;
	}

	public static void UseBattery()
	{
		PlayerData data = PlayerData.Current;
		if (data.battery <= 0)
		{
			return;
		}

		if (data.battery == MAX_BATTERY)
		{
			data.timerefreshbattery = GameUtils.getCurrentTimeSecond() + SECONDS_PER_BATTERY;
		}
		data.battery--;
		PlayerData.Save();
	}
}
