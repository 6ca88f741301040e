/*
 * Maps each connected NetworkPlayer to its spawned player object and routes client RPCs to that
 * object.
 */
using UnityEngine;
using System.Collections;

public class ServerPlayerManager : MonoBehaviour {

    int y = 25;
    private Vector3 vector;

    int x;
    int z;
    
    public Hashtable players = new Hashtable();


    public void spawnPlayer(NetworkPlayer player) {        
        // The integer Range excludes its maximum, so x falls between -29 and 28, and z stays 0.
        x = Random.Range(-29, 29);        
        vector = new Vector3(x, y, z);
        PlayerInfo pi = FindObjectOfType(typeof(PlayerInfo)) as PlayerInfo;
        GameObject go = (GameObject)Network.Instantiate(pi.playerInfo, vector, transform.rotation,1);
        
        players[player] = go;
    }

    public void deletePlayer(NetworkPlayer player) {
        GameObject go = players[player] as GameObject;
        // Clearing the view's buffered RPCs before destroying the object keeps late joiners from
        // receiving calls for it.
        Network.RemoveRPCs(go.GetComponent<NetworkView>().viewID);
        Network.Destroy(go);
        players.Remove(player);
    }

    [RPC]
    public void handlePlayerInput(NetworkPlayer player, byte[] data, NetworkMessageInfo info) {
        // The lookup uses info.sender, so each RPC reaches the sending client's own object.
        GameObject go = players[info.sender] as GameObject;
        go.GetComponent<Character>().receiveState(data);        
    }

    [RPC]
    public void setPlayerName(NetworkPlayer player, string playerName, NetworkMessageInfo info) {
        GameObject go = players[info.sender] as GameObject;
        go.GetComponent<Character>().playerName= playerName;
    }
}
