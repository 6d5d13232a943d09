/*
 * Teleports objects between one entrance and one exit portal, tracked in static fields shared by
 * every Portal. Setting PortalType releases this portal's old slot if it held it, then claims the
 * new one, so the most recently set portal of each type wins. Entering an entrance trigger moves
 * the entering collider's transform to the registered exit, and exits do nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Portal : MonoBehaviour 
{
    public enum ePortalType
    {
        Entrance,
        Exit,
    }

    private static Portal PortalEntrance;
    private static Portal PortalExit;

    public Portal.ePortalType PortalType
    {
        set
        {
            switch (_portalType)
            {
                case Portal.ePortalType.Entrance:
                    if (PortalEntrance == this)
                    {
                        PortalEntrance = null;
                    }
                    break;
                case Portal.ePortalType.Exit:
                    if (PortalExit == this)
                    {
                        PortalExit = null;
                    }
                    break;
            }

            _portalType = value;

            switch (_portalType)
            {
                case Portal.ePortalType.Entrance:
                    PortalEntrance = this;
                    break;
                case Portal.ePortalType.Exit:
                    PortalExit = this;
                    break;
            }
        }
        get { return _portalType; }
    }
    [SerializeField]
    private Portal.ePortalType _portalType;

    private void Awake()
    {
        this.GetComponent<Collider2D>().isTrigger = true;
        // Re-runs the setter with the serialized type so the portal registers itself in the static
        // slot at load.
        this.PortalType = PortalType;
    }

	void Start () 
    {
	
	}
	
	void Update () 
    {
	}

    private void OnTriggerEnter2D(Collider2D c2d)
    {
        Portal tarPortal = null;
        switch (_portalType)
        {
            case ePortalType.Entrance:
                tarPortal = PortalExit;
                break;
            default:
                break;
        }

        if (tarPortal != null)
        {
            // Only the position changes; rotation and any velocity are left as they were.
            c2d.transform.position = tarPortal.transform.position;
        }
    }

    private void OnValidate()
    {
        this.PortalType = _portalType;
    }
}
