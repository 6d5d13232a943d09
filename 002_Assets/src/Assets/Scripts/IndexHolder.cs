/*
 * Exposes an inspector-set integer index as a read-only property.
 */
using UnityEngine;

public class IndexHolder : MonoBehaviour
{
    [SerializeField]
    private int _index;
    public int Index
    {
        get
        {
            return _index;
        }
    }
}
