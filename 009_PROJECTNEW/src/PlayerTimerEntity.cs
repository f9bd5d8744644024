using UnityEngine;

public class PlayerTimerEntity : ScreenEntityComponent
{
    /// <summary>
    /// method return player timer position.
    /// </summary>
    public Vector2 GetPosition()
    {
        // The constant must hold at least two values, x then y.
        float[] pos = SingleEntityPositionsConstants.PlayerTImerPosition;
        return new Vector2(pos[0], pos[1]);
    }
}
