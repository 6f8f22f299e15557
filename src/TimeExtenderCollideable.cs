/*
 * On its first collision, passes secondsToIncrease to the OnIncrementTime subscriber and
 * deactivates the object. hasCollided ignores any further collisions.
 */
using UnityEngine;

[RequireComponent(typeof(Collideable))]
public class TimeExtenderCollideable : KTMonoBehaviour
{
    public IncrementTimeDelegate OnIncrementTime;
    public delegate void IncrementTimeDelegate(int time);

    [SerializeField] private int secondsToIncrease = 20;

    bool hasCollided;

    void Start()
    {
        GetComponent<Collideable>().OnCollided += OnCollided;
    }

    void OnDestroy()
    {
        GetComponent<Collideable>().OnCollided -= OnCollided;
        // Cleared so no subscriber is kept after destruction.
        OnIncrementTime = null;
    }

    void OnCollided()
    {
        if (!hasCollided)
        {
            hasCollided = true;
            OnIncrementTime(secondsToIncrease);
            gameObject.SetActive(false);
        }
    }
}
