using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Helpers for the entities standing on the navigation grid.
/// </summary>
public static class EntityHelper
{
    /// <summary>
    /// Walks the cubes from the one the entity stands on along the direction, up to range cells, and returns
    /// the first entity on their UP faces that the predicate accepts, or null.
    /// </summary>
    public static GameObject GetEntityInLineOfSight(GameObject from, Func<GameObject, bool> predicate, Vector3 direction, int range)
    {
        NavigationCube.Face fromFace = NavigationCube.GetCubeFaceOwningEntity(from);
        if (!fromFace.IsValid)
        {
            return null;
        }

        for (int i = 1; i <= range; ++i)
        {
            NavigationCube cube = NavigationCube.GetCubeByGridPosition(fromFace.Cube.GridPosition + direction * i);
            if (cube == null)
            {
                continue;
            }
            foreach (GameObject entity in cube.GetEntitiesByFace(NavigationCube.Direction.UP))
            {
                if (predicate(entity))
                {
                    return entity;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Accepts a usable that the character can use, or a valid face, unless the character is restrained,
    /// and carries the command out.
    /// </summary>
    public static bool QueueCommand(MonoBehaviour character, UsableEntity usable, NavigationCube.Face face)
    {
        MovementModifier modifier = character.GetComponent<MovementModifier>();
        bool isAccepted = (modifier == null || !modifier.IsEntityRestrained()) && (usable != null ? usable.CanBeUsed(character.gameObject) : face.IsValid);
        if (isAccepted)
        {
            character.StartCoroutine(CarryOutCommand(character.gameObject, usable, face));
        }
        return isAccepted;
    }

    /// <summary>
    /// On the next frame, once the icon has recorded its click: uses the usable and reports the attempt, or
    /// without one moves the character onto the face when it is valid, where a bog may trap it; then a turn starts.
    /// </summary>
    public static IEnumerator CarryOutCommand(GameObject character, UsableEntity usable, NavigationCube.Face face)
    {
        yield return null;
        if (usable != null)
        {
            bool hasSucceeded = usable.Use(character);
            usable.SendMessage("OnUseAttempt", new UsableEntity.UseAttemptParam { useable = usable, hasSucceeded = hasSucceeded }, SendMessageOptions.DontRequireReceiver);
        }
        else if (face.IsValid)
        {
            character.transform.position = face.GetWorldPositionAwayFromFace(true);
            NavigationCube.MoveEntityToFace(character, face);
            Bog bog = face.GetFirstEntityComponentOnFace<Bog>();
            if (bog != null)
            {
                bog.Trap(character);
            }
        }
        TurnManager.Instance.StartTurn();
    }
}
