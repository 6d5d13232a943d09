/*
 * Sends the same animation commands to a group of Animators, so they play one state and receive
 * the same parameter values. Awake collects the Animators on this object and its children,
 * inactive ones included. IniAnimator replaces that list with one the caller supplies, and
 * AddAnimator and RemoveAnimator adjust it from a given GameObject's hierarchy. Each non-null
 * Animator taken in has logWarnings turned off, so a parameter missing from some of them does not
 * flood the log. Every forwarding method skips null or destroyed entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupAnimatorControl : MonoBehaviour {
    private Animator anim;
    private List<Animator> anims;

    private void Awake()
    {
        IniAnimatorFromChild();
    }

    public void IniAnimator(List<Animator> animators)
    {
        // The caller's list is kept by reference, not copied, so later AddAnimator or
        // RemoveAnimator calls change that same list.
        anims = animators;
        foreach (var a in anims)
        {
            if (a)
            {
                a.logWarnings = false;
            }
        }
    }

    public void IniAnimatorFromChild()
    {
        // Passing true includes Animators on inactive children, so hidden parts of the group are
        // driven as well.
        anims = new List<Animator>(GetComponentsInChildren<Animator>(true));
        foreach (var a in anims)
        {
            if (a)
            {
                a.logWarnings = false;
            }

        }
    }
    public void AddAnimator(GameObject go)
    {
        if (!go)
        {
            return;
        }
        // Without the includeInactive argument, only Animators on active objects are found here,
        // unlike in IniAnimatorFromChild.
        var add = go.GetComponentsInChildren<Animator>();
        foreach(var a in add)
        {
            // The Contains check keeps each Animator in the list once, so repeating AddAnimator
            // does not make it receive every command twice.
            if (!anims.Contains(a))
            {
                anims.Add(a);
                a.logWarnings = false;
            }
        }
    }
    public void RemoveAnimator(GameObject go)
    {
        if (!go)
        {
            return;
        }
        var rms = go.GetComponentsInChildren<Animator>();
        foreach (var a in rms)
        {
            // Removing an Animator that is not in the list leaves the list unchanged.
            anims.Remove(a);
        }
    }
    /// <summary>
    /// When anim is set it gets the command first, then each listed Animator does; a null list just
    /// skips the loop.
    /// </summary>
    public void Play(string stateName)
    {
        if (anim != null)
        {
            anim.Play(stateName);
        }
        if (anims != null)
        {
            foreach (var a in anims)
            {
                if (a != null)
                {
                    a.Play(stateName);
                }
            }
        }
    }
    public void SetBool(string param, bool value)
    {
        if (anim != null)
        {
            anim.SetBool(param, value);
        }
        if (anims != null)
        {
            foreach (var a in anims)
            {
                if (a != null)
                {
                    a.SetBool(param, value);
                }
            }
        }
    }
    /// <summary>
    /// The hash overloads take a value from Animator.StringToHash, so the name is not hashed again
    /// on every call for every Animator.
    /// </summary>
    public void SetBool(int paramHash, bool value)
    {
        if (anim != null)
        {
            anim.SetBool(paramHash, value);
        }
        if (anims != null)
        {
            foreach (var a in anims)
            {
                if (a != null)
                {
                    a.SetBool(paramHash, value);
                }
            }
        }
    }
    public void SetTrigger(string param)
    {
        if (anim != null)
        {
            anim.SetTrigger(param);
        }
        if (anims != null)
        {
            foreach (var a in anims)
            {
                if (a != null)
                {
                    a.SetTrigger(param);
                }
            }
        }
    }
    public void SetTrigger(int paramHash)
    {
        if (anim != null)
        {
            anim.SetTrigger(paramHash);
        }
        if (anims != null)
        {
            foreach (var a in anims)
            {
                if (a != null)
                {
                    a.SetTrigger(paramHash);
                }
            }
        }
    }
    public void SetInteger(string param, int value)
    {
        if (anim != null)
        {
            anim.SetInteger(param, value);
        }
        if (anims != null)
        {
            foreach (var a in anims)
            {
                if (a != null)
                {
                    a.SetInteger(param, value);
                }
            }
        }
    }
    public void SetInteger(int paramHash, int value)
    {
        if (anim != null)
        {
            anim.SetInteger(paramHash, value);
        }
        if (anims != null)
        {
            foreach (var a in anims)
            {
                if (a != null)
                {
                    a.SetInteger(paramHash, value);
                }
            }
        }
    }
    public void SetFloat(string param, float value)
    {
        if (anim != null)
        {
            anim.SetFloat(param, value);
        }
        if (anims != null)
        {
            foreach (var a in anims)
            {
                if (a != null)
                {
                    a.SetFloat(param, value);
                }
            }
        }
    }
    public void SetFloat(int paramHash, float value)
    {
        if (anim != null)
        {
            anim.SetFloat(paramHash, value);
        }
        if (anims != null)
        {
            foreach (var a in anims)
            {
                if (a != null)
                {
                    a.SetFloat(paramHash, value);
                }
            }
        }
    }
}
