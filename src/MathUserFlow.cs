/// <summary>The math tasks the user has done, sent by TaskUpdateMathUserFlow; null until set.</summary>
public class MathUserFlow
{
    /// <summary>
    /// Created once when the class is first used and never replaced here, so every reader shares
    /// this object; its getData may still be null.
    /// </summary>
    public static MathUserFlow Instance = new MathUserFlow();

    public MathUserFlowData getData;
}

/// <summary>
/// One string per task; any field can stay null.
/// </summary>
public class MathUserFlowData
{
    public string fname_test_type_comparison;
    public string lname_arithmetic;
    public string flname_choose_answer;
    public string flname_find_missing_numbers;
    public string fname_daily_riddle_final_test;
    public string fname_daily_riddle_arithmetic_1;
    public string fname_daily_riddle_arithmetic_2;
    public string fname_daily_riddle_arithmetic_3;
    public string fname_daily_riddle_arithmetic_4;
    public string fname_daily_riddle_arithmetic_5;
}
