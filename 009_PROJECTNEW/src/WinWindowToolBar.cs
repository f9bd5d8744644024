/*
 * Component with no members that GameWindowToolBarHandler looks up on its GameObject.
 */
using UnityEngine;

public class WinWindowToolBar : MonoBehaviour
{
    
}
