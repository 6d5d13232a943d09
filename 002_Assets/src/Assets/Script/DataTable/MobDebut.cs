/*
 * Holds a single mob ID as one table row.
 */
using UnityEngine;

public class MobDebut
{
    public ushort MobID;
}
