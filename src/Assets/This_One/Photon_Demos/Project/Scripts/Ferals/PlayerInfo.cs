/*
 * Holds the player prefab that ServerPlayerManager finds in the scene and spawns.
 */
using UnityEngine;

public class PlayerInfo : MonoBehaviour {
    public GameObject playerInfo;
}
