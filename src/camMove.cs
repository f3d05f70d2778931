using UnityEngine;

public class camMove : MonoBehaviour {

	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {
        GameObject johnny = GameObject.Find("Johnny");

        if (johnny != null)
        {
            Vector3 posPlayer = johnny.transform.position;
            posPlayer.z = -10;
            // Clamps the camera height so it never drops below -4.08 while the player falls.
            posPlayer.y = (posPlayer.y > -4.08f) ? posPlayer.y : -4.08f;
            // Keeps the player 6 units left of the camera's center, leaving more view ahead.
            posPlayer.x += 6;
            Camera.main.transform.position = posPlayer;
        }
        
    }
}
