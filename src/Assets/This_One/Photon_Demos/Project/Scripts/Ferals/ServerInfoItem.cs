/*
 * Holds the label that ServerNetworkManager fills with one server event message.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerInfoItem : MonoBehaviour {

    public Text lblServerInfo;
}
