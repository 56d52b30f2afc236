/*
 * Exposes obstacle center, position and size, plus overlap tests against colliders, bounds and
 * other obstacles.
 */
using UnityEngine;

public interface IObstacle
{
	Vector3 Center { get; }

	Vector3 Position { get; }

	float Size { get; }

	bool Intersects(Collider col);

	bool Intersects(Bounds box, Vector3 position);

	bool Intersects(IObstacle obstacle);
}
