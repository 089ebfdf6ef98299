/*
 * Builds a six-joint arm with ±90° limits and records the end-effector pose at a known reachable
 * joint set as the target. It then returns the arm to rest and runs SolverCCD.SolveIK five times,
 * printing joint angles, distance and angle error after each run.
 */
#:project ../src/Dobot.csproj
using UnityEngine;
using static RobotJoint.RotationAxis;

var axes = new[] { Y, X, X, X, Y, Z };
var joints = new RobotJoint[axes.Length];
var link = new Transform();
for (int i = 0; i < axes.Length; i++)
{
    link = new Transform { parent = link, localPosition = Vector3.forward * 0.1f };
    joints[i] = new RobotJoint(link, axes[i], -90f, 90f);
}
var endEffector = new Transform { parent = link, localPosition = Vector3.forward * 0.1f };

float[] reachable = { 20f, 30f, -25f, 10f, 0f, 0f };
for (int i = 0; i < axes.Length; i++) joints[i].SetValue(reachable[i]);
var target = new Frame(endEffector.position, endEffector.rotation);
// Back at zero the effector sits at (0, 0, 0.7), so the solver starts away from the target.
foreach (var joint in joints) joint.SetValue(0f);

var solver = new SolverCCD(joints, endEffector);
for (int frame = 1; frame <= 5; frame++)
{
    float[] values = solver.SolveIK(target);
    Console.WriteLine($"{frame}: {string.Join(" ", values.Select(v => $"{v:F1}"))} distance {Vector3.Distance(endEffector.position, target.Position):F4} angle {Quaternion.Angle(endEffector.rotation, target.Rotation):F1}");
}
