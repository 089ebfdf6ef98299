/*
 * Solves inverse kinematics for a serial chain with cyclic coordinate descent and returns the
 * final joint values. The solver writes each joint's value in place as it goes. SolveIK first
 * sweeps all joints from the tip back toward the base to close the position gap. It then calls
 * AlignOrientation, which turns only the last three joints toward the target rotation. Both passes
 * share the same step limits, smoothing and joint limits.
 */
using System;
using UnityEngine;

public class SolverCCD
{
    public RobotJoint[] Joints;
    public Transform EndEffector;

    public int MaxIterations = 40;
    public float PositionTolerance = 0.001f;
    public float OrientationToleranceDeg = 3.0f;
    public float MaxStepDegrees = 2.0f;
    public float WristMaxStepDegrees = 1.0f;
    [Range(0f, 1f)] public float SmoothFactor = 0.5f;
    public float ProjectionEpsilon = 1e-6f;

    public SolverCCD(RobotJoint[] joints, Transform endEffector)
    {
        Joints = joints;
        EndEffector = endEffector;
    }

    public float[] SolveIK(Frame target)
    {
        int n = Joints != null ? Joints.Length : 0;
        // When there is nothing to solve, the caller gets an all-zero array of the chain's length,
        // or an empty one if Joints is null.
        float[] solution = new float[n];

        if (Joints == null || n == 0 || EndEffector == null)
            return solution;

        for (int iter = 0; iter < MaxIterations; iter++)
        {
            // --- 1. Position error ---
            float posErr = Vector3.Distance(EndEffector.position, target.Position);
            // Position is checked before each sweep, so a chain already within tolerance is left
            // unchanged by this loop.
            if (posErr <= PositionTolerance) break;

            // --- 2. CCD базовий крок ---
            for (int i = n - 1; i >= 0; i--)
            {
                Transform jointT = Joints[i].JointTransform;
                Vector3 toEnd = EndEffector.position - jointT.position;
                Vector3 toTarget = target.Position - jointT.position;
                // A joint lying on the end effector or on the target has no defined direction to
                // rotate toward, so it is skipped.
                if (toEnd.sqrMagnitude < 1e-12f || toTarget.sqrMagnitude < 1e-12f) continue;

                // Локальний напрям осі суглоба
                Vector3 axisWorld = GetJointAxisWorld(Joints[i], jointT);

                float angle = SignedAngleBetweenVectorsProjected(toEnd, toTarget, axisWorld, ProjectionEpsilon);

                // The last three joints count as the wrist and take smaller steps.
                float maxStep = (i >= n - 3) ? WristMaxStepDegrees : MaxStepDegrees;
                float stepDeg = Mathf.Clamp(angle, -maxStep, maxStep);

                float currentVal = Joints[i].GetValue();
                float proposedVal = currentVal + stepDeg;
                // Smoothing scales the clamped step. For example, a 10° error with MaxStepDegrees
                // 2 clamps to 2°, and SmoothFactor 0.5 then moves the joint 1°.
                float smoothed = Mathf.Lerp(currentVal, proposedVal, SmoothFactor);
                smoothed = Mathf.Clamp(smoothed, Joints[i].MinLimit, Joints[i].MaxLimit);

                Joints[i].SetValue(smoothed);
            }
        }

        // --- 3. Орієнтаційна корекція зап'ястка ---
        AlignOrientation(target);

        // --- 4. Збір результату ---
        for (int i = 0; i < n; i++)
            solution[i] = Joints[i].GetValue();

        return solution;
    }

    private void AlignOrientation(Frame target)
    {
        int n = Joints.Length;
        if (n == 0) return;

        // Якщо орієнтація вже достатня, пропускаємо
        float orientErr = Quaternion.Angle(EndEffector.rotation, target.Rotation);
        if (orientErr <= OrientationToleranceDeg) return;

        // Обмежуємося 3 шарнірами зап'ястка
        int wristStart = Mathf.Max(0, n - 3);

        // Проходимо заново до досягнення кута або кількости ітераций
        for (int iter = 0; iter < 12; iter++)
        {
            for (int i = n - 1; i >= wristStart; i--)
            {
                Transform jointT = Joints[i].JointTransform;

                // Локальна вісь суглоба у світових координатах
                Vector3 axisWorld = GetJointAxisWorld(Joints[i], jointT);

                // Знаходимо кут повороту, який порівнює EndEffector з Target
                Quaternion delta = target.Rotation * Quaternion.Inverse(EndEffector.rotation);
                // ToAngleAxis gives an angle from 0 to 360, so values above 180 are folded to the
                // equivalent signed turn, such as 200 becoming -160.
                delta.ToAngleAxis(out float angle, out Vector3 axis);
                if (angle > 180f) angle -= 360f;
                if (float.IsNaN(angle) || Mathf.Abs(angle) < 0.0001f) continue;

                // Проєктуємо обертання на поточну вісь суглобу
                float projected = Mathf.Sign(Vector3.Dot(axis, axisWorld));
                // With an angle of -160 and a positive sign, the step clamps to -5, then to
                // -WristMaxStepDegrees, and smoothing halves that at SmoothFactor 0.5.
                float stepDeg = Mathf.Clamp(angle * projected, -5f, 5f);

                // Невеликий крок для точного врахування обмежень суглобу
                float clampedStep = Mathf.Clamp(stepDeg, -WristMaxStepDegrees, WristMaxStepDegrees);

                float currentVal = Joints[i].GetValue();
                float proposedVal = currentVal + clampedStep;
                float lerped = Mathf.Lerp(currentVal, proposedVal, SmoothFactor);
                lerped = Mathf.Clamp(lerped, Joints[i].MinLimit, Joints[i].MaxLimit);

                Joints[i].SetValue(lerped);
            }

            // Перевіряємо вже достатня кут вирівнювання
            if (Quaternion.Angle(EndEffector.rotation, target.Rotation) <= OrientationToleranceDeg)
                break;
        }
    }

    private Vector3 GetJointAxisWorld(RobotJoint joint, Transform jointT)
    {
        switch (joint.Axis)
        {
            case RobotJoint.RotationAxis.X: return jointT.right;
            case RobotJoint.RotationAxis.Y: return jointT.up;
            case RobotJoint.RotationAxis.Z: return jointT.forward;
        }
        // Any other axis value falls back to the joint's up direction.
        return jointT.up;
    }

    private static float SignedAngleBetweenVectorsProjected(Vector3 v1, Vector3 v2, Vector3 axis, float eps)
    {
        Vector3 v1Proj = Vector3.ProjectOnPlane(v1, axis);
        Vector3 v2Proj = Vector3.ProjectOnPlane(v2, axis);

        // If either vector is almost parallel to the axis, turning about that axis cannot change
        // it, so no rotation is proposed.
        if (v1Proj.sqrMagnitude < eps || v2Proj.sqrMagnitude < eps)
            return 0f;

        return Vector3.SignedAngle(v1Proj, v2Proj, axis.normalized);
    }
}
