/*
 * Hides the game-over canvas at start, shows it when asked, and restarts by reloading the active
 * scene by name.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameEnd : MonoBehaviour
{
	[SerializeField]
	private Canvas gameEndCanvas;
	[SerializeField]
	private Button restartButton;

	private void Start()
	{
		gameEndCanvas.enabled = false;
	}

	/// <summary>
	/// Player.Die calls this when the player dies.
	/// </summary>
	public void ShowGameEndScreen()
	{
		gameEndCanvas.enabled = true;
	}
	private IEnumerator ShowRestartButton()
	{
		float metheorRestart = 0;
		Image imageRestart = restartButton.GetComponent<Image>();
		Text textRestart = restartButton.GetComponentInChildren<Text>();
		while (metheorRestart != 1) {
			yield return new WaitForSeconds(0.01f);
		}

	}

	public void RestartGame()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
}
