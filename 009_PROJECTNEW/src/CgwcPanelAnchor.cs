/*
 * Empty MonoBehaviour marker that holds no data and runs no code.
 */
using UnityEngine;

public class CgwcPanelAnchor : MonoBehaviour
{
}
