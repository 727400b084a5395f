/*
 * Serializable lists of animation sequence names, one list per outcome, that pick a sequence for
 * an AttackResult and register every name with PreloadData ahead of use.
 */
using UnityEngine;

[System.Serializable]
public class AttackSequeceData
{
    public string[] hit;
    public string[] counter;
    public string[] critical;
    public string[] down;

    public string GetSequenceName(AttackResult result)
    {
        string[] candidate = null;
        // Down wins over every other flag. Otherwise, for Hit, MegaPunch or Damaged results,
        // counter is checked before critical. Miss and Clinch leave candidate null.
        if (result.isDown)
        {
            candidate = down;
        }
        else if (result.isHit || result.isDamaged)
        {
            if (result.isCounter)
            {
                candidate = counter;
            }
            else if (result.isCritical)
            {
                candidate = critical;
            }
            else
            {
                candidate = hit;
            }
        }

        if (candidate == null || candidate.Length == 0)
            return null;

        int index = 0;
        if (candidate.Length > 1)
        {
            // Random.Range with int arguments excludes the upper bound, so each entry is equally
            // likely.
            index = UnityEngine.Random.Range(0, candidate.Length);
        }

        return candidate[index];
    }

    public void Compile(PreloadData data)
    {
        Compile(data, hit);
        Compile(data, counter);
        Compile(data, critical);
        Compile(data, down);
    }

    private void Compile(PreloadData data, string[] sequences)
    {
        // A null data or an empty or missing list is skipped, so Compile can run on partly filled
        // assets.
        if (data == null || sequences == null || sequences.Length == 0)
            return;

        foreach (string sequence in sequences)
        {
            data.AddSequence(sequence);
        }
    }

}
