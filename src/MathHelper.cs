/*
 * Stateless vector helpers: direction checks, exact axis-line tests, closest-of-four relative
 * direction, and a tolerance comparison.
 */
using UnityEngine;

/// <summary>
/// Custom helper for maths utilities.
/// </summary>
public static class MathHelper
{
    public enum TargetRelativeDirection
    {
        FRONT,
        BACK,
        LEFT,
        RIGHT
    };

	public static bool IsInSameDirection(Vector3 a, Vector3 b)
    {
        // For unit vectors, a dot above 0.9 means the angle between them is under about 25.8
        // degrees.
        return Vector3.Dot(a, b) > 0.9f;
    }

    public static bool IsInSameAxisLine(Vector3 a, Vector3 b)
    {
        // Uses exact float equality: true when two coordinates match, so both points lie on a line
        // parallel to one axis.
        return (a.x == b.x && a.y == b.y) || (a.x == b.x && a.z == b.z) || (a.y == b.y && a.z == b.z);
    }

    public static TargetRelativeDirection ComputeRelativeDirectionToPosition(Transform entityTransform, Vector3 targetPosition)
    {
        Vector3 dirToTarget = targetPosition - entityTransform.position;
        // Flattening Y makes the result depend only on horizontal placement.
        dirToTarget.y = 0f;
        dirToTarget.Normalize();

        return ComputeRelativeDirectionToDirection(entityTransform, dirToTarget);
    }

    /// <summary>
    /// Chooses the largest dot among forward, back, right and left. Because the comparison is
    /// strict, ties keep the earlier candidate, FRONT first.
    /// </summary>
    public static TargetRelativeDirection ComputeRelativeDirectionToDirection(Transform entityTransform, Vector3 targetDirection)
    {
        TargetRelativeDirection bestDirection = TargetRelativeDirection.FRONT;
        float bestDotProduct = Vector3.Dot(targetDirection, entityTransform.forward); // FRONT
        CheckDirection(targetDirection, -entityTransform.forward, TargetRelativeDirection.BACK, ref bestDotProduct, ref bestDirection);
        CheckDirection(targetDirection, entityTransform.right, TargetRelativeDirection.RIGHT, ref bestDotProduct, ref bestDirection);
        CheckDirection(targetDirection, -entityTransform.right, TargetRelativeDirection.LEFT, ref bestDotProduct, ref bestDirection);
        return bestDirection;
    }

    private static void CheckDirection(Vector3 targetDirection, Vector3 testDirection, TargetRelativeDirection testRelativeDirection, ref float bestDotProduct, ref TargetRelativeDirection bestDirection)
    {
        float newDot = Vector3.Dot(targetDirection, testDirection);

        if (newDot > bestDotProduct)
        {
            bestDotProduct = newDot;
            bestDirection = testRelativeDirection;
        }
    }

    public static bool AreAlmostEqual(Vector3 vectA, Vector3 vectB, float epsilon = 0.0001f)
    {
        // Compares squared lengths to avoid a square root. An epsilon of 0.1 accepts a squared
        // distance up to 0.01.
        return (vectA - vectB).sqrMagnitude <= epsilon * epsilon;
    }
}
