/*
 * Loads the scene named MenuScene when BackButton is invoked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InstructionCtrl : MonoBehaviour {
	public void BackButton()
	{
		SceneManager.LoadScene("MenuScene");
	}
}
