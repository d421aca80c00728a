/*
 * Spawns wall sets on a timer and raises the difficulty as spawns go on. Update accumulates time,
 * and once it passes checkMaxTime while helper.isGamePlay is set and isGameOver is false, it
 * spawns either one random wall set or a multi-set pattern chosen by the flags. After 10 to 14
 * single walls it reads the score from scoreTextChange and picks the next pattern. Each set is a
 * top wall, a bottom wall and a scoreline at one x, shifted vertically together by a random diffY.
 * Patterns lengthen checkMaxTime, and every 21 spawns the gap, the delay and the offset range
 * tighten.
 */
using UnityEngine;

public class addWallInScreen : MonoBehaviour {
    /// <summary>
    /// Shrinks by 10% each difficulty step, going 3.5, 3.15, 2.835, 2.55, then clamped to 2.5 on
    /// the fourth step.
    /// </summary>
    float gap = 3.5f;
    /// <summary>
    /// Offset limit as a fraction of posY; grows by 10% each step and is capped at 0.75 on the
    /// twelfth step (0.25 × 1.1^12 ≈ 0.78).
    /// </summary>
    float diffYPower = 0.25f;
    public Transform wallTop;
    public Transform wallBottom;
    public Transform scoreLine;
    float posX;
    float posY,posUpY,posDownY;
    float setY;
    float width,height;
    float diffY;
    float time = 0;
    /// <summary>
    /// Delay between single walls; drops by 0.2 per step from 2.5 to the 1.5 floor.
    /// </summary>
    float maxTime = 2.5f;
    /// <summary>
    /// Current wait before the next spawn; starts at 4.5 for the first wall and is reset by every
    /// spawn branch.
    /// </summary>
    float checkMaxTime = 4.5f;
    float wallCount = 0;
    float wallCountMax = 20;
    int no_of_continue_pipe = 5;
    Vector3 wallPos;
    public bool isGameOver = false;
    /// <summary>
    /// The random branch is tested first, so a pattern flag takes effect only after that branch
    /// clears isPipeAddRandom; the next random spawn clears it again.
    /// </summary>
    bool isPipeAddRandom = false;
    bool isPipeAddContinue = false;
    bool isPipeAddContinueWithZigZag = false;
    bool isPipeAddDiffShape = false;
    int single_wall_count = 0;
    /// <summary>
    /// Score copy taken when a random run ends; addWallsInScreenDiffShape reads this copy, not the
    /// live score.
    /// </summary>
    int score = 0;
    // Use this for initialization
    void Start () {
        // Time still accumulates before play, so waiting longer than 4.5 seconds makes the first
        // wall appear on the first frame of play.
        helper.isGamePlay = false;  //預先載入遊戲，暫時不開始
        isPipeAddRandom = true;
        // World position of the screen's top-right corner; with the camera at the origin and x =
        // 4, posX is 5 and mainScore moves to x -1.6.
        Vector3 screenPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        posX = screenPos.x * 1.25f;
        Vector3 pos = GameObject.Find("mainScore").transform.position;
        pos.x = -screenPos.x * 0.4f;
        GameObject.Find("mainScore").transform.position = pos;
        posY = screenPos.y;
        // Play count is kept only until ACHIEVEMENT_ID_25 is set, which happens on the 25th start.
        if (PlayerPrefs.GetInt("ACHIEVEMENT_ID_25", 0) != 1)
        {
            int playTime = PlayerPrefs.GetInt("playCount", 0);
            playTime++;
            PlayerPrefs.SetInt("playCount", playTime);
            Debug.Log("playTime : " + playTime);
            if (playTime >= 25)
            {
                PlayerPrefs.SetInt("ACHIEVEMENT_ID_25", 1);
            }
        }
    }
    void addWallsInScreen()
    {
        // With posY 5, gap 3.5 and diffYPower 0.25, diffY falls between -1.25 and 1.25; the top
        // wall goes to 6.75 + diffY and the bottom wall to -8.5 + diffY, so the opening moves
        // without changing size, while the scoreline stays at y 0.
        diffY = Random.Range(-posY * diffYPower, posY * diffYPower);
        posUpY = posY+gap*0.5f+diffY;
        posDownY = -gap-posY + diffY;
        wallPos = new Vector3(posX, posUpY, -1);    //加入上下牆
        Instantiate(wallTop, wallPos, transform.rotation);
        wallPos = new Vector3(posX, posDownY, -1);
        Instantiate(wallBottom, wallPos, transform.rotation);
        wallPos = new Vector3(posX, 0, -1);     //加入計分區間
        Instantiate(scoreLine, wallPos, transform.rotation);
    }

    void addWallsInScreenContinue()
    {
        diffY = Random.Range(-posY * diffYPower, posY * diffYPower);
        posUpY = posY + gap*0.5f + diffY;
        posDownY = -gap - posY + diffY;
        float tempX = posX;
        // Five sets share one diffY and stand 1.5 apart, spanning posX to posX + 6.
        for (int i = 0; i < no_of_continue_pipe; i++)
        {
            wallPos = new Vector3(tempX, posUpY, -1);    //加入上下牆
            Instantiate(wallTop, wallPos, transform.rotation);
            wallPos = new Vector3(tempX, posDownY, -1);
            Instantiate(wallBottom, wallPos, transform.rotation);
            wallPos = new Vector3(tempX, 0, -1);     //加入計分區間
            Instantiate(scoreLine, wallPos, transform.rotation);
            tempX += 1.5f;
        }
    }

    void addWallsInScreenContinueZigZag()
    {
        diffY = Random.Range(-posY * diffYPower, posY * diffYPower);
        posUpY = posY + gap + diffY;
        posDownY = -gap - posY + diffY;
        float tempX = posX;
        float shift_height = 1.5f;
        // Here the top wall uses the full gap; indices 0, 2 and 4 are raised by 1.5, and sets
        // stand 3 apart, spanning posX to posX + 12.
        for (int i = 0; i < no_of_continue_pipe; i++)
        {
            if (i % 2 == 0)
            {
                wallPos = new Vector3(tempX, posUpY + shift_height, -1);    //加入上下牆
            }
            else
            {
                wallPos = new Vector3(tempX, posUpY, -1);    //加入上下牆
            }
            Instantiate(wallTop, wallPos, transform.rotation);
            if (i % 2 == 0)
            {
                wallPos = new Vector3(tempX, posDownY + shift_height, -1);
            }
            else
            {
                wallPos = new Vector3(tempX, posDownY, -1);
            }
            Instantiate(wallBottom, wallPos, transform.rotation);
            wallPos = new Vector3(tempX, 0, -1);     //加入計分區間
            Instantiate(scoreLine, wallPos, transform.rotation);
            tempX += 3f;    //間隔拉遠
        }
    }

    //回傳下一段起始的x位置
    float addWallsInScreenDiffShapeTopToBottom(int count,float posUpY,float posDownY,float posXX,float dy)
    {
        // Moves both walls by dy per set, so the opening climbs or falls in steps of 1, and
        // returns the next x so the caller can chain segments.
        for (int i = 0; i < count; i++)
        {
            checkMaxTime += 1;  //讓單一這段不要出現其他區間阻礙
            wallPos = new Vector3(posXX, posUpY, -1);    //加入上下牆
            Instantiate(wallTop, wallPos, transform.rotation);
            wallPos = new Vector3(posXX, posDownY, -1);
            Instantiate(wallBottom, wallPos, transform.rotation);
            wallPos = new Vector3(posXX, 0, -1);     //加入計分區間
            Instantiate(scoreLine, wallPos, transform.rotation);
            posXX += 3f;
            posUpY += dy;
            posDownY += dy;
        }
        return posXX;
    }

    void addWallsInScreenDiffShape()
    {
        diffY = Random.Range(-posY * diffYPower, posY * diffYPower);
        posUpY = posY + gap + diffY;
        posDownY = -gap - posY + diffY;
        float tempX = posX;

        //隨機0~6種隨機區間
        int count = Random.Range(0, 4);
        // Integer Random.Range excludes its maximum, so count is 0 to 3, or 0 to 6 once the copied
        // score is above 125.
        if (score > 125)
        {
            count = Random.Range(0, 7);
        }
        switch (count)
        {
            // Heights relative to posUpY run 0, -1, -2, then -3, then -2, -1, 0 at x offsets 0 to
            // 18, which makes seven sets.
            case 0:
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY, posDownY, tempX, -1);//由高至低
                tempX = addWallsInScreenDiffShapeTopToBottom(1, posUpY - 3, posDownY - 3, tempX, -1);//由高至低
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY - 2, posDownY - 2, tempX, 1);//由低至高
                break;
            case 1:
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY, posDownY, tempX, 1);//由低至高
                tempX = addWallsInScreenDiffShapeTopToBottom(1, posUpY + 3, posDownY + 3, tempX, 1);//由低至高
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY + 2, posDownY + 2, tempX, -1);//由高至低
                break;
            case 2:
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY, posDownY, tempX, 1);//由低至高
                tempX = addWallsInScreenDiffShapeTopToBottom(1, posUpY + 3, posDownY + 3, tempX, 1);//由低至高
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY + 2, posDownY + 2, tempX, -1);//由高至低
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY + 1, posDownY + 1, tempX, 1);//由低至高
                break;
            case 3:
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY, posDownY, tempX, -1);//由高至低
                tempX = addWallsInScreenDiffShapeTopToBottom(1, posUpY - 3, posDownY - 3, tempX, -1);//由高至低
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY - 2, posDownY - 2, tempX, 1);//由低至高
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY - 1, posDownY - 1, tempX, -1);//由高至低
                break;
            case 4:
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY, posDownY, tempX, 1);//由低至高
                tempX = addWallsInScreenDiffShapeTopToBottom(1, posUpY + 3, posDownY + 3, tempX, 1);//由低至高
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY + 2, posDownY + 2, tempX, -1);//由高至低
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY + 1, posDownY + 1, tempX, 1);//由低至高
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY + 2, posDownY + 2, tempX, -1);//由高至低
                break;
            case 5:
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY, posDownY, tempX, -1);//由高至低
                tempX = addWallsInScreenDiffShapeTopToBottom(1, posUpY - 3, posDownY - 3, tempX, -1);//由高至低
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY - 2, posDownY - 2, tempX, 1);//由低至高
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY - 1, posDownY - 1, tempX, -1);//由高至低
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY - 2, posDownY - 2, tempX, 1);//由低至高
                break;
            // 3 + 1 + 8 × 3 = 28 sets, spanning x offsets 0 to 81.
            case 6:
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY, posDownY, tempX, 1);//由低至高
                tempX = addWallsInScreenDiffShapeTopToBottom(1, posUpY + 3, posDownY + 3, tempX, 1);//由低至高
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY + 2, posDownY + 2, tempX, -1);//由高至低
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY + 1, posDownY + 1, tempX, 1);//由低至高
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY + 2, posDownY + 2, tempX, -1);//由高至低
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY + 1, posDownY + 1, tempX, 1);//由低至高
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY + 2, posDownY + 2, tempX, -1);//由高至低
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY + 1, posDownY + 1, tempX, 1);//由低至高
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY + 2, posDownY + 2, tempX, -1);//由高至低
                tempX = addWallsInScreenDiffShapeTopToBottom(3, posUpY + 1, posDownY + 1, tempX, 1);//由低至高
                break;
        }
    }

    void Update()
    {
        time += Time.deltaTime;
        if (time > checkMaxTime && !isGameOver && helper.isGamePlay)
        {
            if (isPipeAddRandom)    //加入隨機牆
            {
                single_wall_count++;
                addWallsInScreen();
                // Each single wall resets the wait to the current maxTime, dropping any longer
                // delay left by a pattern.
                checkMaxTime = maxTime;
                isPipeAddContinue = false;
                isPipeAddContinueWithZigZag = false;
                isPipeAddDiffShape = false;

                // The limit is re-rolled at each check, and Range(10,15) yields 10 to 14, so a run
                // ends by the 14th single wall at the latest.
                if (single_wall_count >= Random.Range(10,15))
                {
                    isPipeAddRandom = false;
                    // If this text is not a plain integer, int.Parse throws.
                    score = int.Parse(GameObject.Find("scoreTextChange").GetComponent<TextMesh>().text);

                    if (score < 50)//基本接連不斷
                    {
                        isPipeAddContinue = true;
                    }
                    else if (score < 80)
                    {
                        if (Random.Range(0, 10) < 7)//接連不斷 70%
                        {
                            isPipeAddContinue = true;
                        }
                        else//接連不斷，上下錯開 30%
                        {
                            isPipeAddContinueWithZigZag = true;
                        }
                    }
                    else if (score >= 80)
                    {
                        // The second roll is independent, so the chances are 40% shaped, 0.6 × 0.7
                        // = 42% zigzag and 18% continuous.
                        if (Random.Range(0, 10) < 4)//不同寬度 40%
                        {
                            isPipeAddDiffShape = true;
                        }
                        else if (Random.Range(0, 10) < 7)//接連不斷，上下錯開
                        {
                            isPipeAddContinueWithZigZag = true;
                        }
                        else//接連不斷
                        {
                            isPipeAddContinue = true;
                        }
                    }
                    else
                    {
                        isPipeAddRandom = true;
                    }
                }
            }
            else if (isPipeAddContinue)
            {
                // Runs on the timer expiry after the single wall that chose it; the next spawn
                // then waits 5 seconds and returns to single walls.
                addWallsInScreenContinue();
                checkMaxTime = 5;
                isPipeAddRandom = true;
                single_wall_count = 0;
            }
            else if(isPipeAddContinueWithZigZag)
            {
                addWallsInScreenContinueZigZag();
                checkMaxTime = 5;
                isPipeAddRandom = true;
                single_wall_count = 0;
            }
            else if(isPipeAddDiffShape)
            {
                // Set before the call because each shaped set adds one second: case 0 ends at 2 +
                // 7 = 9; setting it afterwards would drop that extra wait.
                checkMaxTime = 2;
                addWallsInScreenDiffShape();
                isPipeAddRandom = true;
                single_wall_count = 0;
            }
            time = 0;

            // Counts spawn events, so a whole pattern counts as one.
            wallCount++;    //增加遊戲難度
            if(wallCount>wallCountMax)
            {
                wallCount = 0;
                maxTime -= 0.2f;
                diffYPower *= 1.1f;
                gap *= 0.9f;
                if (gap < 2.5f)
                {
                    gap = 2.5f;
                }
                if (diffYPower > 0.75)
                {
                    diffYPower = 0.75f;
                }
                if (maxTime < 1.5f)
                {
                    maxTime = 1.5f;
                }
            }


        }
    }
}
