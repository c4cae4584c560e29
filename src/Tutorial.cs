/*
 * Pages through tutorial images with matching descriptions. Start resets maxStep to the last
 * sprite index, so descriptions needs at least as many entries as sprites. Advancing past the last
 * page hides the tutorial and rewinds it to the first page, so the next show starts over.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using GameSparks;
using GameSparks.Api.Requests;
using GameSparks.Core;

public class Tutorial : MonoBehaviour {

    public int currentStep = 0;
    public int maxStep = 3;
    public Sprite[] sprites;
    public string[] descriptions;
    public Image currentImage;
    public Text currentDescription;

    // Use this for initialization
    void Start () {
        maxStep = sprites.Length - 1;
        init();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void show()
    {
        gameObject.SetActive(true);
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

	public void nextStep() {
        if (currentStep < maxStep)
        {
            currentStep += 1;
            currentImage.sprite = sprites[currentStep];
            currentDescription.text = descriptions[currentStep];
        }
        else {
            hide();
            init();
        }
	}

    public void init() {
        currentStep = 0;
        currentImage.sprite = sprites[currentStep];
        currentDescription.text = descriptions[currentStep];
    }
}
