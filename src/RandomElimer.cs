/*
 * Picks a random even-indexed pair of adjacent entries from the array. The pair is returned only
 * when ValueEvaluate scores it above zero.
 */
using UnityEngine;

public class RandomElimer : Elimer
{
    public override ZalvoRo.Chess[] GetSwapChess(ZalvoRo.Chess[] aviliableChesses)
    {
        if (aviliableChesses.Length < 2)
            return null;

        var result = new ZalvoRo.Chess[2];
        int maxIndex = aviliableChesses.Length / 2 - 1;
        // With 7 entries, maxIndex is 2 and the int Range(0,3) gives 0 to 2. rIndex is then 0, 2
        // or 4, and each has a following entry.
        int rIndex = UnityEngine.Random.Range(0, maxIndex + 1) * 2;

        System.Array.Copy(aviliableChesses, rIndex, result, 0, result.Length);

        if (this.ValueEvaluate(result) > 0)
            return result;
        else
            return null;
    }

    public override int ValueEvaluate(ZalvoRo.Chess[] aviliableChesses)
    {
        if (aviliableChesses == null || aviliableChesses.Length < 2)
            return 0;

        return 1;
    }
};
