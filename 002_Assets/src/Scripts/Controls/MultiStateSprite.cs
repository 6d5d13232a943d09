/*
 * Switches a UISprite among the sprite names listed in States by index and toggles its visibility.
 * When no sprite is assigned, Awake finds one among the children.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Attach/Extend/MultiStateSprite")]
public class MultiStateSprite : MonoBehaviour
{

	public UISprite target;

    public bool PixelPerfect;

	[SerializeField]
	public string[] States = new string[]{};

    private bool _visible = true;
    public bool Visible
    {
        get
        {
            return _visible;
        }
        set
        {
            _visible = value;

            if (target)
                target.enabled = _visible;
        }
    }

    public int CurrentState
    {
        get;
        protected set;
    }

    void Awake()
    {
        if (this.target == null)
        {
            this.target = GetComponentInChildren<UISprite>();
        }

        if(target)
            target.enabled = Visible;
    }

	/// <summary>
	/// CurrentState is stored even when the index is out of range, while the sprite is then left
	/// unchanged.
	/// </summary>
	public void SetState(int index)
	{
		CurrentState = index;

		if(target != null && index >= 0 && index < States.Length)
		{
			target.spriteName = States[index];

			if(PixelPerfect)
				target.MakePixelPerfect();
		}
	}

    public UISpriteData GetSprite()
    {
        return GetSprite(CurrentState);
    }

    /// <summary>
    /// Returns an empty UISpriteData when the index is out of range or no atlas is set.
    /// </summary>
    public UISpriteData GetSprite(int index)
    {
        if (target != null && target.atlas != null && index >= 0 && index < States.Length)
        {
            return target.atlas.GetSprite(States[index]);
        }

        return new UISpriteData();
    }
}
