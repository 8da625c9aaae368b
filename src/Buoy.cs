/*
 * Builds a vertical rope hanging under the buoy when the scene starts. It stretches and places the
 * rope object below the buoy, then spawns a column of alternating square prefabs downward and
 * parents each one to the buoy.
 */
using UnityEngine;

public class Buoy : MonoBehaviour
{
    public float RopeLength = 20f;
    public float SquareSpacing = 2;
    public GameObject Rope;
    public GameObject RopeSquareOne;
    public GameObject RopeSquareTwo;
    Vector3 _squareStartPos;

    void Start()
    {
        _squareStartPos = new Vector3(0, -4, 0);
        MakeRope();
    }

    void MakeRope()
    {
        Rope.transform.localScale = new Vector3(1, RopeLength, 1);
        // Centres the rope half its length below a gap of SquareSpacing under the buoy, so with
        // the defaults (20 and 2) its centre sits 12 units down.
        Rope.transform.position = new Vector3(transform.position.x, transform.position.y - SquareSpacing - (RopeLength / 2), transform.position.z);

        float fNumSquaresNeeded = RopeLength / SquareSpacing;

        // The count is a float, so a fractional ratio rounds up: 20/2 gives 10 squares, while 21/2
        // gives 11.
        for (int c = 0; c < fNumSquaresNeeded; c++)
        {
            GameObject goSquare;
            Vector3 vecPos = transform.position + _squareStartPos;

            vecPos.y -= c * SquareSpacing;

            // Even indices use the first prefab and odd indices the second, so the two alternate
            // down the rope.
            if (c % 2 == 0)
            {
                goSquare = Instantiate(RopeSquareOne, vecPos, Quaternion.identity) as GameObject;
            }
            else
            {
                goSquare = Instantiate(RopeSquareTwo, vecPos, Quaternion.identity) as GameObject;
            }

            goSquare.transform.parent = transform;
        }
    }
}
