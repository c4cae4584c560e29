/*
 * Shows a house promotion for another app, picked at random from a list cached in PlayerPrefs,
 * with its name, description and an image stored under image_id + ".png". loadAds fills the panel
 * and starts showAdsNow, which waits until the player is off the game screen, then sets the
 * sprite, shows the container and logs a view. A click logs it, marks the id as clicked so
 * getListAdsNotClicked leaves it out afterwards, hides the panel and opens the stored url.
 * checkAndDownloadImage compares a server list with the cached one and downloads images for new or
 * changed entries.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System.Collections;

public class AdsModule : MonoBehaviour
{

    public GameObject container;
    public Image imgAds;
    public Text nameAds;
    public Text desAds;

    /// <summary>
    /// Set by loadAds from the chosen entry and used for view and click logging.
    /// </summary>
    public int ads_id;
    public string url = string.Empty;

    public void show()
    {
        container.SetActive(true);
    }

    public void hide()
    {
        container.SetActive(false);
    }

    public void onClickDownload()
    {
        GSM.logAds(ads_id, "click");
        GameStatic.setClickAdsID(ads_id, 1);

        hide();

        Application.OpenURL(url);
    }

    /// <summary>
    /// Load ads v2.
    /// </summary>
    /// <param name="listAds">Array contains JSONObjects. Default is null, so, we will use list local</param>
    /// <returns></returns>
    public bool loadAds(JSONArray listAds = null)
    {
        // Without a given list, only cached promotions not yet clicked are candidates; an empty
        // list returns false and shows nothing.
        if (listAds == null)
        {
            listAds = getListAdsNotClicked();
        }        
        int size = listAds.Count;

        Debug.Log("List ads size " + size);

        if (size < 1)
        {
            return false;
        }
        //Random
        int rd = Random.Range(0, size);

        // Random.Range on ints excludes the upper bound, so rd runs from 0 to size - 1; with 3
        // entries each has one chance in three.
        JSONNode adsInfo = listAds[rd].AsObject;

        // Missing url, name or description become empty strings.
        string url = adsInfo["url"] == null ? string.Empty : (string)adsInfo["url"];
        ads_id = adsInfo["id"].AsInt;
        string img_url = (string)adsInfo["img_url"];
        string image_id = (string)adsInfo["image_id"];
        string name = adsInfo["name"] == null ? string.Empty : (string)adsInfo["name"];
        string desText = adsInfo["description"] == null ? string.Empty : (string)adsInfo["description"];
        string image_path = getImagePath(image_id);

        nameAds.text = name + string.Empty;
        desAds.text = desText + string.Empty;

        // A cached image is shown at once; otherwise it is downloaded first and shown from the
        // callback, whatever the done flag reports.
        if (ImageDownloader.isFileExist(image_path))
        {
            StartCoroutine(showAdsNow(image_path));
        }
        else
        {
            Debug.Log("downLoadUrl :: " + img_url);

            ImageDownloader.download(img_url, image_path, "image", (bool done) =>
            {
                StartCoroutine(showAdsNow(image_path));
            }, false);
        }

        // url is set after the coroutine starts, but the panel only appears once showAdsNow shows
        // it.
        this.url = url;

        return true;
    }

    IEnumerator showAdsNow(string image_path)
    {
        WaitForSeconds wait = new WaitForSeconds(1);
        // Polls once a second, so a promotion loaded during play appears within a second of
        // leaving the game screen.
        while (GameStatic.ins.currentScreen == GameStatic.GAME_SCREEN.GAME_SCREEN)
        {
            yield return wait;
        }

        Sprite imgSprite = ImageDownloader.loadSprite(image_path);

        // The view is logged only when the sprite loaded and the panel was shown.
        if (imgSprite != null)
        {
            imgAds.sprite = imgSprite;
            show();
            GSM.logAds(ads_id, "view");
        }
        else
        {
            Debug.Log("imgSprite is null");
        }
    }


    #region Ads v2

    /// <summary>
    /// Chache list ads.
    /// </summary>
    /// <param name="listAds">List ads.</param>
    public void cacheAds(JSONArray listAds)
    {
        // The whole list is stored as one JSON string under "list_ads", replacing any earlier
        // list.
        PlayerPrefs.SetString("list_ads", listAds.ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Lấy list ads đã lưu trên máy
    /// </summary>
    /// <returns></returns>
    public JSONArray getListAds()
    {
        string listStrAds = PlayerPrefs.GetString("list_ads", string.Empty);
        // No cached list gives an empty array, so callers can loop over the result without a null
        // check.
        if (listStrAds.Equals(string.Empty))
        {
            return new JSONArray();
        }

        return JSON.Parse(listStrAds).AsArray;
    }

    /// <summary>
    /// Lấy list ads chưa được clicked - lưu trên máy
    /// </summary>
    /// <returns></returns>
    public JSONArray getListAdsNotClicked()
    {
        JSONArray list = getListAds();

        JSONArray ret = new JSONArray();
        for (int i = 0; i < list.Count; i++)
        {
            JSONClass o = list[i].AsObject;
            int id = o["id"].AsInt;
            // Clicked ids are filtered out, so each promotion stops appearing once it has been
            // clicked.
            if (!GameStatic.isClickAdsID(id))
            {
                ret.Add(o);
            }
        }

        return ret;
    }


    /// <summary>
    /// Basic rule
    /// </summary>
    /// <param name="image_id"></param>
    /// <returns></returns>
    private string getImagePath(string image_id)
    {
        return image_id + ".png";
    }

    /// <summary>
    /// Check & download image in list ads.
    /// </summary>
    /// <param name="listAds">List ads from server</param>
    private void checkAndDownloadImage(JSONArray listAds)
    {
        // Example: cached id 7 at version 2 and server id 7 at version 3 triggers a download,
        // while equal versions skip it; entries without an id or img_url are skipped.
        JSONArray listCached = getListAds();

        for (int i = 0; i < listAds.Count; i++)
        {
            JSONNode objServer = listAds[i].AsObject;
            int id = objServer["id"] == null ? -1 : objServer["id"].AsInt;

            if (id == -1)
            {
                continue;
            }

            JSONNode objCached = _getAds(listCached, id);

            // Check id exist and version different
            if (objCached == null || objCached["version"].AsInt != objServer["version"].AsInt)
            {
                string img_url = objServer["img_url"] == null ? string.Empty : (string)objServer["img_url"];
                if (img_url.Equals(string.Empty))
                {
                    continue;
                }
                string image_id = (string)objServer["image_id"];
                string image_path = getImagePath(image_id);

                ImageDownloader.download(img_url, image_path, "image", null, true);
            }
        }
    }

    /// <summary>
    /// Linear search by id; returns null when no entry matches.
    /// </summary>
    private JSONNode _getAds(JSONArray list, int id)
    {
        for (int i = 0; i < list.Count; i++)
        {
            JSONNode o = list[i].AsObject;
            int _id = o["id"] == null ? -1 : o["id"].AsInt;

            if (_id == id)
            {
                return o;
            }
        }

        return null;
    }

    #endregion

}
