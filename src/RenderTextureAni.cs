/*
 * Declares a MonoBehaviour component that has no members or behaviour.
 */
using UnityEngine;

public class RenderTextureAni : MonoBehaviour
{

}
