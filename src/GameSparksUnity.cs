/*
 * Unity component that adds the default GameSparks platform to its own GameObject at scene start.
 * In preview builds it also draws a small label over the game.
 */
using UnityEngine;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Platforms;

public class GameSparksUnity : MonoBehaviour {

	#region Editor Code
	public GameSparksSettings settings;

	/// <summary>
	/// DO NOT TOUCH 
	/// </summary>
	void Start()
	{
		gameObject.AddComponent<DefaultPlatform>();
	}

	void OnGUI()
	{
		if (GameSparksSettings.PreviewBuild)
		{
			GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
			GUILayout.BeginVertical();
			// FlexibleSpace takes up the free height above the row, which pushes the label to the
			// bottom-left, indented 10 pixels.
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.Space(10);

			GUILayout.Label("GameSparks Preview mode", GUILayout.Width(200), GUILayout.Height(25));

			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}
	#endregion
}
