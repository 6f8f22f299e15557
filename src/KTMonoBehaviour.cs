/*
 * Common base of the game's scripts.
 */
using UnityEngine;

public class KTMonoBehaviour : MonoBehaviour
{
}
