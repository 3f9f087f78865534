/*
 * Coordinates scene changes with full-screen fades, captures screenshots into textures, shows
 * dialogs from Resources prefabs, schedules local notifications on pause, and moves player data to
 * and from Firebase Storage. Each ChangeState variant records previous, current and next state
 * names and then loads the scene in one of three ways: at once, after the black overlay fades in,
 * or after a screenshot is placed on the fade image. OnSceneWasLoaded then fades out whichever
 * overlay is still active and frees the screenshot. Screenshot coroutines wait for end of frame
 * and pass the new texture to a callback through SafeCall. The Firebase download fills
 * FireBaseData and clears IsLoadingDataFromeFireBase, which callers poll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using System.Linq;
using Newtonsoft.Json;
using System.IO;
using System.Text;
using UnityEngine.UI;

using Firebase.Storage;

/// <summary>
/// Awake calls the base version first and OnDestroy calls it last, so the singleton setup wraps the
/// scene-load subscription.
/// </summary>
public class AppManager : MonoSingleton<AppManager>
{
	private const string TAG = "[AppManager] ";

	/// <summary>
	/// FadeTexture shows a captured frame as a sprite while a scene changes. FadeTextureProcess
	/// fades it out, destroys its sprite and texture, and then deactivates it.
	/// </summary>
	[Header("BLACK")]

	public Image FadeTexture;
	/// <summary>
	/// Full-screen black Image whose alpha FadeBlackOnProcess raises to 1 and FadeBlackOffProcess
	/// lowers back to 0.
	/// </summary>
	public Image BlackTexture;
	public GameObject Processing;

	/// <summary>
	/// The Texture2D behind FadeTexture's sprite, kept so FadeTextureProcess can destroy it after
	/// the fade; a texture passed to EnableFadeTexture is destroyed by this class.
	/// </summary>
	private Texture2D fadeTexture;

	/// <summary>
	/// Non-null while a shake runs; ShakeCamera ignores new requests until the coroutine sets it
	/// back to null.
	/// </summary>
	private Coroutine ShakeCameraCoroutine;

	/// <summary>
	/// Only read in this class: it routes the back key, blocks duplicate rating dialogs, and holds
	/// off offers and notices until it is null.
	/// </summary>
	[HideInInspector]
	public static Dialog mCurrentActiveDialog;

	/// <summary>
	/// PlayerPrefs key prefixes; ShowRewardAlert appends a suffix and stores 1 once the matching
	/// social event has been posted, so each event fires at most once per device.
	/// </summary>
	private const string RECORD_FREE_STUFF_FB 	= "record_free_stuff_fb";
	private const string RECORD_FREE_STUFF_TW 	= "record_free_stuff_tw";
	public const string RECORD_HAVE_RATED_GAME 	= "record_have_rated_game";
	public const string PREFAB_PATH_SIMULATION 	= "prefabs/simulation/";

	/// <summary>
	/// All three are set together by every ChangeState variant; mNextState becomes empty when the
	/// caller passes nothing.
	/// </summary>
	[Header("STATE")]
	[HideInInspector]
	public string mPreviousState = string.Empty;
	[HideInInspector]
	public string mCurrentState = string.Empty;
	[HideInInspector]
	public string mNextState    = string.Empty;

	/// <summary>
	/// Taken from FirebaseStorage.DefaultInstance in Awake, so the Firebase methods depend on Awake
	/// having run.
	/// </summary>
	public FirebaseStorage FBStorage;
	/// <summary>
	/// Set true when a download starts and false in the task continuation, on either success or
	/// failure.
	/// </summary>
	public bool IsLoadingDataFromeFireBase;
    /// <summary>
    /// Holds the downloaded file decoded as UTF-8, or an empty string after a failed or cancelled
    /// download.
    /// </summary>
    public string FireBaseData = string.Empty;

    /// <summary>
    /// Set after a successful upload; ShowSwitchGameNotice reads it while waiting, clears it, and
    /// cancels the pending notice.
    /// </summary>
    private bool isJustSwitched;

	protected override void Awake ()
	{
		base.Awake();

		// Adjust FADE TEXTURE PLANE SIZE
		// Scene start at full black then load some image
		RectTransform rectTransform = FadeTexture.GetComponent<RectTransform>();
		// Dividing sizeDelta by 100 treats 100 size units as one world unit. Example: sizeDelta
		// (1000, 2000) gives width 10 and height 20.
		float width                 = rectTransform.sizeDelta.x / 100f;
		float height                = rectTransform.sizeDelta.y / 100f;
		// An orthographic size is half the view height. With size 5 on a 1080x1920 screen,
		// camHeight is 10 and camWidth is 10 / 1920 * 1080 = 5.625, so with the plane above the
		// scale is (0.5625, 0.5, 1).
		float camHeight             = Camera.main.orthographicSize * 2;
		float camWidth              = camHeight / Screen.height * Screen.width;
		Vector3 fadeTextureScale    = new Vector3(camWidth / width, camHeight / height, 1);

		// Full screen size
		FadeTexture.transform.localScale  = fadeTextureScale;
		// The scale comes from FadeTexture's size only, so BlackTexture fills the view only if its
		// own sizeDelta matches.
		BlackTexture.transform.localScale = fadeTextureScale;

		// Add OnSceneLoaded
		// Reset on launch flag
		PlayerPrefs.SetInt("OnLaunch", 0);
		// Removing before adding keeps exactly one subscription even if Awake runs more than once.
		SceneManager.sceneLoaded -= OnSceneWasLoaded;
		SceneManager.sceneLoaded += OnSceneWasLoaded;

		this.FBStorage = FirebaseStorage.DefaultInstance;
	}

	/// <summary>
	/// Unsubscribing stops later scene loads from calling into this destroyed component.
	/// </summary>
	protected override void OnDestroy ()
	{
		SceneManager.sceneLoaded -= OnSceneWasLoaded;
		base.OnDestroy();
	}

	private void OnSceneWasLoaded(Scene scene, LoadSceneMode loadSceneMode)
	{
		// Runs after every scene load: it frees assets left over from the previous scene, then
		// forces a managed garbage collection.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		// Undoes the camera-relative move made by ChangeStateWithFadeBlack.
		transform.position = Vector3.zero;

		// Something wrong with fading at first, don't know why.
		// Use Coroutine to fix it.
		if (BlackTexture.gameObject.activeInHierarchy)
		{
			// An active black overlay means the load was started by ChangeStateWithFadeBlack or
			// after EnableBlackTexture. It fades out over about one second, since alpha drops by
			// smoothDeltaTime each frame.
			StartCoroutine(FadeBlackOffProcess());
		}

		if (FadeTexture.gameObject.activeInHierarchy)
		{
			// An active fade image means a captured frame is on screen; fading it out also
			// destroys its sprite and texture.
			StartCoroutine(FadeTextureProcess());
		}
	}

	void Update()
	{
		// Escape is also what Unity reports for the Android back button.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
            // The back key does nothing until the first simulation tutorial has been shown.
            if (!PlayerData.Current.HaveShowFirstTimesSimulationTutorial)
            {
                return;
            }

			// An open dialog takes the back key before the scene does; scenes other than the three
			// named ones ignore it.
			if (mCurrentActiveDialog != null)
			{
				mCurrentActiveDialog.OnTouchBackKey();
			}
			else
			{
				string sceneName = SceneManager.GetActiveScene().name;

                if (sceneName == "State_Simulation"
                    || sceneName == "State_Simulation_Sky")
				{
					MonoSingleton<SimulationInstanceBehaviour>.Instance.OnTouchBackKey();
				}
                else if (sceneName == "State_Game")
                {
                    MonoSingleton<GameInstanceBehaviour>.Instance.OnTouchBackKey();
                }
			}
		}
	}

	//	=========================================================================================

	// Fast switch scene
	public void ChangeState(string newstate, string nextstate = "")
	{
		// Loads with no fade. OnSceneWasLoaded still fades out any overlay that was left active.
		mPreviousState = mCurrentState;
		mCurrentState = newstate;
		mNextState = nextstate;

		SceneManager.LoadScene(mCurrentState);
	}

	// Enable fade plane, Apply fade texture to its
	// Ex: take a screenshot from simulation state -> whatever you do -> load simulation with its screenshot as a texture fade
	public void EnableFadeTexture(Texture2D texture)
	{
		// The texture is handed over: FadeTextureProcess destroys it later. The fade-out starts
		// only on the next scene load or through FadeTextureActive.
		fadeTexture = texture;
		FadeTexture.gameObject.SetActive(true);
		FadeTexture.sprite = createSprite(texture);
	}

	// Change to a new state in 3 steps
	// 1. Fade in a black texture
	// 2. Change scene
	// 3. Fade out plane texture
	public void ChangeStateWithFadeBlack(string newstate, string nextstate = "")
	{
		// Moves this object to the main camera's position plus 1 on z, so anything under this
		// transform sits just in front of the camera.
		SetToCameraPosition(transform, 0, 0, 1);

		mPreviousState = mCurrentState;
		mCurrentState = newstate;
		mNextState = nextstate;

		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		// The scene loads only once alpha reaches 1, about one second at a steady frame rate.
		// OnSceneWasLoaded then starts the fade back out.
		StartCoroutine(FadeBlackOnProcess(() => {
			SceneManager.LoadScene(mCurrentState);
		}));
	}

	// Change to a new state in 3 steps
	// 1. Take a screenShot -> Enable fade plane with that screenshot texture
	// 2. Change scene
	// 3. Fade out plane texture
	public void ChangeStateWithFadeScreen(string newstate, string nextstate = "")
	{
		mPreviousState = mCurrentState;
		mCurrentState = newstate;
		mNextState = nextstate;

		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		// Captures at full size (multiplier 1) after the current frame ends. The scene load is
		// requested only inside the callback, after the fade image holds the frozen frame.
		TakeScreenshotWithReadPixel((result) => {
			FadeTexture.gameObject.SetActive(true);
			FadeTexture.sprite = createSprite(result);
			fadeTexture = result;
			SceneManager.LoadScene(mCurrentState);
		}, 1f);
	}

	// Enable a black texture immediately
	public void EnableBlackTexture()
	{
		// Sets full opacity at once with no fade-in; the next scene load fades it out.
		BlackTexture.gameObject.SetActive(true);

		Color color = BlackTexture.color;
		color.a = 1;
		BlackTexture.color = color;
	}

	private IEnumerator FadeBlackOnProcess(Action action)
	{
		BlackTexture.gameObject.SetActive(true);

		// Alpha rises by smoothDeltaTime each frame, about 0.0167 at 60 fps, so the loop takes
		// about 60 frames. It runs the action only after the last step.
		float alpha = 0;
		while (alpha < 1)
		{
			alpha += Time.smoothDeltaTime;
			Color color = BlackTexture.color;
			color.a = alpha;
			BlackTexture.color = color;
			yield return null;
		}

		SafeCall(action);
	}

	private IEnumerator FadeBlackOffProcess()
	{
		// Always starts from fully opaque, whatever alpha the overlay had.
		float alpha = 1;
		while (alpha > 0)
		{
			alpha -= Time.smoothDeltaTime;
			Color color = BlackTexture.color;
			color.a = alpha;
			BlackTexture.color = color;
			yield return null;
		}
		// Deactivating it stops the next OnSceneWasLoaded from starting another fade.
		BlackTexture.gameObject.SetActive(false);
	}

	private IEnumerator FadeTextureProcess()
	{
		float alpha = 1;
		while (alpha > 0)
		{
			alpha -= Time.smoothDeltaTime;
			Color color = FadeTexture.color;
			color.a = alpha;
			FadeTexture.color = color;
			yield return null;
		}

		// Frees the sprite and the captured texture, then resets the color to opaque white so the
		// next frame shown on this image starts fully visible.
		Destroy(FadeTexture.sprite);
		FadeTexture.sprite = null;
		Destroy(fadeTexture);
		fadeTexture = null;
		FadeTexture.color = Color.white;

		FadeTexture.gameObject.SetActive(false);
	}

	// Something wrong with fade texture process at first, dont know why
	// Use Coroutine to fix it
	public void FadeTextureActive()
	{
		// Starts the fade-out without a scene load, for example after EnableFadeTexture.
		if (FadeTexture.gameObject.activeInHierarchy)
		{
			StartCoroutine(FadeTextureProcess());
		}
	}

	//	=========================================================================================

	public void TakeScreenshotWithRenderTexture(Action<Texture2D> finishAction, float multiplyResolution)
	{
		// Re-renders the main camera into an offscreen target, so only what that camera draws is
		// captured.
		StartCoroutine(TakeScreenshotRenderTextureProcess(finishAction, multiplyResolution));
	}

	private IEnumerator TakeScreenshotRenderTextureProcess(Action<Texture2D> action, float multiplyResolution)
	{
		// Waiting for end of frame lets the current frame finish rendering before capture.
		yield return new WaitForEndOfFrame();

		// Create texture
		int width = (int)(Screen.width * multiplyResolution);
		int height = (int)(Screen.height * multiplyResolution);
		RenderTexture rt = new RenderTexture(width, height, 24);
		Camera.main.targetTexture = rt;
		Camera.main.Render();
		// ReadPixels copies from the active render texture, so it must be set first.
		RenderTexture.active = rt;
		Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		texture.anisoLevel = 9;
		texture.filterMode = FilterMode.Point;
		texture.wrapMode = TextureWrapMode.Clamp;
		texture.Apply();
		// The camera target and the active render texture are cleared before the render texture is
		// destroyed.
		Camera.main.targetTexture = null;
		RenderTexture.active = null;
		Destroy(rt);
		rt = null;

		// Callback
		SafeCall(action, texture);
	}

	public void TakeScreenshotRectWithRenderTexture(Action<Texture2D> finishAction, float multiplyResolution, Rect rect)
	{
		// The rect is in render-texture pixels, so a rect from getTextureRect needs the same
		// multiplyResolution.
		StartCoroutine(TakeScreenshotRectRenderTextureProcess(finishAction, multiplyResolution, rect));
	}

	private IEnumerator TakeScreenshotRectRenderTextureProcess(Action<Texture2D> action, float multiplyResolution, Rect rect)
	{
		yield return new WaitForEndOfFrame();

		// Create texture
		int width = (int)(Screen.width * multiplyResolution);
		int height = (int)(Screen.height * multiplyResolution);
		RenderTexture rt = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
		RenderTexture.active = rt;
		Camera.main.targetTexture = rt;
		Camera.main.Render();
		// Only the rect region is copied; the output size is the rect's width and height truncated
		// to int.
		Texture2D texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		texture.ReadPixels(rect, 0, 0);
		texture.Apply();
		Debug.Log("CAPTURE TEXTURE SIZE: " + texture.width + "  " + texture.height);
		Destroy(rt);
		rt = null;
		Camera.main.targetTexture = null;
		RenderTexture.active = null;

		// Callback
		SafeCall(action, texture);
	}

	public void TakeScreenshotWithReadPixel(Action<Texture2D> finishAction, float multiplyResolution)
	{
		// Reads the screen buffer at end of frame rather than re-rendering a camera, so everything
		// on screen, including UI, is captured.
		StartCoroutine(TakeScreenshotReadPixelProcess(finishAction, multiplyResolution));
	}

	private IEnumerator TakeScreenshotReadPixelProcess(Action<Texture2D> action, float multiplyResolution)
	{
		yield return new WaitForEndOfFrame();

		// Create texture
		int width = (int)(Screen.width * multiplyResolution);
		int height = (int)(Screen.height * multiplyResolution);
		Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		texture.Apply();
		Debug.Log("CAPTURE TEXTURE SIZE: " + texture.width + "   " + texture.height);

		// Callback
		SafeCall(action, texture);
	}

	public void TakeScreenshotRectWithReadPixel(Action<Texture2D> finishAction, float multiplyResolution, Rect rect)
	{
		StartCoroutine(TakeScreenshotRectReadPixelProcess(finishAction, multiplyResolution, rect));
	}

	private IEnumerator TakeScreenshotRectReadPixelProcess(Action<Texture2D> action, float multiplyResolution, Rect rect)
	{
		// The rect is in screen pixels with the origin at the bottom-left.
		yield return new WaitForEndOfFrame();

		Texture2D texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		texture.ReadPixels(rect, 0, 0);
		texture.Apply();
		Debug.Log("CAPTURE TEXTURE SIZE: " + texture.width + "   " + texture.height);

		// Callback
		SafeCall(action, texture);
	}

	public void SaveFile(Texture2D texture, string path, Action action)
	{
		StartCoroutine(SaveProcess(texture, path, action));
	}

	private IEnumerator SaveProcess(Texture2D texture, string fullpath, Action action)
	{
		// Encodes to PNG and writes synchronously on the main thread; if the write throws, the
		// coroutine stops and the action is never called.
		File.WriteAllBytes(fullpath, texture.EncodeToPNG());

		while (!File.Exists(fullpath))
		{
			yield return null;
		}

		// Once the file exists, the action is delayed by a further half second of scaled time.
		yield return new WaitForSeconds(0.5f);

		SafeCall(action);
	}

	//	=========================================================================================

	public Vector3 GetMouseWorldPosition(Camera camera)
	{
		// Input.mousePosition has z 0, so the point lies in the camera's own plane; with an
		// orthographic camera, x and y are the world point under the cursor.
		return camera.ScreenToWorldPoint (Input.mousePosition);
	}

	public static Vector2 WorldToGUIPoint(Vector3 position) {
		Vector2 v2 = Camera.main.WorldToScreenPoint (position);
		// Screen y counts up from the bottom and GUI y down from the top. Example: with
		// Screen.height 1920, screen y 100 becomes 1820.
		v2.y = Screen.height - v2.y;
		return v2;
	}

	// Shake a camera
	public void ShakeCamera(Camera camera)
	{
		if (ShakeCameraCoroutine == null)
		{
			// Only one shake runs at a time; calls made during a shake are dropped.
			ShakeCameraCoroutine = StartCoroutine(ShakeCamera(camera.transform, 0.3f));
		}
	}

	/// <summary>
	/// ShakeAmount is both the jitter radius and the remaining budget. Each step subtracts one
	/// frame's smoothDeltaTime and waits ShakeAmount / 10 seconds, so at 60 fps it takes about 18
	/// steps that shrink in size and in gap.
	/// </summary>
	private IEnumerator ShakeCamera(Transform camera, float ShakeAmount)
	{
		while (ShakeAmount > 0)
		{
			var newCamPos = UnityEngine.Random.insideUnitSphere * ShakeAmount;
			newCamPos.z = 0;

			// The position is set to an offset from the parent's origin rather than added to the
			// previous local position. It ends at local zero, so the camera is expected to rest
			// there.
			camera.localPosition = newCamPos;

			ShakeAmount -= Time.smoothDeltaTime;

			yield return new WaitForSeconds(ShakeAmount / 10);
		} 

		camera.localPosition = Vector3.zero;
		ShakeCameraCoroutine = null;
	}

	public static void SetToCameraPosition(Transform transform, float offsetx = 0, float offsety = 0, float offsetz = 0)
	{
		// Copies the main camera's world position and adds the offsets; rotation is ignored.
		Vector3 pos = Camera.main.transform.position;
		pos.x += offsetx;
		pos.z += offsetz;
		pos.y += offsety;

		transform.position = pos;
	}

	public static Sprite createSprite(Texture2D texture)
	{
		// Covers the whole texture with a centered pivot; no pixels-per-unit is given, so the
		// Sprite.Create default applies.
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2);
	}

	public static Texture2D createTexture(Sprite sprite)
	{
		// Copies the sprite's textureRect pixels into a new texture; the source texture must be
		// readable for GetPixels.
		Texture2D texture   = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
		Color[] pixColors   = sprite.texture.GetPixels((int)sprite.textureRect.x,
		                                               (int)sprite.textureRect.y,
		                                               (int)sprite.textureRect.width,
		                                               (int)sprite.textureRect.height);
		texture.SetPixels(pixColors);
		texture.Apply();

		return texture;
	}

	public static Rect getTextureRect(Transform Original, Transform Right, Transform Top, float multiplyResolution = 1, bool checkMetal = true)
	{
		// Builds a rect from three markers: Original is the corner, Right sets the width and Top
		// the height. It uses screen distances scaled by the multiplier, so rotation of the
		// markers is ignored.
		Vector2 originalPosition = Camera.main.WorldToScreenPoint(Original.position) * multiplyResolution;
		Vector2 rightPosition    = Camera.main.WorldToScreenPoint(Right.position)    * multiplyResolution;
		Vector2 topPosition      = Camera.main.WorldToScreenPoint(Top.position)      * multiplyResolution;

		float width  = Vector2.Distance(originalPosition, rightPosition);
		float height = Vector2.Distance(originalPosition, topPosition);

		// Example: Original at (100,200), Right at (400,200), Top at (100,600) and multiplier 1
		// give the rect (100,200,300,400).
		Rect rect = new Rect(originalPosition, new Vector2(width, height));

		// On these graphics APIs the read-back rect is flipped on Y
		if (SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Metal
			|| SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Direct3D11
			|| SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Direct3D12
			|| SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Direct3D9)
		{
			if (checkMetal)
			{
				// Continuing the example on a 1920-high screen: y becomes 1920 - 200 - 400 = 1320,
				// so the rect is (100,1320,300,400). Passing checkMetal false keeps the unflipped
				// rect.
				originalPosition.y = Screen.height * multiplyResolution - originalPosition.y - height;

				rect.position = originalPosition;
			}
		}

		return rect;
	}

	public static Texture2D getTexturePortion(Texture2D texture, Rect rect)
	{
		Texture2D tex = new Texture2D((int)rect.width, (int)rect.height);
		// The rect is floored to whole pixels, and the source texture must be readable.
		tex.SetPixels(texture.GetPixels(Mathf.FloorToInt(rect.x), Mathf.FloorToInt(rect.y), Mathf.FloorToInt(rect.width), Mathf.FloorToInt(rect.height)));
		tex.anisoLevel = 9;
		tex.filterMode = FilterMode.Point;
		tex.wrapMode = TextureWrapMode.Clamp;
		tex.Apply();

		return tex;
	}

	//		-----------------------------------------------------------------------------

	public static void SafeCall(Action action)
	{
		// Null-guarded invoke used for every callback in this class.
		if (action == null)
			return;

		action();
	}

	public static void SafeCall<T>(Action<T> action, T t)
	{
		if (action == null)
			return;

		action(t);
	}

	public static void SafeAddDictionary(ref Dictionary<string, int> dic, string key, int val)
	{
		// Adds to an existing value or inserts a new one. Example: {"a":2} with ("a",3) becomes
		// {"a":5}.
		if (dic.ContainsKey(key))
			dic[key] += val;
		else
			dic.Add(key, val);
	}

	public static T SafeGetValueDictionary<T>(Dictionary<string, T> dic, string key)
	{
		// A missing key returns default(T), so for ints a missing key and a stored 0 look the
		// same.
		if (dic.ContainsKey(key))
			return dic[key];

		return default(T);
	}

	public static Transform SafeGetChild(Transform parent, int index)
	{
		// Out-of-range indexes return null, but the index must not be negative.
		if (index >= parent.childCount)
			return null;
		
		return parent.GetChild(index);
	}

	/// <summary>
	/// Descends up to four levels; each out-of-range level returns null, and the first negative
	/// index stops the descent. Example: (p, 2, 0) returns the first child of p's third child.
	/// </summary>
	public static Transform SafeGetChild(Transform parent, int indexchild, int indexgrandchild = -1, int indexgrandv2child = -1, int indexgrandv3child = -1)
	{
		if (indexchild >= parent.childCount)
			return null;

		var child = parent.GetChild(indexchild);

		if (indexgrandchild < 0)
			return child;

		return SafeGetChild(child, indexgrandchild, indexgrandv2child, indexgrandv3child, -1);
	}

	/// <summary>
	/// Follows the same path as SafeGetChild but returns the component on the final child; an
	/// out-of-range level returns default(T).
	/// </summary>
	public static T SafeGetChildComponent<T>(Transform parent, int indexchild, int indexgrandchild = -1, int indexgrandv2child = -1, int indexgrandv3child = -1)
	{
		if (indexchild >= parent.childCount)
			return default(T);
		
		var child = parent.GetChild(indexchild);

		if (indexgrandchild < 0)
			return child.GetComponent<T>();

		return SafeGetChildComponent<T>(child, indexgrandchild, indexgrandv2child, indexgrandv3child, -1);
	}

	public static void SafeSetText(Text text, string value)
	{
		if (text != null)
			text.text = value;
	}

	public static void SafeSetTextMesh(TextMesh text, string value)
	{
		if (text != null)
			text.text = value;
	}

	public static float GetFitScale(float sourcex, float sourcey, float objx, float objy)
	{
		// Returns the largest uniform scale at which obj fits inside source. Example: source 10x8
		// and obj 5x2 give min(2, 4) = 2.
		return Math.Min(sourcex / objx, sourcey / objy);
	}

	//		-----------------------------------------------------------------------------

	public static GameObject SafeInstantiate(string resourcepath)
	{
		// The path is relative to a Resources folder, without extension; a missing asset or a
		// non-GameObject asset gives null.
		UnityEngine.Object prefabs = Resources.Load(resourcepath);
		if (prefabs == null) {
			return null;
		}

		return Instantiate(prefabs) as GameObject;
	}

	public static T SafeInstantiate<T>(string resourcepath)
	{
		UnityEngine.Object prefabs = Resources.Load(resourcepath);
		if (prefabs == null) {
			return default(T);
		}

		GameObject obj = Instantiate(prefabs) as GameObject;

		// Looks for the component on the root of the new instance only; the instance stays in the
		// scene even if it is missing.
		return obj.GetComponent<T>();
	}

	public static void SetDefaultDialogPosition(GameObject dialog, Vector3? pos = null)
	{
		Vector3 position;
		// With no explicit position, the dialog goes 1 unit in front of the active scene's camera
		// along z. An explicit position is used exactly as given.
		if(pos == null){
			if((SceneManager.GetActiveScene().name == "State_Simulation") || (SceneManager.GetActiveScene().name == "State_Simulation_Sky")){
				position = MonoSingleton<SimulationInstanceBehaviour>.Instance.MainCamera.transform.position;
			}else if(SceneManager.GetActiveScene().name == "State_Game"){
				position = MonoSingleton<GameInstanceBehaviour>.Instance.GamePlayCamera.transform.position;
			}else{
				position = Camera.main.transform.position;
			}
			position.z += 1f;
		}else{
			position = pos.Value;
		}

		dialog.transform.position = position;
	}

	public static T ShowDialog<T>(string resourcepath, Vector3? pos = null, System.Action action = null)
	{
		GameObject dialog = SafeInstantiate(resourcepath);
		if (dialog == null) {
			return default(T);
		}

		SetDefaultDialogPosition(dialog, pos);

		// The action goes to the first Dialog found anywhere in the instance, and the returned T
		// is also searched for through children. A missing prefab returns default(T).
		Dialog dialogComponent = dialog.GetComponentInChildren<Dialog>();
		if (action != null && dialogComponent != null)
			dialogComponent.setAction(action);

		return dialog.GetComponentInChildren<T>();
	}

	public static void ShowDialog(string resourcepath, Vector3? pos = null, System.Action action = null)
	{
		GameObject dialog = SafeInstantiate(resourcepath);
		if (dialog == null) {
			return;
		}

		SetDefaultDialogPosition(dialog, pos);

		Dialog dialogComponent = dialog.GetComponentInChildren<Dialog>();
		if (action != null && dialogComponent != null)
			dialogComponent.setAction(action);
	}

	public static void ShowAlert(string title, string desc, System.Action ok = null, System.Action close = null, string oktxt = "", int sortingLayer = -9999, string SortName = "overlay")
	{
		// Only an empty string is replaced by the localized OK text; null is passed through as is.
		if (oktxt == string.Empty)
		{
			oktxt = Singleton<GameText>.Instance.TEXT_DIALOG_OK;
		}

		DialogAlert alert = ShowDialog<DialogAlert>("prefabs/simulation/DialogAlert");
		alert.Show(title, desc, ok, close, oktxt);

		// -9999 keeps the prefab's sorting order, but the sorting layer name is always set, to
		// "overlay" by default.
		if (sortingLayer != -9999)
		{
			alert.transform.parent.GetComponent<Canvas>().sortingOrder = sortingLayer;
		}

		alert.transform.parent.GetComponent<Canvas>().sortingLayerName = SortName;
	}

	public static void ShowForceUpdate(string title, string desc, string type, System.Action ok = null, System.Action close = null)
	{
		// Unlike the other helpers, no default button texts are filled in.
		DialogForceUpdate alert = ShowDialog<DialogForceUpdate>("prefabs/simulation/DialogForceUpdate");
		alert.Show(title, desc, type, ok, close);
	}

	public static void ShowYesNo(string title, string desc, System.Action yes = null, System.Action no = null, System.Action close = null, string yestxt="", string notxt="", int sortingOrder = 0, string sortingName = "overlay")
	{
		if (yestxt == string.Empty)
		{
			yestxt = Singleton<GameText>.Instance.TEXT_DIALOG_YES;
		}

		if (notxt == string.Empty)
		{
			notxt = Singleton<GameText>.Instance.TEXT_DIALOG_NO;
		}

		DialogYesNo alert = ShowDialog<DialogYesNo>("prefabs/simulation/DialogYesNo");
		alert.Show(title, desc, yes, no, close, yestxt, notxt);
		// The sorting order is always applied, 0 by default, together with the sorting layer name.
		alert.ChangeSortingOrder(sortingOrder);
		alert.ChangeSortingName(sortingName);
	}

	public static void ShowYesNoSmall(string title, string desc, System.Action yes = null, System.Action no = null, System.Action close = null, string yestxt="", string notxt="")
	{
		if (yestxt == string.Empty)
		{
			yestxt = Singleton<GameText>.Instance.TEXT_DIALOG_YES;
		}

		if (notxt == string.Empty)
		{
			notxt = Singleton<GameText>.Instance.TEXT_DIALOG_NO;
		}

		DialogYesNo alert = ShowDialog<DialogYesNo>("prefabs/simulation/DialogYesNoSmall");
		alert.Show(title, desc, yes, no, close, yestxt, notxt);
	}

	public static void ShowRating(string recordname)
	{
		// Only an active dialog of exactly type DialogRating blocks a second one.
		if (mCurrentActiveDialog != null && mCurrentActiveDialog.GetType() == typeof(DialogRating))
			return;

		ShowDialog("prefabs/simulation/DialogRating");

		// Only the six listed names are recorded as 1; any other name still shows the dialog, and
		// the preferences are saved in every case.
		if (recordname == "record_rate_fifth_cat")
		{
			PlayerPrefs.SetInt("record_rate_fifth_cat", 1);
		}
		else if (recordname == "record_rate_first_garden")
		{
			PlayerPrefs.SetInt("record_rate_first_garden", 1);
		}
		else if (recordname == "record_rate_second_garden")
		{
			PlayerPrefs.SetInt("record_rate_second_garden", 1);
		}
		else if (recordname == "record_rate_next_legendary_cat")
		{
			PlayerPrefs.SetInt("record_rate_next_legendary_cat", 1);
		}
        else if (recordname == "record_rate_level_3")
        {
            PlayerPrefs.SetInt("record_rate_level_3", 1);
        }
        else if (recordname == "record_rate_level_5")
        {
            PlayerPrefs.SetInt("record_rate_level_5", 1);
        }
        
		PlayerPrefs.Save();
	}

	// DDNA OFFER

	public void ShowDDNAEngageDialog(string dialogURL, string decisionPoint, string offerString, bool isShowInMatch3, bool isOneTimeOffer)
	{
		// The URL and the offer text must be non-empty; decisionPoint is copied as given.
		if (string.IsNullOrEmpty(dialogURL) || string.IsNullOrEmpty(offerString))
			return;

		StartCoroutine(CreateDDNAEngageDialog(dialogURL, decisionPoint, offerString, isShowInMatch3, isOneTimeOffer));
	}

	private IEnumerator CreateDDNAEngageDialog(string url, string decisionPoint, string offerString, bool isShowInMatch3, bool isOneTimeOffer)
	{
		// The image is downloaded first; the coroutine then polls every frame until no dialog is
		// open and, in the simulation scene, no rewards are pending.
		WWW www = new WWW(url);
		yield return www;

        while (mCurrentActiveDialog != null
            || (GameUtils.IsInSimulationScene()
                && (PlayerData.Current.rewardAcquired != null
                && PlayerData.Current.rewardAcquired.Count >= 1)))
		{
			yield return null;
		}

		// After a failed download nothing is stored or shown.
		if (www.error == null)
		{
			DDNAOffer currentOffer       = new DDNAOffer();
			currentOffer.DecisionPoint   = decisionPoint;
			currentOffer.Image           = www.texture;
			currentOffer.OfferString     = offerString;
			currentOffer.IsBought        = false;

			// Repeatable offers replace GameConsts.TimeOffer, and the previous offer's image is
			// unloaded first.
			if (!isOneTimeOffer)
			{
				if (GameConsts.TimeOffer != null && GameConsts.TimeOffer.Image != null)
				{
					//clear cached image for time offer
					Resources.UnloadAsset(GameConsts.TimeOffer.Image);
				}

				GameConsts.TimeOffer = currentOffer;
			}

			// Match-3 offers are only cached; other offers are shown at once after the simulation
			// UI is hidden.
			if (isShowInMatch3)
			{
				GameConsts.CachedOffer        = currentOffer;
				GameConsts.IsOfferInMatch3Cached = true;
			}
			else
			{
				MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI (false, true);

				var current             = ShowDialog<DialogDDNAOffer>("prefabs/simulation/DialogDDNAOffer");
				// The dialog's parent is attached to the main camera, so it moves with the camera.
				current.transform.parent.SetParent(Camera.main.transform);
				current.SetDialogData(currentOffer, true, false);

				if (!current.IsOneTimeOffer())
				{
					MonoSingleton<SimulationInstanceBehaviour>.Instance.offerButton.SetActive(true);
				}
			}
		}
	}

	//	-------------------------------

	public void SafeRunAction(System.Action action, float time = 0f)
	{
		// A positive delay waits in scaled time, and stops if this component's coroutines stop. A
		// zero or negative delay runs the action at once, on the same call.
		if (time > 0f)
		{
			StartCoroutine(RunActionProcess(action, time));
			return;
		}

		SafeCall(action);
	}

	private IEnumerator RunActionProcess(System.Action action, float time)
	{
		yield return new WaitForSeconds(time);
		SafeCall(action);
	}

	public void CustomApplicationQuit()
	{
		// Does not end the process: it calls the Android activity's moveTaskToBack, which only
		// works on an Android device.
		using (AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
			activity.Call<bool>("moveTaskToBack", true);
		}
	}

	public void ShowRewardAlert(string param)
	{
		// Only "FB" and "TW" are handled, and each posts OnLikeSocial once, guarded by its
		// PlayerPrefs flag.
		if (param == "FB" && PlayerPrefs.GetInt(RECORD_FREE_STUFF_FB+"ABC") == 0)
		{
			PlayerPrefs.SetInt (RECORD_FREE_STUFF_FB+"ABC", 1);
			PlayerPrefs.Save ();
			EventDispatcher.Instance.PostEvent(EventID.OnLikeSocial, MissionValue.LikeSocialType.Facebook);
		}
		else if (param == "TW" && PlayerPrefs.GetInt(RECORD_FREE_STUFF_TW+"ABC") == 0)
		{
			PlayerPrefs.SetInt (RECORD_FREE_STUFF_TW+"ABC", 1);
			PlayerPrefs.Save ();
			EventDispatcher.Instance.PostEvent(EventID.OnLikeSocial, MissionValue.LikeSocialType.Twitter);
		}

	}

	private void OnReceiveSuccess()
	{
		// The coins are saved before the simulation UI is refreshed.
		PlayerData.Current.coin += 500;
		EventDispatcher.Instance.PostEvent(EventID.OnEarnCoins, 500);
		PlayerData.Save();

		MonoSingleton<SimulationInstanceBehaviour>.Instance.updateCoin(true);
		MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
	}

	void OnApplicationQuit()
	{
	}

	/// <summary>
	/// Unity calls this with true when the app goes to the background and false when it returns.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
        // Nothing happens until player data exists and the first simulation tutorial has been
        // shown.
        if (PlayerData.Current == null
            || !PlayerData.Current.HaveShowFirstTimesSimulationTutorial)
        {
            return;
        }


		if (pause) {
			// On pause the session is reset, the fish bowl and player data are saved, and then
			// notifications are scheduled.
			Singleton<AnalyticManager>.Instance.SetSessionAcount("None", "None");

            if (GameUtils.IsInSimulationScene())
            {
                MonoSingleton<SimulationInstanceBehaviour>.Instance.saveFishBowl();
            }

            PlayerData.Save ();
			Singleton<AchievementController>.Instance.CheckAchievementInSimulation ();

			if (GameSetting.Instance.AllowPush) {
				long maxtime = 0;

				int mapstart = 0;
				int mapend = 0;

				// The garden type picks a range of garden indexes: 0 gives 0 to 4 and 1 gives 5 to
				// 7. Any other type leaves the loop empty, so the 4-hour default of 14400 seconds
				// is used.
				int gardenTypeID = PlayerData.Current.GardenTypeId;
				switch (gardenTypeID) {
				case 0:
					mapstart = 0;
					mapend = 5;
					break;
				case 1:
					mapstart = 5;
					mapend = 8;
					break;
				}
				for (int i = mapstart; i < mapend; i++) {
					var time = PlayerData.Current.gardens [i].GetTimeToPushNotificationForHunryCats ();
					if (time > maxtime) {
						maxtime = time;
					}
				}
				if (maxtime > 0) {
					LocalNotification.SendHungryNotification (maxtime);
				} else {
					LocalNotification.SendHungryNotification (4 * 3600);
				}

				long busNotificationDelay = 0;

				if (PlayerData.Current.buspro != null) {
					// The delay is the time left until the next bus refresh plus one refresh
					// period for each further empty slot. Example: 600 s left, 3 empty slots and
					// TIME_REFRESH_MODE 1800 give 600 + 2*1800 = 4200.
					int emptyBusSlots = 0;
					for (int i = 0; i < PlayerData.Current.buspro.Length; i++) {
						if (PlayerData.Current.buspro [i] == null) {
							emptyBusSlots++;
						}
					}
					if (emptyBusSlots != 0) {
						busNotificationDelay = PlayerData.Current.timerefreshbus - GameUtils.getCurrentTimeSecond();
						if (emptyBusSlots > 1) {
							busNotificationDelay = busNotificationDelay + ((emptyBusSlots - 1) * GameModel.Instance.TIME_REFRESH_MODE);
						}
						LocalNotification.SendBusNotification(busNotificationDelay);
					}
				}

				int currentday = PlayerData.Current.DailyRewardDay;
				int currentweek = PlayerData.Current.DailyRewardWeek;

				// A delay under 60 seconds, including one already past, becomes 300 seconds.
				long dailyRewardDelay = PlayerData.Current.DailyRewardTimeToPush - GameUtils.getCurrentTimeSecondLocalTime ();
				if (dailyRewardDelay < 60) {
					dailyRewardDelay = 5 * 60;
				}

				// Weeks 12 and later get no daily reminder.
				if (currentweek < 12) {
					LocalNotification.SendDailyNotification(currentweek, currentday, dailyRewardDelay);

				}

			}
		} else {
			// On resume the session timer restarts, and if push is allowed the badge and pending
			// notifications are cleared.
			Singleton<AnalyticManager>.Instance.startTime = GameUtils.getCurrentTimeSecond();
			if (GameSetting.Instance.AllowPush){
				AndroidBadger.SetBadgeNumber(0);
				LocalNotification.CancelPush();
				LocalNotification.ClearNotification();
			}

		}
	}

	public void OnFetchICloudDataSucces(string param)
	{
        PlayerData playerData = JsonUtility.FromJson<PlayerData>(param);
	}

    public string GetDeviceID()
    {
        // Also used as the Firebase folder name by GetDataFromFBHost.
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// A coroutine, so it only runs when passed to StartCoroutine. It waits under the same
    /// conditions as the offer dialog, and gives up if an upload dialog is already open or an
    /// upload has just succeeded.
    /// </summary>
    public IEnumerator ShowSwitchGameNotice(string title, string message, string url)
    {
        while (mCurrentActiveDialog != null
            || (GameUtils.IsInSimulationScene()
                && (PlayerData.Current.rewardAcquired != null
                && PlayerData.Current.rewardAcquired.Count >= 1)))
        {
            if (mCurrentActiveDialog != null
                && mCurrentActiveDialog.GetType() == typeof(DialogUploadData))
            {
                yield break;
            }

            // The flag is only checked while waiting; if nothing blocks on the first check, the
            // dialog opens without reading it.
            if (isJustSwitched)
            {
                isJustSwitched = false;
                yield break;
            }

            yield return null;
        }

        MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(false, true);
        
        var dialog = ShowDialog<DialogUploadData>("prefabs/simulation/DialogUploadData");
        dialog.Init(url, title, message);
        dialog.transform.parent.SetParent(Camera.main.transform);
    }

    #region Firebase Storage

    public void SendDataToFBHost(string deviceID, System.Action onFailed = null, System.Action onSuccessful = null)
    {
        // With no network, onFailed is called at once on the calling thread.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            var FBLink = FBStorage.GetReferenceFromUrl("gs://YOUR_FIREBASE_BUCKET/" + deviceID);
            var dataRef = FBLink.Child("data.dat");

            // Uploads the whole of PlayerData.Current as UTF-8 JSON to data.dat in a folder named
            // by deviceID.
            byte[] data = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(PlayerData.Current));

            // ContinueWith is the plain Task method, so the callbacks and the flag write may run
            // on a worker thread rather than Unity's main thread.
            dataRef.PutBytesAsync(data).ContinueWith((task) =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    if (onFailed != null)
                        onFailed();
                }
                else
                {
                    isJustSwitched = true;
                    if (onSuccessful != null)
                        onSuccessful();
                }
            });
        }
        else if (onFailed != null) { onFailed(); }

    }

    public void GetDataFromFBHost()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            IsLoadingDataFromeFireBase = true;

            var FBLink = FBStorage.GetReferenceFromUrl("gs://YOUR_FIREBASE_BUCKET/" + GetDeviceID());
            var dataRef = FBLink.Child("data.dat");

            // The download is limited to 10 * 1024 * 1024 = 10,485,760 bytes; with no network,
            // neither the flag nor FireBaseData changes.
            dataRef.GetBytesAsync(10 * 1024 * 1024).ContinueWith((task) =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    IsLoadingDataFromeFireBase = false;
                    FireBaseData = string.Empty;
                }
                else
                {
                    byte[] bytes = task.Result;

                    IsLoadingDataFromeFireBase = false;
                    FireBaseData = Encoding.UTF8.GetString(bytes);
                    // The remote file is deleted after a successful read, so a second call for the
                    // same device finds nothing and fails.
                    dataRef.DeleteAsync();
                }
            });
        }
    }
    #endregion
}
