/*
 * Steers a NavMeshAgent. When follow is false, Start sets a fixed destination once. When follow is
 * true, the destination is moved every frame to one unit toward negative z from the player.
 */
using UnityEngine;
using UnityEngine.AI;

public class Pathing : MonoBehaviour
{

    public NavMeshAgent navigation;

    public Transform destination;

    public bool follow;
    public Transform player;

    void Start()
    {
        if (!follow)
        {
            navigation.destination = destination.position;
        }
    }

    void Update()
    {
        if (follow)
        {
            navigation.destination = new Vector3(player.position.x, player.position.y, player.position.z - 1);
        }
    }
}
