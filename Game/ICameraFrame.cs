/*
 * Read-write camera state made of Position, Rotation, Fov, Target and Radius.
 */
using UnityEngine;

public interface ICameraFrame
{
	Vector3 Position{get; set;}
	Quaternion Rotation{get; set;}
	float Fov{get; set;}
	Vector3 Target{get; set;}
	float Radius{get; set;}
}
