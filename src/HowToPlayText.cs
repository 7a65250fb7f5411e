/*
 * Builds the how-to-play page once at start by joining fixed German text sections and putting the
 * result into a TextMeshPro field. The sections use TextMeshPro rich-text tags for size and bold,
 * so the field must have rich text enabled for them to show as formatting.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;



public class HowToPlayText : MonoBehaviour
{
    public TMP_Text textField;

    /// <summary>
    /// Holds the joined text, which is written only in Start.
    /// </summary>
    private string textContent;

    /// <summary>
    /// Every section after this one begins with line breaks, so plain concatenation already
    /// separates them.
    /// </summary>
    private string intro = "<size=150%><b>Briefing</b></size>\n\nTrump hat den Mexikanern eine schöne Mauer gebaut. Aber die sind undankbar und wollen auf die andere Seite. Ihr Ziel ist eines der vier Dörfer Arizona, New Mexico, Texas und California. \nNun patroulliert Trumpi mit seinem Golfwagen an der Mauer. Er muss mit seiner Wasserpistole die Sombreros in Schach halten. \nSie wollen sich auf seinen Kopf setzen und hinterlassen Dinge, die teils nützlich, teils sehr hinderlich sind. \nWie lange schafft es Trumpi, die Sombreros fernzuhalten?";
    private string rules = "\n\n<size=120%><b>Regeln:</b></size>\n\nAbgeschossene Sombreros bringen Geld aufs Konto (Wanderer: 5 $, Flieger: 25 $). Sombreros, die ihr Ziel erreichen, kosten 5 $.\nSombreros, die auf Trumpis Kopf sitzen, sind sehr ungesund für ihn.Er wird sie los, indem er ins Wasser fährt.\nDas Spiel ist vorüber, Wenn das Konto leer oder Trumpis Gesundheit auf Null gesunken ist.\nAußerdem muss er immer darauf achten, dass er genug Wasser in seiner Pistole hat.Auftanken kann er im Meer oder in einem der beiden Brunnen. \nZeit ist Geld! Doch was am Ende zählt, ist die Zeit.";
    private string items = "\n\n<size=120%><b>So wirken sich die eingesammelten Gegenstände aus:</b></size>\n\n<b>Pilz:</b> Psychedelische Grenzerfahrung, Links und Rechts sind vertauscht.\n<b>Tequila:</b> Sombreros können überfahren werden (15 $ aufs Konto).\n<b>Dokument:</b> Das Konto ist sicher und kann nur voller werden.\n<b>Kraut:</b> Alles wird verschwommen und langsam.\n<b>Zucker:</b> Trumpi ist voll auf Speed.\n\n<b>Nacho:</b>Ist gut für die Gesundheit\n<b>Wasserflasche: </b>Füllt die Wasserpistole auf";    
    private string view1 = "\n\n<size=120%><b>Ansicht:</b></size>\n\n<b>Links oben:</b> Die gespielte Zeit.Das ist der Wert, um den es geht.Je länger du es schaffst, je besser.\n<b>Mitte:</b> Die Zahl der Sombreros, die unterwegs sind.Es werden immer mehr.\n<b>Rechts:</b> Der Kontostand. Achte auf ausreichende Deckung!";
    /// <summary>
    /// Starts with a single line break, so it continues the view section instead of opening a new
    /// heading block.
    /// </summary>
    private string view2 = "\n<b>Links:</b> Die gerade aktiven Collectables sind farbig hervorgehoben. Neben dem Symbol die verbleibende Wirkungsdauer.\n<b>Rechts:</b> Anzeige für Pistolenfüllung und Gesundheit\n<b>Rechts unten:</b> Mit diesem Symbol kommst du immer zum Hauptmenü. Das Spiel pausiert in dieser Zeit.";
    private string view3 = "\n\n<size=120%><b>Highscore:</b></size>\n\nDu kannst dich jederzeit in den <b>Highscore</b> eintragen. Die Liste zeigt die 100 besten Spieler der Welt an.";
    /// <summary>
    /// Lists the inputs, including the right mouse button for refilling, which GunAnimations reads.
    /// </summary>
    private string control = "\n\n<size=120%><b>Steuerung:</b></size>\n\n<b>Steuere den Golfwagen:</b> Tasten WASD, Pfeiltasten oder Controller\n<b>Zielen:</b> Mauscursor bewegen\n<b>Schießen:</b> Mausklick oder Leertaste\n<b>Tanken:</b> Ins Wasser oder an einen Brunnen fahren, rechte Maustaste drücken\n<b>Zoom:</b> Mausrad";

    // Start is called before the first frame update
    void Start()
    {
        // The order here differs from the field order: controls come right after the intro, before
        // the rules and items. Editing a section's text needs no change here, but adding a new
        // section does.
        textContent = intro + control + rules + items + view1 + view2 + view3;
        textField.text = textContent;
    }

}
