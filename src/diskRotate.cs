/*
 * Spins this disk about z at rotateSpeed degrees per second and shifts its x by speed each frame,
 * flipping the sign of speed for each bound test that passes.
 */
using UnityEngine;

public class diskRotate : MonoBehaviour {

    public float rotateSpeed;
    Vector3 tempPos;

    /// <summary>
    /// Bounds sit 2 units either side of the starting x.
    /// </summary>
    float rightEnd;
    float leftEnd;
    float speed = 0.07f;

    // Use this for initialization
    void Start () {
        rightEnd = transform.position.x + 2;
        leftEnd = transform.position.x - 2;
    }
	
	// Update is called once per frame
	void Update ()
    {
        transform.Rotate(0, 0, Time.deltaTime * rotateSpeed);

        tempPos = transform.position;

            // Inside the band both tests pass in one frame, so the two flips cancel.
            if (tempPos.x <= rightEnd)
            {
                speed = speed * -1;
            }

            if (transform.position.x >= leftEnd)
            {
                speed = speed * -1;
            }
        tempPos.x += speed;
        transform.position = tempPos;
    }
}
