/// <summary>
/// Display rule kinds; Resident aliases Infinite (3) and Periodical aliases TimeLeft (1).
/// </summary>
public enum RuleType
{
    ShowTimes = 0,
    TimeLeft,
    CoolDown,
    Infinite,
    Resident = Infinite,
    Periodical = TimeLeft,
}

public enum ShowRuleType
{
    Resident = 0,
    NonResident,
}
