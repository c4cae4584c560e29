/*
 * Static helpers shared across screens: the save directory, back-button handling, screen capture
 * to textures and PNG files, sharing through SocialConnector, analytics events, and small array
 * and number conversions. Capture paths follow one rule: in the editor file names stay relative,
 * and on devices they are joined onto FilePath, so writers and the sharing code must build names
 * the same way. The share coroutines write the image, wait for the end of a frame, and then pass
 * the device path to Share. Layout math assumes a 1080 by 1920 reference canvas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;
using UnityEngine.Analytics;

public class AppUtil {
	/// <summary>
	/// When this is non-empty, it replaces persistentDataPath for every read and write that goes
	/// through FilePath.
	/// </summary>
	public static string permitFilePath = string.Empty;

	public const float WIDTH = 1080;
	public const float HEIGHT = 1920;

	public static string FilePath{
		get {
			if (AppUtil.permitFilePath.Length > 0) {
				return AppUtil.permitFilePath;
			}

			return Application.persistentDataPath;
		}
	}

	public static string AndroidSdCardFilePath{
		get {
			return "/mnt/sdcard/Android/data/" + Application.identifier + "/files";
		}
	}
		
	/// <summary>
	/// Must be called every frame because it polls GetKeyUp; while any object tagged Dialog exists,
	/// the action only runs if isActionInSpiteOfDialog is true.
	/// </summary>
	public static void DeviceBackButton(UnityAction action = null, bool isActionInSpiteOfDialog = false){
		if (Input.GetKeyUp (KeyCode.Escape)) {
			GameObject dialog = GameObject.FindGameObjectWithTag ("Dialog");
			if (dialog == null) {
				if (action != null) {
					action.Invoke ();
				}
			} else {
				if (isActionInSpiteOfDialog && action != null) {
					action.Invoke ();
				}
			}
		}
	}

	private const string SHARE_BEFORE_TEXT = "";
	private const string SHARE_AFTER_TEXT = "";

	public const string IMAGE_FILE_NAME_SHARE = "PianoTiles.png";
	public const string IMAGE_FILE_NAME = "PianoTiles1";
	public const string IMAGE_FILE_NAME_2 = "PianoTiles2";

	/// <summary>
	/// Treats localPosition as an offset from the centre of the reference canvas and scales it to
	/// screen pixels; on a 540x960 screen, position (100, -200) gives x = (540+100)*0.5 = 320 and y
	/// = (960-200)*0.5 = 380.
	/// </summary>
	public static  Rect GetRect(GameObject obj){
		RectTransform rect = obj.GetComponent<RectTransform> ();
		Rect rectUI = rect.rect;
		Vector3 positionUI = rect.localPosition;
		float percent_width = Screen.width / WIDTH;
		float percent_height = Screen.height / HEIGHT;
		Rect screenRect = new Rect ((WIDTH / 2 + positionUI.x) * percent_width, (HEIGHT / 2 + positionUI.y) * percent_height, 
			rectUI.width * percent_width, rectUI.height * percent_height);
		return screenRect;
	}

	public static Vector3 GetRectPosition(GameObject obj){
		return GetRect (obj).position;
	}

	/// <summary>
	/// ReadPixels copies from the active render target, which is why the share coroutines wait for
	/// WaitForEndOfFrame first; with no rect, the whole screen is captured.
	/// </summary>
	public static Texture2D WriteTexture(Rect? rect = null){
		Rect captureRect = rect.HasValue ? rect.Value : new Rect (0, 0, Screen.width, Screen.height);
		Texture2D texture = new Texture2D ((int)captureRect.width, (int)captureRect.height, TextureFormat.RGB24, false);
		texture.ReadPixels (captureRect, 0, 0);
		texture.Apply ();
		return texture;
	}

	/// <summary>
	/// When resizeScale is not 1, TextureScale.Point is asked for the scaled size before encoding,
	/// so 0.5 on a 1080x1920 texture requests 540x960; an empty name falls back to "image".
	/// </summary>
	public static void WritePNG(Texture2D tex, string fileName = "", float resizeScale = 1){

		if (resizeScale != 1) {
			TextureScale.Point (tex, (int)(tex.width * resizeScale), (int)(tex.height * resizeScale));
		}

		var bytes = tex.EncodeToPNG ();

		if (fileName.Length == 0) {
			fileName = "image";
		}

		if (!Application.isEditor) {
			fileName = FilePath + "/" + fileName;
		}
		File.WriteAllBytes (fileName, bytes);
	}

	public static void WritePNGtoRect(Rect? rect = null, string fileName = ""){
		WritePNG (AppUtil.WriteTexture (rect), fileName);
	}

	/// <summary>
	/// Loads the texture from Resources/Textures and writes it under FilePath with format as the
	/// extension; any format other than "jpg" is encoded as PNG.
	/// </summary>
	public static void WriteTexture(string imageName, string format = "png"){
		Texture2D tex = Resources.Load<Texture2D>("Textures/" + imageName);
		byte[] bytes;
		switch (format) {
		case "jpg":
			bytes = tex.EncodeToJPG ();
			break;
		default:
			bytes = tex.EncodeToPNG ();
			break;
		}
		File.WriteAllBytes (FilePath + "/" + imageName + "." + format, bytes);
	}

	public static void Share(string text, string textureUrl = null){
		if (Application.isMobilePlatform) {
			SocialConnector.SocialConnector.Share (SHARE_BEFORE_TEXT + text + SHARE_AFTER_TEXT, string.Empty, textureUrl);
		}else{
			Debug.Log (SHARE_BEFORE_TEXT + text + SHARE_AFTER_TEXT);
		}
	}

	/// <summary>
	/// The given texture is written first, and the wait comes before the stored file is shared.
	/// </summary>
	public static IEnumerator ShareWithCapture(string text, Texture2D tex){
		AppUtil.WritePNG (tex, IMAGE_FILE_NAME_SHARE);
		yield return new WaitForEndOfFrame ();
		string		fileName = AppUtil.IMAGE_FILE_NAME_SHARE;
		if (!Application.isEditor) {
			fileName = FilePath + "/" + AppUtil.IMAGE_FILE_NAME_SHARE;
		}
		AppUtil.Share (text, fileName);
	}

	/// <summary>
	/// With no rect, CaptureScreenshot is used; the second frame wait comes before the file path is
	/// handed to Share.
	/// </summary>
	public static IEnumerator ShareWithCapture(string text, Rect? rect = null){
		yield return new WaitForEndOfFrame ();
		if (rect == null) {
			UnityEngine.ScreenCapture.CaptureScreenshot (AppUtil.IMAGE_FILE_NAME_SHARE);
		} else {
			AppUtil.WritePNGtoRect (rect, AppUtil.IMAGE_FILE_NAME_SHARE);
		}
		yield return new WaitForEndOfFrame ();
		string		fileName = AppUtil.IMAGE_FILE_NAME_SHARE;
		if (!Application.isEditor) {
			fileName = FilePath + "/" + AppUtil.IMAGE_FILE_NAME_SHARE;
		}
		AppUtil.Share (text, fileName);
	}

	public static IEnumerator ShareWithCapture(string text, GameObject obj){
		yield return ShareWithCapture(text, AppUtil.GetRect(obj));
	}

	/// <summary>
	/// count only appears in the name screenshot_&lt;count&gt;.png, and folder is prefixed exactly
	/// as given, so it needs its own trailing slash.
	/// </summary>
	public static void ScreenCapture(string count, Rect? rect = null, string folder = ""){
		Debug.Log ("Captrue screenshots: " + count);
		string fileName = folder + "screenshot_" + count + ".png";
		if (rect == null) {
			UnityEngine.ScreenCapture.CaptureScreenshot (fileName);
		} else {
			AppUtil.WritePNGtoRect (rect, fileName);
		}
	}
	public static void RandomCapture(){
		Debug.Log ("Random capture ");
		AppUtil.ScreenCapture (Random.Range (0, 10000) + string.Empty);
	}

	/// <summary>
	/// Returns null when the file is missing or LoadImage reports failure; an empty name falls back
	/// to IMAGE_FILE_NAME.
	/// </summary>
	public static Texture2D LoadTexture2D(string fileName){
		
		Texture2D tex = new Texture2D (0, 0);

		if (fileName.Length == 0) {
			fileName = AppUtil.IMAGE_FILE_NAME;
		}

		if (!Application.isEditor) {
			fileName = FilePath + "/" + fileName;
		}

		byte[] bytes = LoadBin (fileName);
		if (bytes != null && tex.LoadImage (bytes)) {
			return tex;
		}
		return null;
	}

	/// <summary>
	/// Returns null when the file does not exist; otherwise it reads the whole file, with the
	/// length cast to int.
	/// </summary>
	public static byte[] LoadBin(string path) {
		FileInfo fileInfo = new FileInfo(path);
		if (fileInfo != null && fileInfo.Exists) {
			FileStream fs = new FileStream(path, FileMode.Open);
			BinaryReader br = new BinaryReader(fs);
			byte[] bytes = br.ReadBytes((int)br.BaseStream.Length);
			br.Close();
			return bytes;
		}
		return null;
	}

	//Analytic
	public static void SendAnalyticsEvent(string eventName,Dictionary<string,object> dict = null){
		// Debug builds only log the event name, so events from development play are not sent to
		// Unity Analytics.
		if (!Debug.isDebugBuild) {
			Analytics.CustomEvent (eventName, dict);
		} else {
			Debug.Log("Unity Analytics CustomEvent Send : " + eventName);
		}
	}

	public static float[] GetListXFromVector2(Vector2[] list){
		float[] listX = new float[list.Length];
		for (int i = 0; i < list.Length; i++) {
			listX [i] = list [i].x;
		}
		return listX;
	}
	public static float[] GetListYFromVector2(Vector2[] list){
		float[] listY = new float[list.Length];
		for (int i = 0; i < list.Length; i++) {
			listY [i] = list [i].y;
		}
		return listY;
	}

	/// <summary>
	/// The length is taken from listX, so listY must be at least as long.
	/// </summary>
	public static Vector2[] GetListVector2FromXY(float[] listX, float[] listY){
		Vector2[] list = new Vector2[listX.Length];
		for (int i = 0; i < list.Length; i++) {
			list [i] = new Vector2 (listX [i], listY [i]);
		}
		return list;
	}

	/// <summary>
	/// Treats every character as a decimal digit by subtracting 48 ('0'), with no checks: "12"
	/// gives 1 and then 12, while "a" counts as 49. Long strings overflow and wrap in the default
	/// unchecked context, which is why GSServer takes Mathf.Abs of the remainder.
	/// </summary>
	public static int getIntFromString(string value){
		int result = 0;
		for (int i = 0; i < value.Length; i++) {
			char x = value [i]; 
			result = 10 * result + ((int)x - 48);
		}
		return result;
	}
}
