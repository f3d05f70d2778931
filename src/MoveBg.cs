/*
 * Moves this background piece 80 units right whenever the object named Johnny gets more than 35
 * units to its right.
 */
using UnityEngine;

public class MoveBg : MonoBehaviour {

    private float offset;

	// Use this for initialization
	void Start () {
        offset = 0;
	}
	
	// Update is called once per frame
	void Update () {
        GameObject johnny = GameObject.Find("Johnny");

        if (johnny == null)
        {
            return;
        }

        Vector3 player = johnny.transform.position;

        // With offset still 0, a player at x 36 moves a piece at x 0 to x 80.
        if (player.x + offset - transform.position.x > 35)
        {
            Vector3 temp = transform.position;
            temp.x += 80;
            transform.position = temp;
        }
        
	}
}
