/*
 * The player effect PlayerEffectsManager shows. The code names no kinds; a scene's effects list
 * pairs the default with its effect object.
 */
public enum EffectType
{
}
