using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by whatever ends the run: the water, a dropped package, the wreck of the plane.
    /// </summary>
    public static bool GameOver;
}
