/*
 * The kind of mission target a Collideable is, handed to its OnGetHit listener. The code names no
 * kinds; a scene's Collideable keeps the default.
 */
public enum MissionTargetType
{
}
