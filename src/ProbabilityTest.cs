/*
 * Checks a five-way weighted random draw by running many draws and showing the results in UI text
 * fields. Start lays the five percentages end to end as intervals in the 0–1 range, and SingleTest
 * counts which interval a Random.value lands in. The T key resets the counters and runs the set
 * number of rounds. The S key resets and runs one draw. Each then writes the raw counts to the
 * total text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProbabilityTest : MonoBehaviour
{
	public int rounds = 1000;
	private float factor;
	/// <summary>
	/// Percent values that sum to 47.75, so a draw above 0.4775 falls in no interval and counts
	/// nowhere.
	/// </summary>
	private float probability1 = 0.25f, probability2 = 2.5f, probability3 = 5f, probability4 = 16f, probability5 = 24f;
	private float offset;

	private Vector2 range1, range2, range3, range4, range5;
	public Text textField1, textField2, textField3, textField4, textField5;
	public Text valueField1, valueField2, valueField3, valueField4, valueField5;
	public Text gesamtProbText;
	public Text gesamtValText;
	private int value1, value2, value3, value4, value5;


	private void Start()
	{
		// Divisor that turns a count into a percentage of the rounds: with 1000 rounds it is 10,
		// so 160 hits show as 16.
		factor = rounds / 100f;
		textField1.text = probability1.ToString();
		textField2.text = probability2.ToString();
		textField3.text = probability3.ToString();
		textField4.text = probability4.ToString();
		textField5.text = probability5.ToString();
		// Each interval starts where the previous one ended: range1 is (0, 0.0025], range2 is
		// (0.0025, 0.0275], and so on up to range5 ending at 0.4775.
		range1 = new Vector2(offset, offset + probability1 / 100f);
		offset += probability1 / 100f;
		range2 = new Vector2(offset, offset + probability2 / 100f);
		offset += probability2 / 100f;
		range3 = new Vector2(offset, offset + probability3 / 100f);
		offset += probability3 / 100f;
		range4 = new Vector2(offset, offset + probability4 / 100f);
		offset += probability4 / 100f;
		range5 = new Vector2(offset, offset + probability5 / 100f);

		gesamtProbText.text = (probability1 + probability2 + probability3 + probability4 + probability5).ToString();
 
	}

	private void TestRound()

	{
		for (int i = 0; i < rounds; i++)
		{
			SingleTest();
		}
		valueField1.text = (value1/factor).ToString();
		valueField2.text = (value2/factor).ToString();
		valueField3.text = (value3/factor).ToString();
		valueField4.text = (value4/factor).ToString();
		valueField5.text = (value5/factor).ToString();

		// Update overwrites this total right after TestRound returns, so the sum shows only until
		// the same frame ends.
		gesamtValText.text = (value1 + value2 + value3 + value4 + value5).ToString();
	}

	private void SingleTest()
	{
		float dice = Random.value;

		// Intervals are open at the bottom and closed at the top, so a boundary value goes to the
		// lower interval and a draw of exactly 0 matches none.
		if (dice > range1.x && dice <= range1.y)
		{
			value1++;
		}
		if (dice > range2.x && dice <= range2.y)
		{
			value2++;
		}
		if (dice > range3.x && dice <= range3.y)
		{
			value3++;
		}
		if (dice > range4.x && dice <= range4.y)
		{
			value4++;
		}
		if (dice > range5.x && dice <= range5.y)
		{
			value5++;
		}
	}

	private void AllesAufNull()
	{
		value1 = value2 = value3 = value4 = value5 = 0;
	}

	private void Update()
	{
		// T-Test
		if (Input.GetKeyDown("t"))
		{
			AllesAufNull();
			TestRound();
			// Shows the raw counts, not the percentages written to the value fields.
			gesamtValText.text = value1 + "   " + value2 + "   " + value3 + "   " + value4 + "   " + value5;
		}
		if (Input.GetKeyDown("s"))
		{
			AllesAufNull();
			SingleTest();
			gesamtValText.text = value1 + "   " + value2 + "   " + value3 + "   " + value4 + "   " + value5;
		}
	}
}
