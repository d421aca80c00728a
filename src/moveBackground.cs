using UnityEngine;

/// <summary>
/// Scrolls a ground tile left at the walls' speed; a tile that has gone its width past the left
/// edge moves one tile width behind the other, so the ground never ends.
/// </summary>
public class moveBackground : MonoBehaviour
{
    // One tile's width; the two tiles stand this far apart.
    public float width = 20f;
    bool isMove = true;
    float leftX;

    void Start()
    {
        leftX = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x;
    }

    void Update()
    {
        if (isMove)
        {
            Vector3 pos = transform.position;
            pos.x -= wallMoveMent.speed * Time.deltaTime;
            if (pos.x < leftX - width)
            {
                pos.x += 2 * width;
            }
            transform.position = pos;
        }
    }

    void stopBackgroundMove()
    {
        isMove = false;
    }
}
