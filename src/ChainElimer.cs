/*
 * Builds a swap pair from the first two entries of the given array. The pair is returned only when
 * ValueEvaluate scores it nonzero; otherwise the result is null.
 */
using UnityEngine;

public class ChainElimer : Elimer
{
    public override ZalvoRo.Chess[] GetSwapChess(ZalvoRo.Chess[] aviliableChesses)
    {
        if (aviliableChesses.Length < 2)
            return null;

        var result = new ZalvoRo.Chess[2];

        System.Array.Copy(aviliableChesses, result, result.Length);

        if (this.ValueEvaluate(result) != 0)
            return result;
        else
            return null;
    }

    public override int ValueEvaluate(ZalvoRo.Chess[] aviliableChesses)
    {
        if (aviliableChesses == null || aviliableChesses.Length < 2)
            return 0;

        // Any array of two or more scores 1, whatever its contents.
        return 1;
    }
};
