/*
 * When enabled, stops the looping animation on the tagged enemy flasher's TextureTicker, and does
 * nothing if either one is missing.
 */
using UnityEngine;

public class EnemyFightBounds : MonoBehaviour
{
    void OnEnable()
    {
        GameObject flasher = GameObject.FindWithTag("EnemyFlasher");

        if (flasher)
        {
            TextureTicker tex = flasher.GetComponent<TextureTicker>();

            if (tex)
            {
                tex.loopAni = false;
            }
        }
    }

}
