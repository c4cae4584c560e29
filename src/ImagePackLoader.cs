/*
 * Shows a saved PNG from persistentDataPath on this object's RawImage at start and logs whether
 * loading succeeded.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImagePackLoader : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        CustomDebug.Log("Load image:" + ImageDownloader.loadImage(this.GetComponent<RawImage>(), "/test.png"));
    }

    // Update is called once per frame
    void Update()
    {

    }
}
