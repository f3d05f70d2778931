using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A gameObject which can fire Projectiles
/// </summary>
public class FireFood : MonoBehaviour {

    public GameObject projectilePrefab;       // The bullet that will be fired
    private float projectileVelocity;                // The velocity of the projectile

    /// <summary>
    /// Each spawned projectile is tracked here so Update can move it and drop it once it leaves the
    /// bottom of the screen.
    /// </summary>
    private List<GameObject> Projectiles = new List<GameObject>();
    private int frame;

    // Use this for initialization
    void Start () {

        projectileVelocity = 5.0f;
    }
	
	// Update is called once per frame
	void Update () {
        
        frame++;
        // Counts frames, not time, so the firing interval depends on frame rate.
        if (frame % 70 == 0) //70 for the repetition speed
        {
            GameObject projectile = Instantiate(projectilePrefab, transform.position, Quaternion.identity);
            Projectiles.Add(projectile);
        }

        for (int i = 0; i < Projectiles.Count; i++)
        {
            GameObject go = Projectiles[i];
            if (go != null)
            {
                // Moves diagonally down and to the left, scaled by deltaTime so the speed itself
                // is frame-rate independent.
                go.transform.Translate(new Vector3(-1, -1, 0) * Time.deltaTime * projectileVelocity);

                if (Camera.main.WorldToScreenPoint(go.transform.position).y <= 0)
                {
                    Object.DestroyObject(go);
                    // Removing inside the forward loop shifts later items down, so the index steps
                    // back to reach the next one this frame.
                    Projectiles.Remove(go);
                    i--;
                }
            }
        }
    }
}
