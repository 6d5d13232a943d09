/*
 * Tracks the players standing inside an area and applies one skill to them as an aura. AddPlayer
 * and RemovePlayer call AuraEffect on the player as it enters or leaves. Update calls AuraEffect
 * again on every tracked player once each reflashInteval seconds. The owner prunes the list
 * through the delegate-based RemovePlayer.
 */
using UnityEngine;
using System.Collections.Generic;


public class Aura {

	public Skill EffectSkill{get;private set;}

	public Aura(ushort SkillID)
	{
		EffectSkill = new Skill(SkillID);
		EffectSkill.Caster = this;
	}

	public Aura(Skill skill)
	{
		EffectSkill = skill;
	}


	/// <summary>
	/// Holds no duplicates, because AddPlayer checks Contains before adding.
	/// </summary>
	List<PlayerControl> inAuraPlayer = new List<PlayerControl>();


	public void AddPlayer(PlayerControl player)
	{
		if(player == null)return;
		if(player == EffectSkill.Caster)return;
		player.AuraEffect(this);
		if(!inAuraPlayer.Contains(player))inAuraPlayer.Add(player);
	}

	public void RemovePlayer(PlayerControl player)
	{
		if(player == null)return;
		if(player == EffectSkill.Caster)return;
		inAuraPlayer.Remove(player);
		player.AuraEffect(this);
	}

	float reflashTime = 0;
	float reflashInteval;

	public void Update()
	{
		// reflashTime starts at 0, so the first Update applies the effect at once.
		if(Time.time < reflashTime)return;
		reflashTime = Time.time + reflashInteval;
		foreach(var ply in inAuraPlayer)ply.AuraEffect(this);
	}

	private void SetReflashInteval(){
		reflashInteval = 1;
		if(EffectSkill!=null)
			foreach(var effectTime in EffectSkill.effectDuration){
				if(effectTime != 0){
					reflashInteval = Mathf.Min(reflashInteval,effectTime);
				}
			}
	}

    public delegate bool CheckPlayerDel(PlayerControl pc);

    /// <summary>
    /// Removes every player for which checkDel returns true. Unlike the other overload, it does not
    /// call AuraEffect on the players it removes.
    /// </summary>
    public void RemovePlayer(CheckPlayerDel checkDel)
    {
        if (checkDel == null) return;
        // i advances only when nothing is removed, because RemoveAt shifts the next player into
        // slot i.
        for (int i = 0; i < inAuraPlayer.Count; )
        {
            if (checkDel(inAuraPlayer[i]))
            {
                inAuraPlayer.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }
}
