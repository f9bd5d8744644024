/*
 * Marker component with a public skip flag that defaults to true; it has no behaviour of its own.
 */
using UnityEngine;

public class SkipBlackOut : MonoBehaviour
{
    public bool skip = true;
}
