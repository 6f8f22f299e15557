/*
 * Groups Collideables that move together: Start sets overridePhysics on each child so they stay
 * kinematic while CollideableComboMovement carries them, and starts that movement. A collision
 * reported by any child stops the movement, lifts the override on every child, and then wakes
 * physics only on those already flagged near the player.
 */
using UnityEngine;


public class CollideableCombo : KTMonoBehaviour
{
    [SerializeField] private Collideable[] children;
    [SerializeField] private CollideableComboMovement comboMovement;

    private void Start()
    {
        for (int i = 0; i < children.Length; i++)
        {
            children[i].OnCollided += OnCollided;
            children[i].overridePhysics = true;
        }

        if (comboMovement)
        {
            comboMovement.Init();
        }
    }

    private void OnDestroy()
    {
        if (children != null && children.Length > 0)
        {
            for (int i = 0; i < children.Length; i++)
            {
                children[i].OnCollided -= OnCollided;
            }
        }
    }

    /// <summary>
    /// Collided event
    /// </summary>
    private void OnCollided()
    {
        if (comboMovement)
        {
            comboMovement.EndMovement();
        }

        for (int i = 0; i < children.Length; i++)
        {
            children[i].overridePhysics = false;
            children[i].CheckToEnablePhysics();
        }
    }
}
