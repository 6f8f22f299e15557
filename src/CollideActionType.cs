/*
 * What a WaypointFollowingCollideable does with its path when it is hit.
 */
public enum CollideActionType
{
    kStopMovement,
    kStartMovement,
    kStartMovementExternal
}
