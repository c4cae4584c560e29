/*
 * Wraps Unity's WWW requests in coroutines started through Coroutiner. Static callers can fetch a
 * texture into a callback, or save a downloaded image or JSON file under
 * Application.persistentDataPath and later read saved files back as RawImage textures, sprites or
 * text. The download methods return the WWW at once so callers can poll its progress, and the
 * coroutine writes the file after the request finishes. A failed request is only logged and never
 * reaches a callback. Images are re-encoded as PNG before saving, while JSON bytes are written
 * exactly as received.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ImageDownloader : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The callback runs only on success, with the texture from the finished request; on error the
    /// message is logged and the callback is never invoked, so a caller waiting on it gets no
    /// signal.
    /// </summary>
    public static void LoadImgFromURL(string imgURL, Action<Texture> callback)
    {
        Coroutiner.StartCoroutine(LoadImgEnumerator(imgURL, callback));
    }
    private static IEnumerator LoadImgEnumerator(string imgURL, Action<Texture> callback)
    {
        WWW www = new WWW(imgURL);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError(www.error);
        }
        else
        {
            callback(www.texture);
        }
    }


    /// <summary>
    /// Returns the live WWW immediately so a caller can read its progress; imagePath is relative to
    /// persistentDataPath, and a type other than "image" or "json" lets the request complete
    /// without writing anything.
    /// </summary>
    public static WWW download(string url, string imagePath, string type)
    {
        Debug.Log("Downloading...");
        WWW www = new WWW(url);
        Coroutiner.StartCoroutine(downloadEnumerator(www, imagePath, type));
        return www;
    }

    /// <summary>
    /// With isSaveToDiscInGameScene false, the save is deferred while the game screen is showing;
    /// callback(true) fires after the write and never fires on a failed request.
    /// </summary>
    public static WWW download(string url, string imagePath, string type, Action<bool> callback, bool isSaveToDiscInGameScene = true)
    {
        Debug.Log("Downloading...");
        Debug.Log("URL :: " + url);
        WWW www = new WWW(url);
        Coroutiner.StartCoroutine(downloadEnumerator(www, imagePath, type, callback, isSaveToDiscInGameScene));
        return www;
    }

    static IEnumerator downloadEnumerator(WWW www, string imagePath, string type)
    {
        yield return www;
        if (www.error != null)
        {
            Debug.LogError(www.error);
        }
        else
        {
            string fileName = Application.persistentDataPath + "/" + imagePath;
            if (isFileExist(imagePath))
            {
                Debug.Log("File exists :: " + fileName);
                yield break;
            }
            if (type == "image")
            {
                // Re-encoding makes the saved file PNG whatever format the server sent; the
                // temporary texture is destroyed once its bytes have been taken.
                Texture2D texture = www.texture;
                byte[] bytes = texture.EncodeToPNG();
                UnityEngine.Object.Destroy(texture);
                File.WriteAllBytes(fileName, bytes);
            }
            if (type == "json")
            {
                File.WriteAllBytes(fileName, www.bytes);
            }
            CustomDebug.Log("Downloaded finish"+ fileName);
        }
    }

    static IEnumerator downloadEnumerator(WWW www, string imagePath, string type, Action<bool> callback, bool isSaveToDiscInGameScene = true)
    {
        yield return www;
        if (www.error != null)
        {
            Debug.LogError(www.error);
        }
        else
        {
            Debug.Log("Download 100%, save image to disc ...");
            string fileName = Application.persistentDataPath + "/" + imagePath;
            var waitForSecond = new WaitForSeconds(1);
            // Polls once a second, so the write happens at most about a second after the player
            // leaves the game screen; with the flag true the loop is skipped entirely.
            while (!isSaveToDiscInGameScene && GameStatic.ins.currentScreen == GameStatic.GAME_SCREEN.GAME_SCREEN)
            {
                yield return waitForSecond;
            }
            if (type == "image")
            {
                Texture2D texture = www.texture;
                byte[] bytes = texture.EncodeToPNG();
                UnityEngine.Object.Destroy(texture);
                File.WriteAllBytes(fileName, bytes);
            }
            if (type == "json")
            {
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                File.WriteAllBytes(fileName, www.bytes);
            }
            // Also reached when type matched neither branch, so true means the request succeeded,
            // not necessarily that a file was written.
            if (callback != null)
            {
                callback(true);
            }
            CustomDebug.Log("Downloaded finish" + fileName);
        }
    }

    /// <summary>
    /// imageName is appended to persistentDataPath without a separator, so it must begin with one,
    /// as in "/test.png". Returns false when the file can't be read, is empty or doesn't decode,
    /// and the target keeps its old texture in those cases.
    /// </summary>
    public static bool loadImage(RawImage target, string imageName)
    {
        byte[] bytes = new byte[0];
        try
        {
            bytes = File.ReadAllBytes(Application.persistentDataPath + imageName);
        }
        catch (Exception ex)
        {
            CustomDebug.Log(ex.ToString());
            return false;
        }
        if (bytes == null || bytes.Length == 0)
        {
            return false;
        }
        // The 2x2 size is only a starting size; LoadImage resizes the texture to the decoded
        // image.
        Texture2D tex = new Texture2D(2, 2);
        bool isLoadImageSuccess = tex.LoadImage(bytes);
        if (isLoadImageSuccess)
        {
            target.texture = tex;
        }
        return isLoadImageSuccess;
    }

    /// <summary>
    /// Unlike loadImage, a separator is added here, so imageName is relative. Returns null when the
    /// file is missing, unreadable, empty or doesn't decode; otherwise the sprite covers the whole
    /// texture with its pivot at the centre.
    /// </summary>
    public static Sprite loadSprite(string imageName)
    {
        Sprite sprite = null;
        byte[] bytes = new byte[0];
        try
        {
            bytes = File.ReadAllBytes(Application.persistentDataPath + "/" + imageName);
        }
        catch (Exception ex)
        {
            CustomDebug.Log(ex.ToString());
            return sprite;
        }
        if (bytes == null || bytes.Length == 0)
        {
            return sprite;
        }
        Texture2D tex = new Texture2D(2, 2);
        bool isLoadImageSuccess = tex.LoadImage(bytes);
        if (!isLoadImageSuccess)
        {
            return sprite;
        }
        sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        return sprite;
    }

    /// <summary>
    /// Any read failure is logged and becomes an empty string, so callers can't tell a missing file
    /// from an empty one.
    /// </summary>
    public static string loadText(string name)
    {
        string text = string.Empty;
        try
        {
            text = File.ReadAllText(Application.persistentDataPath + "/" + name);
        }
        catch (Exception ex)
        {
            CustomDebug.Log(ex.ToString());
        }
        return text;
    }

    /// <summary>
    /// Overwrites any existing file; a write failure throws instead of returning false, so true
    /// only means the write finished.
    /// </summary>
    public static bool writeText(string filePath, string text)
    {
        string fileName = Application.persistentDataPath + "/" + filePath;
        Directory.CreateDirectory(Path.GetDirectoryName(fileName));
        File.WriteAllText(fileName, text);
        return true;
    }

    /// <summary>
    /// Takes a path relative to persistentDataPath.
    /// </summary>
    public static bool isFileExist(string fileName)
    {
        return File.Exists(Application.persistentDataPath + "/" + fileName);
    }
}
