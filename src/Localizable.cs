/*
 * Applies the locale font and translated text to the uGUI Text on this object when it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localizable : MonoBehaviour
{
	void Start ()
	{
		Localize();
	}

	public void Localize()
	{
		Text text = GetComponent<Text>();
		if(text != null)
		{
			text.font = Localization.GetFont();
			text.text = Localization.Localize(text.text);
		}
	}
}
