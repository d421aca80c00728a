/*
 * Drives the player body and ends the round. A tap sets the shared helper.isGamePlay flag, which
 * also lets the wall spawner run, and sets the body's velocity. Each scoreline touched adds a
 * point shown in scoreTextChange, whose text the spawner parses back as an integer. The first
 * touch of a wall or bottomWall stops the moving objects, stores the score and best score in
 * PlayerPrefs and calls GameManager. Once the body reaches bottomWall, Update waits one second and
 * then brings the GameOver panel into view.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    public Vector2 speed = new Vector2(0, 6);
    /// <summary>
    /// Set on the first deadly touch; after that, flaps are ignored and triggers only handle
    /// bottomWall.
    /// </summary>
    bool isGameOver = false;
    bool isSetGameOver = false;
    Animator anim;
    int score = 0,preScore = 0;
    int scoreCount = 0;
    float time = 0f;
    public AudioSource[] ac;
    // Use this for initialization
    void Start()
    {
        // Keeps the GameOver panel at y -50 until Update moves it to the origin after the landing.
        GameObject.Find("GameOver").transform.position = new Vector3(0, -50, -4);
        anim = gameObject.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // A tap starts play and flaps.
        if (Input.GetMouseButtonDown(0))
        {
            // Set before setVelocity, so the very first tap both starts the round and flaps.
            helper.isGamePlay = true;
            setVelocity();
        }
        if(isSetGameOver)
        {
            time += Time.deltaTime;
            // Shows the panel once more than a second has built up, then clears the flag so this
            // runs once per landing.
            if(time>1.0f)
            {
                GameObject.Find("GameOver").transform.position = new Vector3(0, 0, -4);
                time = 0;
                isSetGameOver = false;
            }
        }
    }

    void setVelocity()
    {
        if (!isGameOver&&helper.isGamePlay)
        {
            // Physics moves the body only once it is non-kinematic; landing on bottomWall makes it
            // kinematic again.
            GetComponent<Rigidbody2D>().isKinematic = false;
            // Velocity is assigned rather than added, so every tap gives the same upward 6
            // whatever the fall speed.
            GetComponent<Rigidbody2D>().velocity = speed;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "wall" || col.tag == "bottomWall")
        {
            // Only the first deadly touch runs this block; isGameOver is set further down, so
            // later hits go to the else branch.
            if (!isGameOver)
            {
                GameObject.Find("addWalls").GetComponent<addWallInScreen>().isGameOver = true;
                GameObject.Find("mainScore").transform.position = new Vector3(0, 15.0f, 0);

                GameObject.Find("bottomWall1").GetComponent<moveBackground>().SendMessage("stopBackgroundMove");
                GameObject.Find("bottomWall2").GetComponent<moveBackground>().SendMessage("stopBackgroundMove");
                GameObject[] wall;
                wall = GameObject.FindGameObjectsWithTag("wall");
                for (int i = 0; i < wall.Length; i++)
                {
                    wall[i].GetComponent<wallMoveMent>().SendMessage("stopWallMove");
                }
                wall = GameObject.FindGameObjectsWithTag("scoreline");
                for (int i = 0; i < wall.Length; i++)
                {
                    wall[i].GetComponent<wallMoveMent>().SendMessage("stopWallMove");
                }
                GameObject.Find("scoreTextChangeDialog").GetComponent<TextMesh>().text = "" + score;

                PlayerPrefs.SetInt("score", score);
                // The best score is raised before the thresholds are checked, so a new record
                // counts at once: a score of 150 over a best of 90 makes maxScore 150 and sets
                // ACHIEVEMENT_ID_100 but not ACHIEVEMENT_ID_BOSS.
                if (score > PlayerPrefs.GetInt("maxScore", 0))
                {
                    PlayerPrefs.SetInt("maxScore", score);
                }

                if (PlayerPrefs.GetInt("maxScore", 0) > 1000)
                {
                    PlayerPrefs.SetInt("ACHIEVEMENT_ID_BOSS", 1);
                }

                if (PlayerPrefs.GetInt("maxScore", 0) > 100)
                {
                    PlayerPrefs.SetInt("ACHIEVEMENT_ID_100", 1);
                }

                GameManager.Instance.PostToLeaderboard();
                GameManager.Instance.UnlockAllAchievement();

                GameObject.Find("maxscoreTextChangeDialog").GetComponent<TextMesh>().text = "" + PlayerPrefs.GetInt("maxScore", 0);

                isGameOver = true;
                GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                Destroy(GameObject.Find("particle1"));
                // A pipe hit only starts the falling animation and leaves the body non-kinematic;
                // the freeze and the panel timer wait until it touches bottomWall, which the else
                // branch below handles.
                if (col.tag == "wall")
                {
                    anim.SetBool("isFalling", true);
                }
                else if (col.tag == "bottomWall")
                {
                    anim.SetBool("isHurt", true);
                    GetComponent<Rigidbody2D>().isKinematic = true;
                    isSetGameOver = true;
                }

                // GetInt defaults to 0, so sound plays only when KEY_SOUND is stored as 1.
                if (PlayerPrefs.GetInt("KEY_SOUND") == 1)
                {
                    ac[1].Play();
                }
            }
            else
            {
                if (col.tag == "bottomWall")
                {
                    anim.SetBool("isHurt", true);
                    GetComponent<Rigidbody2D>().isKinematic = true;
                    isSetGameOver = true;
                }
            }

        }
        else if (col.tag == "scoreline")
        {
            if (PlayerPrefs.GetInt("KEY_SOUND") == 1)
            {
                ac[0].Play();
            }
            // One point per scoreline touched, so a run of five continuous pipes gives five
            // points.
            scoreCount++;
            score = scoreCount;
            
            if (preScore != score)
            {
                // addWallInScreen parses this text with int.Parse, so it must stay a plain
                // integer.
                GameObject.Find("scoreTextChange").GetComponent<TextMesh>().text = "" + score;
                preScore = score;
            }
        }
    }
}
