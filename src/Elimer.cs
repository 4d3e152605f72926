/// <summary>
/// Base contract: pick a swap pair and score a candidate array.
/// </summary>
public abstract class Elimer
{
    public abstract ZalvoRo.Chess[] GetSwapChess(ZalvoRo.Chess[] aviliableChesses);

    public abstract int ValueEvaluate(ZalvoRo.Chess[] aviliableChesses);
};
