/*
 * An empty component whose parameterless constructor does nothing.
 */
using UnityEngine;

public class IOStreamManager : MonoBehaviour
{
    public IOStreamManager()
    {
    }
}
