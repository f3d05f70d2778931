/*
 * Drifts this cloud left by cloudSpeed each frame and moves it 40 units right once it trails the
 * player by more than 20.
 */
using UnityEngine;

public class cloudMove : MonoBehaviour {

    public float cloudSpeed;
    private float jx;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        transform.Translate(new Vector2(-cloudSpeed, 0));
        if (GameObject.Find("Johnny") != null)
        {
            // Held in a field, so the last seen x still applies after Johnny is gone.
            jx = GameObject.Find("Johnny").transform.position.x;
        }
        Vector3 c = transform.position;
        if (c.x < jx - 20)
        {
            transform.position = new Vector2(transform.position.x + 40, transform.position.y);
        }
	}
}
