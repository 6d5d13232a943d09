/*
 * Abstract base for skill-carrying components, holding a carrier ID and an attacker ID set through
 * their setters, plus a CarrySkill property that subclasses can override.
 */
using UnityEngine;

public abstract class SkillCarrier : MonoBehaviour
{
    #region 承載物ID
    private int m_id;
    public int ID { get { return m_id; } }
    #endregion

    #region 發射者ID
    private int m_attackerId;
    public int AttackerID { get { return m_attackerId; } }
    #endregion

    public virtual Skill CarrySkill { get; set; }

    #region Functions

    public void SetSkillCarrierID(int id)
    {
        m_id = id;
    }

    public void SetAttackerID(int id)
    {
        m_attackerId = id;
    }
    #endregion
}
