using UnityEngine;

/// <summary>
/// The busy overlay shown while a photo is taken; Show and Hide switch the overlay object a prefab gives it.
/// </summary>
public class Loading : MonoSingletonPersistent<Loading>
{
	[SerializeField]
	private GameObject _overlay;

	public void Show()
	{
		SetShown(true);
	}

	public void Hide()
	{
		SetShown(false);
	}

	private void SetShown(bool shown)
	{
		if (_overlay != null)
		{
			_overlay.SetActive(shown);
		}
	}
}
