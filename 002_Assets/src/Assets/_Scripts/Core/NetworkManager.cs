/*
 * Sets up the Treenet client on start, using the TreenetService singleton's own address, port and
 * buffer size, then passes each outgoing command to that service.
 */
using UnityEngine;
using Cynelor;

public class NetworkManager : UnitySingleton<NetworkManager> {

    private INetCmd _largeCmd;

	// Use this for initialization
	void Start () {

        Cynelor.Treenet.ClientConfig cfg = new Cynelor.Treenet.ClientConfig()
        {
            Address = TreenetService.Instance.Address,
            Port = TreenetService.Instance.Port,
            BufferSize = TreenetService.Instance.BufferSize
        };
        // Setup gets a config filled from the service's current values just above.
        TreenetService.Instance.Setup(cfg);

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
