/*
 * Holds eight prop values as strings, each set directly from the matching constructor argument.
 */
using LitJson;

public class EventPropInfo
{
    public string hammer;
    public string column;
    public string row;
    public string rainbow;
    public string bomb;
    public string switcher;
    public string add5;
    public string unlimited;
    /// <summary>
    /// Arguments are positional and all strings, so swapping two of them at a call site compiles
    /// but stores the values in the wrong fields.
    /// </summary>
    public EventPropInfo(string mHammer, string mCol, string mRow, string mRainbow, string mBomb, string mSwit, string mAdd5,string mUnlimited)
    {
        this.hammer = mHammer;
        this.column = mCol;
        this.row = mRow;
        this.rainbow = mRainbow;
        this.bomb = mBomb;
        this.switcher = mSwit;
        this.add5 = mAdd5;
        this.unlimited = mUnlimited;
    }
}
