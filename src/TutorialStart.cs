/*
 * Loads the scene named Tutorial 1 when Tutorial is called, and logs the object's name at start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialStart : MonoBehaviour {


	public void Tutorial () {
		SceneManager.LoadScene("Tutorial 1");
	}

	void Start () {
		GGManager.Log("TutorialStart Start ------------" + gameObject.name);
	}
}
