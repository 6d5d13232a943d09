/*
 * Holds a display object of any type with a duplicate-free list of buff effects requiring it,
 * reporting whether any remain and which came earliest.
 */
using System.Collections.Generic;

public class EffectInfo<T>
{
	public T displayGO;
	
	List<BuffEffect> displayRequire = new List<BuffEffect>();
	
	public EffectInfo(){}
	
	public EffectInfo(BuffEffect effect){
		AddRequire(effect);
	}
	
	public bool RequirementExist{
		get{return displayRequire.Count>0;}
	}
	
	public void AddRequire(BuffEffect effect){
		// Null effects are ignored, so they never count toward RequirementExist.
		if(effect==null) return;
		
		if(!displayRequire.Contains(effect))
			displayRequire.Add(effect);
	}
	public void RemoveRequire(BuffEffect effect){
		displayRequire.Remove(effect);
	}
	public BuffEffect GetFirstRequire(){
		if(RequirementExist) 
			return displayRequire[0];
		return null;
	}
}
