/*
 * Turns one transform about a fixed local axis by an angle in degrees, measured from its rotation
 * at construction.
 */
using UnityEngine;

public class RobotJoint
{
    public enum RotationAxis { X, Y, Z }

    public Transform JointTransform;
    public RotationAxis Axis;
    public float MinLimit;
    public float MaxLimit;

    private readonly Quaternion restRotation;
    private float value;

    public RobotJoint(Transform jointTransform, RotationAxis axis, float minLimit, float maxLimit)
    {
        JointTransform = jointTransform;
        Axis = axis;
        MinLimit = minLimit;
        MaxLimit = maxLimit;
        restRotation = jointTransform.localRotation;
    }

    public float GetValue()
    {
        return value;
    }

    public void SetValue(float newValue)
    {
        value = newValue;
        Vector3 localAxis = Axis == RotationAxis.X ? Vector3.right : Axis == RotationAxis.Y ? Vector3.up : Vector3.forward;
        // The angle is absolute, not added: SetValue(30) twice gives 30°, and SetValue(0) restores
        // the rest rotation. The value is not clamped to MinLimit or MaxLimit here.
        JointTransform.localRotation = restRotation * Quaternion.AngleAxis(value, localAxis);
    }
}
