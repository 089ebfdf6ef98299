/*
 * Holds a world position and rotation pair, used as an IK target.
 */
using UnityEngine;

public class Frame
{
    public Vector3 Position;
    public Quaternion Rotation;

    public Frame(Vector3 position, Quaternion rotation)
    {
        Position = position;
        Rotation = rotation;
    }
}
