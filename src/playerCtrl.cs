/*
 * Runs the player: Update starts jumps, while FixedUpdate moves it sideways, spawns a new obstacle
 * batch each time it passes the bg_move marker, and times the wing power-up. Collision and trigger
 * callbacks act on tags, counting ground contacts and handling pickups. Fatness picks the sprite
 * and collider width and damps jumps. GameOver shows the popup, destroys the player and checks the
 * static UIlogic.score against the stored best.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class playerCtrl : MonoBehaviour {

    public float speed;
    public float jumpForce;
    /// <summary>
    /// Flash swaps visibility on the call after F_counter reaches this value, so with 5 it swaps
    /// once every 6 calls.
    /// </summary>
    int F_delay = 5; //how many frames does the flashing delays

    private Sprite[] johnnySprites;     

    private int fatness;    //0 1 2
    private bool isInAir;
    private int groundContacts;
    private bool isHeadLeft;
    private bool haswing;
    /// <summary>
    /// Fixed steps since wings were taken; 0 means no wing effect is running.
    /// </summary>
    private int wingframe;
    /// <summary>
    /// Inspector speed, restored when the wing boost ends.
    /// </summary>
    private float origSpeed;
    private GameObject popup;
    private Rigidbody2D rb;
    private AudioClip jumpSound;

    //flashing parameter
    private int F_counter;
    private bool F_toggle; //false = OFF, true = ON

    //-------------------prefabs----------------------
    public GameObject burger_prefab;
    public GameObject platform_prefab;
    public GameObject disk_prefab;
    public GameObject basketball_prefab;
    public GameObject apple_prefab;
    public GameObject cannon_prefab;
    public GameObject wings_prefab;

    // Use this for initialization
    void Start () {
        jumpSound = (AudioClip)Resources.Load("smb_jump-super");
        johnnySprites = Resources.LoadAll<Sprite>("Johnny 1");
        InitGame();
        // Needs johnnySprites to be loaded first, because fatness indexes that array.
        ChangeSpriteImg(fatness);
        rb = GetComponent<Rigidbody2D>();
        // GameObject.Find only returns active objects, so the popup must start active and is
        // hidden here.
        popup = GameObject.Find("popUp");
        popup.SetActive(false);
    }

    private void InitGame()
    {
        fatness = 0;
        wingframe = 0;
        origSpeed = speed;
        // Starting in the air blocks jumping until the first ground collision.
        isInAir = true;
    }

    void ChangeSpriteImg(int _fat)
    {
        GetComponent<SpriteRenderer>().sprite = johnnySprites[_fat];
        BoxCollider2D box = gameObject.GetComponent<BoxCollider2D>();
        // Width grows with fatness while height stays the same.
        switch (_fat)
        {
            case 0:
                box.size = new Vector2(0.8294172f, 1.347545f);
                break;
            case 1:
                box.size = new Vector2(1.552452f, 1.347545f);
                break;
            case 2:
                box.size = new Vector2(2.692151f, 1.347545f);
                break;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if (Input.GetButton("Jump") && !isInAir)
        {
            // Factor 5/(5+fatness) gives 1, about 0.83 and about 0.71 for fatness 0, 1 and 2;
            // horizontal velocity is zeroed because sideways motion comes from Translate.
            rb.velocity = new Vector2(0, 1) * jumpForce * (5f / (5f + fatness));
            isInAir = true;
            this.gameObject.GetComponent<AudioSource>().PlayOneShot(jumpSound);
        }
	}

    //Fixed Upate is called 50 times per second, used for physics and motion.
    void FixedUpdate()
    {
        Vector3 bgMove = GameObject.Find("bg_move").transform.position;
        // Advancing the marker by 10 spaces trap batches about 10 units apart: with the marker at
        // 0 and the player at 10.5, it moves to 10 and one batch spawns.
        if (transform.position.x - bgMove.x > 10)
        {
            bgMove.x += 10;
            GameObject.Find("bg_move").transform.position = bgMove;
            RandomTrap();
        }

        Vector3 scale = transform.localScale;

        // isHeadLeft makes each sign change of speed flip the scale once rather than every step.
        if (speed < 0 && !isHeadLeft)
        {
            isHeadLeft = true;
            scale.x *= -1;
            transform.localScale = scale;
        }

        if (speed > 0 && isHeadLeft)
        {
            isHeadLeft = false;
            scale.x *= -1;
            transform.localScale = scale;
        }

        // Not scaled by time, so speed is distance per fixed step.
        transform.Translate(new Vector2(speed, 0));

        if (transform.position.y < -10)
        {
            GameOver();
        }

        if (haswing)
        {
            // Counted only while haswing, so the timer runs from pickup until it reaches 100.
            wingframe += 1;
            
        }

        if (wingframe != 0)
        {
            Flash(GetComponent<SpriteRenderer>());

            if (wingframe >= 60)
            {
                // The boost lasts 60 steps, while flashing and immunity continue until 100.
                speed = origSpeed;
            }

            if (wingframe >= 100)
            {
                haswing = false;
                wingframe = 0;
                // Flash may have left the renderer off, so visibility is restored.
                GetComponent<SpriteRenderer>().enabled = true;
            }
        }

    }

    private void GameOver()
    {
        popup.SetActive(true);

        // The score check below still runs, since Destroy takes effect later in the frame.
        Destroy(this.gameObject);

        int maxScore = PlayerPrefs.GetInt("highest", 0);
        // Only a strictly higher score replaces the stored best; a tie leaves isNewRecord false.
        if (UIlogic.score > maxScore)
        {
            PlayerPrefs.SetInt("highest", UIlogic.score);
            PlayerPrefs.Save();
            UIlogic.isNewRecord = true;
        }
        else {
            UIlogic.isNewRecord = false;
        }
    }

    //Flashing
    void Flash(SpriteRenderer spriteRen)
    {
        if (F_counter >= F_delay)
        {
            F_counter = 0;
            F_toggle = !F_toggle;
            if (F_toggle) spriteRen.enabled = true;
            else spriteRen.enabled = false;
        }
        else
        {
            F_counter++;
        }
    }

    //------------------------Touch Control----------------------------

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "ground")
        {
            groundContacts++;
            isInAir = false;
        }

        if (coll.gameObject.tag == "bridge")
        {
            Destroy(coll.gameObject);
        }
    }

    private void OnCollisionExit2D(Collision2D coll)
    {
        // The next ground may be met before this one is left.
        if(coll.gameObject.tag == "ground" && --groundContacts == 0)
        {
            isInAir = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {

        // Wings make the player immune to traps and garbage food.
        if (coll.gameObject.tag == "trap" && !haswing)
        {
            GameOver();
        }

        if(coll.gameObject.tag == "garbage food" && !haswing)
        {
            Destroy(coll.gameObject);
            fatness += 1;

            // Clamped to 2, the last sprite index and collider case.
            if(fatness>2)
            {
                fatness = 2;
            }

            ChangeSpriteImg(fatness);
        }

        if (coll.gameObject.tag == "aid")
        {
            Destroy(coll.gameObject);
            fatness = 0;
            ChangeSpriteImg(fatness);
        }

        if (coll.gameObject.tag == "coin")
        {
            Destroy(coll.gameObject);
            UIlogic.coin += 1;
            UIlogic.RenewCoin();
        }

        // A second wings pickup while winged is left in place and does not restart the timer.
        if(!haswing && coll.gameObject.tag == "wings")
        {
            haswing = true;
            Destroy(coll.gameObject);
            // Triple speed holds until wingframe reaches 60 in FixedUpdate.
            speed = 3 * origSpeed;
        }
    }

    //------------------------Random--Trap--------------------------

    void RandomTrap()
    {
        //burger/monster
        if (Random.value > 0.8)
        {
            // Random.value lies between 0 and 1, so this runs in about 20% of batches; spawns sit
            // 30 to 50 units ahead of the player.
            GameObject burger = Instantiate(burger_prefab, new Vector3(transform.position.x + 30, transform.position.y + Random.value * 3, 0), Quaternion.identity);
            Destroy(burger, 15);
        }

        //platform
        GameObject platform = Instantiate(platform_prefab, new Vector3(transform.position.x + 45, transform.position.y + Random.value * 2, 0), Quaternion.identity);
        // Two platforms come in every batch, each removed after 15 seconds.
        Destroy(platform, 15);
        GameObject platform2 = Instantiate(platform_prefab, new Vector3(transform.position.x + 50, transform.position.y + Random.value * 2, 0), Quaternion.identity);
        Destroy(platform2, 15);

        //disk launcher
        if (Random.value > 0.7)
        {
            // Launchers sit at a fixed height and are removed after only 5 seconds.
            GameObject launcher = Instantiate(disk_prefab, new Vector3(transform.position.x + 30, -8.93f, 0), Quaternion.identity);
            Destroy(launcher, 5);
        }

        //basketball
        if (Random.value > 0.9)
        {
            GameObject ball = Instantiate(basketball_prefab, new Vector3(transform.position.x + 30, transform.position.y + Random.value * 4, 0), Quaternion.identity);
            Destroy(ball, 15);
        }
        
        //apple
        if (Random.value > 0.9)
        {
            float heightRandom = Random.value;
            for (int i = 0; i < 5; i++)
            {
                // Apples form an arc 3 units apart: 2-(2-i)^2 gives -2, 1, 2, 1, -2 for i from 0
                // to 4, all raised by one shared random height.
                GameObject apple = Instantiate(apple_prefab, new Vector3(transform.position.x + 30 + i * 3, transform.position.y + heightRandom * 4 + 2 - (2-i) * (2-i), 0), Quaternion.identity);
                Destroy(apple, 15);
            }
        }

        //cannon ball
        if (Random.value > 0.95)
        {
            GameObject cannon = Instantiate(cannon_prefab, new Vector3(transform.position.x + 50, 7.59f, 0), Quaternion.identity);
            Destroy(cannon, 15);
        }

        //wings
        if (Random.value > 0.9)
        {
            GameObject wings = Instantiate(wings_prefab, new Vector3(transform.position.x + 50, transform.position.y + Random.value * 2, 0), Quaternion.identity);
            Destroy(wings, 15);
        }
    }
}
