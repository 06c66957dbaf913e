/*
 * Spawns one copy of the player prefab at the marker's position, unrotated, when the scene starts.
 */
using UnityEngine;

public class EntryLogic : MonoBehaviour
{
    [SerializeField]
    private Transform m_position;
    [SerializeField]
    private GameObject m_playerPrefab;

    private void Start()
    {
        Instantiate(m_playerPrefab, m_position.position, Quaternion.identity);
    }
}
