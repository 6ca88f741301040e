/*
 * Runs the host side of a round with Unity's legacy Network API. The button starts a server, and
 * the OnServerInitialized callback starts a per-second countdown and schedules EndLevel. Connect
 * and disconnect callbacks log a message into the UI panel and pass the player to the required
 * ServerPlayerManager, which spawns or removes its object. EndLevel picks the player with the
 * fewest deaths as the winner.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(ServerPlayerManager))]
public class ServerNetworkManager : MonoBehaviour {


    public Text timer;
    private bool serverStarted=false;
    public Text lblServerCommandCaption=null;
    public Text lblServerIP=null;
    public Text lblServerPort=null;
    public Transform serverMessagePanel=null;
    public GameObject serverMessageInfo=null;
    
    public int time = 180;
    public int listenPort = 5300;
    public int maxClients = 5;

    private ServerPlayerManager spm;    

    void Awake() {
        spm = gameObject.GetComponent<ServerPlayerManager>();        
        serverStarted = false;
        if (lblServerCommandCaption != null)
        {
            lblServerCommandCaption.text = "Start Server";
        }   
    }

    void OnGUI() {
        // The button appears only while disconnected, so it vanishes once the server is running.
        if(Network.peerType == NetworkPeerType.Disconnected) {      
            if(GUILayout.Button("Start Server"))
                startServer();         
        }                     
    }

    void CaptureServerEvent(string msg) {          
        GameObject go = (GameObject)Instantiate(serverMessageInfo);
		    ServerInfoItem serverInfoItem = go.GetComponent<ServerInfoItem>();
		    serverInfoItem.lblServerInfo.text = msg;
		    go.transform.SetParent(serverMessagePanel);        
    }

    public void startServer() {
        Network.InitializeServer(maxClients, listenPort, false);      
    }
    
    public void stopServer() {
        Network.Disconnect();
    }

    public void OnServerInitialized() {       
        serverStarted = true;
        // EndLevel fires after the starting value of time, while timeDecrease counts the label
        // down. With 180, the label reads 179 after one second and reaches 0 when the level ends.
        Invoke("EndLevel", time);
        InvokeRepeating("timeDecrease", 1, 1);
    }

    public void OnDisconnectedFromServer(NetworkDisconnection info) {
        CaptureServerEvent("Network server disconnected");
    }

    public void OnPlayerConnected(NetworkPlayer player) {
        CaptureServerEvent("Player " + player + "  connected from ip/port: " + player.ipAddress+"/"+ player.port);        
        spm.spawnPlayer(player);
    }

    public void OnPlayerDisconnected(NetworkPlayer player) {
        CaptureServerEvent("Player disconnected");      
        spm.deletePlayer(player);
    }


    public void showServerInformation() {         
        if (serverStarted)
        {
            // The label always shows the loopback address, and only after the server has started.
            lblServerIP.text = "127.0.0.1";
            lblServerPort.text = listenPort.ToString();
        }        
    }

    void timeDecrease() {
        time--;
        timer.text = time.ToString();
    }

    void EndLevel() {
        Hashtable players = GetComponent<ServerPlayerManager>().players; int score = 100; string name = string.Empty;

        foreach (GameObject go in players.Values)
        {
            // The comparison is strict and starts from 100. If deaths come in as 3 then 1, the
            // score ends at 1 with that player's name. A tie keeps whichever player the Hashtable
            // enumerated first, and with no players, or all at 100 deaths or more, the saved name
            // stays empty.
            if (go.GetComponent<Character>().deaths < score) {
                score = go.GetComponent<Character>().deaths;

                name = go.GetComponent<Character>().playerName;                
            }
        }
        PlayerPrefs.SetString("Winner", name);
        Application.LoadLevel(1);
        Debug.Log("END");
    }
}
