/*
 * Builds the credits once in Start by joining fixed TextMesh Pro rich-text segments and writing
 * the result into the assigned text field.
 */
using UnityEngine;
using TMPro;

public class CreditsText : MonoBehaviour {

	public TMP_Text textField;
	private string textContent;
	// NAMEN
	private string name1 = "<size=120%><b>Idee, Leveldesign, Modeling, Gameplay:</b> Alex Example, <u>www.design-studio.example</u></size>";
	private string name2 = "\n\n<size=120%><b>Programmierung, Ton, Gameplay:</b> Sam Sample, <u>www.code-studio.example</u></size> ";
	// EXTERN
	private string extern1 = "\n\n\nFolgende Zutaten stammen aus externen Quellen:\n\n<size=120%><b>Skybox:</b></size> \n\nFree Skybox Set 'Sunset': Unity Asset Store";
	// SOUND
	private string sounds1 = "\n\n<size=120%><b>Sounds:</b></size>\n\n'Marimba Alert', 'Whomp-Whomp': www.orangefreesounds.com";
	private string sounds2 = "\n\n'Big-Paper-Bag', 'Drunk Trumpet', 'LaCucaracha', 'Plop': www.freesond.org";
	// MUSIK
	private string music = "\n\n<size=120%><b>Musik:</b></size>\n\n'Cumberland Gap' mit Lester Flat & Earl Scruggs";
	// DANKE
	private string thx = "\n\n\n<b>Wir danken dem Amerikanischen Präsidenten für die thematische Steilvorlage. Great again!</b>";


	void Start () {
		// The order of concatenation is the order on screen. Every segment after the first begins
		// with its own line breaks, which supply the spacing before its heading.
		textContent = name1 + name2 + extern1 + sounds1 + sounds2 + music + thx;
		textField.text = textContent;
	}
}
