/*
 * Rotates the stroke transform about its z axis at 50 degrees per second, scaled by frame time.
 */
using UnityEngine;

public class PlayerStatsStrokeAnim : MonoBehaviour
{  
    [SerializeField] Transform stroke;
    float speed = 50;

    void Update()
    {
        stroke.Rotate(Vector3.back * speed * Time.deltaTime);
    }
}
