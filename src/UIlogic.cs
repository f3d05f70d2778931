using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIlogic : MonoBehaviour {

    /// <summary>
    /// Static so playerCtrl can read and change the values without holding a reference.
    /// </summary>
    public static int score;
    public static int coin;
    public static bool isNewRecord;

	// Use this for initialization
	void Start () {
        // Statics survive a scene reload, so a restart has to reset them here.
        score = 0;
        coin = 0;
        RenewCoin();
        isNewRecord = false;
        GameObject.Find("Record").GetComponent<Text>().text = "Record: " + PlayerPrefs.GetInt("highest", 0);
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKey("escape"))
        {
            Application.Quit();
        }

        GameObject johnny = GameObject.Find("Johnny");
        if (johnny != null)
        {
            // Distance run counts one point per unit of x, and each coin adds 10; for example x =
            // 42 with 3 coins gives 72.
            score = (int)johnny.transform.position.x + coin * 10;
        }
        GameObject.Find("Score").GetComponent<Text>().text = "Score: " + score;  // Text is an instance of UI class
	}

    public static void RenewCoin()
    {
        GameObject.Find("Coin").GetComponent<Text>().text = ": " + coin;  // Text is an instance of UI class
    }

    public void OnRestartBtnClicked() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void OnMainMenuBtnClicked() {
        SceneManager.LoadScene("MenuScene");
    }
}
