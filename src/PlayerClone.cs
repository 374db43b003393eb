/*
 * Constructing one instantiates the EasyTouchControlsCanvas prefab from Resources.
 */
using UnityEngine;

public class PlayerClone
{
    public PlayerClone()
    {
        Object.Instantiate(Resources.Load("EasyTouchControlsCanvas"));
    }
}
