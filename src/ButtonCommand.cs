using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A command on a Button: Activate on enable, Deactivate on disable, Execute on click.
/// </summary>
[RequireComponent(typeof(Button))]
public class ButtonCommand : MonoBehaviour
{
	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(Execute);
	}

	void OnEnable()
	{
		Activate();
	}

	void OnDisable()
	{
		Deactivate();
	}

	public virtual void Activate()
	{
	}

	public virtual void Deactivate()
	{
	}

	public virtual void Execute()
	{
	}
}
