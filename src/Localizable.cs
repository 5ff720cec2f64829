using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Re-localizes the Text on this object on Start; does nothing if the object has no Text component.
/// </summary>
public class Localizable : MonoBehaviour
{
	void Start ()
	{
		Localize();
	}

	public void Localize()
	{
		Text domText = GetComponent<Text>();
		if(domText != null)
		{
			domText.font = Localization.GetFont();
			domText.text = Localization.Localize(domText.text);
		}
	}
}
