using UnityEngine;

/// <summary>
/// Moves a wall or score line left at a steady speed until a hit stops it.
/// </summary>
public class wallMoveMent : MonoBehaviour
{
    public const float speed = 3f;
    bool isMove = true;

    void Update()
    {
        if (isMove)
        {
            Vector3 pos = transform.position;
            pos.x -= speed * Time.deltaTime;
            transform.position = pos;
        }
    }

    void stopWallMove()
    {
        isMove = false;
    }
}
