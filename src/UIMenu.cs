/*
 * Base class for menu panels, providing empty virtual hooks that subclasses override.
 */
using UnityEngine;

public class UIMenu : MonoBehaviour
{
	public virtual void Init()
	{
	}

	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Popup(bool on)
	{
	}
}
