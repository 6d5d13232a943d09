using UnityEngine;
using Cynelor;

public class NetworkManager : UnitySingleton<NetworkManager> {

    private INetCmd _largeCmd;

	// Use this for initialization
	void Start () {

        // ServerRequest.Start sets up TreenetService
        _largeCmd = new LargeCmd(100);
    }

	// Update is called once per frame
	void Update () {
	
	}

    public void SendToServer(INetCmd netCmd)
    {
        TreenetService.Instance.Send(netCmd);
    }

}
