/*
 * Plays the game's sound effects and switches music and effects on or off through two audio
 * sources, one for music and one for one-shot effects. Start stores this component in a static
 * field and applies the saved settings as volume 1 or 0. Other code reaches the component through
 * that field once Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSounds : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start, so it stays null until this component's Start has run.
	/// </summary>
	public static GameSounds ins;

	public AudioSource audioSound;
	public AudioSource audioMusic;
	public AudioClip[] boxTrigger;
	public AudioClip buttonClick;
	public AudioClip gameMusic;
	public AudioClip addBallMusic;
	public AudioClip gameOver;
	public AudioClip newSong;
	public AudioClip[] starResult;

	public BGMusic bgMusic;

	// Use this for initialization
	void Start ()
	{
		ins = this;
		setMusic(GameStatic.isMusicEnale());
		setSound(GameStatic.isSoundEnale());
	}

	public void setMusic(bool isEnable)
	{
		audioMusic.volume = isEnable ? 1 : 0;
	} 

	public void setSound(bool isEnable)
	{
		audioSound.volume = isEnable ? 1 : 0;
	}  

	/// <summary>
	/// Numbers 1 to 5 pick clips 0 to 4, and larger numbers fall into bands: 6–9 plays clip 5,
	/// 10–14 clip 6, up to 70–99 and anything higher, which both play clip 12. So the array needs
	/// 13 clips. For example, 25 fails every check before "&lt; 30" and plays clip 8, and 0 or a
	/// negative number lands in the "&lt; 10" band and plays clip 5.
	/// </summary>
	public void playBoxTriggerSound(int number)
	{
		if (number == 1) {
			audioSound.PlayOneShot(boxTrigger[0]);
		} else if (number == 2) {
			audioSound.PlayOneShot(boxTrigger[1]);
		} else if (number == 3) {
			audioSound.PlayOneShot(boxTrigger[2]);
		} else if (number == 4) {
			audioSound.PlayOneShot(boxTrigger[3]);
		} else if (number == 5) {
			audioSound.PlayOneShot(boxTrigger[4]);
		} else if (number < 10) {
			audioSound.PlayOneShot(boxTrigger[5]);
		} else if (number < 15) {
			audioSound.PlayOneShot(boxTrigger[6]);			
		} else if (number < 20) {
			audioSound.PlayOneShot(boxTrigger[7]);			
		} else if (number < 30) {
			audioSound.PlayOneShot(boxTrigger[8]);
		} else if (number < 40) {
			audioSound.PlayOneShot(boxTrigger[9]);
		} else if (number < 50) {
			audioSound.PlayOneShot(boxTrigger[10]);
		} else if (number < 70) {
			audioSound.PlayOneShot(boxTrigger[11]);
		} else if (number < 100) {
			audioSound.PlayOneShot(boxTrigger[12]);
		} else {
			audioSound.PlayOneShot(boxTrigger[12]);
		}
	}

	public void playGameMusic()
	{
		audioMusic.Stop();
	}

	public void playMenuMusic()
	{
		
	}

	public void playNewBallAdded()
	{
		audioSound.PlayOneShot(addBallMusic);
	}

	public void playButtonClick()
	{
		// A button click advances bgMusic by one note rather than playing the buttonClick clip.
		bgMusic.playNextNote();
	}

	public void playGameOver()
	{
		audioSound.PlayOneShot(gameOver);
	}

	public void playNewSong()
	{
		audioSound.PlayOneShot(newSong);
	}

	public void playStarResult(int numStar)
	{
		// numStar counts from 1, so 1 plays starResult[0], and a value of 0 would index -1.
		audioSound.PlayOneShot(starResult[numStar - 1]);
	}
}
