/*
 * Keeps a board on the player for followTime seconds and then leaves it where it was. It destroys
 * the board after removeTime seconds, or as soon as GameManager is gone. Both deadlines are fixed
 * from FTCore's clock at Start.
 */
using UnityEngine;

public class GalmeviaBoard : MonoBehaviour
{
    public float followTime = 1.0f;
    public float removeTime = 1.2f;
    float _removeTime;
    float _followTime;
    
    void Start()
    {
        _removeTime = FTCore.Instance.Time + removeTime;
        _followTime = FTCore.Instance.Time + followTime;
    }

    void LateUpdate()
    {
        if (GameManager.Instance == null ||
            FTCore.Instance.Time >= _removeTime)
        {
            Destroy(gameObject);
        }
        else
        {
            //move to player until orig decal goes, then move from original spot
            if (FTCore.Instance.Time < _followTime)
            {
                transform.position = GameManager.Instance.Player.transform.position;
                // The board turns four times the player's z rotation in the opposite direction, so
                // a player at 10 degrees gives -40; facing left adds a half turn.
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, GameManager.Instance.Player.transform.rotation.eulerAngles.z * 4.0f * -1.0f));

                if (GameManager.Instance.Player.IsFacingLeft)
                    transform.rotation = Quaternion.Euler(new Vector3(0, 0, transform.rotation.eulerAngles.z + 180.0f));
            }
        }
    }
}
