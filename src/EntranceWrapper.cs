/*
 * Sets up an Entrance for a promotion, shop, spinner or win-streak rule through the chained
 * setters. It always reports Key_Promotion as its category, so all these rules share one stored
 * last show time.
 */
using System;


public class EntranceWrapper : Entrance
{
    private const string Key_Promotion = "Key_Promotion";
    private const string Key_Shop = "Key_Shop";
    private const string Key_Spinner = "Key_Spinner";
    private const string Key_WinStreak = "Key_WinStreak";

    public void ShowPromotion()
    {
        // The window ends at timestamp 1, so the remaining time is negative and Build leaves the
        // icon hidden.
        SetAvaliableTime(0, 1).SetType(RuleType.TimeLeft).Build();
    }

    public void ShowShop()
    {
        SetIsNew(false).SetType(RuleType.Infinite).Build(); 
    }

    public void ShowSpinner()
    {
        // Half an hour is 1,800,000 ms, matching the millisecond timestamps in the base class.
        SetCooldownPeriod((long)TimeSpan.FromHours(0.5).TotalMilliseconds).SetType(RuleType.CoolDown).Build();
    }

    public void ShowWinStreak()
    {
        SetCooldownPeriod((long)TimeSpan.FromHours(0.5).TotalMilliseconds).SetType(RuleType.CoolDown).Build();
    }

    public override bool CanShow()
    {
        return IsAviliablePeriod();
    }

    public override string GetCategory_Key()
    {
        return Key_Promotion;
    }
}
