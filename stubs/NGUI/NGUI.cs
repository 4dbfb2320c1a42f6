// Replacement of the UI library (NGUI), global namespace as the scripts use it: panels, buttons
// with their onClick lists, labels, sprites, the root, the UI camera, the grid, the scroll view and
// its spring, centring on a child, and broadcasting a message.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UICamera : MonoBehaviour
{
}

public class UIWidget : MonoBehaviour
{
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public int fontSize = 24;
}

public class UIPanel : MonoBehaviour
{
	public delegate void OnClippingMoved(UIPanel panel);

	public float alpha = 1f;
	public Vector4 baseClipRegion;
	public OnClippingMoved onClipMove;
	Vector2 offset;

	/// <summary>Moving the clipped area tells onClipMove.</summary>
	public Vector2 clipOffset
	{
		get { return offset; }
		set
		{
			offset = value;
			if (onClipMove != null)
				onClipMove(this);
		}
	}
}

public class UIGrid : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
}

public class SpringPanel : MonoBehaviour
{
}

/// <summary>A call a button makes when tapped: a method of a component, found by name.</summary>
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public void Execute()
	{
		if (target)
			target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null).Invoke(target, null);
	}
}

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public string normalSprite, hoverSprite, pressedSprite, disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>A tap: runs the onClick list with current set to this button.</summary>
	public void OnClick()
	{
		UIButton previous = current;
		current = this;
		try
		{
			foreach (EventDelegate d in onClick.ToList())
				d.Execute();
		}
		finally
		{
			current = previous;
		}
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public GameObject centeredObject;
	public OnCenterCallback onCenter;

	Transform springTarget;

	/// <summary>Centres on the child and tells onCenter; the scroll panel above springs there on the
	/// next frame, to the last child asked for.</summary>
	public void CenterOn(Transform target)
	{
		centeredObject = target.gameObject;
		springTarget = target;
		if (onCenter != null)
			onCenter(centeredObject);
	}

	void Update()
	{
		if (springTarget == null)
			return;
		UIPanel panel = null;
		for (Transform t = transform; t != null && panel == null; t = t.parent)
			panel = t.GetComponent<UIPanel>();
		Vector3 p = panel.transform.localPosition;
		panel.transform.localPosition = new Vector3(-springTarget.localPosition.x, p.y, p.z);
		panel.clipOffset = new Vector2(springTarget.localPosition.x, panel.clipOffset.y);
		springTarget = null;
	}
}

public static class NGUITools
{
	/// <summary>Sends the message to every active object.</summary>
	public static void Broadcast(string funcName)
	{
		foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
			go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}
}
