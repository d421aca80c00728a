/*
 * Picks the background sprite on start: the day image when the stored helper.GAME_TIME value is
 * missing or equals helper.GAME_DAY, otherwise the night one.
 */
using UnityEngine;

public class changeBackground : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
        if (PlayerPrefs.GetInt(helper.GAME_TIME, helper.GAME_DAY) == helper.GAME_DAY)
        {
            GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("main_bg_day");
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("main_bg_night");
        }
    }
}
