/*
 * Loads the Main scene in the background and, each frame, widens the fill bar and shows the load
 * progress as a whole percent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{

    public Image fill;
    public Text percentText;

    private AsyncOperation loading;
    private float StartWitdh = 76.86f;
    private float EndWidth = 634.32f;

    void Start()
    {
        loading = SceneManager.LoadSceneAsync("Main");
    }

    void Update()
    {
        // The width runs linearly from StartWitdh at progress 0 to EndWidth at 1; at 0.5 it is
        // 76.86 + 0.5 × 557.46 = 355.59.
        fill.rectTransform.sizeDelta = new Vector2(StartWitdh + (loading.progress * (EndWidth - StartWitdh)), fill.rectTransform.sizeDelta.y);
        if (percentText != null)
        {
            percentText.text = ((int)(loading.progress * 100)).ToString() + "%";
        }
    }
}
