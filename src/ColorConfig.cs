/*
 * Tints any Image, Text, SpriteRenderer or ParticleSystem on this object with a theme colour from
 * GameConfig. The flags are checked in the order isMain, isButton, isBrighter, isDarker, and only
 * the first true one applies. isMain defaults to true, so the other flags take effect only when it
 * is cleared in the inspector.
 */
using UnityEngine;

public class ColorConfig : MonoBehaviour {
    public bool isButton;
    public bool isBrighter;
    public bool isDarker;
    public bool isMain = true;
	// Use this for initialization
	void Start () {
        if (isMain)
        {
            // Several of these components may sit on one object, and each one found is tinted.
            if(this.GetComponent<UnityEngine.UI.Image>() != null)
            {
                this.GetComponent<UnityEngine.UI.Image>().color = GameConfig.mainColor;
            }
            if (this.GetComponent<UnityEngine.UI.Text>() != null)
            {
                this.GetComponent<UnityEngine.UI.Text>().color = GameConfig.mainColor;
            }
            if (this.GetComponent<UnityEngine.SpriteRenderer>() != null)
            {
                this.GetComponent<UnityEngine.SpriteRenderer>().color = GameConfig.mainColor;
            }
            if (this.GetComponent<UnityEngine.ParticleSystem>() != null)
            {
                var particleSystem = this.GetComponent<UnityEngine.ParticleSystem>().main;
                // Particles get a random start colour between the theme colour and white, through
                // the two-colour form of MinMaxGradient.
                particleSystem.startColor = new ParticleSystem.MinMaxGradient(GameConfig.mainColor, Color.white);
            }
        }
        else if (isButton)
        {
            // For buttons only a SpriteRenderer is tinted, and this branch expects one to be on
            // the object.
            this.GetComponent<UnityEngine.SpriteRenderer>().color = GameConfig.buttonColor;
        }
        else if (isBrighter)
        {
            if (this.GetComponent<UnityEngine.UI.Image>() != null)
            {
                this.GetComponent<UnityEngine.UI.Image>().color = GameConfig.brighterColor;
            }
            if (this.GetComponent<UnityEngine.UI.Text>() != null)
            {
                this.GetComponent<UnityEngine.UI.Text>().color = GameConfig.brighterColor;
            }
            if (this.GetComponent<UnityEngine.SpriteRenderer>() != null)
            {
                this.GetComponent<UnityEngine.SpriteRenderer>().color = GameConfig.brighterColor;
            }
            if (this.GetComponent<UnityEngine.ParticleSystem>() != null)
            {
                var particleSystem = this.GetComponent<UnityEngine.ParticleSystem>().main;
                particleSystem.startColor = new ParticleSystem.MinMaxGradient(GameConfig.brighterColor, Color.white);
            }
        }
        else if (isDarker)
        {
            if (this.GetComponent<UnityEngine.UI.Image>() != null)
            {
                this.GetComponent<UnityEngine.UI.Image>().color = GameConfig.darkerColor;
            }
            if (this.GetComponent<UnityEngine.UI.Text>() != null)
            {
                this.GetComponent<UnityEngine.UI.Text>().color = GameConfig.darkerColor;
            }
            if (this.GetComponent<UnityEngine.SpriteRenderer>() != null)
            {
                this.GetComponent<UnityEngine.SpriteRenderer>().color = GameConfig.darkerColor;
            }
            if (this.GetComponent<UnityEngine.ParticleSystem>() != null)
            {
                var particleSystem = this.GetComponent<UnityEngine.ParticleSystem>().main;
                particleSystem.startColor = new ParticleSystem.MinMaxGradient(GameConfig.darkerColor, Color.white);
            }
        }
    }
}
