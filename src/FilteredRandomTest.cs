/*
 * Four buttons each draw a batch from one filtered random generator and rebuild a result string,
 * which a label beside the buttons shows. The same generator instances are reused across clicks
 * and batches. Each batch ends with its sample mean next to the mean an unfiltered source would
 * give.
 */
using System;
using UnityEngine;

public class FilteredRandomTest : MonoBehaviour 
{
    public float _RandomChance = 0.5f;
    /// <summary>
    /// The default batch sizes are 240 draws for chance, 160 for range, and 24 each for real and
    /// Gaussian.
    /// </summary>
    public int _NumRandomChance = 15 * 16;
    public int _NumRandomRange = 10 * 16;
    public int _NumRandomReal = 3 * 8;
    public int _NumRandomGaussian = 3 * 8;

    protected string result = string.Empty;
    /// <summary>
    /// Created once with the component, so consecutive batches continue from the same objects.
    /// </summary>
    protected FilteredRandomChance randomChance = new FilteredRandomChance();
    protected FilteredRandomRange randomRange = new FilteredRandomRange();
    protected FilteredRandomReal randomReal = new FilteredRandomReal();
    protected FilteredRandomGaussian randomGaussian = new FilteredRandomGaussian();

	void Start () 
	{
	}
	
	void Update () 
	{
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 120, 30), "Bool"))
        {
            RandomChance();
        }

        if (GUI.Button(new Rect(10, 10 + 40, 120, 30), "Range"))
        {
            RandomRange();
        }

        if (GUI.Button(new Rect(10, 10 + 80, 120, 30), "Real"))
        {
            RandomReal();
        }

        if (GUI.Button(new Rect(10, 10 + 120, 120, 30), "Gaussian"))
        {
            RandomGaussian();
        }

        // The label fills the screen to the right of the 120-pixel button column.
        GUI.Label(new Rect(150, 10, Screen.width - 20 - 150, Screen.height - 20 - 10), result);
    }

    void RandomChance()
    {
        float chance = _RandomChance;
        int num = _NumRandomChance;

        result = "Random Chance\n\n";

        int cnt = 0;
        for (int i = 0; i < num; i++)
        {
            if (randomChance.Next(chance))
            {
                result += "1";
                ++cnt;
            }
            else
            {
                result += "0";
            }
        }

        // The mean is the fraction of true results; for example, 130 trues out of 240 draws gives
        // about 0.5417. A batch size of 0 makes this a float 0/0, which is NaN.
        result += string.Format("\n\nAverage: {0} (true random = 0.5)\n\n", ((float)cnt) / num);
    }

    void RandomRange()
    {
        int accum = 0;
        byte max = 10;
        int num = _NumRandomRange;

        result = "Random Range\n\n";
        for (int i = 0; i < num; i++)
        {
            int rand = randomRange.Next(max);
            accum += rand;
            // The reference 4.5 in the summary is the mean of a uniform draw over 0 to 9.
            result += string.Format("{0}\t", rand);
        }

        result += string.Format("\n\nAverage: {0} (true random = 4.5)\n", ((float)accum) / num);
    }

    void RandomReal()
    {
        int num = _NumRandomReal;
        float accum = 0f;

        result = "Random Real\n\n";

        for (int i = 0; i < num; i++)
        {
            float v = randomReal.Next();
            accum += v;

            // Breaks the line before indexes 0, 5, 10 and so on, giving rows of five that start
            // below the heading.
            if (i % 5 == 0)
            {
                result += "\n";
            }
            result += string.Format("{0, 12}", v);

            // Puts a separator after every value except the last.
            if (i != num - 1)
            {
                result += ",\t";
            }
            
        }

        result += string.Format("\n\nAverage: {0} (true random = 0.5)\n", (accum / num));
    }

    void RandomGaussian()
    {
        int num = _NumRandomGaussian;
        float accum = 0f;

        result = "Random Gaussian\n\n";

        for (int i = 0; i < num; i++)
        {
            float v = randomGaussian.Next();
            accum += v;

            if (i % 5 == 0)
            {
                result += "\n";
            }
            result += string.Format("{0, 12}", v);

            if (i != num - 1)
            {
                result += ",\t";
            }

        }

        // For a centred Gaussian, the reference mean is 0.
        result += string.Format("\n\nAverage: {0} (true random = 0.0)\n", (accum / num));
    }
}
