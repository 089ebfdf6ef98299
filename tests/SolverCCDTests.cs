/*
 * Tests SolverCCD on the same six-joint chain as the example. Each test builds an arm, makes a
 * target by posing it at known joint angles and returning it to rest, then checks the returned
 * values and the resulting end-effector pose.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static RobotJoint.RotationAxis;

public class SolverCCDTests
{
    static RobotJoint[] Arm(float limit, out Transform endEffector)
    {
        var axes = new[] { Y, X, X, X, Y, Z };
        var joints = new RobotJoint[6];
        endEffector = null;
        for (int i = 0; i < 6; i++)
        {
            // endEffector doubles as the running parent, so the first joint has no parent and each
            // later link sits 0.1 ahead of the previous one. The assignment after the loop adds
            // the effector beyond the sixth joint.
            endEffector = new Transform { parent = endEffector, localPosition = Vector3.forward * 0.1f };
            joints[i] = new RobotJoint(endEffector, axes[i], -limit, limit);
        }
        endEffector = new Transform { parent = endEffector, localPosition = Vector3.forward * 0.1f };
        return joints;
    }

    static Frame Pose(RobotJoint[] joints, Transform endEffector, params float[] values)
    {
        for (int i = 0; i < 6; i++) joints[i].SetValue(values[i]);
        var pose = new Frame(endEffector.position, endEffector.rotation);
        foreach (var joint in joints) joint.SetValue(0f);
        return pose;
    }

    [Fact]
    public void SolveIKMovesEndEffectorToTarget()
    {
        var joints = Arm(180f, out var ee);
        var target = Pose(joints, ee, 20f, 30f, -25f, 10f, 0f, 0f);
        float start = Vector3.Distance(ee.position, target.Position);
        float[] result = new SolverCCD(joints, ee).SolveIK(target);
        Assert.True(Vector3.Distance(ee.position, target.Position) < start / 5f);
        Assert.Equal(joints.Select(j => j.GetValue()), result);
    }

    [Fact]
    public void SolveIKTurnsWristToTargetRotation()
    {
        var joints = Arm(180f, out var ee);
        // Only joints four to six differ from rest, so the target is mostly a wrist turn, and
        // three calls are allowed to bring it within tolerance.
        var target = Pose(joints, ee, 0f, 0f, 0f, 6f, -5f, 8f);
        var solver = new SolverCCD(joints, ee);
        for (int i = 0; i < 3; i++) solver.SolveIK(target);
        Assert.True(Quaternion.Angle(ee.rotation, target.Rotation) <= solver.OrientationToleranceDeg);
    }

    [Fact]
    public void SolveIKKeepsJointsWithinLimits()
    {
        var joints = Arm(5f, out var ee);
        var target = Pose(joints, ee, 20f, 30f, -25f, 10f, 0f, 0f);
        float[] result = new SolverCCD(joints, ee).SolveIK(target);
        Assert.All(result, v => Assert.InRange(v, -5f, 5f));
        // With ±5° limits the target is out of reach, so at least one joint is expected to be
        // pinned at exactly 5f. That exact equality needs the clamped value to land on 5f
        // precisely.
        Assert.Contains(5f, result);
    }

    [Fact]
    public void SolveIKWithoutJointsOrEndEffectorReturnsZeros()
    {
        var joints = Arm(180f, out var ee);
        var target = new Frame(Vector3.up, Quaternion.identity);
        Assert.Empty(new SolverCCD(null, ee).SolveIK(target));
        Assert.Empty(new SolverCCD(new RobotJoint[0], ee).SolveIK(target));
        // Even without an end effector, the expected result holds one zero per joint.
        Assert.Equal(new float[6], new SolverCCD(joints, null).SolveIK(target));
    }
}
